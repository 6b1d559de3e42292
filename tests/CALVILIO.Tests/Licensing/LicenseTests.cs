/*
 * Tests for the license model and its container. License.Classic and License.Bundle validate how
 * serial, module, mode and expiry combine, and single licenses report expiry, lite status, module
 * counts and equality. LicenseContainer gathers licenses and derives an overall LicenseType, the
 * valid and expired subsets, the owner, seat counts, the workplace type and the latest expiration
 * per module. The helpers below build licenses on machine "M1" with an empty owner unless a CIF is
 * given.
 */
using System;
using System.Linq;
using CALVILIO.Common.DBC;
using CALVILIO.Common.System;
using CALVILIO.POS.Common.Exceptions;
using CALVILIO.POS.Common.Licensing;
using CALVILIO.POS.Licensing;
using Xunit;

namespace CALVILIO.Tests.Licensing
{
	public class LicenseTests
	{
		/// <summary>
		/// An owner with no fields set, shared by licenses whose owner does not matter.
		/// </summary>
		static readonly LicenseOwner Nobody = new LicenseOwner();
		/// <summary>
		/// Measured from the real clock, so a demo built with it is still running whenever the
		/// tests run.
		/// </summary>
		static readonly DateTime Future = DateTime.Today.AddYears(1);

		/// <summary>
		/// Passing expires picks Temporary with that date; leaving it out picks Perpetual with no
		/// date.
		/// </summary>
		static License Module(string serial, string module, int devices = 1, DateTime? expires = null, string cif = "") =>
			License.Classic(serial, "M1", new LicenseOwner { Cif = cif }, module, devices, expires == null ? LicensingMode.Perpetual : LicensingMode.Temporary, expires);

		static License Demo() => License.Classic(License.DEMO_SERIAL, "M1", Nobody, "DEMO", 1, LicensingMode.Temporary, Future);

		[Fact]
		public void DemoModuleAndDemoSerialGoTogetherAndTheModeDecidesTheExpiration()
		{
			// The DEMO module requires DEMO_SERIAL and the other way round; a Perpetual license
			// may not carry a date, and a Subscription must have one.
			Assert.Throws<PreconditionException>(() => Module("S1", "DEMO"));
			Assert.Throws<PreconditionException>(() => Module(License.DEMO_SERIAL, "POS"));
			Assert.Throws<PreconditionException>(() => License.Classic("S1", "M1", Nobody, "POS", 1, LicensingMode.Perpetual, Future));
			Assert.Throws<PreconditionException>(() => License.Classic("S1", "M1", Nobody, "POS", 1, LicensingMode.Subscription, null));
			Assert.True(Demo().IsDemo);
		}

		[Fact]
		public void ALicenseExpiresTheDayAfterItsDate()
		{
			// The expiry date itself stays valid to its last second and the license expires at the
			// next midnight.
			var license = Module("S1", "POS", expires: new DateTime(2024, 5, 10));
			using (SystemTime.Custom(() => new DateTime(2024, 5, 10, 23, 59, 59)))
				Assert.False(license.IsExpired);
			using (SystemTime.Custom(() => new DateTime(2024, 5, 11)))
				Assert.True(license.IsExpired);
			var perpetual = Module("S2", "POS");
			Assert.False(perpetual.IsExpired);
			// Invalidate makes even a perpetual license expired.
			perpetual.Invalidate();
			Assert.True(perpetual.IsExpired);
		}

		[Fact]
		public void LiteCountsAndEquality()
		{
			Assert.True(Module("S1", "POSLite").IsLite);
			// This bundle holds POSLite with SmartMenu, so it is not lite itself but is lite
			// compatible, while a POS module is not.
			var bundle = License.Bundle("Pack", "S2", "M1", Nobody, new[] { new LicenseModule("POSLite", 1), new LicenseModule("SmartMenu", 1) }, LicensingMode.Perpetual, null);
			Assert.False(bundle.IsLite);
			Assert.True(bundle.IsLiteCompatible);
			Assert.False(Module("S3", "POS").IsLiteCompatible);
			var twice = License.Bundle("Pack", "S4", "M1", Nobody, new[] { new LicenseModule("POS", 2), new LicenseModule("POS", 3) }, LicensingMode.Perpetual, null);
			// Quantities of a module listed twice in a bundle add up: 2 + 3 = 5, and an absent
			// module counts 0.
			Assert.Equal(5, twice.GetCount("POS"));
			Assert.Equal(0, twice.GetCount("CCTV"));
			// Equality goes by serial only, so the same serial with a different module counts as
			// equal.
			Assert.Equal(Module("S1", "POS"), Module("S1", "CCTV"));
			Assert.NotEqual(Module("S1", "POS"), Module("S2", "POS"));
		}

		[Fact]
		public void ContainerLicenseTypes()
		{
			// An empty container or one holding only expired licenses is Invalid; only a demo
			// gives Demo; lite-compatible licenses give Lite; a single POS makes it Regular.
			Assert.Equal(LicenseType.Invalid, new LicenseContainer().LicenseType);
			Assert.Equal(LicenseType.Invalid, new LicenseContainer(Module("S1", "POS", expires: DateTime.Today.AddDays(-1))).LicenseType);
			Assert.Equal(LicenseType.Demo, new LicenseContainer(Demo()).LicenseType);
			Assert.Equal(LicenseType.Lite, new LicenseContainer(Module("S1", "POSLite"), Module("S2", "SmartMenu")).LicenseType);
			Assert.Equal(LicenseType.Regular, new LicenseContainer(Module("S1", "POSLite"), Module("S2", "POS")).LicenseType);
		}

		[Fact]
		public void UnderRegularLiteLicensesAreNeitherValidNorExpired()
		{
			var expired = Module("S3", "CCTV", expires: DateTime.Today.AddDays(-1));
			var container = new LicenseContainer(Module("S1", "POSLite"), Module("S2", "POS"), expired);
			// Under Regular the POSLite license counts as neither valid nor expired, yet it still
			// appears among all three licenses.
			Assert.Equal(new[] { "S2" }, container.GetValidLicenses().Select(x => x.Serial));
			Assert.Equal(new[] { expired }, container.GetExpiredLicenses());
			Assert.Equal(3, container.GetAllLicenses().Count());
		}

		[Fact]
		public void AnyPaidLicenseEvictsTheDemo()
		{
			// Adding a paid license drops the demo, and a demo added afterwards is not taken in.
			var container = new LicenseContainer(Demo());
			container.Add(Module("S1", "POS"));
			container.Add(Demo());
			Assert.Equal(new[] { "S1" }, container.GetAllLicenses().Select(x => x.Serial));
		}

		[Fact]
		public void ALicenseOfAnotherOwnerIsRefused()
		{
			// A license with an empty CIF sits beside one with CIF B1, and the container owner
			// becomes B1. A license with CIF B2 is refused with a KillApplication error and the
			// container keeps its two licenses.
			var container = new LicenseContainer(Module("S1", "POS", cif: "B1"), Module("S2", "POS"));
			Assert.Equal("B1", container.Owner.Cif);
			var ex = Assert.Throws<LicenseException>(() => container.Add(Module("S3", "POS", cif: "B2")));
			Assert.Equal("La licencia S3 no es válida porque su propietario es distinto del de las demás licencias", ex.Message);
			Assert.Equal(LicenseErrorType.KillApplication, ex.ErrorType);
			Assert.Equal(2, container.GetAllLicenses().Count());
			Assert.True(new LicenseContainer().Owner.IsEmpty());
		}

		[Fact]
		public void SeatsWorkplaceTypeAndLastExpiration()
		{
			var container = new LicenseContainer(Module("S1", "POSLite", 3), Module("S2", "POSLite", 3));
			// Each POSLite license holds 3 devices, but this lite container reports a count of 1.
			Assert.Equal(1, container.GetCount("POSLite"));
			Assert.Equal(WorkplaceLicenseType.Classic, container.GetWorkplaceLicenseType());
			Assert.Equal(WorkplaceLicenseType.Unknown, new LicenseContainer().GetWorkplaceLicenseType());
			Assert.Equal(WorkplaceLicenseType.Demo, new LicenseContainer(Demo()).GetWorkplaceLicenseType());
			var bundle = License.Bundle("Pack", "S3", "M1", Nobody, new[] { new LicenseModule("POS", 2) }, LicensingMode.Subscription, Future);
			// The bundle gives 2 POS and the module gives 3, so the count is 5. The latest
			// expiration wins: Future beats Future minus three days, and an absent module has
			// none.
			var regular = new LicenseContainer(bundle, Module("S4", "POS", 3, Future.AddDays(-3)));
			Assert.Equal(5, regular.GetCount("POS"));
			Assert.Equal(Future, regular.GetMaxExpirationDate("POS"));
			Assert.Null(regular.GetMaxExpirationDate("CCTV"));
			Assert.Equal(WorkplaceLicenseType.Bundle, new LicenseContainer(bundle).GetWorkplaceLicenseType());
		}
	}
}
