/*
 * Routes diagnostics through one Logger instance, whose TraceSource writes to a temp session file
 * through a single text listener. The static Log and LogException helpers do nothing until a
 * Logger has been constructed. Entries above the configured level are dropped. Any Error entry
 * marks the session to be kept: on dispose the temp file is moved to the named log file, otherwise
 * it is deleted. MethodLogger brackets a scope with entry and exit lines at Info level. The
 * unhandled-exception handler logs, disposes and then ends the process.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Management.Automation;
using Assets;

namespace PowerShellSE
{
    internal static class Logging
    {
        /// <summary>
        /// Drops empty or null text, and any call made before a Logger has been constructed.
        /// </summary>
        internal static void Log(TraceLevel level, string text)
        {
            if (Logger.Instance != null && !string.IsNullOrEmpty(text))
            {
                Logger.Instance.Log(level, text);
            }
        }

        /// <summary>
        /// Builds one entry from the optional info line, then each exception in the InnerException
        /// chain, outermost first.
        /// </summary>
        internal static void LogException(Exception ex, TraceLevel level, string info)
        {
            StringBuilder builder = new StringBuilder();
            if (info != null)
            {
                builder.AppendLine(info);
            }
            for (Exception current = ex; current != null; current = current.InnerException)
            {
                builder.AppendLine(current.ToString());
            }
            Log(level, builder.ToString());
        }

        /// <summary>
        /// Instance is not checked here, so a Logger must already exist.
        /// </summary>
        internal static void Close()
        {
            ((IDisposable)Logger.Instance).Dispose();
        }

        internal static AppDomain Domain
        {
            get { return Startup.CurrentDomain; }
        }

        /// <summary>
        /// Disposing after logging at Error level makes the session count as saved, so the session
        /// file is moved to the log file before Environment.Exit(-1). The message box is shown even
        /// when no logger exists.
        /// </summary>
        internal static void UnhandledExceptionHandler(object sender, UnhandledExceptionEventArgs ea)
        {
            Exception ex = (Exception)ea.ExceptionObject;
            if (Logger.Instance != null)
            {
                LogException(ex, TraceLevel.Error, " domain level");
                ((IDisposable)Logger.Instance).Dispose();
            }
            NativeAPI.ShowError(ex.Message);
            Environment.Exit(-1);
        }

        [Serializable]
        internal class Logger : Base.SynchronizedObject, IDisposable
        {
            internal static string Header;
            internal static string Footer;
            internal static string LoggerSession;
            internal static string LoggerFileName;
            internal static Logger Instance;

            internal TraceSource _traceSource;
            /// <summary>
            /// Until Level is set, only Error entries pass.
            /// </summary>
            internal TraceLevel _traceLevel = TraceLevel.Error;
            /// <summary>
            /// Set by the first Error entry; Dispose uses it to decide whether the session file is
            /// kept or deleted.
            /// </summary>
            internal bool _saveLog;

            static Logger()
            {
                Startup.InitGuard = 0;
            }

            public Logger(TraceListener ls, bool sync)
            {
                if (ls == null)
                {
                    throw new ArgumentNullException("ls");
                }
                using (Process process = Process.GetCurrentProcess())
                {
                    // The source accepts every level, so filtering depends only on _traceLevel in
                    // Log.
                    _traceSource = new TraceSource(process.MainModule.ModuleName, SourceLevels.All);
                }
                // Clearing first removes the default listener, so output goes only to the supplied
                // one.
                _traceSource.Listeners.Clear();
                _traceSource.Listeners.Add(ls);

                // These lines are written straight to the listener, bypassing the source's level
                // filter and trace options. The two empty strings leave a blank gap before the
                // header.
                string[] lines =
                {
                    "OS: " + Environment.OSVersion.VersionString,
                    ".Net Framework: " + Environment.Version.ToString(),
                    "Processors count: " + Environment.ProcessorCount.ToString(),
                    "Processor architecture: " + NativeAPI.GetProcessorArchitecture().ToString(),
                    "Process: " + Base.GetProcessType(),
                    "Culture: " + Thread.CurrentThread.CurrentCulture.EnglishName,
                    "UI Culture: " + Thread.CurrentThread.CurrentUICulture.EnglishName,
                    "PowerShell: " + FileVersionInfo.GetVersionInfo(typeof(PSObject).Assembly.Location).ProductVersion,
                    "Application: " + FileVersionInfo.GetVersionInfo(typeof(Logger).Assembly.Location).ProductVersion,
                    "Elevated: " + Base.IsElevated.ToString(),
                    "Entry point: " + Assembly.GetEntryAssembly().Location,
                    string.Empty,
                    string.Empty
                };
                foreach (string line in lines)
                {
                    ls.WriteLine(line);
                }

                _traceSource.TraceInformation(Header);
                // Each newly constructed Logger replaces any earlier Instance.
                Instance = this;
                IsSynchronized = sync;
            }

            internal static Logger CreateLogger(TraceLevel level, bool sync)
            {
                // Append is false, so the session file is overwritten. AutoFlush pushes each entry
                // to disk even if Dispose never runs.
                StreamWriter writer = new StreamWriter(LoggerSession, false, Encoding.Unicode);
                writer.AutoFlush = true;
                TextWriterTraceListener listener = new TextWriterTraceListener(writer);
                listener.TraceOutputOptions = TraceOptions.DateTime | TraceOptions.ProcessId | TraceOptions.ThreadId;
                Logger logger = new Logger(listener, sync);
                logger.Level = level;
                return logger;
            }

            internal static Logger Current
            {
                get { return Instance; }
            }

            internal TraceLevel Level
            {
                // Reads and writes both go through the base Invoke helper, the same path Log uses,
                // according to the sync flag given at construction.
                get { return Invoke<TraceLevel>(() => _traceLevel); }
                set
                {
                    Invoke<object>(() =>
                    {
                        _traceLevel = value;
                        return null;
                    });
                }
            }

            internal void Log(TraceLevel level, string text)
            {
                // TraceLevel runs Off=0, Error=1, Warning=2, Info=3, Verbose=4. With Level set to
                // Warning, an Info entry fails the test (2 >= 3 is false), while an Error entry
                // passes (2 >= 1).
                if (_traceSource != null && Level >= level)
                {
                    Invoke<object>(() =>
                    {
                        WriteEvent(level, text);
                        return null;
                    });
                }
            }

            private void WriteEvent(TraceLevel level, string text)
            {
                // TraceLevel.Off has no case, so such entries write nothing. The numeric level
                // becomes the event id.
                switch (level)
                {
                    case TraceLevel.Error:
                        _saveLog = true;
                        _traceSource.TraceEvent(TraceEventType.Error, (int)level, text);
                        break;
                    case TraceLevel.Warning:
                        _traceSource.TraceEvent(TraceEventType.Warning, (int)level, text);
                        break;
                    case TraceLevel.Info:
                        _traceSource.TraceEvent(TraceEventType.Information, (int)level, text);
                        break;
                    case TraceLevel.Verbose:
                        _traceSource.TraceEvent(TraceEventType.Verbose, (int)level, text);
                        break;
                }
            }

            /// <summary>
            /// Returns a real scope only at Info or Verbose; otherwise it returns the shared no-op
            /// scope, so callers can always dispose the result. This reads the field directly
            /// instead of going through Level.
            /// </summary>
            internal IDisposable LogScope()
            {
                if (_traceLevel >= TraceLevel.Info)
                {
                    return new MethodLogger(this);
                }
                return MethodLogger.Empty;
            }

            void IDisposable.Dispose()
            {
                // _traceSource is nulled below, so a second Dispose returns here.
                if (_traceSource == null)
                {
                    return;
                }
                try
                {
                    _traceSource.TraceInformation(Footer);
                    _traceSource.Flush();
                    _traceSource.Close();
                    _traceSource = null;
                    if (_saveLog)
                    {
                        // An existing file at the target path is replaced. Any IO failure in this
                        // block is swallowed.
                        if (File.Exists(LoggerFileName))
                        {
                            File.Delete(LoggerFileName);
                        }
                        File.Move(LoggerSession, LoggerFileName);
                    }
                    else
                    {
                        File.Delete(LoggerSession);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        [Serializable]
        internal class MethodLogger : IDisposable
        {
            internal Logger logger;
            internal static IDisposable empty;
            internal string name;

            static MethodLogger()
            {
                Startup.InitGuard = 0;
            }

            public MethodLogger(Logger logger)
            {
                this.logger = logger;
                // Takes the method three frames above this constructor as the scope's name.
                // Changing the call depth between the scope's creator and this constructor changes
                // which method is reported.
                MethodBase method = new StackFrame(3, true).GetMethod();
                name = string.Format("{0}::{1}", method.DeclaringType, method);
                this.logger.Log(TraceLevel.Info, ">>----> " + name);
            }

            internal static IDisposable Empty
            {
                get { return empty; }
            }

            void IDisposable.Dispose()
            {
                // A nonzero code means Dispose is running while an exception is in flight, for
                // example a using block left by a throw. The other compared value is also treated
                // as no exception.
                int code = Marshal.GetExceptionCode();
                if (code != unchecked((int)0xCCCCCCCC) && code != 0)
                {
                    logger.Log(TraceLevel.Info, string.Format("Exception code: 0x{0:X}", code));
                }
                logger.Log(TraceLevel.Info, "<----<< " + name);
            }
        }

        [Serializable]
        internal sealed class EmptyScope : IDisposable
        {
            /// <summary>
            /// Does nothing, so it can be returned from LogScope and shared across callers.
            /// </summary>
            public void Dispose()
            {
            }
        }
    }
}
