using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Threading;
using Microsoft.VisualStudio.AssetSystem;
using Xunit;

namespace PowerShellSE.Tests
{
    /// A script file debugged in the editor's runspace through Provider.Posh.Debugger.
    public class DebuggerTests
    {
        static readonly string Script = WriteScript();

        static string WriteScript()
        {
            string path = Path.Combine(Directory.CreateTempSubdirectory().FullName, "debugged.ps1");
            File.WriteAllText(path, "function f($p) {\n  $loc = $p * 2\n  $loc\n}\n$a = 1\n$b = f 3\n$c = $b + 1\nforeach ($i in 1..4) {\n  $i\n}\n'done'\n");
            return path;
        }

        static Provider.PSDebugger Debugger()
        {
            // The services must be composed before Provider.Posh is read.
            AssetHost.Compose(typeof(Host).Assembly);
            TestLog.Ensure();
            return Provider.Posh.Debugger;
        }

        /// Runs the script file with debugging, as Run does; at each stop, atStop gets the debugger and the stop line and
        /// resumes it. Gives the stop lines and the last state; the script's breakpoints are removed at the end.
        static (List<int> lines, PSInvocationState state) Debug(Action<Provider.PSDebugger, int> atStop, string script = null)
        {
            script = script ?? Script;
            var posh = Provider.Posh;
            var debugger = posh.Debugger;
            var lines = new List<int>();
            var stops = new BlockingCollection<int>();
            var state = PSInvocationState.NotStarted;
            var done = new ManualResetEventSlim();
            // The stop handler only queues the line; the test thread takes it from the queue and
            // resumes the debugger from there.
            EventHandler<DebuggerStopEventArgs> onStop = (s, e) => stops.Add(e.InvocationInfo.ScriptLineNumber);
            EventHandler<PSInvocationStateChangedEventArgs> onState = (s, e) =>
            {
                state = e.InvocationStateInfo.State;
                // Any of the three final states ends the wait, Failed included, so a broken script
                // does not hold the loop until the time limit.
                if (state == PSInvocationState.Completed || state == PSInvocationState.Failed || state == PSInvocationState.Stopped) done.Set();
            };
            debugger.DebuggerStop += onStop;
            posh.StateChanged += onState;
            try
            {
                // The flag passed to DotSourceCommand is true only for a .tmp file, which is how
                // an untitled document's text is run.
                posh.Run(Assets.CommandRouter.DotSourceCommand(script, Path.GetExtension(script) == ".tmp"), 0, true, false, false);
                DateTime end = DateTime.Now.AddSeconds(60);
                // Polls the queue every 100 milliseconds for at most 60 seconds, so a script that
                // never ends fails the assertion below instead of hanging the run.
                while (!done.IsSet && DateTime.Now < end)
                {
                    int line;
                    if (!stops.TryTake(out line, 100)) continue;
                    // Each queued line must arrive while the debugger reports that it is stopped.
                    Assert.True(debugger.InBreakpoint);
                    lines.Add(line);
                    atStop(debugger, line);
                }
                Assert.True(done.IsSet);
            }
            finally
            {
                debugger.DebuggerStop -= onStop;
                posh.StateChanged -= onState;
                // Runs in finally, so breakpoints left by a failed test do not stop later runs of
                // the same file.
                debugger.RemoveAllBreakpoints(script);
            }
            return (lines, state);
        }

        [Fact]
        public void AnUntitledScriptRunsFromItsTmpFileAndStopsAtItsBreakpoint()
        {
            // An untitled document's text, written to its temporary path as Run does.
            string path = Path.Combine(Directory.CreateTempSubdirectory().FullName, "untitled.tmp");
            File.WriteAllText(path, "'hello'\n$n = 2\n'after'\n");
            var output = new List<string>();
            // DataReady may arrive off the test thread, so the list is locked while it grows.
            EventHandler<Provider.PSDataReadyEventArgs<object>> onData = (s, e) => { lock (output) output.AddRange(e.data.Select(o => o.ToString())); };
            Debugger().SetBreakpoint(path, 2);
            Provider.Posh.DataReady += onData;
            try
            {
                var run = Debug((debugger, line) => debugger.Continue(), path);
                Assert.Equal(new[] { 2 }, run.lines);
                Assert.Equal(PSInvocationState.Completed, run.state);
            }
            finally
            {
                Provider.Posh.DataReady -= onData;
            }
            Assert.Equal(new[] { "hello", "after" }, output);
        }

        [Fact]
        public void ABreakpointStopsTheScriptAndContinueRunsItToTheEnd()
        {
            Debugger().SetBreakpoint(Script, 5);
            var run = Debug((debugger, line) => debugger.Continue());
            Assert.Equal(new[] { 5 }, run.lines);
            Assert.Equal(PSInvocationState.Completed, run.state);
            // After the run ends, the debugger no longer reports a stop.
            Assert.False(Provider.Posh.Debugger.InBreakpoint);
        }

        [Fact]
        public void StepOverIntoAndOutThenStopEndsTheScript()
        {
            Debugger().SetBreakpoint(Script, 6);
            var over = new Queue<Action<Provider.PSDebugger>>(new Action<Provider.PSDebugger>[] { d => d.StepOver(), d => d.Continue() });
            Assert.Equal(new[] { 6, 7 }, Debug((debugger, line) => over.Dequeue()(debugger)).lines);
            Debugger().SetBreakpoint(Script, 6);
            var actions = new Queue<Action<Provider.PSDebugger>>(new Action<Provider.PSDebugger>[] { d => d.StepInto(), d => d.StepInto(), d => d.StepOut(), d => { Provider.Posh.Stop(); d.Stop(); } });
            var run = Debug((debugger, line) => actions.Dequeue()(debugger));
            Assert.Equal(new[] { 6, 1, 2, 7 }, run.lines);
            Assert.Equal(PSInvocationState.Stopped, run.state);
        }

        [Fact]
        public void ALocalAndAWatchExpressionAreReadWhileStopped()
        {
            Debugger().SetBreakpoint(Script, 3);
            Collection<PSObject> locals = null, watch = null;
            Debug((debugger, line) =>
            {
                locals = debugger.GetLocals();
                watch = debugger.Invoke("$p + $loc");
                debugger.Continue();
            });
            PSVariable local = locals.Select(v => (PSVariable)v.BaseObject).Single(v => v.Name == "loc");
            Assert.Equal(6, local.Value);
            // Session variables such as PSHOME are not among the locals.
            Assert.DoesNotContain(locals, v => ((PSVariable)v.BaseObject).Name == "PSHOME");
            Assert.Equal(9, Assert.Single(watch).BaseObject);
            // After the run has ended there is no stop to evaluate in, and Invoke gives null.
            Assert.Null(Provider.Posh.Debugger.Invoke("$p"));
        }

        [Fact]
        public void AFalseConditionAndAnUnmetHitCountDoNotStop()
        {
            var debugger = Debugger();
            Breakpoints.BreakpointDataMap[debugger.SetBreakpoint(Script, 7)]._condition = "$b -gt 100";
            var loop = Breakpoints.BreakpointDataMap[debugger.SetBreakpoint(Script, 9)];
            loop._selected = 2;
            loop._count = 2;
            var values = new List<object>();
            var run = Debug((d, line) =>
            {
                values.Add(d.Invoke("$i")[0].BaseObject);
                d.Continue();
            });
            Assert.Equal(new[] { 9, 9 }, run.lines);
            Assert.Equal(new object[] { 2, 4 }, values);
            Assert.Equal(4, loop._hits);
        }

        [Fact]
        public void HitCountRulesAndAConditionThatHasChanged()
        {
            var data = new Breakpoints.BreakpointData { _selected = 3, _count = 2 };
            var breakpoint = Debugger().SetBreakpoint(Script, 11);
            Breakpoints.BreakpointDataMap[breakpoint] = data;
            int calls = 0;
            // The lambda ignores the script and returns calls / 2 with integer division, so each
            // number comes twice in a row: 0, 0, 1, 1 and so on.
            Func<string, Collection<PSObject>> value = script => new Collection<PSObject> { PSObject.AsPSObject(calls++ / 2) };
            // With _selected 3 and _count 2, the first hit does not stop and the second and third
            // do: stopping starts once the count is reached.
            Assert.Equal(new[] { false, true, true }, Enumerable.Range(0, 3).Select(n => Breakpoints.Hit(breakpoint, value)).ToArray());
            data._selected = 0;
            data._condition = "0, 0, 1";
            data._isTrueCondition = false;
            // With _isTrueCondition false, the results follow the condition's value staying the
            // same over two hits and then changing on the third.
            Assert.Equal(new[] { false, false, true }, Enumerable.Range(0, 3).Select(n => Breakpoints.Hit(breakpoint, value)).ToArray());
            // This test does not go through Debug, so its breakpoint is removed here.
            Provider.Posh.Debugger.RemoveAllBreakpoints(Script);
        }

        [Fact]
        public void RemoveAllBreakpointsRemovesOnlyThatFilesBreakpoints()
        {
            var debugger = Debugger();
            string other = Path.Combine(Path.GetDirectoryName(Script), "other.ps1");
            var kept = debugger.SetBreakpoint(other, 1);
            var removed = new[] { debugger.SetBreakpoint(Script, 5), debugger.SetBreakpoint(Script, 9) };
            // Setting a breakpoint on a line that already has one returns the same object rather
            // than a second one.
            Assert.Same(removed[0], debugger.SetBreakpoint(Script, 5));

            debugger.RemoveAllBreakpoints(Script);
            var left = Host.Current.Runspace.Debugger.GetBreakpoints();
            Assert.Contains(kept, left);
            // Only the other file's breakpoint stays in the runspace, and the removed ones leave
            // the breakpoint data map too.
            Assert.DoesNotContain(left, removed.Contains);
            Assert.DoesNotContain(removed[1], Breakpoints.BreakpointDataMap.Keys);
            // The kept breakpoint is removed last, so the test leaves none behind.
            debugger.RemoveAllBreakpoints(other);
        }
    }
}
