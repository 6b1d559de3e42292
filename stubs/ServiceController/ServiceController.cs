// Stand-in for the Windows service manager's System.ServiceProcess.ServiceController, which Mono
// does not implement. Services are declared in the folder named by CALVILIO_SERVICES_DIR: one
// file a service, named after it, holding the shell command that runs it. Start runs that command
// and records its process in <name>.pid beside it; the service is Running while that process lives.
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

namespace System.ServiceProcess
{
    public enum ServiceControllerStatus
    {
        Stopped = 1,
        Running = 4
    }

    public class ServiceController
    {
        public ServiceController(string name)
        {
            this.ServiceName = name;
        }

        public string ServiceName { get; }

        private static string Folder => Environment.GetEnvironmentVariable("CALVILIO_SERVICES_DIR") ?? "services";

        private string CommandFile => Path.Combine(Folder, this.ServiceName);

        private string PidFile => this.CommandFile + ".pid";

        public static ServiceController[] GetServices()
        {
            if (!Directory.Exists(Folder))
            {
                return new ServiceController[0];
            }

            return Directory.GetFiles(Folder).Where(f => !f.EndsWith(".pid")).Select(f => new ServiceController(Path.GetFileName(f))).ToArray();
        }

        public ServiceControllerStatus Status => this.IsAlive() ? ServiceControllerStatus.Running : ServiceControllerStatus.Stopped;

        private int? Pid => File.Exists(this.PidFile) && int.TryParse(File.ReadAllText(this.PidFile).Trim(), out var pid) ? pid : (int?)null;

        private bool IsAlive()
        {
            var stat = "/proc/" + this.Pid + "/stat";
            // A process that has ended but is not yet reaped shows state Z.
            return this.Pid != null && File.Exists(stat) && File.ReadAllText(stat).Split(')').Last().Trim()[0] != 'Z';
        }

        public void Start()
        {
            if (!File.Exists(this.CommandFile))
            {
                throw new InvalidOperationException($"Service {this.ServiceName} was not found.");
            }

            var process = Process.Start(new ProcessStartInfo("/bin/sh", "-c \"exec " + File.ReadAllText(this.CommandFile).Trim().Replace("\"", "\\\"") + "\"") { UseShellExecute = false });
            File.WriteAllText(this.PidFile, process.Id.ToString());
        }

        public void Stop()
        {
            if (this.IsAlive())
            {
                var process = Process.GetProcessById(this.Pid.Value);
                process.Kill();
                process.WaitForExit(10000);
            }
        }

        public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout)
        {
            var started = DateTime.UtcNow;
            while (this.Status != desiredStatus)
            {
                if (timeout != TimeSpan.MaxValue && DateTime.UtcNow - started > timeout)
                {
                    throw new TimeoutException($"Service {this.ServiceName} did not reach {desiredStatus}.");
                }

                Thread.Sleep(100);
            }
        }
    }
}
