/*
 * Gives the licensing library details of this installation: the product name from this assembly's
 * attribute, and the version and folder of the installed application. Version checks are always
 * skipped.
 */
namespace CALVILIO.POS.Updater.Licensing
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Reflection;

    using CALVILIO.POS.Licensing;
    using CALVILIO.POS.Setup.Common;

    using Log = CALVILIO.POS.Setup.Common.Util.Log;

    public class LicensingEnvironment : ILicensingEnvironment
    {
        public bool SkipVersionCheck => true;

        /// <summary>
        /// First throws if the assembly has no product attribute.
        /// </summary>
        public string ProductName =>
            Assembly.GetExecutingAssembly()
                .GetCustomAttributes(typeof(AssemblyProductAttribute), false)
                .Cast<AssemblyProductAttribute>()
                .First()
                .Product;

        public string ApplicationVersion
        {
            get
            {
                // Both this getter and ApplicationLocation throw when no application component is
                // installed.
                if (!Util.IsAnyAgoraComponentInstalled)
                {
                    throw new InvalidOperationException(
                        "No se puede obtener la versión si Ágorá no está instalado");
                }

                return AssemblyName
                       .GetAssemblyName(Path.Combine(Util.GetInstallPath(), "CALVILIO.POS.Common.dll"))
                       .Version.ToString(3);
            }
        }

        public string ApplicationLocation
        {
            get
            {
                if (Util.IsAnyAgoraComponentInstalled)
                {
                    return Util.GetInstallPath();
                }

                throw new InvalidOperationException(
                    "No se puede obtener la ruta de instalación si Ágorá no está instalado");
            }
        }
    }
}
