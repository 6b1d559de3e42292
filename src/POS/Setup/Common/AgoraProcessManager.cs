/*
 * Starts, launches and ends the Ágora service and desktop programs around an install or update.
 * RestartServerIfInstalled and ExecuteRequiredApplicationsAfterInstall do their work inside a wait
 * form. The first starts the "Ágora" service and polls for a flag file. The second launches
 * programs from the install folder through ExecuteFromInstallPath. KillRequiredApplications works
 * the other way: it stops the service and waits until it reports Stopped, then kills any running
 * process whose name is in a fixed list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.ServiceProcess;
using System.Threading;

namespace CALVILIO.POS.Setup.Common
{
    public static class AgoraProcessManager
    {
        public static void RestartServerIfInstalled()
        {
            if (!Util.IsAgoraServerInstalled)
            {
                return;
            }

            UI.UIFacade.ShowWaitFormWhileRunning("Iniciando servicio de Ágora. Por favor, espere...", _ =>
            {
                string serviceName = "Ágora";
                var winService = new ServiceController(serviceName);
                // Only a Stopped service is started. In any other state, such as already running,
                // the start is skipped, but the flag-file wait below still runs.
                if (winService.Status == ServiceControllerStatus.Stopped)
                {
                    winService.Start();
                }

                // Polls every 100 ms for the flag file, for at most 30 seconds. On timeout the
                // loop just ends and the method returns with no error, so a caller cannot tell a
                // started server from a slow one.
                DateTime startTime = DateTime.Now;
                while (DateTime.Now - startTime < TimeSpan.FromSeconds(30) &&
                    !File.Exists(Util.ServerStartedFlagFile))
                {
                    Thread.Sleep(100);
                }
            });
        }
        public static void ExecuteRequiredApplicationsAfterInstall(bool restartAgoraPos = false)
        {
            UI.UIFacade.ShowWaitFormWhileRunning("Ejecutando Ágora. Por favor, espere...", _ =>
            {
                if (Util.IsAgoraServerInstalled)
                {
                    // Neither launch waits for the program to become idle, so the wait form closes
                    // as soon as both processes have been started.
                    ExecuteFromInstallPath("ServerCfg.exe", waitForInputIdle: false);
                }

                if (restartAgoraPos)
                {
                    ExecuteFromInstallPath("pos\\AgoraPos.exe", waitForInputIdle: false);
                }
            });
        }

        private static void ExecuteFromInstallPath(string filename, bool waitForInputIdle)
        {
            string installPath = Util.GetInstallPath();
            // filename may include a subfolder, as in pos\AgoraPos.exe, which resolves under the
            // install path. The working directory is also set to the install path.
            string path = Path.Combine(installPath, filename);
            Util.Log.Debug($"Ejecutando {path}");
            var psi = new ProcessStartInfo
            {
                FileName = path,
                WorkingDirectory = installPath
            };
            var process = new Process { StartInfo = psi };
            process.Start();
            if (waitForInputIdle)
                process.WaitForInputIdle();
        }

        public static void KillRequiredApplications()
        {
            var services = new List<ServiceController>(ServiceController.GetServices());
            if (services.Find(s => s.ServiceName == "Ágora") != null)
            {
                var controller = new ServiceController("Ágora");
                if (controller.Status != ServiceControllerStatus.Stopped)
                {
                    controller.Stop();
                    // TimeSpan.MaxValue makes this block until the service reaches Stopped, with
                    // no practical time limit, before any process below is killed.
                    controller.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.MaxValue);
                }
            }

            var applicationNames = new List<string>
            {
                "PosCfg", "Agora", "AgoraAdmin", "RemoteSupport", "Wizard", "ServerCfg", "AgoraServer", "NativeBridge", "AgoraPos"
            };

            foreach (var p in Process.GetProcesses())
            {
                // ProcessName carries no .exe extension, and List.Contains uses exact,
                // case-sensitive string equality, so only these exact spellings match.
                if (applicationNames.Contains(p.ProcessName))
                {
                    if (p.HasExited)
                    {
                        Util.Log.Debug($"No es necesario cerrar el proceso {p.ProcessName} porque ya ha terminado");
                    }
                    else
                    {
                        Util.Log.Debug($"Intentando cerrar proceso {p.ProcessName}");
                        // Kill does not wait for the process to end, so it may still be exiting
                        // when this method returns.
                        p.Kill();
                        Util.Log.Debug($"Proceso {p.ProcessName} cerrado");
                    }
                }
            }
        }
    }
}
