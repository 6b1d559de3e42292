/*
 * Applies a security template, stored as an embedded resource, to the local security policy and
 * user-rights assignments by running secedit.exe. Apply shows a wait form and runs ApplyPolicies
 * inside it, passing the result out through a captured local. ApplyPolicies extracts the resource
 * to SecurityConfig.inf in the temp folder, runs secedit against it and logs its output. Failures
 * are shown in a dialog and logged, not thrown.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using CALVILIO.POS.Setup.Common.UI;
using System.IO;

namespace CALVILIO.POS.Setup.Common
{
    public class SecurityPolicyManager
    {
        public int Apply(string embeddedResourceWithSecurityConfiguration)
        {
            int result = 0;
            UIFacade.ShowWaitFormWhileRunning("Actualizando configuración del sistema. Por favor, espere...", _ =>
            {
                // ApplyPolicies returns 0 on every path, success or failure, so the value passed
                // back never signals an error.
                result = ApplyPolicies(embeddedResourceWithSecurityConfiguration);
            });
            return result;
        }

        private static int ApplyPolicies(string embeddedResourceWithSecurityConfiguration)
        {
            Util.Log.Debug("Actualizando configuración de seguridad");

            try
            {
                Util.Log.Debug("Extrayendo fichero de configuración");
                // The file name is fixed, so each run overwrites the file extracted by the
                // previous run.
                string tempFile = Path.Combine(Path.GetTempPath(), "SecurityConfig.inf");
                Util.ExtractResourceToFile(embeddedResourceWithSecurityConfiguration, tempFile);
                Util.Log.Debug($"Fichero extraído a {tempFile}");

                // {0} is used twice: for %TEMP%\SecurityConfig.inf, the log goes to
                // %TEMP%\SecurityConfig.inf.log. dummy.sdb is a relative path, so it lands in the
                // working directory set below. /OVERWRITE replaces that database's contents, and
                // /QUIET suppresses prompts.
                const string COMMAND = "/CONFIGURE /CFG \"{0}\" /DB dummy.sdb /OVERWRITE /AREAS SECURITYPOLICY USER_RIGHTS /LOG \"{0}.log\" /QUIET";

                using var process = new Process
                {
                    StartInfo = new ProcessStartInfo
                    {
                        FileName = "secedit.exe",
                        Arguments = string.Format(COMMAND, tempFile),
                        CreateNoWindow = true,
                        WindowStyle = ProcessWindowStyle.Hidden,
                        WorkingDirectory = Path.GetTempPath(),
                        UseShellExecute = false
                    }
                };
                Util.Log.Debug($"Ejecutando {process.StartInfo.FileName} {process.StartInfo.Arguments} en {process.StartInfo.WorkingDirectory}");
                // Redirection must be set before Start and requires UseShellExecute to be false,
                // as set above. Both streams are read only after WaitForExit.
                process.StartInfo.RedirectStandardOutput = true;
                process.StartInfo.RedirectStandardError = true;
                process.Start();
                process.WaitForExit();
                var message = process.StandardOutput.ReadToEnd();
                var errorMessage = process.StandardError.ReadToEnd();
                Util.Log.Debug($"Salida del proceso: {message}");
                Util.Log.Debug($"Errores del proceso: {errorMessage}");
                if (process.ExitCode != 0)
                {
                    // This is thrown inside the try, so a nonzero exit code is handled by the
                    // catch below like any other failure.
                    throw new System.Exception($"El proceso secedit.exe finalizó con código de error {process.ExitCode}");
                }
                Util.Log.Debug($"Proceso finalizado con código de retorno: {process.ExitCode}");
            }
            catch (Exception e)
            {
                // ShowError takes a format string with arguments, so {0} is filled with the
                // exception message.
                UIFacade.ShowError("No ha sido posible actualizar la configuración del sistema: {0}", e.Message);
                Util.Log.Fatal("Ha ocurrido un error al actualizar la configuración de seguridad", e);
            }

            return 0;
        }
    }
}
