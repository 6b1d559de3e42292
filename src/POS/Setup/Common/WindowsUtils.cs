/*
 * Checks that this machine meets the setup's requirements by reading the Windows build number and
 * the .NET Framework release from the registry.
 */
using System;
using Microsoft.Win32;

namespace CALVILIO.POS.Setup.Common
{
    public static class WindowsUtils
    {
        private const int MINIMUM_BUILD = 14393;
        private const int NET48_RELEASE = 528040;

        /// <summary>
        /// Windows 10 1607 (build 14393), Windows Server 2016 or later.
        /// </summary>
        public static bool IsOSSupported()
        {
            var build = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion", "CurrentBuildNumber", null);
            // A missing or non-numeric value counts as unsupported. A build of 17763 passes, since
            // it is at least 14393.
            return int.TryParse(build as string, out var number) && number >= MINIMUM_BUILD;
        }

        public static bool Is64BitOperatingSystem()
        {
            return Environment.Is64BitOperatingSystem;
        }

        public static bool IsNet48Suppported()
        {
            var release = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full", "Release", null);
            // Release is a DWORD, which GetValue boxes as int. A missing key gives null, which
            // fails the pattern and so returns false.
            return release is int value && value >= NET48_RELEASE;
        }
    }
}
