/*
 * Declares the logging calls the setup programs use: debug, error and fatal messages, each with or
 * without an exception.
 */
using System;

namespace CALVILIO.POS.Setup.Common
{
    public interface ILog
    {
        void Debug(string msg);
        void Debug(string message, Exception exception);
        void Error(string message);
        void Error(string message, Exception ex);
        void Fatal(string message);
        void Fatal(string message, Exception ex);
    }
}
