/*
 * Checks that Logging.Close removes the session file and leaves a kept log only when an error was
 * logged: a warning alone leaves no file, an error leaves it in kept.log.
 */
using System.Diagnostics;
using System.IO;
using Xunit;

namespace PowerShellSE.Tests
{
    public class LoggingTests
    {
        [Fact]
        public void ARunThatLoggedAnErrorKeepsItsLogAndACleanRunRemovesIt()
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            string session = Path.Combine(dir, "session"), kept = Path.Combine(dir, "kept.log");

            TestLog.Start(session, kept).Log(TraceLevel.Warning, "not an error");
            Logging.Close();
            Assert.False(File.Exists(session));
            Assert.False(File.Exists(kept));

            TestLog.Start(session, kept);
            Logging.Log(TraceLevel.Error, "failed");
            Logging.Close();
            Assert.False(File.Exists(session));
            Assert.Contains("failed", File.ReadAllText(kept));
            // Starts a fresh log over new files so that later tests still find a logger after
            // Close.
            TestLog.Start(Path.Combine(dir, "next"), Path.Combine(dir, "next.log"));
        }
    }
}
