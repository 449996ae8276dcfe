/*
 * Static file logger. Init opens either FileName or a file named after the current tick count when
 * IndividualLogs is set, and then enables logging. LogMessage writes a timestamped line and
 * flushes it, and does nothing while logging is disabled. CloseLog disables logging and closes the
 * writer, so it throws if Init never ran.
 */
using System;
using System.IO;

namespace PlatformFramework.Core
{
    public static class LogManager
    {
        public static bool IndividualLogs = false;
        public static string FileName = "log.log";
        private static TextWriter tw;
        public static bool Enabled = false;

        public static void Init()
        {
            if (IndividualLogs)
                tw = new StreamWriter(DateTime.Now.Ticks + ".log");
            else
                tw = new StreamWriter(FileName);

            LogMessage("Log Manager has been initialized.");
            Enabled = true;
        }
        public static void LogMessage(string message)
        {
            if (!Enabled)
                return;
            tw.WriteLine(DateTime.Now + " " + message);
            tw.Flush();
        }
        public static void LogMessage(Object message)
        {
            LogMessage(message.ToString());
        }
        public static void CloseLog()
        {
            LogMessage("Closing Log.");
            Enabled = false;
            tw.Close();
        }
    }
}
