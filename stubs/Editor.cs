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
    }

    public interface IWpfTextViewHost
    {
        IWpfTextView TextView { get; }
        Control HostControl { get; }
    }

    public interface ITextEditorFactory
    {
        IWpfTextView CreateTextView(ITextBuffer textBuffer);
        IWpfTextViewHost CreateTextViewHost(IWpfTextView textView);
    }

    public interface ITextSelection
    {
        bool IsEmpty { get; }
        bool IsReversed { get; }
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

    // The extension bases below have nothing to override yet.
    public abstract class MouseBindingFactory
    {
    }

    public abstract class KeyProcessorFactory
    {
    }

    public abstract class WpfTextViewMarginFactory
    {
    }

    public interface IWpfTextViewMargin
    {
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

        public int Position => position;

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
        public bool IsReversed { get; private set; }

        public SnapshotSpan SelectionSpan =>
            selected != null
                ? selected.GetSpan(buffer.CurrentSnapshot)
                : new SnapshotSpan(buffer.CurrentSnapshot, caret.Position, 0);

        public void Select(SnapshotSpan selectionSpan, bool isReversed)
        {
            selected = selectionSpan.Snapshot.CreateTrackingSpan(selectionSpan.Span, SpanTrackingMode.EdgeExclusive);
            IsReversed = isReversed;
        }

        public void Clear()
        {
            selected = null;
            IsReversed = false;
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
    }

    public interface IEditorOperationsProvider
    {
        IEditorOperations GetEditorOperations(ITextView textView);
    }

    // Find and replace come with the find/replace work.
    public interface IFindLogic
    {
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
    }

    internal sealed class EditorOperationsProvider : IEditorOperationsProvider
    {
        public IEditorOperations GetEditorOperations(ITextView textView) =>
            textView == null ? null : new EditorOperations(textView);
    }

    internal sealed class FindLogic : IFindLogic
    {
    }
}
