using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Windows.Controls;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;

namespace PowerShellSE
{
    /// Bookmarks and breakpoint marks: marks are tracking spans over their line, so they follow edits.
    internal static partial class Controls
    {
        /// The work item whose editor shows the view, or null.
        internal static WorkItem FindWorkItem(ITextView view)
        {
            if (Lib.EditorHost.MainHost == null) return null;
            return Lib.EditorHost.MainHost.Items.OfType<TabItem>().Select(tab => tab.DataContext as WorkItem)
                .FirstOrDefault(item => item != null && item.Editor.TextView == view);
        }

        /// The first mark of that type on the line holding the position, or null.
        internal static TextViewMarkInfo GetMarkAt(IList<TextViewMarkInfo> marks, TextViewMarks type, ITextSnapshot snapshot, int position)
        {
            // Mark line numbers are one-based while snapshot lines are zero-based, hence the plus
            // one.
            int line = snapshot.GetLineFromPosition(position).LineNumber + 1;
            return marks.FirstOrDefault(m => m.markType == type && m.LineNumber == line);
        }

        /// A mark over the whole line holding the position.
        internal static TextViewMarkInfo CreateLineMark(ITextSnapshot snapshot, int position, TextViewMarks type, object data)
        {
            ITextSnapshotLine line = snapshot.GetLineFromPosition(position);
            // With EdgeExclusive tracking, text typed at either end of the line does not widen the
            // mark.
            return new TextViewMarkInfo(snapshot.CreateTrackingSpan(line.Start, line.Length, SpanTrackingMode.EdgeExclusive), type, data);
        }

        /// Removes the bookmark on the caret's line, or adds one there.
        internal static void ToggleBookmark(IList<TextViewMarkInfo> marks, ITextSnapshot snapshot, int caret)
        {
            TextViewMarkInfo mark = GetMarkAt(marks, TextViewMarks.bookmark, snapshot, caret);
            if (mark != null)
                marks.Remove(mark);
            else
                marks.Add(CreateLineMark(snapshot, caret, TextViewMarks.bookmark, null));
        }

        /// The start of the next (or previous) bookmarked line after (before) the caret's line, wrapping around; null without bookmarks.
        internal static int? FindBookmark(IList<TextViewMarkInfo> marks, ITextSnapshot snapshot, int caret, bool forward)
        {
            int line = snapshot.GetLineFromPosition(caret).LineNumber + 1;
            List<TextViewMarkInfo> bookmarks = marks.Where(m => m.markType == TextViewMarks.bookmark).OrderBy(m => m.LineNumber).ToList();
            if (bookmarks.Count == 0) return null;
            TextViewMarkInfo target = forward
                ? bookmarks.FirstOrDefault(m => m.LineNumber > line) ?? bookmarks.First()
                : bookmarks.LastOrDefault(m => m.LineNumber < line) ?? bookmarks.Last();
            // The start is mapped into the current snapshot, so edits made since the mark was
            // created are followed.
            return target.span.GetSpan(snapshot).Start;
        }

        /// Commands.ToggleBookmark on a work item.
        internal static void ToggleBookmark(WorkItem item)
        {
            IWpfTextView view = item.Editor.TextView;
            ToggleBookmark(item.Marks, view.TextSnapshot, view.Caret.Position);
            item.UpdateMarks();
        }

        /// Commands.NextBookmark (forward) and Commands.PreviousBookmark on a work item.
        internal static void GotoBookmark(WorkItem item, bool forward)
        {
            IWpfTextView view = item.Editor.TextView;
            int? position = FindBookmark(item.Marks, view.TextSnapshot, view.Caret.Position, forward);
            if (position.HasValue) view.Caret.MoveTo(position.Value);
        }

        /// Removes the breakpoint on the line holding the position, or sets one there, with its mark.
        internal static void ToggleBreakpoint(WorkItem item, int position)
        {
            ITextSnapshot snapshot = item.Editor.TextView.TextSnapshot;
            TextViewMarkInfo mark = GetMarkAt(item.Marks, TextViewMarks.breakpoint, snapshot, position);
            if (mark != null)
            {
                // The mark's data is the breakpoint it was created with. The debugger drops the
                // breakpoint before the mark is removed.
                Provider.Posh.Debugger.RemoveBreakpoint((Breakpoint)mark.Data);
                item.Marks.Remove(mark);
            }
            else
            {
                // The debugger takes one-based lines, the same as the marks.
                Breakpoint breakpoint = Provider.Posh.Debugger.SetBreakpoint(item.Path, snapshot.GetLineFromPosition(position).LineNumber + 1);
                item.Marks.Add(CreateLineMark(snapshot, position, TextViewMarks.breakpoint, breakpoint));
            }
            item.UpdateMarks();
        }
    }
}
