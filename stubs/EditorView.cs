// Stand-in for the early Visual Studio editor platform's WPF text view, view host and editor factory
// (Microsoft.VisualStudio.Text.Editor). The view only shows the buffer's text; caret and selection live
// in the WPF-free classes of Editor.cs. Only these classes touch WPF, and nothing creates them eagerly.
using System;
using System.Linq;
using System.Reflection;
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
        readonly Grid layers = new Grid();
        readonly ScrollViewer scroller;

        internal WpfTextView(ITextBuffer textBuffer)
        {
            TextBuffer = textBuffer;
            caret = new TextCaret(textBuffer);
            Selection = new TextSelection(textBuffer, caret);
            Focusable = true;
            PreviewMouseLeftButtonDown += (sender, e) => Focus();
            layers.Children.Add(textBlock);
            Child = scroller = new ScrollViewer
            {
                Content = layers,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
            };
            scroller.ScrollChanged += (sender, e) => LayoutChanged?.Invoke(this, new TextViewLayoutChangedEventArgs());
            textBlock.Text = textBuffer.CurrentSnapshot.GetText();
            textBuffer.Changed += (sender, e) => Dispatcher.BeginInvoke(new Action(ShowText));
            SizeChanged += (sender, e) => LayoutChanged?.Invoke(this, new TextViewLayoutChangedEventArgs());
            AttachInputExtensions();
        }

        // Key processors see keys and text before the view; mouse bindings see the mouse before and after it.
        void AttachInputExtensions()
        {
            foreach (KeyProcessor processor in Microsoft.VisualStudio.AssetSystem.AssetHost.GetExtensions(typeof(IKeyProcessorFactoryExtension))
                         .OfType<KeyProcessorFactory>().Select(factory => factory.GetAssociatedProcessor(this)).Where(p => p != null))
            {
                PreviewKeyDown += (sender, e) => { if (!e.Handled) processor.KeyDown(e); };
                PreviewTextInput += (sender, e) => { if (!e.Handled) processor.TextInput(e); };
            }
            foreach (IMouseBinding binding in Microsoft.VisualStudio.AssetSystem.AssetHost.GetExtensions(typeof(IMouseBindingFactoryExtension))
                         .OfType<MouseBindingFactory>().Select(factory => factory.GetAssociatedMouseBinding(this)).Where(b => b != null))
            {
                MouseEnter += (sender, e) => { binding.PreprocessMouseEnter(e); binding.PostprocessMouseEnter(e); };
                MouseLeave += (sender, e) => { binding.PreprocessMouseLeave(e); binding.PostprocessMouseLeave(e); };
                PreviewMouseWheel += (sender, e) => binding.PreprocessMouseWheel(e);
                MouseWheel += (sender, e) => binding.PostprocessMouseWheel(e);
                PreviewMouseLeftButtonDown += (sender, e) => binding.PreprocessMouseLeftButtonDown(e);
                MouseLeftButtonDown += (sender, e) => binding.PostprocessMouseLeftButtonDown(e);
                PreviewMouseLeftButtonUp += (sender, e) => binding.PreprocessMouseLeftButtonUp(e);
                MouseLeftButtonUp += (sender, e) => binding.PostprocessMouseLeftButtonUp(e);
                PreviewMouseRightButtonDown += (sender, e) => binding.PreprocessMouseRightButtonDown(e);
                MouseRightButtonDown += (sender, e) => binding.PostprocessMouseRightButtonDown(e);
                PreviewMouseRightButtonUp += (sender, e) => binding.PreprocessMouseRightButtonUp(e);
                MouseRightButtonUp += (sender, e) => binding.PostprocessMouseRightButtonUp(e);
                PreviewMouseMove += (sender, e) => binding.PreprocessMouseMove(e);
                MouseMove += (sender, e) => binding.PostprocessMouseMove(e);
            }
        }

        public ITextBuffer TextBuffer { get; }
        public ITextSnapshot TextSnapshot => TextBuffer.CurrentSnapshot;
        public ITextSelection Selection { get; }
        public IWpfTextCaret Caret => caret;
        ITextCaret ITextView.Caret => caret;
        public PropertyCollection Properties { get; } = new PropertyCollection();
        public FrameworkElement VisualElement => this;

        public event EventHandler<TextViewLayoutChangedEventArgs> LayoutChanged;

        double LineHeight => textBlock.FontFamily.LineSpacing * textBlock.FontSize;

        public System.Collections.Generic.IList<IRenderedTextLine> TextViewLines
        {
            get
            {
                var lines = new System.Collections.Generic.List<IRenderedTextLine>();
                ITextSnapshot snapshot = TextSnapshot;
                for (int i = 0; i < snapshot.LineCount; i++)
                {
                    double top = i * LineHeight - scroller.VerticalOffset;
                    if (top + LineHeight > 0 && top < scroller.ViewportHeight)
                        lines.Add(new RenderedTextLine(snapshot.GetLineFromLineNumber(i), top, LineHeight));
                }
                return lines;
            }
        }

        public Geometry GetMarkerGeometry(SnapshotSpan span)
        {
            ITextSnapshotLine line = span.Snapshot.GetLineFromPosition(span.Start);
            double left = TextWidth(span.Snapshot.GetText(line.Start, span.Start - line.Start));
            return new RectangleGeometry(new Rect(left, line.LineNumber * LineHeight, TextWidth(span.GetText()), LineHeight));
        }

        double TextWidth(string text) =>
            new FormattedText(text, System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface(textBlock.FontFamily, textBlock.FontStyle, textBlock.FontWeight, textBlock.FontStretch),
                textBlock.FontSize, Brushes.Black, VisualTreeHelper.GetDpi(this).PixelsPerDip).WidthIncludingTrailingWhitespace;

        public void AddAdornmentSurface(Microsoft.VisualStudio.Text.AdornmentSystem.IAdornmentSurface surface)
        {
            if (surface.SurfacePosition == Microsoft.VisualStudio.Text.AdornmentSystem.SurfacePosition.Background)
                layers.Children.Insert(0, surface.SurfaceFrameworkElement);
            else
                layers.Children.Add(surface.SurfaceFrameworkElement);
        }

        public bool WordWrap
        {
            get => textBlock.TextWrapping == TextWrapping.Wrap;
            set
            {
                textBlock.TextWrapping = value ? TextWrapping.Wrap : TextWrapping.NoWrap;
                scroller.HorizontalScrollBarVisibility = value ? ScrollBarVisibility.Disabled : ScrollBarVisibility.Auto;
            }
        }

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
            var panel = new DockPanel { LastChildFill = true };
            foreach (WpfTextViewMarginFactory factory in Microsoft.VisualStudio.AssetSystem.AssetHost
                         .GetExtensions(typeof(IWpfTextViewMarginFactoryExtension)).OfType<WpfTextViewMarginFactory>())
            {
                IWpfTextViewMargin margin = factory.CreateMargin(textView);
                if (margin == null) continue;
                MarginPlacement placement = factory.GetType().GetCustomAttribute<WpfTextViewMarginPlacementAttribute>()?.Placement ?? MarginPlacement.MarginLeft;
                DockPanel.SetDock(margin.VisualElement, placement == MarginPlacement.MarginLeft ? Dock.Left
                    : placement == MarginPlacement.MarginRight ? Dock.Right : placement == MarginPlacement.MarginTop ? Dock.Top : Dock.Bottom);
                panel.Children.Add(margin.VisualElement);
                string name = factory.GetType().GetCustomAttribute<Microsoft.VisualStudio.AssetSystem.CommonAttributes.NameAttribute>()?.Name;
                if (name != null) margins[name] = margin;
            }
            panel.Children.Add(textView.VisualElement);
            HostControl = new ContentControl { Content = panel, Focusable = false };
        }

        readonly System.Collections.Generic.Dictionary<string, IWpfTextViewMargin> margins = new System.Collections.Generic.Dictionary<string, IWpfTextViewMargin>();

        public IWpfTextView TextView { get; }
        public Control HostControl { get; }

        public IWpfTextViewMargin GetTextViewMargin(string marginName) =>
            margins.TryGetValue(marginName, out IWpfTextViewMargin margin) ? margin : null;
    }

    // Views must be created on a WPF dispatcher thread.
    internal sealed class TextEditorFactory : ITextEditorFactory
    {
        // The classifier providers for the buffer's content type attach their classifier to the buffer first.
        public IWpfTextView CreateTextView(ITextBuffer textBuffer)
        {
            foreach (object provider in AssetSystem.AssetHost.GetExtensions(typeof(Classification.IClassifierProviderExtension)))
            {
                if (provider.GetType().GetCustomAttributes<Utilities.ContentTypeAttribute>().Any(c => textBuffer.ContentType.IsOfType(c.ContentTypeName)))
                    ((Classification.IClassifierProvider)provider).GetClassifier(textBuffer);
            }
            return new WpfTextView(textBuffer);
        }

        public IWpfTextViewHost CreateTextViewHost(IWpfTextView textView) => new WpfTextViewHost(textView);
    }
}
