/*
 * Holds process-wide settings for the add-in and a small file logger. Globals is a set of static
 * properties with no defaults here, among them the uploader path read by the TDP commands and the
 * DiagnosticsOn switch. LogHandler appends messages either to MainLogFile or to a given log file.
 * Every method writes nothing unless diagnostics are on and the target file already exists, so the
 * logger never creates a log file itself.
 */
using Inventor;

namespace Solrelia.InventorAddIn.Global
{
    public static class Globals
    {
        // Inventor application object.
        public static Inventor.Application InventorApplication { get; set; }

        // TS_inst
        public static string ts_inst { get; set; }

        // Temp folder
        public static string TempDirectory { get; set; }

        // Path to UploadTdpToServer.exe, can be set manually
        public static string UploadTdpExe { get; set; }

        // Diagnostics on or off.
        public static bool DiagnosticsOn { get; set; }
    }// class

    /// <summary>
    /// Each level has one overload for MainLogFile and one for an explicit file. They differ only
    /// in the prefix: none for Log, then INFO :, WARNING : or ERROR : for the others.
    /// </summary>
    public static class LogHandler
    {
        public static string MainLogFile { get; set; }
        /// <summary>
        /// Log used by the TDP commands; like MainLogFile, it must name an existing file for
        /// anything to be written.
        /// </summary>
        public static string UploadTDPLogFile { get; set; }

        public static void Log(string msg)
        {
            if (!Globals.DiagnosticsOn)
            {
                return;
            }

            if (!System.IO.File.Exists(MainLogFile))
            {
                return;
            }

            // The newline goes before the text, so each entry starts on its own line and the file
            // does not end with a newline. For example, LogInfo with x appends a newline followed
            // by INFO : x.
            msg = $"\n{msg}";
            System.IO.File.AppendAllText(MainLogFile, msg);
        }

        public static void Log(string logFile, string msg)
        {
            if (!Globals.DiagnosticsOn)
            {
                return;
            }

            if (!System.IO.File.Exists(logFile))
            {
                return;
            }

            msg = $"\n{msg}";
            System.IO.File.AppendAllText(logFile, msg);
        }


        public static void LogInfo(string msg)
        {
            if (!Globals.DiagnosticsOn)
            {
                return;
            }

            if (!System.IO.File.Exists(MainLogFile))
            {
                return;
            }

            msg = $"\nINFO : {msg}";
            System.IO.File.AppendAllText(MainLogFile, msg);
        }

        public static void LogInfo(string logFile, string msg)
        {
            if (!Globals.DiagnosticsOn)
            {
                return;
            }

            if (!System.IO.File.Exists(logFile))
            {
                return;
            }

            msg = $"\nINFO : {msg}";
            System.IO.File.AppendAllText(logFile, msg);
        }

        public static void LogWarning(string msg)
        {
            if (!Globals.DiagnosticsOn)
            {
                return;
            }

            if (!System.IO.File.Exists(MainLogFile))
            {
                return;
            }

            msg = $"\nWARNING : {msg}";
            System.IO.File.AppendAllText(MainLogFile, msg);
        }

        public static void LogWarning(string logFile, string msg)
        {
            if (!Globals.DiagnosticsOn)
            {
                return;
            }

            if (!System.IO.File.Exists(logFile))
            {
                return;
            }

            msg = $"\nWARNING : {msg}";
            System.IO.File.AppendAllText(logFile, msg);
        }

        public static void LogError(string msg)
        {
            if (!Globals.DiagnosticsOn)
            {
                return;
            }

            if (!System.IO.File.Exists(MainLogFile))
            {
                return;
            }

            msg = $"\nERROR : {msg}";
            System.IO.File.AppendAllText(MainLogFile, msg);
        }

        public static void LogError(string logFile, string msg)
        {
            if (!Globals.DiagnosticsOn)
            {
                return;
            }

            if (!System.IO.File.Exists(logFile))
            {
                return;
            }

            msg = $"\nERROR : {msg}";
            System.IO.File.AppendAllText(logFile, msg);
        }

    }//class LogHandler
}//namespace 
