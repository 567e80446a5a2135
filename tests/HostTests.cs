/*
 * Runs real scripts through the editor's shared provider and checks their output, errors, end
 * states, stopping, reset, the host output buffer, module import into the command list and help
 * index, and transcripts. Run subscribes to the provider's data, error and state events, starts
 * the script, waits for an end state and unsubscribes. The runspace is shared across tests, so
 * state left by one run, such as a variable, is visible to the next until Reset.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Threading;
using Microsoft.VisualStudio.AssetSystem;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Classification;
using Xunit;

namespace PowerShellSE.Tests
{
    /// Scripts run in the editor's own runspace and host (Provider.Posh, Host.Current).
    public class HostTests
    {
        /// <summary>
        /// Composes the asset host over the assembly holding Host and makes sure a logger exists
        /// before handing out the shared provider, so each test works whatever ran before it.
        /// </summary>
        static Provider.RSProvider Posh()
        {
            AssetHost.Compose(typeof(Host).Assembly);
            TestLog.Ensure();
            return Provider.Posh;
        }

        /// Runs the script to its end; gives its output lines, its error records and its last state.
        static (List<string> output, List<ErrorRecord> errors, PSInvocationState state) Run(string script, int offset = 0, Action<Provider.RSProvider> whileRunning = null)
        {
            var posh = Posh();
            var output = new List<string>();
            var errors = new List<ErrorRecord>();
            var state = PSInvocationState.NotStarted;
            var running = new ManualResetEventSlim();
            var done = new ManualResetEventSlim();
            // The handlers may be called on another thread, so each list is locked while it is
            // filled; output objects are kept as their ToString text.
            EventHandler<Provider.PSDataReadyEventArgs<object>> onData = (s, e) => { lock (output) output.AddRange(e.data.Select(o => o.ToString())); };
            EventHandler<Provider.PSDataReadyEventArgs<ErrorRecord>> onError = (s, e) => { lock (errors) errors.AddRange(e.data); };
            // running is set on Running so whileRunning acts only on a started script; done is set
            // on Completed, Failed or Stopped, the three end states a run can reach.
            EventHandler<PSInvocationStateChangedEventArgs> onState = (s, e) =>
            {
                state = e.InvocationStateInfo.State;
                if (state == PSInvocationState.Running) running.Set();
                if (state == PSInvocationState.Completed || state == PSInvocationState.Failed || state == PSInvocationState.Stopped) done.Set();
            };
            posh.DataReady += onData;
            posh.Error += onError;
            posh.StateChanged += onState;
            try
            {
                // offset is where the script text begins in its document.
                posh.Run(script, offset, true, false, false);
                if (whileRunning != null)
                {
                    // A timed-out wait fails the assertion instead of hanging the test run.
                    Assert.True(running.Wait(TimeSpan.FromSeconds(30)));
                    whileRunning(posh);
                }
                Assert.True(done.Wait(TimeSpan.FromSeconds(60)));
            }
            finally
            {
                // Removed in finally so that a failed assertion does not leave handlers feeding
                // the lists of a finished test.
                posh.DataReady -= onData;
                posh.Error -= onError;
                posh.StateChanged -= onState;
            }
            return (output, errors, state);
        }

        [Fact]
        public void AScriptRunsAndItsOutputComesAsLines()
        {
            // Each pipeline output becomes one line: the string and the result 2 as "2".
            var run = Run("'hello'; 1 + 1");
            Assert.Equal(PSInvocationState.Completed, run.state);
            Assert.Equal(new[] { "hello", "2" }, run.output);
            Assert.False(Provider.Posh.IsRunning);
        }

        [Fact]
        public void AScriptRunWhileTheHelpIndexIsBuiltWaitsForIt()
        {
            // Init starts building the help index; waiting until the runspace is Busy makes the
            // run below overlap that work.
            Posh().Init();
            Assert.True(SpinWait.SpinUntil(() => Host.Current.Runspace.RunspaceAvailability == System.Management.Automation.Runspaces.RunspaceAvailability.Busy, 30000));
            // Meanwhile member completion and tooltips read no live value of a variable.
            Assert.Null(Provider.GetOwnerValue(PSParser.Tokenize("$home", out _)[0], new[] { "$home" }));
            // The run is expected to complete with its output once the index work has finished.
            var run = Run("'after'");
            Assert.Equal(PSInvocationState.Completed, run.state);
            Assert.Equal(new[] { "after" }, run.output);
        }

        [Fact]
        public void AnErrorOfASelectionIsPlacedInTheDocument()
        {
            const string document = "$a = 1\nGet-Date\n  Get-Nothing -x\n";
            int offset = document.IndexOf("Get-Date");
            var run = Run(document.Substring(offset), offset);

            // The provider keeps the offset of the last run.
            Assert.Equal(offset, Provider.Posh.Offset);
            ErrorRecord error = Assert.Single(run.errors);
            Assert.Equal(2, error.InvocationInfo.ScriptLineNumber);
            ITextSnapshot snapshot = Lib.EditorHost.TextBufferFactory.CreateTextBuffer(document, Lib.EditorHost.ContentTypeRegistry.GetContentType("text")).CurrentSnapshot;
            // ErrorSpan shifts the selection-relative error by the offset back into the full
            // document; the span is expected to cover just the command name, without the indent or
            // the parameter.
            Assert.Equal("Get-Nothing", snapshot.GetText(OutputProvider.ErrorSpan(error, snapshot, offset)));
        }

        [Fact]
        public void AFailingScriptReportsItsReasonAsAnError()
        {
            // "1 +" is an incomplete expression: the run fails with one ParserError record.
            var run = Run("1 +");
            Assert.Equal(PSInvocationState.Failed, run.state);
            Assert.Equal(ErrorCategory.ParserError, Assert.Single(run.errors).CategoryInfo.Category);
        }

        [Fact]
        public void StopEndsARunningScriptWithoutAnError()
        {
            // Stop is called only after the state reached Running, so it ends a running script.
            var run = Run("Start-Sleep -Seconds 30", whileRunning: posh => posh.Stop());
            Assert.Equal(PSInvocationState.Stopped, run.state);
            Assert.Empty(run.errors);
        }

        [Fact]
        public void ResetGivesANewRunspaceAndRebuildsTheIndex()
        {
            // The variable lets the test tell the old runspace from the new one.
            Run("$kept = 'old'");
            var posh = Posh();
            var initialized = new ManualResetEventSlim();
            // Subscribed before Reset so that the Initialized event cannot be missed.
            EventHandler onInit = (s, e) => initialized.Set();
            posh.Initialized += onInit;
            var old = Host.Current.Runspace;
            // The command list is emptied first, so finding Get-Command afterwards shows that
            // Reset rebuilt it.
            posh._allCommands = new System.Collections.Generic.Dictionary<CommandKey, System.Management.Automation.CommandInfo>();
            posh.Reset();
            // The rebuild of the index gets the longest timeout of these tests.
            Assert.True(initialized.Wait(TimeSpan.FromSeconds(120)));
            posh.Initialized -= onInit;

            Assert.NotSame(old, Host.Current.Runspace);
            // $kept is gone in the new runspace, so the comparison with $null prints True.
            Assert.Equal(new[] { "True" }, Run("$null -eq $kept").output);
            Assert.Contains(new CommandKey("Get-Command", "Microsoft.PowerShell.Core"), posh.AllCommands.Keys);
        }

        [Fact]
        public void WriteHostReachesTheOutputBufferWhoseScrollbackIsReadOnly()
        {
            // Write-Host output is expected in the host UI's output buffer.
            OutputProvider.TextOutput output = Host.Current.PseUI.Output;
            IClassifier classifier = new TextOutputClassifierProvider().GetClassifier(output.Buffer);
            var changed = new List<SnapshotSpan>();
            // Collects every span the classifier reports as changed while the script writes.
            EventHandler<ClassificationChangedEventArgs> onChanged = (s, e) => changed.Add(e.ChangeSpan);
            classifier.ClassificationChanged += onChanged;
            Run("Write-Host 'from the host'");
            classifier.ClassificationChanged -= onChanged;
            Assert.Contains("from the host" + Environment.NewLine, output.Buffer.CurrentSnapshot.GetText());
            // The written text is reported as one span without its line break and classified as
            // program output.
            SnapshotSpan written = Assert.Single(changed, c => c.GetText() == "from the host");
            Assert.Equal("TextOutputClassifier.Output", Assert.Single(classifier.GetClassificationSpans(written)).ClassificationType.Classification);
            Assert.False(Host.Current.PseUI.IsOutputEmpty);
            // The written scrollback is read-only: an insert into it is expected to throw
            // InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => output.Buffer.Insert(0, "x"));

            // Clear empties the buffer, so the output counts as empty again.
            output.Clear();
            Assert.True(Host.Current.PseUI.IsOutputEmpty);
        }

        [Fact]
        public void AnImportedModuleIsInTheCommandListAndHelpIndexWithItsParameters()
        {
            // A fresh temp folder holds a module whose function has comment-based help with a
            // synopsis and a parameter description.
            string module = Path.Combine(Directory.CreateTempSubdirectory().FullName, "H4Mod.psm1");
            File.WriteAllText(module, "function Get-H4Thing {\n<#\n.SYNOPSIS\nGets a thing.\n.PARAMETER Size\nHow big.\n#>\nparam($Size)\n$Size }\n");

            Assert.Empty(Run("Import-Module '" + module + "'").errors);

            // The module part of the key is the file name without its extension.
            var key = new CommandKey("Get-H4Thing", "H4Mod");
            Assert.Contains(key, Provider.Posh.AllCommands.Keys);
            HelpInfo help = Provider.Posh.AllHelpIndex[key];
            Assert.Equal("Gets a thing.", help.Synopsis);
            // The description is trimmed before comparing because it may carry surrounding
            // whitespace.
            Assert.Equal("How big.", help.Params["Size"].Description.Trim());

            // Removing the module also drops its command from the list.
            Assert.Empty(Run("Remove-Module H4Mod").errors);
            Assert.DoesNotContain(key, Provider.Posh.AllCommands.Keys);
        }

        [Fact]
        public void ATranscriptKeepsWhatTheHostWrote()
        {
            string file = Path.Combine(Directory.CreateTempSubdirectory().FullName, "t.txt");
            var run = Run("Start-Transcript -Path '" + file + "'\nWrite-Host 'noted'\nStop-Transcript");
            Assert.Empty(run.errors);
            Assert.Contains("noted", File.ReadAllText(file));
            // The transcript header is expected to carry a start time as a two-digit day, a
            // three-letter month, a four-digit year and the time.
            Assert.Matches(@"Start time: \d\d \w{3} \d{4} \d\d:\d\d:\d\d", File.ReadAllText(file));
            // With no transcript left running, a further Stop-Transcript gives exactly one error.
            Assert.Single(Run("Stop-Transcript").errors);
        }
    }
}
