using CALVILIO.POS.Setup.Common;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace CALVILIO.POS.Updater.DeployVersion
{
    public class VersionDeployer
    {
        public void Deploy()
        {
            // Without the server installed, nothing is touched, not even the pending-update flag.
            if (!Util.IsAgoraServerInstalled)
            {
                Util.Log.Debug("El servidor no se encuentra instalado y no se procederá a desplegar versiones...");
                return;
            }

            Util.Log.Debug("Borrando fichero de actualizaciones pendientes...");
            if (File.Exists(Util.AvailableUpdateFileFlag))
            {
                File.Delete(Util.AvailableUpdateFileFlag);
            }

            Util.Log.Debug("Borrando versión.xml de actualizaciones anteriores...");
            string localUpdatesPath = Path.Combine(Util.GetInstallPath(), @"shared\updates");
            var versionFile = Path.Combine(localUpdatesPath, "version.xml");
            if (File.Exists(versionFile))
            {
                File.Delete(versionFile);
            }

            Util.Log.Debug("Borrando ejecutables de actualizaciones anteriores...");
            foreach (string updateFile in Directory.GetFiles(localUpdatesPath, "*.exe", SearchOption.TopDirectoryOnly))
            {
                //Remove readonly attribute
                File.SetAttributes(updateFile, File.GetAttributes(updateFile) & ~FileAttributes.ReadOnly);
                File.Delete(updateFile);
            }

            //Copy the setup file as _new_ setup file
            var setupFilePath = Assembly.GetExecutingAssembly().Location;
            Util.Log.Debug(string.Format("Desplegando el nuevo setup {0}", setupFilePath));
            var destinationSetupFilePath = Path.Combine(localUpdatesPath, string.Format("setup.{0}.exe", Application.ProductVersion));
            // Overwrite is true, so redeploying the same version replaces an existing copy; older
            // setup executables were already removed above.
            System.IO.File.Copy(setupFilePath, destinationSetupFilePath, true);
            Util.Log.Debug(string.Format("Desplegado como {0}", destinationSetupFilePath));
        }
    }
}
