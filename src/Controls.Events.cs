/*
 * Wires the tool windows and the runspace's events to the editor's UI. Init builds the output,
 * help and XAML views and then subscribes a handler object to each runspace event: data, errors,
 * state changes, initialization and debugger stops. Most handlers do little on the raising thread
 * and pass their work to Lib.DispatcherInvoke. A 200 ms timer flushes output while a script runs.
 * The state handler starts and stops that timer and, once a run ends, queues a rebuild of the help
 * index. Current-statement marks are added when the debugger stops and cleared on every tab when a
 * run ends or the runspace reinitializes.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;
using PSInvocationState = System.Management.Automation.PSInvocationState;
using PSInvocationStateChangedEventArgs = System.Management.Automation.PSInvocationStateChangedEventArgs;

namespace PowerShellSE
{
    /// The module's start and its handlers: tool windows, script output and errors, run state, debugger stops.
    internal static partial class Controls
    {
        /// Builds the tool windows' views and subscribes to the runspace's events, then builds the help index.
        internal static void Init(Window window)
        {
            IWpfTextViewHost output = Host.Current.PseUI.Output.CreateView(EditorShell.Windows.Output.Parent);
            FrameworkElement outputView = output.HostControl;
            // OutputUpdateHandler is subscribed to the output view's RequestBringIntoView event.
            CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<RequestBringIntoViewEventHandler, RequestBringIntoViewEventArgs>(new BringIntoViewAttacher(outputView), new BringIntoViewDetacher(outputView), new BringIntoViewHandlerFactory()), new OutputUpdateHandler());
            EditorShell.Windows.Help.Parent.Child = HelpView;
            ContentToolWindowModel xaml = EditorShell.Windows.XamlView;
            // The error text is docked at the top. The ContentControl is added last, so it fills
            // the rest of the panel.
            TextBlock error = new TextBlock { Foreground = System.Windows.Media.Brushes.Firebrick, TextWrapping = TextWrapping.Wrap };
            error.SetBinding(TextBlock.TextProperty, "Error");
            ContentControl rendered = new ContentControl();
            rendered.SetBinding(ContentControl.ContentProperty, "Content");
            DockPanel.SetDock(error, Dock.Top);
            // With the XAML model as DataContext, the "Error" and "Content" bindings both resolve
            // against that model.
            DockPanel xamlPanel = new DockPanel { DataContext = xaml };
            xamlPanel.Children.Add(error);
            xamlPanel.Children.Add(rendered);
            xaml.Parent.Child = xamlPanel;
            // SelectionChanged is a bubbling routed event, so the OriginalSource check ignores
            // selections raised by controls inside the tabs.
            Lib.EditorHost.MainHost.SelectionChanged += (sender, e) => { if (e.OriginalSource == Lib.EditorHost.MainHost) UpdateXamlView(); };
            // Closing is cancelled whenever MayCloseAll returns false.
            window.Closing += (sender, e) => e.Cancel = !MayCloseAll();
            // The timer is not started here. TimerStateChangedHandler starts it when a run begins.
            DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(200) };
            CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<EventHandler, EventArgs>(new TimerTickAttacher(timer), new TimerTickDetacher(timer), new EventHandlerFactory()), new OutputTimerTickHandler());
            // This one handler instance goes to PoshInitializedHandler, which attaches it to the
            // debugger current at each initialization.
            DebuggerStopHandler dbgStop = new DebuggerStopHandler();
            CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<EventHandler, EventArgs>(new PoshInitializedAttacher(), new PoshInitializedDetacher(), new InitializedHandlerFactory()), new PoshInitializedHandler(dbgStop));
            CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<EventHandler<Provider.PSDataReadyEventArgs<object>>, Provider.PSDataReadyEventArgs<object>>(new DataReadyAttacher(), new DataReadyDetacher(), new DataReadyHandlerFactory()), new DataReadyHandler());
            CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<EventHandler<Provider.PSDataReadyEventArgs<System.Management.Automation.ErrorRecord>>, Provider.PSDataReadyEventArgs<System.Management.Automation.ErrorRecord>>(new ErrorAttacher(), new ErrorDetacher(), new ErrorHandlerFactory()), new ErrorRecordHandler());
            CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<EventHandler<PSInvocationStateChangedEventArgs>, PSInvocationStateChangedEventArgs>(new StateChangedAttacher(), new StateChangedDetacher(), new StateChangedRelayFactory()), new TimerStateChangedHandler(timer));
            EditorShell.CreateLocalsView(EditorShell.Windows);
            // Runs after every subscription above, so any event raised from here on finds its
            // handlers attached.
            Provider.Posh.Init();
        }

        /// Rebuilds the help index on a worker thread, then searches the help view again.
        internal static void UpdateHelpindex()
        {
            System.Threading.ThreadPool.QueueUserWorkItem(state =>
            {
                try
                {
                    // A separate PowerShell instance on the host's runspace does the indexing, and
                    // the using block disposes it.
                    using (System.Management.Automation.PowerShell ps = System.Management.Automation.PowerShell.Create())
                    {
                        ps.Runspace = Host.Current.Runspace;
                        Provider.Posh.UpdateIndex(ps);
                    }
                }
                catch (Exception ex)
                {
                    Logging.LogException(ex, System.Diagnostics.TraceLevel.Warning, "UpdateHelpindex");
                    // When indexing fails, the failure is logged as a warning and the help view is
                    // not searched again.
                    return;
                }
                // Assigning Request to itself makes the help view search again.
                Lib.DispatcherInvoke(DispatcherPriority.Background, new Action(() => HelpView._model.Request = HelpView._model.Request), true);
            });
        }

        static void RemoveMarks(WorkItem item, Func<TextViewMarkInfo, bool> which)
        {
            // The ToList copy allows removal during the loop, and the marks are redrawn once at
            // the end.
            foreach (TextViewMarkInfo mark in item.Marks.Where(which).ToList()) item.Marks.Remove(mark);
            item.UpdateMarks();
        }

        internal partial class CloseButtonClickHandler
        {
            public override Unit Invoke(RoutedEventArgs e)
            {
                CloseTab((WorkItem)this.page.DataContext);
                return null;
            }
        }

        internal partial class TabDragOverHandler
        {
            /// Files dragged over the tab's editor are taken as a copy.
            public override Unit Invoke(DragEventArgs e)
            {
                // Only a file drop is accepted, and it is accepted as a copy. Any other data shows
                // no drop effect.
                e.Effects = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
                // Dragging over a page selects its tab.
                this.page.IsSelected = true;
                e.Handled = true;
                return null;
            }
        }

        internal partial class DebuggerInfoUpdater
        {
            /// The debugger is on while a script runs.
            public override Unit Invoke(PSInvocationStateChangedEventArgs ea)
            {
                // The value is computed on the raising thread and assigned on the dispatcher.
                bool running = ea.InvocationStateInfo.State == PSInvocationState.Running && Provider.Posh.Debugger.IsOn;
                Lib.DispatcherInvoke(DispatcherPriority.Normal, new Action(() => this.info.IsOn = running), true);
                return null;
            }
        }

        internal sealed partial class CaretStateCapture
        {
            /// The status bar shows the run state.
            internal void Invoke()
            {
                // The status shows the enum's name, such as "Running".
                this.caret.Status = this.ea.InvocationStateInfo.State.ToString();
            }
        }

        internal partial class CaretStatusRefresher
        {
            /// The debugger info changed: the status bar reads the caret model's status again.
            public override Unit Invoke(System.ComponentModel.PropertyChangedEventArgs e)
            {
                this.caret.OnPropertyChanged("Status");
                return null;
            }
        }

        internal partial class OutputTimerTickHandler
        {
            /// The output timer: written output goes to the output view.
            public override Unit Invoke(EventArgs e)
            {
                Host.Current.PseUI.FlushOutput();
                return null;
            }
        }

        internal sealed partial class TrackingSpanCapture
        {
            internal void Invoke()
            {
                // The tracking span is resolved in the snapshot captured when the mark was made.
                this.view.Caret.MoveTo(this.span.GetSpan(this.snapshot).Start);
                this.view.VisualElement.Focus();
            }
        }

        internal sealed partial class DebuggerStopCapture
        {
            /// Shows where the debugger stopped: the script's tab with the current-statement mark on the line, the caret there.
            internal void Invoke()
            {
                string script = this.ea.InvocationInfo.ScriptName;
                // An empty script name means the run came from the editor, so the active tab is
                // used. Otherwise OpenFile supplies the script's tab.
                WorkItem item = string.IsNullOrEmpty(script) ? Lib.EditorHost.GetActiveWorkItem() : OpenFile(script);
                if (item == null) return;
                // Every tab's current statement is cleared first, so only this stop is marked.
                new CurrentStatementClearer().Invoke();
                IWpfTextView view = item.Editor.TextView;
                ITextSnapshot snapshot = view.TextSnapshot;
                // For editor text, the line holding Provider.Posh.Offset (clamped to the
                // snapshot's length) is the base. For a file, the base is 0.
                int first = string.IsNullOrEmpty(script) ? snapshot.GetLineFromPosition(Math.Min(Provider.Posh.Offset, snapshot.Length)).LineNumber : 0;
                ITextSnapshotLine line = snapshot.GetLineFromLineNumber(Math.Max(0, Math.Min(first + this.ea.InvocationInfo.ScriptLineNumber, snapshot.LineCount) - 1));
                TextViewMarkInfo mark = CreateLineMark(snapshot, line.Start, TextViewMarks.currentstatement, null);
                item.Marks.Add(mark);
                item.UpdateMarks();
                // The caret moves at Background priority, after the mark has been drawn.
                Lib.DispatcherInvoke(DispatcherPriority.Background, new Action(new TrackingSpanCapture(view, snapshot, mark.span).Invoke), true);
                // Commands query their state again for the stopped debugger.
                CommandManager.InvalidateRequerySuggested();
            }
        }

        internal partial class DebuggerStopHandler
        {
            public override Unit Invoke(System.Management.Automation.DebuggerStopEventArgs ea)
            {
                // The stop is shown through the dispatcher, and this handler returns at once.
                Lib.DispatcherInvoke(DispatcherPriority.Normal, new Action(new DebuggerStopCapture(ea).Invoke), true);
                return null;
            }
        }

        internal sealed partial class CurrentStatementClearer
        {
            /// No tab shows a current statement, and the help view searches the new index.
            internal void Invoke()
            {
                // The clear covers every open work item, not only the active one.
                foreach (WorkItem item in WorkItems) RemoveMarks(item, new CurrentStatementMarkFilter().Invoke);
                HelpView._model.Request = HelpView._model.Request;
            }
        }

        internal partial class PoshInitializedHandler
        {
            /// The runspace is (re)initialised: old current statements go, and the stop handler follows its debugger.
            public override Unit Invoke(EventArgs e)
            {
                Lib.DispatcherInvoke(DispatcherPriority.Normal, new Action(new CurrentStatementClearer().Invoke), true);
                Provider.PSDebugger debugger = Provider.Posh.Debugger;
                // Each initialization attaches the same dbgStop handler to the debugger Posh holds
                // at that moment.
                CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<EventHandler<System.Management.Automation.DebuggerStopEventArgs>, System.Management.Automation.DebuggerStopEventArgs>(new DebuggerStopAttacher(debugger), new DebuggerStopDetacher(debugger), new DebuggerStopHandlerFactory()), this.dbgStop);
                return null;
            }
        }

        internal partial class DataReadyHandler
        {
            /// Script output goes to the output view.
            public override Unit Invoke(Provider.PSDataReadyEventArgs<object> e)
            {
                if (!e.suppressOutput)
                {
                    // A null item is written as an empty line, because Convert.ToString returns an
                    // empty string for null.
                    foreach (object line in e.data) Host.Current.PseUI.WriteLine(Convert.ToString(line));
                }
                return null;
            }
        }

        internal partial class ErrorRecordHandler
        {
            /// Each error: the output so far, a squiggle at its position, then its text in the output view.
            public override Unit Invoke(Provider.PSDataReadyEventArgs<System.Management.Automation.ErrorRecord> e)
            {
                foreach (System.Management.Automation.ErrorRecord item in e.data)
                {
                    // Output queued so far is flushed before the error, so the error appears after
                    // the earlier output.
                    Lib.DispatcherInvoke(DispatcherPriority.Normal, new Action(new OutputFlusher().Invoke), true);
                    // The squiggle is added even when the error text is suppressed.
                    Lib.DispatcherInvoke(DispatcherPriority.Normal, new Action(new SquiggleAdder(item).Invoke), true);
                    if (!e.suppressError)
                    {
                        StringBuilder s = new StringBuilder().AppendLine(item.ToString());
                        // The position message is added only when the record has invocation info.
                        if (item.InvocationInfo != null) s.AppendLine(item.InvocationInfo.PositionMessage);
                        Provider.WriteErrorDetails(item, s);
                        Host.Current.PseUI.WriteOutput(s.ToString(), Base.OutputType.Error);
                    }
                }
                return null;
            }
        }

        internal sealed partial class StateChangedCapture
        {
            /// Commands follow the new state; a finished run leaves no current statement.
            internal void Invoke()
            {
                // Any state other than Running clears the current statement, including Stopping.
                if (this.ea.InvocationStateInfo.State != PSInvocationState.Running) new CurrentStatementClearer().Invoke();
                CommandManager.InvalidateRequerySuggested();
            }
        }

        internal sealed partial class OutputTimerStarter
        {
            internal void Invoke()
            {
                this.timer.Start();
            }
        }

        internal sealed partial class OutputTimerStopper
        {
            internal void Invoke()
            {
                this.timer.Stop();
                // The flush after stopping writes the output left over since the last tick.
                Host.Current.PseUI.FlushOutput();
            }
        }

        internal partial class TimerStateChangedHandler
        {
            /// The output timer runs while a script runs; when it has finished the help index is rebuilt.
            public override Unit Invoke(PSInvocationStateChangedEventArgs ea)
            {
                PSInvocationState state = ea.InvocationStateInfo.State;
                // The state is applied first and queued at the same priority as the timer calls
                // below, so it runs before them.
                Lib.DispatcherInvoke(DispatcherPriority.Normal, new Action(new StateChangedCapture(ea).Invoke), true);
                if (state == PSInvocationState.Running)
                    Lib.DispatcherInvoke(DispatcherPriority.Normal, new Action(new OutputTimerStarter(this.timer).Invoke), true);
                else if (state == PSInvocationState.Completed || state == PSInvocationState.Failed || state == PSInvocationState.Stopped)
                {
                    // Completed, Failed and Stopped end a run. States such as Stopping change only
                    // the commands above.
                    Lib.DispatcherInvoke(DispatcherPriority.Normal, new Action(new OutputTimerStopper(this.timer).Invoke), true);
                    Lib.DispatcherInvoke(DispatcherPriority.Background, new Action(new HelpIndexUpdater().Invoke), true);
                }
                return null;
            }
        }

        internal partial class TimerStopper
        {
            public override Unit Invoke(EventArgs e)
            {
                // In HelpViewBindings this is subscribed to its timer's tick, so the first tick
                // stops that timer.
                this.timer.Stop();
                return null;
            }
        }
    }
}
