/*
 * Extracts the embedded data.msi into the temp folder, runs it silently, deletes it and maps the
 * installer exit code to a result: true when a reboot is needed, false on plain success, an
 * ApplicationException for any other code.
 */
using System;
using CALVILIO.POS.Setup.Common;
using System.IO;

namespace CALVILIO.POS.Updater.AgoraUpdate
{
    public class AgoraMsiUpdater
    {
        private const int MSI_EXIT_CODE_REBOOT_REQUIRED = 3010;

        public bool Update()
        {
            string msiFile = Path.Combine(Path.GetTempPath(), "data.msi");

            Util.ExtractResourceToFile("CALVILIO.POS.Updater.data.msi", msiFile);

            Util.Log.Debug(string.Format("Msi incrustado, extraído a {0}", msiFile));

            Util.Log.Debug(string.Format("Ejecutando {0}", msiFile));
            int exitCode = Util.ExecuteMsiUsingSilentMode(msiFile);
            Util.Log.Debug(string.Format("Aplicación actualizada. Con exitCode = {0}", exitCode));

            // The file is deleted before the exit code is checked, so it is removed even when the
            // update then fails.
            File.Delete(msiFile);
            Util.Log.Debug(string.Format("Eliminado {0}", msiFile));

            switch (exitCode)
            {
                case 0:
                case MSI_EXIT_CODE_REBOOT_REQUIRED:
                    // Exit code 0 returns false and 3010 returns true.
                    return exitCode == MSI_EXIT_CODE_REBOOT_REQUIRED;
                default:
                    throw new ApplicationException(string.Format("No se pudo actualizar Ágora. Código de Error de msiexec.exe: {0}", exitCode));
            }
        }
    }
}
