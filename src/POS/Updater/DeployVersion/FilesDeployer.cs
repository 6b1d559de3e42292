using CALVILIO.POS.Setup.Common;
using System;
using System.IO;
using System.Xml;

namespace CALVILIO.POS.Updater.DeployVersion
{
    /// <summary>
    /// Writes the versioned config files and runs the one-time migration from castle.config; an
    /// existing hibernate.cfg.xml marks that migration as done.
    /// </summary>
    public class FilesDeployer
    {
        /// <summary>
        /// The namespace hibernate.cfg.xml declares; XPath queries need a prefix bound to it, or
        /// they match nothing.
        /// </summary>
        private const string NH_CONFIG_NS = "urn:nhibernate-configuration-2.2";

        /// <summary>
        /// Despliega toda la información que se encuentra en los ficheros que se hayan añadido a los 
        /// recursos con versiones específicas de ficheros. Como por ejemplo los ficheros de configuración
        /// hibernate.cfg.xml, server.settings.xml, pos.settings.xml, etc ...
        /// </summary>
        public void Deploy()
        {
            // Se copia sin mirar nada siempre.
            DeployConfigurationFile("log4net.config", "log4net.config");

            // Si hibernate.cfg.xml existe no se hace nada más
            if (File.Exists(Path.Combine(Util.GetInstallPath(), "hibernate.cfg.xml")))
            {
                // An existing hibernate.cfg.xml means the migration already ran, so the settings
                // files already in place are kept.
                return;
            }

            // Si no se encuentra hibernate.cfg.xml, se tratará de hacer una conversión desde castle.config
            String castleFilePath = Path.Combine(Util.GetInstallPath(), "castle.config");
            // If neither file exists, only log4net.config is deployed.
            if (File.Exists(castleFilePath))
            {
                // Se despliegan hibernate.cfg.xml, server.settings.xml y pos.settings.xml
                DeployConfigurationFile("hibernate.deploy.cfg.xml", "hibernate.cfg.xml");
                // These files must be written before the copy steps below, which load and edit
                // them.
                DeployConfigurationFile("server.settings.xml", "server.settings.xml");
                DeployConfigurationFile("pos.settings.xml", "pos.settings.xml");

                // Se realizan las conversiones de castle.config a hibernate.cfg.xml y server.settings.xml
                CopyBackupSettings();
                // Both copy steps read castle.config, so it can be deleted only after both have
                // finished.
                CopyHibernateSettings();

                // Se borra castle.config, ya no se utilizará más
                File.Delete(castleFilePath);
            }
        }

        /// <summary>
        /// Aplica a hibernate.cfg.xml los cambios leídos de castle.config.
        /// </summary>
        private static void CopyHibernateSettings()
        {
            Util.Log.Debug("Copiando la configuración de la BD de castle.config a hibernate.cfg.xml");

            var castleDocument = new XmlDocument();
            castleDocument.Load(Path.Combine(Util.GetInstallPath(), "castle.config"));

            // The factory node in castle.config; the connection string is looked up relative to
            // it.
            XmlNode castleHibernateConfig = castleDocument.SelectSingleNode("/configuration/facilities/facility[@id='nhibernate']/factory[@id='nhibernate.factory']");

            var hibernateDocument = new XmlDocument();
            hibernateDocument.Load(Util.HibernateConfigFile);

            var nsmgr = new XmlNamespaceManager(hibernateDocument.NameTable);
            nsmgr.AddNamespace("nh", NH_CONFIG_NS);

            // Only an existing connection_string property is overwritten; none is added if it is
            // missing.
            XmlNode currentSetting = hibernateDocument.SelectSingleNode("/nh:hibernate-configuration/nh:session-factory/nh:property[@name='connection.connection_string']", nsmgr);

            // If either side lacks the setting, the deployed default connection string is saved
            // unchanged.
            if ((castleHibernateConfig.SelectSingleNode("settings/item[@key='hibernate.connection.connection_string']") != null) && (currentSetting != null))
            {
                currentSetting.InnerText = castleHibernateConfig.SelectSingleNode("settings/item[@key='hibernate.connection.connection_string']").InnerText;
            }

            hibernateDocument.Save(Util.HibernateConfigFile);
        }

        /// <summary>
        /// Aplica a server.settings.xml los cambios leídos de castle.config.
        /// </summary>
        private static void CopyBackupSettings()
        {
            Util.Log.Debug("Copiando la configuración de los backups de castle.config a server.settings.xml");

            var castleDocument = new XmlDocument();
            castleDocument.Load(Path.Combine(Util.GetInstallPath(), "castle.config"));

            var settingsComponent = castleDocument.SelectSingleNode("/configuration/components/component[@id='Settings']");

            string serverSettingsFilePath = Path.Combine(Util.GetInstallPath(), "server.settings.xml");
            var serverSettingsDocument = new XmlDocument();
            serverSettingsDocument.Load(serverSettingsFilePath);

            // Root element of server.settings.xml; missing settings are appended as its children.
            XmlNode serverSettings = serverSettingsDocument.SelectSingleNode("ServerSettings");

            // A setting is copied only if castle.config has it. The element is created only when
            // missing, so an existing value is replaced and never duplicated.
            if (settingsComponent.SelectSingleNode("parameters/AutoCreateBackup") != null)
            {
                if (serverSettings.SelectSingleNode("AutoCreateBackup") == null)
                {
                    serverSettings.AppendChild(serverSettingsDocument.CreateNode(XmlNodeType.Element, "AutoCreateBackup", null));
                }
                // Lowercased, so a value of "True" is stored as "true".
                serverSettings.SelectSingleNode("AutoCreateBackup").InnerText = settingsComponent.SelectSingleNode("parameters/AutoCreateBackup").InnerText.ToLower();
            }

            if (settingsComponent.SelectSingleNode("parameters/BackupInterval") != null)
            {
                if (serverSettings.SelectSingleNode("BackupInterval") == null)
                {
                    serverSettings.AppendChild(serverSettingsDocument.CreateNode(XmlNodeType.Element, "BackupInterval", null));
                }
                serverSettings.SelectSingleNode("BackupInterval").InnerText = settingsComponent.SelectSingleNode("parameters/BackupInterval").InnerText;
            }

            if (settingsComponent.SelectSingleNode("parameters/MaxRollBackupsNumber") != null)
            {
                if (serverSettings.SelectSingleNode("MaxRollBackupsNumber") == null)
                {
                    serverSettings.AppendChild(serverSettingsDocument.CreateNode(XmlNodeType.Element, "MaxRollBackupsNumber", null));
                }
                serverSettings.SelectSingleNode("MaxRollBackupsNumber").InnerText = settingsComponent.SelectSingleNode("parameters/MaxRollBackupsNumber").InnerText;
            }

            if (settingsComponent.SelectSingleNode("parameters/BackupFolder") != null)
            {
                if (serverSettings.SelectSingleNode("BackupFolder") == null)
                {
                    serverSettings.AppendChild(serverSettingsDocument.CreateNode(XmlNodeType.Element, "BackupFolder", null));
                }
                serverSettings.SelectSingleNode("BackupFolder").InnerText = settingsComponent.SelectSingleNode("parameters/BackupFolder").InnerText;
            }

            serverSettingsDocument.Save(serverSettingsFilePath);
        }

        /// <summary>
        /// Despliega un fichero de configuración, dada una ruta y un nombre destino.
        /// </summary>
        /// <param name="resourceName"></param>
        /// <param name="targetFileName"></param>
        private static void DeployConfigurationFile(string resourceName, string targetFileName)
        {
            var targetFilePath = Path.Combine(Util.GetInstallPath(), targetFileName);

            // Resource names carry this prefix, e.g. "log4net.config" is read as
            // "CALVILIO.POS.Updater.log4net.config".
            var resource = "CALVILIO.POS.Updater." + resourceName;
            Util.Log.Debug(string.Format("Copiando {0}", targetFileName));
            Util.ExtractResourceToFile(resource, targetFilePath);
        }
    }
}
