/*
 * Appends a timestamped entry with the message and the exception's full text to error.log in the
 * program's base directory.
 */
using System;
using System.IO;

namespace PRIDEZO.Common
{
    /// <summary>
    /// Writes errors into error.log beside the program.
    /// </summary>
    public static class Log
    {
        public static void WriteLog(Exception err, string message)
        {
            // Any failure to write is swallowed, so logging never throws to the caller.
            try
            {
                File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "error.log"),
                    string.Format("[{0:yyyy-MM-dd HH:mm:ss}] {1}\r\n{2}\r\n", DateTime.Now, message, err));
            }
            catch { }
        }
    }
}
