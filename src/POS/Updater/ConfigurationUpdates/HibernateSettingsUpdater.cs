/*
 * Removes the proxyfactory.factory_class property from the session-factory in hibernate.cfg.xml
 * under the install path and saves the file; when that property is absent, the file is left as it
 * is and not rewritten.
 */
using CALVILIO.POS.Setup.Common;
using System.IO;
using System.Xml;

namespace CALVILIO.POS.Updater.ConfigurationUpdates
{
    public class HibernateSettingsUpdater
    {
        public void Update()
        {
            string hibernateConfigFilePath = Path.Combine(Util.GetInstallPath(), "hibernate.cfg.xml");
            var hibernateDocument = new XmlDocument();
            hibernateDocument.Load(hibernateConfigFilePath);

            var hibernateNS = new XmlNamespaceManager(hibernateDocument.NameTable);
            // The prefix is needed because the file's elements sit in this namespace, so
            // unprefixed XPath steps would match nothing.
            hibernateNS.AddNamespace("nh", "urn:nhibernate-configuration-2.2");

            var nodesToRemove = hibernateDocument.SelectSingleNode("/nh:hibernate-configuration/nh:session-factory/nh:property[@name='proxyfactory.factory_class']", hibernateNS);

            if (nodesToRemove == null || nodesToRemove.ParentNode == null)
                return;

            nodesToRemove.ParentNode.RemoveChild(nodesToRemove);
            hibernateDocument.Save(hibernateConfigFilePath);
        }
    }
}
