/*
 * Answers questions about the installed product from the InstallPath registry value under
 * AGORA_KEY and the files in that folder. It also offers shared setup actions: a log, copying an
 * embedded resource to disk and running an MSI silently. The install-based properties call
 * GetInstallPath each time, so they reflect the registry at the moment of the call.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Microsoft.Win32;

namespace CALVILIO.POS.Setup.Common
{
    /// <summary>
    /// The installed product as the registry and the install folder describe it.
    /// </summary>
    public static class Util
    {
        private const string AGORA_KEY = @"Software\CALVILIO Microelectronics\Agora";

        /// <summary>
        /// The setup programs' log: one file in the user's temp folder.
        /// </summary>
        public static class Log
        {
            /// <summary>
            /// The global:: qualifier is needed because inside Util the name Log means this nested
            /// class, not the namespace's Log class.
            /// </summary>
            private static readonly ILog log = new global::CALVILIO.POS.Setup.Common.Log("CALVILIO.POS.Setup.log");

            public static void Debug(string msg)
            {
                log.Debug(msg);
            }

            public static void Error(string message, Exception ex)
            {
                log.Error(message, ex);
            }

            public static void Fatal(string message, Exception ex)
            {
                log.Fatal(message, ex);
            }
        }

        /// <summary>
        /// InstallPath from the registry, or null when the product was never installed.
        /// </summary>
        public static string GetInstallPath()
        {
            // The key is null when it is missing from the 64-bit view, and the path is then null
            // too.
            using (var key = Registry64.Open(RegistryHive.LocalMachine, AGORA_KEY))
            {
                return key?.GetStringValue("InstallPath");
            }
        }

        public static bool IsAnyAgoraComponentInstalled => IsInstalledIn(GetInstallPath());

        public static bool IsAgoraServerInstalled => IsServerInstalledIn(GetInstallPath());

        /// <summary>
        /// An InstallPath whose folder no longer exists counts as not installed.
        /// </summary>
        private static bool IsInstalledIn(string installPath) => !string.IsNullOrEmpty(installPath) && Directory.Exists(installPath);

        /// <summary>
        /// The server counts as installed only when AgoraServer.exe is in that folder.
        /// </summary>
        private static bool IsServerInstalledIn(string installPath) => IsInstalledIn(installPath) && File.Exists(Path.Combine(installPath, "AgoraServer.exe"));

        public static bool IsAgoraHubInstalled
        {
            get
            {
                var installPath = GetInstallPath();
                if (!IsServerInstalledIn(installPath))
                {
                    return false;
                }

                var settingsFile = Path.Combine(installPath, "server.settings.xml");
                if (!File.Exists(settingsFile))
                {
                    return false;
                }

                var settings = new XmlDocument();
                settings.Load(settingsFile);
                // Only a Hub element whose trimmed text is true, in any letter case, counts. A
                // missing element gives null here and therefore false.
                return string.Equals(settings.SelectSingleNode("/ServerSettings/Hub")?.InnerText.Trim(), "true", StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Path.Combine throws ArgumentNullException when GetInstallPath gives null, so these three
        /// paths need an installed product.
        /// </summary>
        public static string ServerStartedFlagFile => Path.Combine(GetInstallPath(), "server.started");

        public static string AvailableUpdateFileFlag => Path.Combine(GetInstallPath(), "shared", "updates", "update.available");

        public static string HibernateConfigFile => Path.Combine(GetInstallPath(), "hibernate.cfg.xml");

        /// <summary>
        /// The running program's version, as x.y.z.
        /// </summary>
        public static string Version => (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version.ToString(3);

        /// <summary>
        /// Writes a manifest resource of whichever loaded assembly holds it to file.
        /// </summary>
        public static void ExtractResourceToFile(string resource, string file)
        {
            // Dynamic assemblies are skipped because GetManifestResourceNames throws
            // NotSupportedException on them. When several assemblies hold the name, the first one
            // loaded wins.
            var assembly = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic)
                .FirstOrDefault(a => a.GetManifestResourceNames().Contains(resource));
            if (assembly == null)
            {
                throw new InvalidOperationException($"No se encuentra el recurso {resource}");
            }

            // File.Create replaces any existing file of that name.
            using (var source = assembly.GetManifestResourceStream(resource))
            using (var target = File.Create(file))
            {
                source.CopyTo(target);
            }
        }

        /// <summary>
        /// Runs msiexec.exe from the system folder silently and without restarting; returns its exit code.
        /// </summary>
        public static int ExecuteMsiUsingSilentMode(string file)
        {
            // /qn runs with no UI and /norestart stops msiexec from rebooting. The caller then
            // learns of a needed reboot from the exit code, for example 3010.
            var msiexec = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "msiexec.exe");
            using (var process = Process.Start(new ProcessStartInfo(msiexec, $"/i \"{file}\" /qn /norestart") { UseShellExecute = false }))
            {
                // Blocks the caller until the installer ends.
                process.WaitForExit();
                return process.ExitCode;
            }
        }
    }
}
