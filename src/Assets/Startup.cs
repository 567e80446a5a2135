/*
 * Sets up logging state in the static constructor: banner lines, a fresh temp session file, a
 * final log path built from the process type and current time, and the shared no-op scope. It then
 * caches the current AppDomain and hooks the domain-wide unhandled-exception handler.
 */
using System;
using System.IO;
using PowerShellSE;

namespace Assets
{
    internal static class Startup
    {
        internal static readonly AppDomain CurrentDomain;
        internal static int InitGuard;

        static Startup()
        {
            Logging.Logger.Header = ">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>> Started <<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<";
            Logging.Logger.Footer = ">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>> Finished <<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<";
            Logging.Logger.LoggerSession = Path.GetTempFileName();
            // The timestamp format includes tenths of a second. Two runs of the same process type
            // in the same tenth would target the same log file.
            Logging.Logger.LoggerFileName = Path.Combine(
                Path.GetTempPath(),
                "PowerShell SE" + string.Format("({0}) ({1}).log", Base.GetProcessType(), DateTime.Now.ToString("dd MMM yyyy HH-mm-ss-f")));
            Logging.MethodLogger.empty = new Logging.EmptyScope();
            CurrentDomain = AppDomain.CurrentDomain;
            // Logging.Domain returns CurrentDomain, so this subscription must stay after the
            // assignment above.
            Logging.Domain.UnhandledException += Logging.UnhandledExceptionHandler;
        }
    }
}
