using System;
using System.Globalization;
using System.Linq;
using System.Xml;
using CALVILIO.POS.Common;
using CALVILIO.POS.Common.Licensing;
using CALVILIO.POS.Common.Restaurant;

namespace CALVILIO.POS.Licensing
{
    /// <summary>
    /// Reads the licence document: &lt;authorization&gt; holding &lt;details&gt; and &lt;signature&gt;. A
    /// regular document (the demo's) names no module: its module is DEMO for the demo serial and
    /// POS otherwise, with maxPos devices. A module licence adds &lt;module&gt; and &lt;devices&gt;; a
    /// bundle adds &lt;bundle name="..."&gt; with &lt;module name="..." quantity="..."/&gt; children. Any of
    /// them may add &lt;expirationDate&gt; (yyyy-MM-dd), &lt;licensingMode&gt; and &lt;owner&gt;. The signature
    /// is kept with the document, not checked here.
    /// </summary>
    public static class LicenseParser
    {
        private const string DETAILS = "/authorization/details/";

        public static bool IsBundle(XmlDocument doc)
        {
            return doc.SelectSingleNode(DETAILS + "bundle") != null;
        }

        public static bool IsRegular(XmlDocument doc)
        {
            return doc.SelectSingleNode(DETAILS + "module") == null && !IsBundle(doc);
        }

        public static string GetSerial(XmlDocument doc)
        {
            return Text(doc, "serial");
        }

        public static string GetModuleName(XmlDocument doc)
        {
            if (!IsRegular(doc))
            {
                return Text(doc, "module");
            }

            return License.IsSerialDemo(GetSerial(doc)) ? ModuleNames.DEMO : ModuleNames.POS;
        }

        public static int GetDevices(XmlDocument doc)
        {
            return int.Parse(Text(doc, IsRegular(doc) ? "maxPos" : "devices"), CultureInfo.InvariantCulture);
        }

        public static DateTime? GetExpirationDate(XmlDocument doc)
        {
            var text = Text(doc, "expirationDate");
            return string.IsNullOrEmpty(text) ? (DateTime?)null : DateTime.ParseExact(text, "yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The mode the document names; else defaultMode; else Temporary with an expiration date
        /// and Perpetual without one.
        /// </summary>
        public static LicensingMode GetLicensingMode(XmlDocument doc, DateTime? expirationDate, LicensingMode? defaultMode)
        {
            var text = Text(doc, "licensingMode");
            if (!string.IsNullOrEmpty(text))
            {
                return (LicensingMode)Enum.Parse(typeof(LicensingMode), text);
            }

            return defaultMode ?? (expirationDate != null ? LicensingMode.Temporary : LicensingMode.Perpetual);
        }

        public static LicenseOwner GetOwner(XmlDocument doc)
        {
            if (doc.SelectSingleNode(DETAILS + "owner") == null)
            {
                return new LicenseOwner();
            }

            return new LicenseOwner
            {
                FiscalName = Text(doc, "owner/fiscalName"),
                BusinessName = Text(doc, "owner/businessName"),
                Cif = Text(doc, "owner/cif"),
                Address = new Address(Text(doc, "owner/street"), Text(doc, "owner/city"), Text(doc, "owner/region"), Text(doc, "owner/zipCode")),
                Email = Text(doc, "owner/email"),
                Phone = Text(doc, "owner/phone"),
                Contact = Text(doc, "owner/contact"),
                Web = Text(doc, "owner/web"),
                BusinessType = Text(doc, "owner/businessType")
            };
        }

        public static string GetBundleName(XmlDocument doc)
        {
            return ((XmlElement)doc.SelectSingleNode(DETAILS + "bundle")).GetAttribute("name");
        }

        public static LicenseModule[] GetBundleModules(XmlDocument doc)
        {
            return doc.SelectNodes(DETAILS + "bundle/module").Cast<XmlElement>()
                .Select(x => new LicenseModule(x.GetAttribute("name"), int.Parse(x.GetAttribute("quantity"), CultureInfo.InvariantCulture)))
                .ToArray();
        }

        /// <summary>
        /// The text of a details element, or "" when it is missing.
        /// </summary>
        private static string Text(XmlDocument doc, string path)
        {
            return doc.SelectSingleNode(DETAILS + path)?.InnerText ?? string.Empty;
        }
    }
}
