/*
 * Checks, before a fresh install, that the machine runs a supported 64-bit Windows with .NET
 * Framework 4.8, that the user is an administrator, and that no Ágora component is installed yet.
 * Check stops at the first failing test, logs and shows its message once, and returns false. It
 * returns true only when every test has passed.
 */
using System.Security.Principal;
using CALVILIO.POS.Setup.Common.UI;

namespace CALVILIO.POS.Setup.Common
{
    public class InstallationPrerequisites
    {
        public bool Check()
        {
            if (!WindowsUtils.IsOSSupported())
            {
                ShowMessage("Su versión de Windows no está soportada. Ágora requiere al menos Windows 10 1607 (build 14393) o Windows Server 2016, o superior.");
                return false;
            }

            if (!WindowsUtils.Is64BitOperatingSystem())
            {
                ShowMessage("Su versión de Windows no está soportada. Ágora requiere un sistema operativo de 64 bits.");
                return false;
            }

            if (!WindowsUtils.IsNet48Suppported())
            {
                ShowMessage("Su versión de .NET Framework no está soportada. Ágora requiere al menos .NET Framework 4.8.");
                return false;
            }

            bool userIsAdmin = (new WindowsPrincipal(WindowsIdentity.GetCurrent())).IsInRole(WindowsBuiltInRole.Administrator);
            if (!userIsAdmin)
            {
                ShowMessage("Para instalar Ágora es necesario tener privilegios de Administrador.");
                return false;
            }

            // Any installed component blocks the install outright rather than offering an upgrade
            // path here.
            if (Util.IsAnyAgoraComponentInstalled)
            {
                ShowMessage("Ya está instalada una versión de Ágora, continuar con la instalación podría provocar la pérdida irremediable de todos sus datos, por lo que la instalación será cancelada.\r\n" +
                      "Para actualizarla consulte con su distribuidor.");
                return false;
            }

            return true;
        }

        private static void ShowMessage(string message)
        {
            // The message is logged before the dialog is shown, so the reason is on record even if
            // showing the dialog fails.
            Util.Log.Debug(message);
            UIFacade.ShowError(message);
        }
    }
}
