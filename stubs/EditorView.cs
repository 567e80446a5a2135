// Stand-in for the early Visual Studio editor platform's WPF text view, view host and editor factory
// (Microsoft.VisualStudio.Text.Editor). The view only shows the buffer's text; caret and selection live
// in the WPF-free classes of Editor.cs. Only these classes touch WPF, and nothing creates them eagerly.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Microsoft.VisualStudio.Text.Editor
{
    // The view is itself the focused element, so routed commands find it as their OriginalSource.
    internal sealed class WpfTextView : Border, IWpfTextView
    {
        readonly TextBlock textBlock = new TextBlock { FontFamily = new FontFamily("Consolas") };
        readonly TextCaret caret;

        internal WpfTextView(ITextBuffer textBuffer)
        {
            TextBuffer = textBuffer;
            caret = new TextCaret(textBuffer);
            Selection = new TextSelection(textBuffer, caret);
            Focusable = true;
            Child = new ScrollViewer
            {
                Content = textBlock,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
            };
            textBlock.Text = textBuffer.CurrentSnapshot.GetText();
            textBuffer.Changed += (sender, e) => Dispatcher.BeginInvoke(new Action(ShowText));
            SizeChanged += (sender, e) => LayoutChanged?.Invoke(this, new TextViewLayoutChangedEventArgs());
        }

        public ITextBuffer TextBuffer { get; }
        public ITextSnapshot TextSnapshot => TextBuffer.CurrentSnapshot;
        public ITextSelection Selection { get; }
        public IWpfTextCaret Caret => caret;
        ITextCaret ITextView.Caret => caret;
        public PropertyCollection Properties { get; } = new PropertyCollection();
        public FrameworkElement VisualElement => this;

        public event EventHandler<TextViewLayoutChangedEventArgs> LayoutChanged;

        void ShowText()
        {
            textBlock.Text = TextBuffer.CurrentSnapshot.GetText();
            LayoutChanged?.Invoke(this, new TextViewLayoutChangedEventArgs());
        }
    }

    internal sealed class WpfTextViewHost : IWpfTextViewHost
    {
        internal WpfTextViewHost(IWpfTextView textView)
        {
            TextView = textView;
            HostControl = new ContentControl { Content = textView.VisualElement, Focusable = false };
        }

        public IWpfTextView TextView { get; }
        public Control HostControl { get; }
    }

    // Views must be created on a WPF dispatcher thread.
    internal sealed class TextEditorFactory : ITextEditorFactory
    {
        public IWpfTextView CreateTextView(ITextBuffer textBuffer) => new WpfTextView(textBuffer);

        public IWpfTextViewHost CreateTextViewHost(IWpfTextView textView) => new WpfTextViewHost(textView);
    }
}
