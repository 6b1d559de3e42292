/*
 * Integration tests for reading license documents, the local license store, the start-up
 * configurator and activation against the license server. The nested Environment gives each test a
 * fresh install folder registered as InstallPath, and Configure seeds the database with
 * installation dates before the configurator fills a container. The machine id comes from
 * MachineIdGenerator after DummyMac makes sure an address exists. Licenses the configurator drops
 * or invalidates, and the server's refusal, are checked through what the container or store holds
 * afterwards.
 */
using System;
using System.IO;
using System.Linq;
using CALVILIO.Common.System;
using CALVILIO.POS.Common.Exceptions;
using CALVILIO.POS.Common.Licensing;
using CALVILIO.POS.Licensing;
using CALVILIO.POS.Licensing.Impl;
using CALVILIO.POS.Setup.Common;
using Xunit;

namespace CALVILIO.Tests.Licensing
{
	public class LicensingSystemTests
	{
		/// <summary>
		/// Each instance creates its own install folder with the server executable. The version
		/// check is off until a test turns it on.
		/// </summary>
		class Environment : ILicensingEnvironment, IActivationUrlProvider
		{
			public bool SkipVersionCheck { get; set; } = true;
			public string ProductName => "Agora";
			public string ApplicationVersion => "6.9.0";
			public string ApplicationLocation { get; } = Host.Install();
			public string Url => Host.ActivationUrl + "/agora/activate.asmx";
		}

		/// <summary>
		/// Builds an authorization document with serial, machine, the licensed elements and any
		/// extra elements, followed by a fixed signature element.
		/// </summary>
		internal static string Document(string serial, string machine, string licensed, string extra = "") =>
			$"<authorization><details><serial>{serial}</serial><machine>{machine}</machine>{licensed}{extra}</details><signature>c2lnbmF0dXJl</signature></authorization>";

		/// <summary>
		/// A complete owner block, address fields included.
		/// </summary>
		const string Owner = "<owner><fiscalName>Bar Uno SL</fiscalName><cif>B12345678</cif><street>Mayor 1</street><city>Madrid</city><region>Madrid</region><zipCode>28001</zipCode><businessType>Bar</businessType></owner>";

		[Fact]
		public void ContentOfAModuleABundleAndTheDemo()
		{
			// An expirationDate makes a module Temporary, devices becomes the Quantity of its
			// single module, and Value keeps the whole document including the signature.
			var module = LicenseContent.CreateFromXml(Document("S1", "M1", "<module>POS</module><devices>3</devices>", "<expirationDate>2030-01-31</expirationDate>" + Owner));
			Assert.True(module.IsModule);
			Assert.Equal("POS", module.Product);
			Assert.Equal(3, module.Modules.Single().Quantity);
			Assert.Equal(LicensingMode.Temporary, module.LicensingMode);
			Assert.Equal("B12345678", module.Owner.Cif);
			Assert.Equal("28001", module.Owner.Address.ZipCode);
			Assert.Contains("<signature>c2lnbmF0dXJl</signature>", module.Value);

			// The bundle's name attribute becomes Product, its modules keep document order with
			// their quantities, and with no owner block the owner is empty.
			var bundle = LicenseContent.CreateFromXml(Document("S2", "M1", "<bundle name=\"Pack\"><module name=\"POS\" quantity=\"2\" /><module name=\"CCTV\" quantity=\"1\" /></bundle>", "<licensingMode>Subscription</licensingMode>"));
			Assert.True(bundle.IsBundle);
			Assert.Equal("Pack", bundle.Product);
			Assert.Equal(new[] { "POS:2", "CCTV:1" }, bundle.Modules.Select(m => m.Name + ":" + m.Quantity));
			Assert.Equal(LicensingMode.Subscription, bundle.LicensingMode);
			Assert.True(bundle.Owner.IsEmpty());

			// DEMO_CONTENT is read as a Perpetual demo that is neither module nor bundle.
			var demo = LicenseContent.CreateFromXml(License.DEMO_CONTENT);
			Assert.True(demo.IsDemo);
			Assert.False(demo.IsModule || demo.IsBundle);
			Assert.Equal("DEMO", demo.Modules.Single().Name);
			Assert.Equal(LicensingMode.Perpetual, demo.LicensingMode);
		}

		[Fact]
		public void TheStoreSavesAndReadsBack()
		{
			var environment = new Environment();
			// A fresh folder holds no licenses. A saved license lands in the licenses subfolder as
			// its serial plus ".lic".
			var store = new LocalLicenseStore(environment, new FileSystem());
			Assert.Empty(store.ReadAll());
			store.Save(LicenseContent.CreateFromXml(Document("S1", "M1", "<module>POS</module><devices>2</devices>", Owner)));
			Assert.True(File.Exists(Path.Combine(environment.ApplicationLocation, "licenses", "S1.lic")));
			var read = store.ReadAll().Single();
			Assert.Equal("S1", read.Serial);
			Assert.Equal("Bar", read.Owner.BusinessType);
		}

		/// <summary>
		/// Two installation rows are seeded, 3 and installedDaysAgo days back, using the database's
		/// own date, and the configurator then fills an empty container from the store.
		/// </summary>
		static LicenseContainer Configure(Environment environment, int installedDaysAgo = 5)
		{
			DummyMac.GenerateIfNeeded();
			Host.Database(environment.ApplicationLocation, $"create table if not exists Installation ([Date] datetime); delete from Installation; insert into Installation values (date('now', '-3 days')), (date('now', '-{installedDaysAgo} days'));");
			var container = new LicenseContainer();
			new LicenseSystemConfigurator(new LocalLicenseStore(environment, new FileSystem()), new LicenseFactory(environment), new MachineIdGenerator(), new LicensingDateProvider(environment)).Configure(container);
			return container;
		}

		[Fact]
		public void WithNothingStoredTheDemoRunsFromTheInstallationDate()
		{
			var container = Configure(new Environment());
			Assert.Equal(LicenseType.Demo, container.LicenseType);
			// The earlier row is used: 5 days ago. The demo ends 30 days after it, which is -5 +
			// 30 = 25 days from today, and it is bound to this machine's id.
			Assert.Equal(DateTime.Today.AddDays(-5), container.InstallationDate);
			Assert.Equal(DateTime.Today.AddDays(25), container.GetAllLicenses().Single().ExpirationDate);
			Assert.Equal(new MachineIdGenerator().Generate(), container.GetAllLicenses().Single().Machine);
		}

		[Fact]
		public void TheDemoExpiresByTheDatabaseDateWhateverTheLocalClock()
		{
			// The local clock is moved, but the dates come from the database, so a 40-day-old
			// install still gives an expired demo and Invalid.
			using (SystemTime.Custom(() => new DateTime(2020, 1, 1)))
				Assert.Equal(LicenseType.Invalid, Configure(new Environment(), installedDaysAgo: 40).LicenseType);
		}

		[Fact]
		public void ALicenseForAnotherMachineOrAnOlderVersionIsInvalidated()
		{
			var environment = new Environment();
			var store = new LocalLicenseStore(environment, new FileSystem());
			DummyMac.GenerateIfNeeded();
			var machine = new MachineIdGenerator().Generate();
			// S1 names another machine and is dropped. S2 names this machine, and its 6.8 version
			// is ignored while SkipVersionCheck is true.
			store.Save(LicenseContent.CreateFromXml(Document("S1", "OTHER", "<module>POS</module><devices>1</devices>")));
			store.Save(LicenseContent.CreateFromXml(Document("S2", machine, "<module>CCTV</module><devices>1</devices>", "<version>6.8</version>")));
			Assert.Equal(new[] { "S2" }, Configure(environment).GetValidLicenses().Select(x => x.Serial));

			// With the check on, version 6.8 under application 6.9.0 invalidates every license to
			// INVALIDATED_LICENSE_EXPIRATION_DATE.
			environment.SkipVersionCheck = false;
			var container = Configure(environment);
			Assert.Equal(LicenseType.Invalid, container.LicenseType);
			Assert.All(container.GetAllLicenses(), l => Assert.Equal(License.INVALIDATED_LICENSE_EXPIRATION_DATE, l.ExpirationDate));
		}

		[Fact]
		public void TheLicenceServerRefusesActivationAndUpgrade()
		{
			var environment = new Environment();
			// The server refuses: the result is not activated and carries an error message.
			var result = new ActivationWebServiceProxy(environment.Url).ActivateLicense(new ActivationParameters { Serial = "S1", MachineId = "M1", Application = "Agora", Version = "6.9.0", Owner = new LicenseOwner(), CurrentSerials = new string[0] });
			Assert.False(result.IsActivated);
			Assert.StartsWith("El servidor de licencias no ha podido", result.ErrorMessage);

			DummyMac.GenerateIfNeeded();
			var store = new LocalLicenseStore(environment, new FileSystem());
			// The upgrade raises that same message as a LicenseException, and nothing is written
			// to the store.
			var ex = Assert.Throws<LicenseException>(() => new LicenseActivationService(environment, new MachineIdGenerator(), store, environment).UpgradeLicenses(new[] { "S1" }, new LicenseOwner { Cif = "B1" }, "7.0.0"));
			Assert.Equal(result.ErrorMessage, ex.Message);
			Assert.Empty(store.ReadAll());
		}
	}
}
