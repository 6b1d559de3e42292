/*
 * Starts external programs through System.Diagnostics.Process, can wait for one to finish within a
 * timeout, and can kill a running process found by its name.
 */
using System;
using System.Diagnostics;

namespace CALVILIO.Common.System.Impl
{
    public class ProcessManager : IProcessManager
    {
        #region Implementation of IProcessManager

        public void Run(string fileName)
        {
            Process.Start(fileName, String.Empty);
        }

        public void Run(String fileName, String arguments)
        {
            Process.Start(fileName, arguments);
        }

        /// <summary>
        /// The timeout is cut to whole milliseconds. If WaitForExit returns false, the method
        /// throws a TimeoutException. The process is not killed and keeps running, while the
        /// Process handle is disposed.
        /// </summary>
        public void RunAndWait(string fileName, string arguments, TimeSpan timeout)
        {
            using Process p = Process.Start(fileName, arguments);

            // Process.Start can return null when it starts no new process. That case is reported
            // as an InvalidOperationException.
            if (p == null) 
                throw new InvalidOperationException(String.Format(Loc.MSG.Err_CannotStartProcess, fileName));

            if (!p.WaitForExit((int)timeout.TotalMilliseconds))
                throw new TimeoutException(String.Format(Loc.MSG.Err_ProcessTimeout, fileName));

        }

        /// <summary>
        /// Names are compared exactly and case-sensitively. Only the first matching process is
        /// killed. Returns false when no process matches.
        /// </summary>
        public bool Kill(String processName)
        {
            foreach (Process p in Process.GetProcesses())
            {
                if (p.ProcessName == processName)
                {
                    p.Kill();
                    return true;
                }
            }

            return false;
        }

        #endregion

    }
}   
