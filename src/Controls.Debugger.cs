/*
 * Drops breakpoints and current-statement marks that a buffer edit has made stale. WatchEdits
 * attaches a BreakpointEditHandler to the change event of one work item's buffer, so the handler
 * runs on every edit. It first compares each breakpoint mark with its breakpoint and then clears
 * the current-statement marks. Errors and redraws go through Lib.DispatcherInvoke, using the
 * ExceptionReporter and ActiveTabMarksUpdater objects.
 */
using System;
using System.Linq;
using System.Management.Automation;
using System.Windows.Threading;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Microsoft.VisualStudio.Text;

namespace PowerShellSE
{
    /// Editing a script: breakpoints left on another line than their mark are stale, and so is the current statement.
    internal static partial class Controls
    {
        /// Follows the edits of the work item's buffer (LoadFile).
        internal static void WatchEdits(WorkItem item, ITextBuffer buffer)
        {
            // The event is built from the attacher, detacher and handler factory over this buffer,
            // and each change raises the handler bound to this item.
            CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<EventHandler<TextContentChangedEventArgs>, TextContentChangedEventArgs>(new TextChangedAttacher(buffer), new TextChangedDetacher(buffer), new TextChangedHandlerFactory()), new BreakpointEditHandler(item));
        }

        /// Drops the breakpoints whose mark moved to another line (out of the debugger) and the current-statement mark.
        [Serializable]
        internal sealed class BreakpointEditHandler : FSharpFunc<TextContentChangedEventArgs, Unit>
        {
            public WorkItem item;

            internal BreakpointEditHandler(WorkItem item)
            {
                this.item = item;
            }

            public override Unit Invoke(TextContentChangedEventArgs e)
            {
                // The filtered marks are copied with ToList so that the loop can remove marks from
                // item.Marks while it runs.
                foreach (TextViewMarkInfo mark in this.item.Marks.Where(new BreakpointMarkFilter().Invoke).ToList())
                {
                    LineBreakpoint breakpoint = mark.Data as LineBreakpoint;
                    if (breakpoint != null && breakpoint.Line == mark.LineNumber) continue;
                    try
                    {
                        // A mark whose data is not a LineBreakpoint is removed from the marks
                        // without any debugger call.
                        if (breakpoint != null) Provider.Posh.Debugger.RemoveBreakpoint(breakpoint);
                    }
                    catch (Exception ex)
                    {
                        // A failed removal is logged and shown on the dispatcher, and the mark
                        // below is still removed.
                        Lib.DispatcherInvoke(DispatcherPriority.Normal, new Action(new ExceptionReporter(ex).Invoke), true);
                    }
                    this.item.Marks.Remove(mark);
                }
                foreach (TextViewMarkInfo mark in this.item.Marks.Where(new CurrentStatementMarkPredicate().Invoke).ToList()) this.item.Marks.Remove(mark);
                // Only the active tab is redrawn, and this happens at Background priority after
                // the edits.
                Lib.DispatcherInvoke(DispatcherPriority.Background, new Action(new ActiveTabMarksUpdater().Invoke), true);
                return null;
            }
        }

        internal sealed partial class ExceptionReporter
        {
            internal void Invoke()
            {
                Logging.LogException(this.ex, System.Diagnostics.TraceLevel.Error, "Controls.BreakpointEditHandler");
                NativeAPI.ShowError(this.ex.Message);
            }
        }

        internal sealed partial class ActiveTabMarksUpdater
        {
            /// The active tab redraws its marks.
            internal void Invoke()
            {
                WorkItem item = Lib.EditorHost.GetActiveWorkItem();
                // When there is no active work item, nothing is redrawn.
                if (item != null) item.UpdateMarks();
            }
        }
    }
}
