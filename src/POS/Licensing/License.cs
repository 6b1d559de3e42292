/*
 * Immutable description of a granted license: product name, serial, machine, owner, licensed
 * modules with their quantities, licensing mode and an optional expiration date. Instances are
 * created only through Classic, which wraps a single module, or Bundle, which takes a module list.
 * Both go through a constructor that enforces the invariants. Expiry is judged against
 * SystemTime.Today, so a replaced clock changes the result. Invalidate is the only mutation, and
 * equality depends on the serial alone.
 */
using System;
using System.Linq;
using CALVILIO.Common.DBC;
using CALVILIO.Common.Extensions;
using CALVILIO.Common.System;
using CALVILIO.POS.Common.Licensing;

namespace CALVILIO.POS.Licensing
{
    public class License
    {
        public const int DEMO_DAYS = 30;
        public const string DEMO_SERIAL = "00000-00000-00000-00000-00000";

        /// <summary>
        /// A new string is built on each read. The serial element is filled from DEMO_SERIAL, while
        /// every other element, including the signature, is fixed text.
        /// </summary>
        public static string DEMO_CONTENT
        {
            get
            {
                return "<authorization>" +
                       "<details>" +
                       $"<serial>{DEMO_SERIAL}</serial>" +
                       "<machine>ANY</machine>" +
                       "<application>Agora Restaurant</application>" +
                       "<customer>SAMPLE VENDOR - DEMO</customer>" +
                       "<maxPos>1</maxPos>" +
                       "<maxPda>1</maxPda>" +
                       "</details>" +
                       "<signature>TfFlJCvP5JgePMu+3qvU1l65K2Yrn/mgxGCHB5I/FJrLEWHJDORnEUDFvkhdO153jed+Bwj88PprOc0EZ7Iw1a/J06MqisZ6DbFmGigz4LAdTchMPkIaxoiVrDThll4vlBjs08huglNiAACGB6SdIic6jkHQ6Uia/fEkcQCLRac=</signature>" +
                       "</authorization>";
            }
        }

        /// <summary>
        /// Uses the module name as the product and wraps it with the given device count. The check
        /// is an equivalence: module "DEMO" requires the demo serial, and the demo serial requires
        /// module "DEMO". For example, module "POS" with the demo serial fails.
        /// </summary>
        public static License Classic(string serial, string machine, LicenseOwner owner, string module, int devices,
                                      LicensingMode licensingMode, DateTime? expirationDate)
        {
            Check.Require(module == "DEMO" == (serial == DEMO_SERIAL),
                              "La licencia DEMO y el serial DEMO tienen que usarse siempre juntos");

            return new License(module, serial, machine, owner, new[] { new LicenseModule(module, devices)},
                               licensingMode, expirationDate, false);
        }

        /// <summary>
        /// The name and module list come from the caller. Unlike Classic, no pairing check between
        /// demo module and demo serial is made.
        /// </summary>
        public static License Bundle(string name, string serial, string machine, LicenseOwner owner, LicenseModule[] modules,
                                      LicensingMode licensingMode, DateTime? expirationDate)
        {
            return new License(name, serial, machine, owner, modules, licensingMode, expirationDate, true);
        }

        #region Private fields

        private readonly LicenseOwner owner;
        private readonly string machine;
        private DateTime? expirationDate;
        private readonly string product;
        private readonly LicenseModule[] modules;
        private readonly LicensingMode licensingMode;
        private readonly string serial;
        private readonly bool isBundle;

        /// <summary>
        /// Module names a license may hold and still count as lite-compatible.
        /// </summary>
        private static readonly string[] LICENSED_MODULES_ALLOWED_IN_LITE = new[] { "POSLite", "MyAgora", "Attendance", "SmartMenu", "SystemUpgrade", "SystemUpgradeLite" };
        /// <summary>
        /// Sentinel expiration date set by Invalidate. Any current date after it makes the license
        /// expired.
        /// </summary>
        public static readonly DateTime INVALIDATED_LICENSE_EXPIRATION_DATE = new DateTime(1900,1,1); 
        #endregion

        #region C-tors
        /// <summary>
        /// Requires a non-empty serial, machine and product, a non-null owner and at least one
        /// module. An expiration date must be present for Temporary or Subscription and absent for
        /// Perpetual, so Temporary without a date, or Perpetual with one, fails.
        /// </summary>
        private License(string product, string serial, string machine, LicenseOwner owner, LicenseModule[] modules, LicensingMode licensingMode,
            DateTime? expirationDate, bool isBundle)
        {
            Check.Require(!String.IsNullOrEmpty(serial), "El número de serie no puede ser vacío");
            Check.Require(!String.IsNullOrEmpty(machine), "El machine id no puede ser vacío");
            Check.Require(owner != null, "Owner no puede ser null");
            Check.Require(modules != null && modules.Any(), "La licencia debe contener algún módulo");
            Check.Require(!String.IsNullOrEmpty(product), "La licencia debe tener un nombre");
            Check.Require(
                  expirationDate != null && licensingMode.IsIn(LicensingMode.Temporary, LicensingMode.Subscription)
               || expirationDate == null && licensingMode == LicensingMode.Perpetual,
               "La fecha de caducidad debe ser != null si es temporal o de subscripción");

            this.product = product;
            this.owner = owner;
            this.machine = machine;
            this.serial = serial;
            // The array is stored as given, not copied, and the Modules property returns this same
            // reference.
            this.modules = modules;
            this.expirationDate = expirationDate;
            this.licensingMode = licensingMode;
            this.isBundle = isBundle;
        }
        #endregion

        #region Public properties

        public string Serial
        {
            get { return serial; }
        }

        public string Machine
        {
            get { return machine; }
        }

        public LicenseOwner Owner
        {
            get { return owner; }
        }

        public string Product
        {
            get { return product; }
        }

        public LicensingMode LicensingMode
        {
            get { return licensingMode; }
        }

        public DateTime? ExpirationDate
        {
            get { return expirationDate; }
        }

        public bool IsDemo
        {
            get { return IsSerialDemo(serial); }
        }

        /// <summary>
        /// A null expiration date never expires. Otherwise the result depends on the day SystemTime
        /// currently returns.
        /// </summary>
        public bool IsExpired
        {
            get { return IsExpiredDate(SystemTime.Today(), expirationDate); }
        }

        public bool IsBundle
        {
            get { return isBundle; }
        }

        /// <summary>
        /// True only when every module is POSLite. The constructor guarantees at least one module,
        /// so at least one POSLite module is needed.
        /// </summary>
        public bool IsLite
        {
            get { return modules.All(x => x.Name == "POSLite"); }
        }

        public bool IsLiteCompatible
        {
            get { return modules.All(m => m.Name.IsIn(LICENSED_MODULES_ALLOWED_IN_LITE)); }
        }
        #endregion

        #region Public methods
        public bool Contains(string module)
        {
            return modules.Any(x => x.Name == module);
        }

        public LicenseModule[] Modules
        {
            get { return modules; }
        }

        /// <summary>
        /// Adds the quantities of all modules with that name, so repeated entries add up. For
        /// example, two POS entries of 2 and 3 give 5. An absent module gives 0.
        /// </summary>
        public int GetCount(string module)
        {
            return modules.Where(x => x.Name == module).Sum(m => m.Quantity);
        }

        /// <summary>
        /// The comparison is strictly greater-than, so a current date equal to the expiration date
        /// is not expired.
        /// </summary>
        public static bool IsExpiredDate(DateTime currentDate, DateTime? expirationDate)
        {
            return (expirationDate != null && currentDate > expirationDate);
        }

        /// <summary>
        /// Afterwards IsExpired is true. A Perpetual license then also holds an expiration date,
        /// which the constructor would have rejected.
        /// </summary>
        public void Invalidate()
        {
            expirationDate = INVALIDATED_LICENSE_EXPIRATION_DATE;
        }

        public static bool IsSerialDemo(string serial)
        {
            return serial == DEMO_SERIAL;
        }
        #endregion

        #region Overrides of object
        /// <summary>
        /// Two licenses with the same serial compare equal even if their modules or owners differ.
        /// GetHashCode agrees with this by hashing the serial alone.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as License;
            return other != null && Equals(Serial, other.Serial);
        }

        public override int GetHashCode()
        {
            return (this.Serial.GetHashCode()*397);
        }
        #endregion

    }
}
