using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Reflection;
using System.Threading;
using Microsoft.FSharp.Core;

namespace PowerShellSE
{
    internal static partial class Provider
    {
        /// The live value of "$x.a.b" (path = ["$x", "a", "b"]) in the session, for member completion;
        /// null when there is none or the runspace is busy.
        internal static object GetOwnerValue(PSToken ownerToken, string[] path)
        {
            object value;
            switch (ownerToken.Type)
            {
                case PSTokenType.Variable:
                    // Reading a variable needs the runspace itself. While the user's script runs,
                    // or the runspace is busy in any other way, no value is read, and null here
                    // means "no live value".
                    if (Posh.IsRunning || Host.Current.Runspace.RunspaceAvailability != RunspaceAvailability.Available) return null;
                    value = Host.Current.Runspace.SessionStateProxy.GetVariable(ownerToken.Content);
                    break;
                case PSTokenType.String:
                    // A string literal is its own value, so members of "'abc'" resolve without
                    // touching the runspace.
                    value = ownerToken.Content;
                    break;
                default:
                    return null;
            }
            // path[0] names the owner, which is already resolved; only the elements after it are
            // members. For ["$x", "a", "b"] this reads $x.a, then .b on that result. A missing
            // property or a null partway through ends the walk with null.
            foreach (string member in path.Skip(1))
            {
                if (value == null) return null;
                // AsPSObject wraps a plain .NET value, so adapted and extended properties are
                // found as well as CLR ones.
                PSPropertyInfo property = PSObject.AsPSObject(value).Properties[member];
                value = property == null ? null : property.Value;
            }
            return value;
        }

        /// The static type of "owner.a.b" when it has no live value: a type, a string or a number owner, or a
        /// variable declared as [T]$x or assigned [T]... or New-Object T; then each member's type.
        internal static Type GetTypeByPath(PSToken ownerToken, string[] path, IList<PSToken> tokens)
        {
            Type type = null;
            switch (ownerToken.Type)
            {
                case PSTokenType.Type:
                    type = Lib.GetTypeByName(ownerToken.Content);
                    break;
                case PSTokenType.String:
                    type = typeof(string);
                    break;
                case PSTokenType.Number:
                    // A literal with a decimal point is typed double and any other is typed int,
                    // e.g. "1.5" gives double and "42" gives int.
                    type = ownerToken.Content.Contains(".") ? typeof(double) : typeof(int);
                    break;
                case PSTokenType.Variable:
                    type = GetVariableType(ownerToken.Content, tokens);
                    break;
            }
            // Only the first member after a type owner is looked up as static. Every later member
            // belongs to an instance of the previous result, so the flag is cleared after the
            // first step.
            bool isStatic = ownerToken.Type == PSTokenType.Type;
            foreach (string member in path.Skip(1))
            {
                if (type == null) return null;
                // IgnoreCase follows PowerShell's case-insensitive member names. With overloads or
                // several matches, only the first one found is used.
                MemberInfo info = type.GetMember(member, BindingFlags.Public | BindingFlags.IgnoreCase |
                    (isStatic ? BindingFlags.Static : BindingFlags.Instance)).FirstOrDefault();
                // A method name in the path yields its return type. Any other member kind, or no
                // match at all, ends the walk with null.
                type = info is PropertyInfo ? ((PropertyInfo)info).PropertyType
                    : info is FieldInfo ? ((FieldInfo)info).FieldType
                    : info is MethodInfo ? ((MethodInfo)info).ReturnType
                    : null;
                isStatic = false;
            }
            return type;
        }

        /// <summary>
        /// Scans the tokens from the start and returns at the first occurrence that gives a type:
        /// [T]$x, $x = [T]..., or $x = New-Object T. Names compare case-insensitively. Returns null
        /// when no occurrence gives a type.
        /// </summary>
        internal static Type GetVariableType(string name, IList<PSToken> tokens)
        {
            for (int i = 0; i < tokens.Count; i++)
            {
                if (tokens[i].Type != PSTokenType.Variable || !string.Equals(tokens[i].Content, name, StringComparison.OrdinalIgnoreCase)) continue;
                if (i > 0 && tokens[i - 1].Type == PSTokenType.Type) return Lib.GetTypeByName(tokens[i - 1].Content);
                // The bound check keeps the read of the token after "=" inside the list.
                if (i + 2 < tokens.Count && tokens[i + 1].Type == PSTokenType.Operator && tokens[i + 1].Content == "=")
                {
                    PSToken value = tokens[i + 2];
                    if (value.Type == PSTokenType.Type) return Lib.GetTypeByName(value.Content);
                    // The type name is taken only from the token right after New-Object.
                    if (value.Type == PSTokenType.Command && string.Equals(value.Content, "New-Object", StringComparison.OrdinalIgnoreCase)
                        && i + 3 < tokens.Count && tokens[i + 3].Type == PSTokenType.CommandArgument)
                        return Lib.GetTypeByName(tokens[i + 3].Content);
                }
            }
            return null;
        }

        internal sealed partial class RSProvider
        {
            // The user's pipeline: the one running or the last one run
            internal PowerShell _pipeline;
            // Held while the help index is built on the runspace, so that a script started meanwhile waits for it
            internal readonly object _indexBuild = new object();

            public RSProvider()
            {
                this.@this = new FSharpRef<RSProvider>(null);
                this.@this.contents = this;
                this._syncIndex = new object();
                this._allHelpIndex = new Dictionary<CommandKey, HelpInfo>();
                this._allCommands = new Dictionary<CommandKey, CommandInfo>();
                this._host = Host.Current;
                this._initialized = new Base.FastEventHandler();
                this._stateChanged = new Base.FastEventHandler<PSInvocationStateChangedEventArgs>();
                this._dataReady = new Base.FastEventHandler<PSDataReadyEventArgs<object>>();
                this._error = new Base.FastEventHandler<PSDataReadyEventArgs<ErrorRecord>>();
                // The debugger is bound to the runspace current at construction, and Reset
                // replaces both together.
                this._debugger = new PSDebugger(this._host.Runspace);
                this.initState = 1;
            }

            internal PSDebugger Debugger
            {
                get { return this._debugger; }
            }

            internal bool IsRunning
            {
                get
                {
                    // The field is read once into a local, since Run can replace _pipeline from
                    // another thread between the two state checks.
                    PowerShell pipeline = this._pipeline;
                    return pipeline != null && (pipeline.InvocationStateInfo.State == PSInvocationState.Running
                        || pipeline.InvocationStateInfo.State == PSInvocationState.Stopping);
                }
            }

            internal IDictionary<CommandKey, HelpInfo> AllHelpIndex
            {
                // BuildIndex fills new dictionaries and swaps them in under this lock. A reader
                // therefore gets either the old set or the new one, never a half-built one.
                get { lock (this._syncIndex) return this._allHelpIndex; }
            }

            internal IDictionary<CommandKey, CommandInfo> AllCommands
            {
                get { lock (this._syncIndex) return this._allCommands; }
            }

            /// Builds the command list and help index on a worker thread, then raises Initialized.
            internal void Init()
            {
                // Runs on the thread pool so the caller is not blocked while Get-Command and
                // Get-Help * run.
                ThreadPool.QueueUserWorkItem(state =>
                {
                    try
                    {
                        using (PowerShell ps = PowerShell.Create())
                        {
                            ps.Runspace = this._host.Runspace;
                            UpdateIndex(ps);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed build is logged and Initialized is still raised, so listeners
                        // always hear back. The index then keeps whatever it held before.
                        Logging.LogException(ex, System.Diagnostics.TraceLevel.Error, "RSProvider.Init");
                    }
                    OnInitialized();
                });
            }

            /// Rebuilds the command list (Get-Command) and the help index (Get-Help *) with the given pipeline:
            /// a new one on an idle runspace, or a nested one from inside a running command.
            internal void UpdateIndex(PowerShell ps)
            {
                // Run takes this lock too, so a script cannot start while the index is being
                // built.
                lock (this._indexBuild)
                {
                    BuildIndex(ps);
                }
            }

            private void BuildIndex(PowerShell ps)
            {
                var commands = new Dictionary<CommandKey, CommandInfo>();
                var index = new Dictionary<CommandKey, HelpInfo>();
                var all = ps.AddCommand("Get-Command").Invoke<CommandInfo>();
                foreach (CommandInfo command in all)
                {
                    // A later command with the same name and module replaces an earlier one.
                    commands[new CommandKey(command.Name, command.ModuleName)] = command;
                }
                // The same PowerShell object is reused, so its command list is cleared before the
                // next command and again at the end. This leaves ps empty for the caller, which
                // may be a nested pipeline.
                ps.Commands.Clear();
                // Help that fails to load raises non-terminating errors, which are suppressed so
                // the rest of the index is still built.
                foreach (PSObject item in ps.AddCommand("Get-Help").AddParameter("Name", "*").AddParameter("ErrorAction", "SilentlyContinue")
                    .AddParameter("ProgressAction", "SilentlyContinue").Invoke())
                {
                    string name = item.Properties["Name"] == null ? null : item.Properties["Name"].Value as string;
                    // An item without a name cannot be keyed and is skipped.
                    if (string.IsNullOrEmpty(name)) continue;
                    PSPropertyInfo module = item.Properties["ModuleName"];
                    HelpCategory category;
                    // The TryParse result is ignored, so a missing or unknown category leaves the
                    // enum's default value.
                    Enum.TryParse<HelpCategory>(Convert.ToString(item.Properties["Category"] == null ? null : item.Properties["Category"].Value), true, out category);
                    var parameters = new Dictionary<string, HelpParam>(StringComparer.OrdinalIgnoreCase);
                    foreach (HelpParam parameter in ExtractParameters(item))
                    {
                        // A parameter name repeated within one item keeps its last entry, compared
                        // case-insensitively.
                        parameters[parameter.Name] = parameter;
                    }
                    var key = new CommandKey(name, module == null ? null : module.Value as string);
                    // Convert.ToString(null) gives an empty string, so Trim never runs on null.
                    index[key] = new HelpInfo(key, category, Convert.ToString(item.Properties["Synopsis"] == null ? null : item.Properties["Synopsis"].Value).Trim(), parameters, item);
                }
                ps.Commands.Clear();
                lock (this._syncIndex)
                {
                    this._allCommands = commands;
                    this._allHelpIndex = index;
                    // _defaultCommands keeps the commands from the first build only; later
                    // rebuilds leave it as it is.
                    if (this._defaultCommands == null) this._defaultCommands = all.ToList();
                }
            }

            /// Runs a script in the runspace: Offset is where it starts in its document, so error positions map
            /// to it; without debug its breakpoints are ignored. Output comes as DataReady (formatted lines), errors
            /// as Error, states as StateChanged; the suppress flags travel with them to the display.
            internal void Run(string script, int offset, bool debug, bool suppressOutput, bool suppressError)
            {
                Runspace runspace = this._host.Runspace;
                // The help index being built (Init, after a run): the script waits for it.
                lock (this._indexBuild) { }
                runspace.Debugger.SetDebugMode(debug ? DebugModes.Default : DebugModes.None);
                PowerShell ps = PowerShell.Create();
                ps.Runspace = runspace;
                // Out-String -Stream turns the output into formatted text, one string per line as
                // it is produced, rather than raw objects.
                ps.AddScript(script).AddCommand("Out-String").AddParameter("Stream");
                this._offset = offset;
                // Disposing the previous run detaches its handlers, so late events from the old
                // pipeline no longer reach the provider.
                if (this._pipelineRun != null) this._pipelineRun.Dispose();
                var run = new PipelineRun(this, ps, suppressOutput, suppressError);
                this._pipelineRun = run;
                this._pipeline = ps;
                // _pipeline and _pipelineRun are set before BeginInvoke, so IsRunning and Stop see
                // this pipeline from its first state change. Results land in run.output, whose
                // DataAdded handler forwards them.
                ps.BeginInvoke<PSObject, PSObject>(null, run.output);
            }

            /// Asks the running script to stop; StateChanged tells when it has.
            internal void Stop()
            {
                PowerShell pipeline = this._pipeline;
                // BeginStop does not wait; the Stopped state arrives through StateChanged.
                if (pipeline != null && IsRunning) pipeline.BeginStop(null, null);
            }

            /// A new runspace for the host in place of the old one, then the index rebuilt (Initialized again).
            internal void Reset()
            {
                Stop();
                Runspace old = this._host.Runspace;
                Host.PSEditorHost host = (Host.PSEditorHost)this._host;
                // The host switches to the new runspace first, then the debugger is rebuilt on it.
                // The old runspace is disposed only after nothing here refers to it.
                host.InitRunspace(Host.GetRunspace(host));
                this._debugger.Dispose();
                this._debugger = new PSDebugger(host.Runspace);
                old.Dispose();
                Init();
            }

            /// The debugger first lets a stopped script go, so that its pipeline can stop.
            public void Dispose()
            {
                this._debugger.Dispose();
                if (this._pipelineRun != null) this._pipelineRun.Dispose();
                // The provider disposes the host's runspace here.
                this._host.Runspace.Dispose();
            }
        }

        /// One run of a pipeline: forwards its state, output and errors to the provider; disposing it detaches.
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class PipelineRun : IDisposable
        {
            internal readonly RSProvider provider;
            internal readonly PowerShell ps;
            internal readonly bool suppressOutput;
            internal readonly bool suppressError;
            /// <summary>
            /// BeginInvoke writes the pipeline's results into this buffer.
            /// </summary>
            internal readonly PSDataCollection<PSObject> output = new PSDataCollection<PSObject>();

            internal PipelineRun(RSProvider provider, PowerShell ps, bool suppressOutput, bool suppressError)
            {
                this.provider = provider;
                this.ps = ps;
                this.suppressOutput = suppressOutput;
                this.suppressError = suppressError;
                ps.InvocationStateChanged += StateChanged;
                output.DataAdded += OutputAdded;
                ps.Streams.Error.DataAdded += ErrorAdded;
            }

            internal void OutputAdded(object sender, DataAddedEventArgs e)
            {
                // ReadAll drains the buffer, so each item is forwarded once, and a single
                // DataAdded may carry several items.
                provider.OnDataReady(new PSDataReadyEventArgs<object>(output.ReadAll(), suppressOutput, suppressError));
            }

            internal void ErrorAdded(object sender, DataAddedEventArgs e)
            {
                provider.OnError(new PSDataReadyEventArgs<ErrorRecord>(ps.Streams.Error.ReadAll(), suppressOutput, suppressError));
            }

            /// A script that fails (a parse error, a terminating error) reports its reason as an error record too;
            /// a stopped one does not.
            internal void StateChanged(object sender, PSInvocationStateChangedEventArgs e)
            {
                var reason = e.InvocationStateInfo.Reason as IContainsErrorRecord;
                if (e.InvocationStateInfo.State == PSInvocationState.Failed && reason != null)
                {
                    // This error is raised before the state change, so it reaches listeners before
                    // the run is reported as finished.
                    provider.OnError(new PSDataReadyEventArgs<ErrorRecord>(new[] { reason.ErrorRecord }, suppressOutput, suppressError));
                }
                provider.OnStateChanged(e);
            }

            public void Dispose()
            {
                // The handlers are removed before ps is disposed, so no event from this run
                // reaches the provider afterwards.
                ps.InvocationStateChanged -= StateChanged;
                output.DataAdded -= OutputAdded;
                ps.Streams.Error.DataAdded -= ErrorAdded;
                ps.Dispose();
            }
        }

        internal sealed partial class PSDebugger
        {
            public PSDebugger(Runspace runspace)
            {
                this.runspace = runspace;
                this.@this = new FSharpRef<PSDebugger>(null);
                this.@this.contents = this;
                this._debuggerStop = new Base.FastEventHandler<DebuggerStopEventArgs>();
                this._resumeEvent = new ManualResetEvent(false);
                this._exitEvent = new ManualResetEvent(false);
                this._dbgInvokeReady = new ManualResetEvent(false);
                this._dbgInvokeComplete = new ManualResetEvent(false);
                this._breakpoints = new Dictionary<string, IDictionary<int, Breakpoint>>(StringComparer.OrdinalIgnoreCase);
                this.initState = 1;
            }

            /// Releases a stop handler that waits, then closes the wait handles.
            public void Dispose()
            {
                // The exit event is set before any handle is closed, so a waiting stop handler
                // wakes up instead of waiting on a disposed handle.
                this._exitEvent.Set();
                this._resumeEvent.Dispose();
                this._exitEvent.Dispose();
                this._dbgInvokeReady.Dispose();
                this._dbgInvokeComplete.Dispose();
            }
        }
    }
}
