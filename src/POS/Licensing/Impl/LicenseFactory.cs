/*
 * Turns stored licence content into a License by parsing its XML text for the machine, expiration
 * date and version. Bundle content builds a licence from all its modules, while other content uses
 * only its first module. The version check compares the licence against the application's major
 * and minor parts alone.
 */
using System;
using System.Xml;

namespace CALVILIO.POS.Licensing.Impl
{
    public class LicenseFactory
    {
        private readonly ILicensingEnvironment environment;

        public LicenseFactory(ILicensingEnvironment environment)
        {
            this.environment = environment;
        }

        /// <summary>
        /// Classic for a single module, Bundle for a bundle. Unless the environment skips the version
        /// check, a licence whose &lt;version&gt; is older than the application's is invalidated.
        /// </summary>
        public License Create(LicenseContent content)
        {
            var doc = new XmlDocument();
            doc.LoadXml(content.Value);
            // ?. gives a null machine instead of an exception when the node is absent.
            var machine = doc.SelectSingleNode("/authorization/details/machine")?.InnerText;
            var expirationDate = LicenseParser.GetExpirationDate(doc);
            var license = content.IsBundle
                ? License.Bundle(content.Product, content.Serial, machine, content.Owner, content.Modules, content.LicensingMode, expirationDate)
                : License.Classic(content.Serial, machine, content.Owner, content.Modules[0].Name, content.Modules[0].Quantity, content.LicensingMode, expirationDate);

            var version = doc.SelectSingleNode("/authorization/details/version")?.InnerText;
            if (!this.environment.SkipVersionCheck && !string.IsNullOrEmpty(version))
            {
                var application = new Version(this.environment.ApplicationVersion);
                // With application 3.2.5 the bound is 3.2, so licence versions 3.2 and 3.2.1 stay
                // valid and 3.1.9 is invalidated; text without a minor part, such as "3", makes
                // new Version throw.
                if (new Version(version) < new Version(application.Major, application.Minor))
                {
                    license.Invalidate();
                }
            }

            return license;
        }
    }
}
