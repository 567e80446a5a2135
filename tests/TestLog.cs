using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

// The tests share the one host, runspace and log of the program: they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace PowerShellSE.Tests
{
    /// The log the program starts in Main. Logger's constructor reads system facts through kernel32, which Linux
    /// lacks: the logger gets the trace source that CreateLogger gives it, over the session file.
    internal static class TestLog
    {
        internal static Logging.Logger Start(string session, string kept)
        {
            Logging.Logger.LoggerSession = session;
            Logging.Logger.LoggerFileName = kept;
            // Skips the constructor entirely, so every field is left at its default except those
            // set below.
            var logger = (Logging.Logger)RuntimeHelpers.GetUninitializedObject(typeof(Logging.Logger));
            logger._traceSource = new TraceSource("PowerShellSE", SourceLevels.All);
            // Overwrites any earlier session file; AutoFlush puts each line on disk before Close
            // reads or deletes the file.
            logger._traceSource.Listeners.Add(new TextWriterTraceListener(new StreamWriter(session, false, Encoding.Unicode) { AutoFlush = true }));
            logger._traceLevel = TraceLevel.Error;
            Logging.Logger.Instance = logger;
            return logger;
        }

        /// The start as Main makes it: the log, then the editor platform composed over the application.
        [ModuleInitializer]
        internal static void Start()
        {
            Ensure();
            // Parts come from the application assembly, so tests get the same editor exports as
            // the program.
            Microsoft.VisualStudio.AssetSystem.AssetHost.Compose(typeof(Logging).Assembly);
        }

        /// A logger for tests whose code logs, started once.
        internal static void Ensure()
        {
            // Keeps a logger a test has already started; each new one gets its own temporary
            // folder.
            if (Logging.Logger.Instance == null)
            {
                string dir = Directory.CreateTempSubdirectory().FullName;
                Start(Path.Combine(dir, "session"), Path.Combine(dir, "kept.log"));
            }
        }
    }
}
