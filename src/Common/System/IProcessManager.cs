/*
 * Declares starting a program with or without arguments, waiting up to a timeout, and killing by
 * name.
 */
using System;

namespace CALVILIO.Common.System
{
    public interface IProcessManager
    {
        void Run(string fileName);
        void Run(string fileName, string arguments);
        void RunAndWait(string fileName, string arguments, TimeSpan timeout);
        bool Kill(string processName);
    }
}
