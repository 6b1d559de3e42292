/*
 * Runs a whole update on the STA thread. First the preconditions, then the licence upgrade behind
 * a wait form. After that come the installer, file deployment, settings, security policy and
 * native bridge, and last the restart of the server and applications.
 */
using System;
using CALVILIO.POS.Setup.Common;
using CALVILIO.POS.Setup.Common.UI;
using CALVILIO.POS.Updater.AgoraUpdate;
using CALVILIO.POS.Updater.ConfigurationUpdates;
using CALVILIO.POS.Updater.DeployVersion;
using CALVILIO.POS.Updater.Licensing;
using CALVILIO.POS.Updater.Preconditions;

namespace CALVILIO.POS.Updater
{
    public static class Program
    {
        /// <summary>
        /// Checks the preconditions, upgrades the licences, installs the new version and starts it
        /// again. Each step stops the update when it refuses.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            // It is attached first so that an exception in any later step reaches the handler.
            new GlobalExceptionHandler().AttachToUnhandledExceptions();
            if (!new CheckPreconditionsPresenter().Run())
            {
                return;
            }

            DummyMac.GenerateIfNeeded();
            // The flag is set inside the action on a worker thread. ShowWaitFormWhileRunning
            // returns only after the form closes, so the value is final when read below.
            var licensesUpgraded = false;
            // An exception from UpgradeLicenses is rethrown here once the wait form has closed.
            UIFacade.ShowWaitFormWhileRunning("Actualizando licencias. Por favor, espere...",
                waitForm => licensesUpgraded = new LicenseUpgrader().UpgradeLicenses(waitForm));
            if (!licensesUpgraded)
            {
                return;
            }

            // The reboot flag is only checked after the remaining steps, so they still run when a
            // reboot is pending.
            var rebootRequired = new AgoraMsiUpdater().Update();
            new FilesDeployer().Deploy();
            // This runs only when AgoraServer.exe is in the install folder.
            if (Util.IsAgoraServerInstalled)
            {
                new HibernateSettingsUpdater().Update();
            }

            new VersionDeployer().Deploy();
            new SecurityPolicyManager().Apply("CALVILIO.POS.Updater.SecurityConfig.inf");
            new NativeBridgeConfigurator().Configure();
            if (rebootRequired)
            {
                // Ágora starts again with Windows once the installer's reboot is done.
                Util.Log.Debug("El instalador requiere reiniciar el equipo; Ágora se iniciará tras el reinicio");
                return;
            }

            AgoraProcessManager.RestartServerIfInstalled();
            AgoraProcessManager.ExecuteRequiredApplicationsAfterInstall();
        }
    }
}
