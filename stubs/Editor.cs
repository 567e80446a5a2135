// Stand-in for the early Visual Studio editor platform's view contracts (Microsoft.VisualStudio.Text.Editor)
// and editor operations (Microsoft.VisualStudio.Text.Operations). The caret, selection and operations
// classes here hold no WPF objects; the WPF view that uses them is in EditorView.cs.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Microsoft.VisualStudio.Text.Editor
{
    public interface ITextView : IPropertyOwner
    {
        ITextBuffer TextBuffer { get; }
        ITextSnapshot TextSnapshot { get; }
        ITextSelection Selection { get; }
        ITextCaret Caret { get; }
        event EventHandler<TextViewLayoutChangedEventArgs> LayoutChanged;
    }

    public interface IWpfTextView : ITextView
    {
        FrameworkElement VisualElement { get; }
        new IWpfTextCaret Caret { get; }
        // The lines on screen, top and height relative to the view's visible area.
        System.Collections.Generic.IList<IRenderedTextLine> TextViewLines { get; }
        // The outline of a one-line span, in the coordinates of the view's adornment surfaces.
        System.Windows.Media.Geometry GetMarkerGeometry(SnapshotSpan span);
        // Puts a surface under (Background) or over the text; it scrolls with the text.
        void AddAdornmentSurface(Microsoft.VisualStudio.Text.AdornmentSystem.IAdornmentSurface surface);
        // Long lines wrap at the view's width instead of scrolling sideways.
        bool WordWrap { get; set; }
    }

    public interface IWpfTextViewHost
    {
        IWpfTextView TextView { get; }
        Control HostControl { get; }
        // The margin made by the margin factory with that [Name], or null.
        IWpfTextViewMargin GetTextViewMargin(string marginName);
    }

    public interface ITextEditorFactory
    {
        IWpfTextView CreateTextView(ITextBuffer textBuffer);
        IWpfTextViewHost CreateTextViewHost(IWpfTextView textView);
    }

    public interface ITextSelection
    {
        bool IsEmpty { get; }
        // An empty selection gives an empty span at the caret.
        SnapshotSpan SelectionSpan { get; }
        void Select(SnapshotSpan selectionSpan, bool isReversed);
        void Clear();
    }

    public interface ITextCaret
    {
        int Position { get; }
        // Clamps the position to the text; raises PositionChanged when the caret moves.
        void MoveTo(int position);
        // Raised on MoveTo and when an edit moves the caret.
        event EventHandler<CaretPositionChangedEventArgs> PositionChanged;
    }

    public interface IWpfTextCaret : ITextCaret
    {
    }

    public class CaretPositionChangedEventArgs : EventArgs
    {
        public CaretPositionChangedEventArgs(int oldPosition, int newPosition)
        {
            OldPosition = oldPosition;
            NewPosition = newPosition;
        }

        public int OldPosition { get; }
        public int NewPosition { get; }
    }

    public class TextViewLayoutChangedEventArgs : EventArgs
    {
    }

    public interface IFormattedTextLine
    {
    }

    public interface IRenderedTextLine : IFormattedTextLine
    {
        bool ContainsPosition(int position);
        int Start { get; }
        double Top { get; }
        double Height { get; }
    }

    // A text line on screen: its buffer positions, line break included, and where it is drawn.
    internal sealed class RenderedTextLine : IRenderedTextLine
    {
        readonly int start, end;

        internal RenderedTextLine(ITextSnapshotLine line, double top, double height)
        {
            start = line.Start;
            end = line.LineNumber == line.Snapshot.LineCount - 1 ? line.End + 1 : line.Snapshot.GetLineFromLineNumber(line.LineNumber + 1).Start;
            Top = top;
            Height = height;
        }

        public bool ContainsPosition(int position) => start <= position && position < end;
        public int Start => start;
        public double Top { get; }
        public double Height { get; }
    }

    public interface IMouseBinding
    {
        void PreprocessMouseEnter(MouseEventArgs e);
        void PostprocessMouseEnter(MouseEventArgs e);
        void PreprocessMouseLeave(MouseEventArgs e);
        void PostprocessMouseLeave(MouseEventArgs e);
        void PreprocessMouseWheel(MouseWheelEventArgs e);
        void PostprocessMouseWheel(MouseWheelEventArgs e);
        void PreprocessMouseLeftButtonDown(MouseButtonEventArgs e);
        void PostprocessMouseLeftButtonDown(MouseButtonEventArgs e);
        void PreprocessMouseLeftButtonUp(MouseButtonEventArgs e);
        void PostprocessMouseLeftButtonUp(MouseButtonEventArgs e);
        void PreprocessMouseRightButtonDown(MouseButtonEventArgs e);
        void PostprocessMouseRightButtonDown(MouseButtonEventArgs e);
        void PreprocessMouseRightButtonUp(MouseButtonEventArgs e);
        void PostprocessMouseRightButtonUp(MouseButtonEventArgs e);
        void PreprocessMouseMove(MouseEventArgs e);
        void PostprocessMouseMove(MouseEventArgs e);
    }

    // The view asks each exported factory once, when it is made; null adds nothing.
    public abstract class MouseBindingFactory
    {
        public abstract IMouseBinding GetAssociatedMouseBinding(IWpfTextView textView);
    }

    public abstract class KeyProcessorFactory
    {
        public abstract KeyProcessor GetAssociatedProcessor(IWpfTextView textView);
    }

    // Sees the view's keys and typed text first, in the factories' order; a handled event goes no further.
    public abstract class KeyProcessor
    {
        public virtual void KeyDown(KeyEventArgs args)
        {
        }

        public virtual void TextInput(TextCompositionEventArgs args)
        {
        }
    }

    public abstract class WpfTextViewMarginFactory
    {
        // The view factory calls this for every view it hosts; null makes no margin.
        public abstract IWpfTextViewMargin CreateMargin(IWpfTextView textView);
    }

    public interface IWpfTextViewMargin
    {
        FrameworkElement VisualElement { get; }
    }

    public enum MarginPlacement
    {
        MarginLeft,
        MarginRight,
        MarginTop,
        MarginBottom,
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class WpfTextViewMarginPlacementAttribute : Attribute
    {
        public WpfTextViewMarginPlacementAttribute(MarginPlacement placement)
        {
            Placement = placement;
        }

        public MarginPlacement Placement { get; }
    }

    public interface IKeyProcessorFactoryExtension
    {
    }

    public interface IMouseBindingFactoryExtension
    {
    }

    public interface IWpfTextViewMarginFactoryExtension
    {
    }

    // The caret is an empty edge-exclusive tracking span, so text typed at it pushes it on.
    internal sealed class TextCaret : IWpfTextCaret
    {
        readonly ITextBuffer buffer;
        ITrackingSpan place;
        int position;

        internal TextCaret(ITextBuffer buffer)
        {
            this.buffer = buffer;
            place = buffer.CurrentSnapshot.CreateTrackingSpan(0, 0, SpanTrackingMode.EdgeExclusive);
            buffer.Changed += (sender, e) => Moved(place.GetSpan(e.After).Start);
        }

        // Read from the tracking point, so it is inside the text while an edit's other handlers run before the caret's.
        public int Position => place.GetSpan(buffer.CurrentSnapshot).Start;

        public event EventHandler<CaretPositionChangedEventArgs> PositionChanged;

        public void MoveTo(int position)
        {
            ITextSnapshot snapshot = buffer.CurrentSnapshot;
            position = Math.Max(0, Math.Min(position, snapshot.Length));
            place = snapshot.CreateTrackingSpan(position, 0, SpanTrackingMode.EdgeExclusive);
            Moved(position);
        }

        void Moved(int newPosition)
        {
            int oldPosition = position;
            if (oldPosition == newPosition) return;
            position = newPosition;
            PositionChanged?.Invoke(this, new CaretPositionChangedEventArgs(oldPosition, newPosition));
        }
    }

    internal sealed class TextSelection : ITextSelection
    {
        readonly ITextBuffer buffer;
        readonly ITextCaret caret;
        ITrackingSpan selected;

        internal TextSelection(ITextBuffer buffer, ITextCaret caret)
        {
            this.buffer = buffer;
            this.caret = caret;
        }

        public bool IsEmpty => SelectionSpan.Length == 0;

        public SnapshotSpan SelectionSpan =>
            selected != null
                ? selected.GetSpan(buffer.CurrentSnapshot)
                : new SnapshotSpan(buffer.CurrentSnapshot, caret.Position, 0);

        // Raised on Select and Clear; the view shows the selection.
        internal event EventHandler Changed;

        public void Select(SnapshotSpan selectionSpan, bool isReversed)
        {
            selected = selectionSpan.Snapshot.CreateTrackingSpan(selectionSpan.Span, SpanTrackingMode.EdgeExclusive);
            Changed?.Invoke(this, EventArgs.Empty);
        }

        public void Clear()
        {
            selected = null;
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace Microsoft.VisualStudio.Text.Operations
{
    using Microsoft.VisualStudio.Text.Editor;

    public interface IEditorOperations
    {
        // True when the clipboard holds text and the view's text is not read-only at its start.
        bool CanPaste { get; }
        // The selected text to the clipboard, and out of the text.
        void CutSelection();
        // The selected text to the clipboard.
        void CopySelection();
        // The clipboard's text in place of the selection; the caret goes after it.
        void Paste();
        // Selects the whole text; the caret goes to its end.
        void SelectAll();
    }

    public interface IEditorOperationsProvider
    {
        IEditorOperations GetEditorOperations(ITextView textView);
    }

    [Flags]
    public enum FindOptions
    {
        None = 0,
        MatchCase = 1,
        UseRegularExpressions = 2,
        WholeWord = 4,
        SearchReverse = 8,
    }

    // Search on a snapshot's text; empty matches are skipped. A bad regular expression throws ArgumentException.
    public interface IFindLogic
    {
        // The first match starting at or after startIndex (SearchReverse: the last one ending at or before it),
        // else, with wraparound, the first (last) match of the text; null when there is none.
        SnapshotSpan? FindNext(ITextSnapshot snapshot, int startIndex, bool wraparound, string searchString, FindOptions options);
        // Every match, in the order of the text.
        System.Collections.Generic.IList<SnapshotSpan> FindAll(ITextSnapshot snapshot, string searchString, FindOptions options);
        // The text that replaces a match: with UseRegularExpressions, $1, ${name} and the like stand for its groups.
        string GetReplacement(SnapshotSpan match, string searchString, string replaceWith, FindOptions options);
    }

    internal sealed class EditorOperations : IEditorOperations
    {
        readonly ITextView view;

        internal EditorOperations(ITextView view)
        {
            this.view = view;
        }

        public bool CanPaste => !view.TextSnapshot.IsReadOnly(0) && ClipboardHasText();

        // Kept apart so that only asking touches WPF's clipboard.
        static bool ClipboardHasText() => Clipboard.ContainsText();

        public void CutSelection()
        {
            CopySelection();
            ReplaceSelection(string.Empty);
        }

        public void CopySelection()
        {
            if (!view.Selection.IsEmpty) Clipboard.SetText(view.Selection.SelectionSpan.GetText());
        }

        public void Paste()
        {
            if (ClipboardHasText()) ReplaceSelection(Clipboard.GetText());
        }

        public void SelectAll()
        {
            ITextSnapshot snapshot = view.TextSnapshot;
            view.Selection.Select(new SnapshotSpan(snapshot, 0, snapshot.Length), false);
            view.Caret.MoveTo(snapshot.Length);
        }

        void ReplaceSelection(string text)
        {
            Span span = view.Selection.SelectionSpan.Span;
            view.Selection.Clear();
            view.TextBuffer.Replace(span, text);
            view.Caret.MoveTo(span.Start + text.Length);
        }
    }

    internal sealed class EditorOperationsProvider : IEditorOperationsProvider
    {
        public IEditorOperations GetEditorOperations(ITextView textView) =>
            textView == null ? null : new EditorOperations(textView);
    }

    internal sealed class FindLogic : IFindLogic
    {
        static System.Text.RegularExpressions.Regex GetRegex(string searchString, FindOptions options)
        {
            string pattern = (options & FindOptions.UseRegularExpressions) != 0 ? searchString : System.Text.RegularExpressions.Regex.Escape(searchString);
            if ((options & FindOptions.WholeWord) != 0) pattern = @"(?<!\w)(?:" + pattern + @")(?!\w)";
            return new System.Text.RegularExpressions.Regex(pattern, (options & FindOptions.MatchCase) != 0
                ? System.Text.RegularExpressions.RegexOptions.Multiline
                : System.Text.RegularExpressions.RegexOptions.Multiline | System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        }

        public System.Collections.Generic.IList<SnapshotSpan> FindAll(ITextSnapshot snapshot, string searchString, FindOptions options)
        {
            var matches = new System.Collections.Generic.List<SnapshotSpan>();
            foreach (System.Text.RegularExpressions.Match match in GetRegex(searchString, options).Matches(snapshot.GetText()))
                if (match.Length > 0) matches.Add(new SnapshotSpan(snapshot, match.Index, match.Length));
            return matches;
        }

        public SnapshotSpan? FindNext(ITextSnapshot snapshot, int startIndex, bool wraparound, string searchString, FindOptions options)
        {
            System.Collections.Generic.IList<SnapshotSpan> matches = FindAll(snapshot, searchString, options);
            if (matches.Count == 0) return null;
            if ((options & FindOptions.SearchReverse) != 0)
            {
                for (int i = matches.Count - 1; i >= 0; i--)
                    if (matches[i].End <= startIndex) return matches[i];
                return wraparound ? matches[matches.Count - 1] : (SnapshotSpan?)null;
            }
            foreach (SnapshotSpan match in matches)
                if (match.Start >= startIndex) return match;
            return wraparound ? matches[0] : (SnapshotSpan?)null;
        }

        public string GetReplacement(SnapshotSpan match, string searchString, string replaceWith, FindOptions options)
        {
            if ((options & FindOptions.UseRegularExpressions) == 0) return replaceWith;
            return GetRegex(searchString, options).Match(match.Snapshot.GetText(), match.Start).Result(replaceWith);
        }
    }
}
