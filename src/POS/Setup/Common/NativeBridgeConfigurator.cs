using System;
using System.Diagnostics;
using System.Windows.Forms;
using CALVILIO.POS.Setup.Common;
using CALVILIO.POS.Setup.Common.UI;

namespace CALVILIO.POS.Setup.Common
{
    public class NativeBridgeConfigurator
    {
        private const int NATIVE_BRIDGE_PORT = 1988;

        public void Configure()
        {
            string urlPrefix = $"http://+:{NATIVE_BRIDGE_PORT}/";

            // Deleting first stops the add from failing because a reservation for the prefix
            // already exists. The delete's exit code is never checked, so a missing earlier entry
            // does not stop configuration.
            RemovePreviousUrlAcl(urlPrefix);

            // The SDDL D:(A;;GX;;;BU) grants generic execute to the Builtin Users group, which
            // lets non-elevated processes register this prefix.
            var psiaddUrlAcl = new ProcessStartInfo
            {
                CreateNoWindow = true,
                WindowStyle = ProcessWindowStyle.Hidden,
                FileName = "netsh",
                Arguments = "http add urlacl url=" + urlPrefix +
                " sddl=\"D:(A;;GX;;;BU)\"",
                RedirectStandardOutput = true,
                UseShellExecute = false
            };

            using var process = Process.Start(psiaddUrlAcl);

            // ReadToEnd returns only when netsh closes its output, so the 30-second timeout below
            // starts counting after the output has been read, not from the start of the run.
            string netshOutput = process.StandardOutput.ReadToEnd();
            Console.WriteLine(netshOutput);

            // Timeout in NetSh
            if (!process.WaitForExit((int)TimeSpan.FromSeconds(30).TotalMilliseconds))
            {
                throw new TimeoutException("Timeout while adding urlacl entry");
            }

            // On failure, the text netsh printed becomes the exception message.
            if (process.ExitCode != 0)
            {
                throw new InvalidOperationException(netshOutput);
            }
        }

        private void RemovePreviousUrlAcl(string urlPrefix)
        {
            var psideleteUrlAcl = new ProcessStartInfo
            {
                CreateNoWindow = true,
                WindowStyle = ProcessWindowStyle.Hidden,
                FileName = "netsh",
                Arguments = "http delete urlacl url=" + urlPrefix,
                RedirectStandardOutput = true,
                UseShellExecute = false
            };

            using var processDeleteUrlAcl = Process.Start(psideleteUrlAcl);

            // Timeout in NetSh
            if (!processDeleteUrlAcl.WaitForExit((int)TimeSpan.FromSeconds(30).TotalMilliseconds))
            {
                throw new TimeoutException("Timeout while deleting previous urlacl entry");
            }
        }
    }
}
