/*
 * Builds immutable license descriptions from license XML, or supplies the built-in DEMO content.
 * CreateFromXml loads the text, asks LicenseParser whether it is a bundle, and dispatches
 * accordingly. A bundle yields several modules with Bundle type. Any other document yields one
 * module whose quantity is its device count, typed Regular or Module. The raw XML is kept as
 * Value, and the expiration date is read only to derive the licensing mode.
 */
using System.Linq;
using System.Xml;
using CALVILIO.POS.Common.Licensing;
using CALVILIO.POS.Common.Localization;

namespace CALVILIO.POS.Licensing
{
    public class LicenseContent
    {
        private enum ContentType
        {
            Regular,
            Module,
            Bundle
        }

        /// <summary>
        /// Demo content with a single DEMO module of unlimited quantity (int.MaxValue), temporary
        /// licensing mode and an empty owner.
        /// </summary>
        public static readonly LicenseContent DEMO = new LicenseContent("DEMO", new[] { new LicenseModule("DEMO", int.MaxValue) }, "00000-00000-00000-00000-00000", License.DEMO_CONTENT, CALVILIO.POS.Common.Licensing.LicensingMode.Temporary, new LicenseOwner(), ContentType.Regular);

        private readonly string serial;
        private readonly string value;
        private readonly LicensingMode licensingMode;
        private readonly LicenseOwner owner;
        private readonly string product;
        private readonly LicenseModule[] modules;
        private readonly ContentType type;

        private LicenseContent(string product, LicenseModule[] modules, string serial, string value, LicensingMode licensingMode, LicenseOwner owner, ContentType type)
        {
            this.product = product;
            this.serial = serial;
            this.value = value;
            this.modules = modules;
            this.owner = owner;
            this.licensingMode = licensingMode;
            this.type = type;
        }

        public string Serial
        {
            get { return this.serial; }
        }

        public string Value
        {
            get { return this.value; }
        }

        public LicensingMode LicensingMode
        {
            get { return this.licensingMode; }
        }

        /// <summary>
        /// Demo status depends on the serial alone, not on the content type.
        /// </summary>
        public bool IsDemo
        {
            get { return License.IsSerialDemo(this.serial); }
        }

        public bool IsLite
        {
            // True when every module is POSLite; a content with no modules also counts as lite,
            // since All returns true on an empty array.
            get { return this.Modules.All(x => x.Name == "POSLite"); }
        }

        public bool IsBundle
        {
            get
            {
                return this.type == ContentType.Bundle;
            }
        }

        public bool IsModule
        {
            get
            {
                return this.type == ContentType.Module;
            }
        }

        public LicenseModule[] Modules
        {
            get
            {
                return this.modules;
            }
        }

        public string Product
        {
            get { return this.product; }
        }

        public LicenseOwner Owner
        {
            get { return this.owner; }
        }

        public static LicenseContent CreateFromXml(string xmlContent)
        {
            var doc = new XmlDocument();
            // LoadXml throws XmlException on malformed text, so no content is created.
            doc.LoadXml(xmlContent);

            return LicenseParser.IsBundle(doc) ? CreateFromXmlBundle(doc) : CreateFromXmlLicense(doc);
        }

        private static LicenseContent CreateFromXmlLicense(XmlDocument doc)
        {
            var module = LicenseParser.GetModuleName(doc);
            var serial = LicenseParser.GetSerial(doc);
            var expirationDate = LicenseParser.GetExpirationDate(doc);
            // The expiration date only feeds the licensing mode and is not stored in the content.
            var licensingMode = LicenseParser.GetLicensingMode(doc, expirationDate, null);
            var devices = LicenseParser.GetDevices(doc);
            var owner = LicenseParser.GetOwner(doc);
            // A single-module document is Regular when the parser says so and Module otherwise,
            // which IsModule then reports.
            var type = LicenseParser.IsRegular(doc) ? ContentType.Regular : ContentType.Module;

            return new LicenseContent(module, new[] { new LicenseModule(module, devices) }, serial, doc.OuterXml, licensingMode, owner, type);
        }

        private static LicenseContent CreateFromXmlBundle(XmlDocument doc)
        {
            var modules = LicenseParser.GetBundleModules(doc);
            var serial = LicenseParser.GetSerial(doc);
            var expirationDate = LicenseParser.GetExpirationDate(doc);
            var licensingMode = LicenseParser.GetLicensingMode(doc, expirationDate, null);
            var owner = LicenseParser.GetOwner(doc);
            // A bundle takes its product name from the bundle itself, while single licenses use
            // the module name as product.
            return new LicenseContent(LicenseParser.GetBundleName(doc), modules, serial, doc.OuterXml, licensingMode, owner, ContentType.Bundle);
        }
    }
}
