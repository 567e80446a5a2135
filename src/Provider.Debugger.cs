using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Management.Automation;
using System.Threading;

namespace PowerShellSE
{
    internal static partial class Provider
    {
        /// The runspace debugger: line breakpoints per file and line, and the stops. When the engine stops, DebuggerStop
        /// reaches the UI and the pipeline thread waits for a resume action, evaluating the expressions asked for meanwhile.
        internal sealed partial class PSDebugger
        {
            /// Occurs on the pipeline thread when the script stops at a breakpoint or a step; it stays stopped until
            /// Continue, StepOver, StepInto, StepOut or Stop. The engine is asked for its stops with the first handler.
            internal event EventHandler<DebuggerStopEventArgs> DebuggerStop
            {
                add
                {
                    // Before the object is fully initialized, FailInit throws.
                    if (this.initState < 1)
                    {
                        Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                    }
                    ((Microsoft.FSharp.Control.IDelegateEvent<EventHandler<DebuggerStopEventArgs>>)this._debuggerStop).AddHandler(value);
                    // The lock makes two first subscribers create one EngineStop. It stays
                    // subscribed when handlers are removed.
                    lock (this._debuggerStop)
                    {
                        if (this._engineStop == null) this._engineStop = new EngineStop(this);
                    }
                }
                remove
                {
                    if (this.initState < 1)
                    {
                        Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                    }
                    ((Microsoft.FSharp.Control.IDelegateEvent<EventHandler<DebuggerStopEventArgs>>)this._debuggerStop).RemoveHandler(value);
                }
            }

            /// Whether the script is stopped at a breakpoint or a step.
            internal bool InBreakpoint
            {
                get { return this.runspace.Debugger.InBreakpoint; }
            }

            /// Whether scripts run with the debugger (breakpoints and steps), not without debugging.
            internal bool IsOn
            {
                get { return this.runspace.Debugger.DebugMode != DebugModes.None; }
            }

            /// The line breakpoint of the file at the line (1-based), set if there is none yet, with its condition and hit count data.
            internal Breakpoint SetBreakpoint(string path, int line)
            {
                IDictionary<int, Breakpoint> lines;
                // At most one breakpoint per path and line; calling again returns the existing
                // one.
                if (!this._breakpoints.TryGetValue(path, out lines))
                {
                    lines = new Dictionary<int, Breakpoint>();
                    this._breakpoints[path] = lines;
                }
                Breakpoint breakpoint;
                if (!lines.TryGetValue(line, out breakpoint))
                {
                    // Column 0 and no action: the whole line, with a plain stop.
                    breakpoint = this.runspace.Debugger.SetLineBreakpoint(path, line, 0, null);
                    lines[line] = breakpoint;
                    // Every breakpoint set here gets a data entry, which RemoveBreakpoint drops.
                    lock (Breakpoints.BreakpointDataMap) Breakpoints.BreakpointDataMap[breakpoint] = new Breakpoints.BreakpointData();
                }
                return breakpoint;
            }

            /// Removes the breakpoint from the runspace, from its file's lines and its data.
            internal void RemoveBreakpoint(Breakpoint breakpoint)
            {
                this.runspace.Debugger.RemoveBreakpoint(breakpoint);
                IDictionary<int, Breakpoint> lines;
                LineBreakpoint lineBreakpoint = breakpoint as LineBreakpoint;
                // Only line breakpoints are indexed by file. Others leave just the runspace and
                // the data map.
                if (lineBreakpoint != null && this._breakpoints.TryGetValue(lineBreakpoint.Script, out lines)) lines.Remove(lineBreakpoint.Line);
                lock (Breakpoints.BreakpointDataMap) Breakpoints.BreakpointDataMap.Remove(breakpoint);
            }

            /// Removes every breakpoint of the file (Save As: the old and the new path).
            internal void RemoveAllBreakpoints(string path)
            {
                IDictionary<int, Breakpoint> lines;
                if (!this._breakpoints.TryGetValue(path, out lines)) return;
                // A copy, because RemoveBreakpoint removes from this same dictionary during the
                // loop.
                foreach (Breakpoint breakpoint in lines.Values.ToList()) RemoveBreakpoint(breakpoint);
                this._breakpoints.Remove(path);
            }

            internal void EnableBreakpoint(Breakpoint breakpoint, bool enable)
            {
                if (enable)
                    this.runspace.Debugger.EnableBreakpoint(breakpoint);
                else
                    this.runspace.Debugger.DisableBreakpoint(breakpoint);
            }

            internal void Continue() { Resume(DebuggerResumeAction.Continue); }

            internal void StepOver() { Resume(DebuggerResumeAction.StepOver); }

            internal void StepInto() { Resume(DebuggerResumeAction.StepInto); }

            internal void StepOut() { Resume(DebuggerResumeAction.StepOut); }

            /// Stops the stopped script.
            internal void Stop() { Resume(DebuggerResumeAction.Stop); }

            /// Lets the stopped script go on with the action.
            internal void Resume(DebuggerResumeAction action)
            {
                // The action is stored before the signal, so the waiting pipeline thread reads the
                // new one.
                this._dbgResumeAction = action;
                this._resumeEvent.Set();
            }

            /// Evaluates the script with the arguments in the stopped scope (a watch expression); null when not stopped.
            internal Collection<PSObject> Invoke(string script, params object[] args)
            {
                if (!this.InBreakpoint) return null;
                // One request at a time, since the request and its result pass through shared
                // fields.
                lock (this._dbgInvokeComplete)
                {
                    this._script = script;
                    this._args = args;
                    this._result = null;
                    this._error = null;
                    // Reset before the ready signal, so an earlier completion cannot answer this
                    // request.
                    this._dbgInvokeComplete.Reset();
                    this._dbgInvokeReady.Set();
                    // Index 0 means evaluated. A resume or exit first means the scope is gone, so
                    // null.
                    if (WaitHandle.WaitAny(new WaitHandle[] { this._dbgInvokeComplete, this._resumeEvent, this._exitEvent }) != 0) return null;
                    // An evaluation failure on the pipeline thread is thrown again to the caller.
                    if (this._error != null) throw this._error;
                    return this._result;
                }
            }

            /// The variables (PSVariable) of the stopped scope, without the engine's own.
            internal Collection<PSObject> GetLocals()
            {
                // Keeps variables with no description and no options, minus the names $, ^ and ?.
                return Invoke("Get-Variable -Scope 0 | Where-Object { -not $_.Description -and $_.Options -eq 'None' -and $_.Name -notin '$', '^', '?' }");
            }

            /// Runs the script with the arguments in the stopped scope; on the pipeline thread only.
            internal Collection<PSObject> Evaluate(string script, object[] args)
            {
                PSCommand command = new PSCommand().AddScript(script);
                foreach (object arg in args ?? new object[0]) command.AddArgument(arg);
                var output = new PSDataCollection<PSObject>();
                // ProcessCommand runs in the stopped scope and must be called on the pipeline
                // thread.
                this.runspace.Debugger.ProcessCommand(command, output);
                return output.ReadAll();
            }

            /// The engine stopped: a breakpoint whose condition or hit count says no resumes at once; else the UI
            /// hears of it and this thread waits for a resume action, evaluating what is asked for meanwhile.
            internal void OnDebuggerStop(object sender, DebuggerStopEventArgs e)
            {
                // With no UI handler, ResumeAction is left as the engine set it.
                if (this._debuggerStop._handlers.Length == 0) return;
                // A stop from breakpoints goes on only if one of them counts as hit. Stops with no
                // breakpoints (steps) always reach the UI.
                if (e.Breakpoints.Count > 0 && !e.Breakpoints.Any(breakpoint => Breakpoints.Hit(breakpoint, Condition))) return;
                try
                {
                    // Signals left from an earlier stop are cleared, and Continue is the default
                    // if resumed without an action.
                    this._resumeEvent.Reset();
                    this._dbgInvokeReady.Reset();
                    this._dbgResumeAction = DebuggerResumeAction.Continue;
                    this._debuggerStop.Trigger<PSDebugger>(this.@this.contents, e);
                    // WaitAny gives the lowest signaled index, so a resume beats an exit, and both
                    // beat a pending request.
                    WaitHandle[] handles = { this._resumeEvent, this._exitEvent, this._dbgInvokeReady };
                    int signaled;
                    // Requests are run here because only the stopped pipeline thread can evaluate
                    // in its scope.
                    while ((signaled = WaitHandle.WaitAny(handles)) == 2)
                    {
                        this._dbgInvokeReady.Reset();
                        try
                        {
                            this._result = Evaluate(this._script, this._args);
                        }
                        catch (Exception ex)
                        {
                            this._error = ex;
                        }
                        this._dbgInvokeComplete.Set();
                    }
                    // An exit stops the script.
                    e.ResumeAction = signaled == 0 ? this._dbgResumeAction : DebuggerResumeAction.Stop;
                }
                catch (ObjectDisposedException)
                {
                    // Disposed handles mean shutdown; the script is stopped.
                    e.ResumeAction = DebuggerResumeAction.Stop;
                }
            }

            /// A breakpoint's condition, evaluated before the stop reaches the UI; null when it cannot be.
            internal Collection<PSObject> Condition(string script)
            {
                // Errors are logged as warnings and give null, never reaching the engine.
                try
                {
                    return Evaluate(script, null);
                }
                catch (Exception ex)
                {
                    Logging.LogException(ex, System.Diagnostics.TraceLevel.Warning, "PSDebugger.Condition");
                    return null;
                }
            }
        }

        /// The subscription of a PSDebugger to its runspace debugger's stops.
        internal sealed class EngineStop : IDisposable
        {
            internal readonly PSDebugger debugger;

            internal EngineStop(PSDebugger debugger)
            {
                this.debugger = debugger;
                // Subscribed for as long as this object lives, until Dispose.
                debugger.runspace.Debugger.DebuggerStop += debugger.OnDebuggerStop;
            }

            public void Dispose()
            {
                debugger.runspace.Debugger.DebuggerStop -= debugger.OnDebuggerStop;
            }
        }
    }
}
