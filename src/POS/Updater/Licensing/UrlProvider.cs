/*
 * Builds the activation service address on every read by loading server.settings.xml from the
 * install directory. It takes the AgoraCenter element's text and appends the fixed service path.
 */
using System.IO;
using System.Xml;
using CALVILIO.POS.Licensing;
using static CALVILIO.POS.Setup.Common.Util;

namespace CALVILIO.POS.Updater.Licensing
{
    public class UrlProvider : IActivationUrlProvider
    {
        public string Url
        {
            get
            {
                string installPath = GetInstallPath();
                string settingsFile = Path.Combine(installPath, "server.settings.xml");

                XmlDocument doc = new XmlDocument();
                doc.Load(settingsFile);

                // A missing AgoraCenter element makes SelectSingleNode return null, so InnerText
                // then throws.
                return doc.SelectSingleNode("/ServerSettings/AgoraCenter").InnerText + "/agora/activate.asmx";
            }
        }
    }
}
