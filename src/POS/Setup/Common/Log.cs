/*
 * Writes timestamped, level-tagged lines to a file in the user's temp folder, appending to any
 * existing content. Each entry is formatted as day/month/year with a 24-hour time, then the level,
 * then the message. The overloads that take an exception add its full text between EXCEPTION
 * marker lines.
 */
using System;
using System.IO;
using CALVILIO.POS.Setup.Common;

namespace CALVILIO.POS.Setup.Common
{
    public class Log : ILog, IDisposable
    {
        private readonly StreamWriter writer;

        public Log(string fileName)
        {
            if (writer == null)
            {
                string file = Path.Combine(Path.GetTempPath(), fileName);
                // append keeps the entries from earlier runs. AutoFlush writes each line to disk
                // at once, so entries survive when the process ends abruptly after a Fatal call.
                writer = new StreamWriter(file, append: true)
                {
                    AutoFlush = true
                };
            }
        }

        public void Debug(string msg)
        {
            writer.WriteLine($"{DateTime.Now:dd/MM/yyyy HH:mm:ss} DEBUG: {msg}");
        }

        public void Debug(string message, Exception exception)
        {
            writer.WriteLine($"{DateTime.Now:dd/MM/yyyy HH:mm:ss} DEBUG: {message}\r\n" +
                    $"----- EXCEPTION -----\r\n{exception}\r\n---- END EXCEPTION ----");
        }

        public void Error(string message)
        {
            writer.WriteLine($"{DateTime.Now:dd/MM/yyyy HH:mm:ss} ERROR: {message}");
        }

        public void Error(string message, Exception ex)
        {
            writer.WriteLine($"{DateTime.Now:dd/MM/yyyy HH:mm:ss} ERROR: {message}\r\n" +
                $"----- EXCEPTION -----\r\n{ex}\r\n---- END EXCEPTION ----");
        }

        public void Fatal(string message)
        {
            writer.WriteLine($"{DateTime.Now:dd/MM/yyyy HH:mm:ss} FATAL: {message}");
        }

        public void Fatal(string message, Exception ex)
        {
            writer.WriteLine($"{DateTime.Now:dd/MM/yyyy HH:mm:ss} FATAL: {message}\r\n" +
                $"----- EXCEPTION -----\r\n{ex}\r\n---- END EXCEPTION ----");
        }

        public void Dispose()
        {
            // After Close, any further write throws ObjectDisposedException, so Dispose must come
            // after the last log call.
            writer.Close();
        }        
    }
}
