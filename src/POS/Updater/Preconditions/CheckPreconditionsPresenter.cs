/*
 * Decides whether the updater may proceed. Run checks the Windows version, .NET 4.8, a 64-bit OS,
 * administrator rights and an existing install path. When the server is installed, it also checks
 * the SQL Server version and the versions reported by hub workplaces. It then checks for msiexec
 * and compares the installed version with this assembly's. Each failed check throws
 * ApplicationException with a message for the user, and false is returned only when the user
 * declines at the incompatible-workplace dialog. The Ágora service and programs are stopped only
 * after every check has passed, so a failed check leaves them running.
 */
using System;
using CALVILIO.POS.Setup.Common;
using Microsoft.Win32;
using CALVILIO.POS.Updater.AgoraUpdate;
using System.Data.SqlClient;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Security.Principal;
using System.Windows.Forms;
using System.Linq;
using System.Collections.Generic;
using CALVILIO.Common.Extensions;
using CALVILIO.POS.Setup.Common.UI;

namespace CALVILIO.POS.Updater.Preconditions
{
    public class CheckPreconditionsPresenter
    {
        /// <summary>
        /// The lowest version a workplace may report. It is compared as a System.Version, so
        /// "6.8.3" means major 6, minor 8, build 3.
        /// </summary>
        private const string MINIMUM_COMPATIBLE_VERSION = "6.8.3";

        public bool Run()
        {
            if (!WindowsUtils.IsOSSupported())
            {
                throw new ApplicationException("Su versión de Windows no está soportada. Ágora requiere al menos Windows 10 1607 (build 14393) o Windows Server 2016, o superior");
            }
            if (!WindowsUtils.IsNet48Suppported())
            {
                throw new ApplicationException("Su versión de .NET Framework no está soportada. Ágora requiere al menos .NET Framework 4.8.");
            }
            if (!WindowsUtils.Is64BitOperatingSystem())
            {
                throw new ApplicationException("Su versión de Windows no está soportada. Ágora requiere un sistema operativo de 64 bits.");
            }

            bool userIsAdmin = (new WindowsPrincipal(WindowsIdentity.GetCurrent())).IsInRole(WindowsBuiltInRole.Administrator);
            if (!userIsAdmin)
            {
                throw new ApplicationException("Para actualizar Ágora es necesario tener privilegios de Administrador.");
            }

            // Later steps combine this path with hibernate.cfg.xml and CALVILIO.Pos.Common.dll, so
            // an empty result must stop here.
            if (string.IsNullOrEmpty(Util.GetInstallPath()))
            {
                throw new ApplicationException("Ágora no se encuentra instalado, no es posible realizar la actualización del producto.");
            }

            if (Util.IsAgoraServerInstalled)
            {
                // Throws only when the SQL Server is older than required. An unreachable database
                // is only logged, so the update continues without this check.
                AssertIsSQLVersionCompatible();
                if (!ConfirmIncompatibleWorkplaceVersions())
                {
                    // El usuario ha decidido no continuar
                    return false;
                }
            }

            bool MSIExecExists = File.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "msiexec.exe"));
            if (!MSIExecExists)
            {
                throw new ApplicationException("Ágora no se puede actualizar, porque su equipo no dipone de " +
                    "Microsoft Windows Installer®. Podrá encontrarlo en la página de Microsoft.");
            }

            if (Util.IsAnyAgoraComponentInstalled)
            {
                Version installedVersion = AssemblyName.GetAssemblyName(Path.Combine(Util.GetInstallPath(), "CALVILIO.Pos.Common.dll")).Version;
                Version myVersion = Assembly.GetExecutingAssembly().GetName().Version;

                if (installedVersion.Equals(myVersion))
                {
                    throw new ApplicationException("Ágora ya está actualizada a la última versión.");
                }
                else if (installedVersion > myVersion)
                {
                    throw new ApplicationException("Ágora ya dispone de una versión más moderna.");
                }
            }

            try
            {
                // The wait cursor covers the blocking service stop and process kills. The finally
                // block restores it even when KillRequiredApplications throws.
                Cursor.Current = Cursors.WaitCursor;
                AgoraProcessManager.KillRequiredApplications();
                return true;
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        private static bool ConfirmIncompatibleWorkplaceVersions()
        {
            var incompatibleVersions = GetIncompatibleWorkplaceVersions();
            // With no incompatible workplaces, or no hub installed, no dialog is shown and the
            // update continues.
            if (!incompatibleVersions.Any())
            {
                return true;
            }

            // The dialog lists workplaces sorted by name, and only an OK result lets the update
            // continue.
            using (var dlg = new IncompatibleHubUpdateForm(incompatibleVersions.OrderBy(x => x.Name).ToArray()))
            {

                bool doContinue = (dlg.ShowDialog() == DialogResult.OK);
                if (doContinue)
                {
                    Util.Log.Debug("El usuario ha decido continuar con la instalación aunque existen versiones de locales incompatibles.");
                }

                return doContinue;
            }
        }

        private static WorkplaceVersion[] GetIncompatibleWorkplaceVersions()
        {
            // Without the hub there are no workplace records to read, so no database connection is
            // opened.
            if (!Util.IsAgoraHubInstalled)
            {
                return Array.Empty<WorkplaceVersion>();
            }

            using (var connection = new SqlConnection(GetConnectionString()))
            {
                connection.Open();
                // Joins each workplace's HubComms row to the workplace name and skips workplaces
                // with a DeletionDate. A workplace without a HubComms row is not returned.
                using (var command = new SqlCommand("select w.[Name], hc.CheckVersion from HubComms hc inner join Workplace w on hc.WorkplaceId = w.Id " +
                    "where w.DeletionDate is null"))
                {
                    command.Connection = connection;
                    var result = new List<WorkplaceVersion>();
                    var reader = command.ExecuteReader();
                    while (reader.Read())
                    {
                        string checkVersion = reader.GetString(1);
                        if (IsIncompatibleVersion(checkVersion))
                        {
                            // An empty version counts as incompatible and is listed as Desconocida
                            // rather than left blank.
                            result.Add(new WorkplaceVersion
                            {
                                Name = reader.GetString(0),
                                Version = string.IsNullOrEmpty(checkVersion) ? "Desconocida" : checkVersion
                            });
                        }
                    }

                    return result.ToArray();
                }
            }
        }

        private static bool IsIncompatibleVersion(string versionText)
        {
            // A missing version is treated as incompatible rather than assumed current.
            if (string.IsNullOrEmpty(versionText))
            {
                return true;
            }

            var minVersion = new Version(MINIMUM_COMPATIBLE_VERSION);
            // Version compares numerically: "6.8.2" is below 6.8.3 and incompatible, "6.8.3" is
            // not, and "6.10" is newer. Text that is not a version number makes the Version
            // constructor throw, which ends Run.
            return new Version(versionText) < minVersion;
        }

        private void AssertIsSQLVersionCompatible()
        {
            try
            {
                using (var connection = new SqlConnection(GetConnectionString()))
                {
                    connection.Open();
                    using (SqlCommand command = new SqlCommand("SELECT SERVERPROPERTY('productversion')"))
                    {
                        command.Connection = connection;

                        // SERVERPROPERTY('productversion') returns text such as "12.0.2000.8".
                        // Only the part before the first dot is used, so 12 passes and 11 throws.
                        int version = Convert.ToInt32(Convert.ToString(command.ExecuteScalar()).Split('.')[0]);
                        if (version < 12)
                        {
                            throw new ApplicationException("Esta versión sólo es compatible con SQL Server 2014 o superior.");
                        }
                    }
                }
            }
            catch (SqlException ex)
            {
                // Only SqlException is caught here, so connection problems are logged and ignored.
                // The ApplicationException thrown above still reaches Run.
                Util.Log.Debug("No se pudo obtener conexión con el servidor de base de datos. {0}".F(ex.Message));
            }
        }

        private static string GetConnectionString()
        {
            string hibernateCfgFile = Path.Combine(Util.GetInstallPath(), "hibernate.cfg.xml");

            var hibernateCfg = new XmlDocument();
            hibernateCfg.Load(hibernateCfgFile);

            var ns = new XmlNamespaceManager(hibernateCfg.NameTable);
            // The file's elements are in the NHibernate 2.2 namespace, so the XPath must use a
            // registered prefix. Unprefixed names would match nothing.
            ns.AddNamespace("nh", "urn:nhibernate-configuration-2.2");

            XmlNode connectionString = hibernateCfg.SelectSingleNode("/nh:hibernate-configuration/nh:session-factory/nh:property[@name='connection.connection_string']", ns);

            // If the connection.connection_string property is missing, SelectSingleNode returns
            // null and this line throws NullReferenceException.
            return connectionString.InnerText;
        }
    }
}
