// Stand-in for the early Visual Studio editor platform's WPF text view, view host and editor factory
// (Microsoft.VisualStudio.Text.Editor). The view is a plain WPF TextBox over the buffer: what the box edits (typing,
// editing keys, clipboard commands) goes into the buffer, and an edit the buffer refuses (a read-only region) is put
// back; edits made in code show in the box. The box's caret and selection and the WPF-free caret and selection of
// Editor.cs follow each other. Only these classes touch WPF, and nothing creates them eagerly.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Microsoft.VisualStudio.Text.AdornmentSystem;

namespace Microsoft.VisualStudio.Text.Editor
{
    // The view is itself the focused element, so routed commands find it as their OriginalSource.
    internal sealed class WpfTextView : TextBox, IWpfTextView
    {
        // A grid ("Layers") under the box's scroll host, so surfaces can sit under or over the text.
        static readonly ControlTemplate template = CreateTemplate();

        readonly TextCaret caret;
        readonly TextSelection selection;
        readonly List<IAdornmentSurface> surfaces = new List<IAdornmentSurface>();
        Grid layers;
        // The snapshot whose text the box shows.
        ITextSnapshot shown;
        // Set while the box and the model are being brought together, so neither echoes the other.
        bool syncing;
        // The box's selection as last seen: the box keeps no caret end, so the end that moved is taken as the caret.
        int selectionStart, selectionEnd;
        bool layoutPending;

        internal WpfTextView(ITextBuffer textBuffer)
        {
            TextBuffer = textBuffer;
            // Before the caret's handler, so the box shows an edit made in code when the caret moves with it.
            textBuffer.Changed += (sender, e) =>
            {
                if (!Dispatcher.CheckAccess()) Dispatcher.BeginInvoke(new Action(ShowBuffer));
                else if (syncing) shown = e.After;
                else ShowBuffer();
            };
            caret = new TextCaret(textBuffer);
            selection = new TextSelection(textBuffer, caret);
            Template = template;
            AcceptsReturn = true;
            AcceptsTab = true;
            IsUndoEnabled = false;
            // Find and go to line select while the find box has the focus.
            IsInactiveSelectionHighlightEnabled = true;
            BorderThickness = new Thickness(0);
            Padding = new Thickness(0);
            FontFamily = new FontFamily("Consolas");
            HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            ShowBuffer();
            caret.PositionChanged += (sender, e) => ShowSelection();
            selection.Changed += (sender, e) => ShowSelection();
            TextChanged += OnTextChanged;
            SelectionChanged += (sender, e) => ReadSelection();
            AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler((sender, e) => RaiseLayoutChanged()));
            SizeChanged += (sender, e) => RaiseLayoutChanged();
            AttachInputExtensions();
        }

        static ControlTemplate CreateTemplate()
        {
            var layers = new FrameworkElementFactory(typeof(Grid), "Layers");
            layers.SetValue(Panel.BackgroundProperty, new TemplateBindingExtension(BackgroundProperty));
            layers.SetValue(ClipToBoundsProperty, true);
            var host = new FrameworkElementFactory(typeof(ScrollViewer), "PART_ContentHost");
            host.SetValue(FocusableProperty, false);
            host.SetValue(ScrollViewer.HorizontalScrollBarVisibilityProperty, new TemplateBindingExtension(HorizontalScrollBarVisibilityProperty));
            host.SetValue(ScrollViewer.VerticalScrollBarVisibilityProperty, new TemplateBindingExtension(VerticalScrollBarVisibilityProperty));
            layers.AppendChild(host);
            return new ControlTemplate(typeof(TextBox)) { VisualTree = layers };
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            layers = GetTemplateChild("Layers") as Grid;
            foreach (IAdornmentSurface surface in surfaces) PlaceSurface(surface);
        }

        // Key processors see keys and text before the box; mouse bindings see the mouse before and after it
        // (after it even when the box has handled the event).
        void AttachInputExtensions()
        {
            foreach (KeyProcessor processor in Microsoft.VisualStudio.AssetSystem.AssetHost.GetExtensions(typeof(IKeyProcessorFactoryExtension))
                         .OfType<KeyProcessorFactory>().Select(factory => factory.GetAssociatedProcessor(this)).Where(p => p != null))
            {
                PreviewKeyDown += (sender, e) =>
                {
                    if (!e.Handled) processor.KeyDown(e);
                    // The box types a space on its key, with no text input: the processors get the space as typed text.
                    if (!e.Handled && e.Key == Key.Space && Keyboard.Modifiers == ModifierKeys.None)
                        processor.TextInput(new TextCompositionEventArgs(e.KeyboardDevice, new TextComposition(InputManager.Current, this, " ")));
                };
                PreviewTextInput += (sender, e) => { if (!e.Handled) processor.TextInput(e); };
            }
            foreach (IMouseBinding binding in Microsoft.VisualStudio.AssetSystem.AssetHost.GetExtensions(typeof(IMouseBindingFactoryExtension))
                         .OfType<MouseBindingFactory>().Select(factory => factory.GetAssociatedMouseBinding(this)).Where(b => b != null))
            {
                MouseEnter += (sender, e) => { binding.PreprocessMouseEnter(e); binding.PostprocessMouseEnter(e); };
                MouseLeave += (sender, e) => { binding.PreprocessMouseLeave(e); binding.PostprocessMouseLeave(e); };
                PreviewMouseWheel += (sender, e) => binding.PreprocessMouseWheel(e);
                AddHandler(MouseWheelEvent, new MouseWheelEventHandler((sender, e) => binding.PostprocessMouseWheel(e)), true);
                PreviewMouseLeftButtonDown += (sender, e) => binding.PreprocessMouseLeftButtonDown(e);
                AddHandler(MouseLeftButtonDownEvent, new MouseButtonEventHandler((sender, e) => binding.PostprocessMouseLeftButtonDown(e)), true);
                PreviewMouseLeftButtonUp += (sender, e) => binding.PreprocessMouseLeftButtonUp(e);
                AddHandler(MouseLeftButtonUpEvent, new MouseButtonEventHandler((sender, e) => binding.PostprocessMouseLeftButtonUp(e)), true);
                PreviewMouseRightButtonDown += (sender, e) => binding.PreprocessMouseRightButtonDown(e);
                AddHandler(MouseRightButtonDownEvent, new MouseButtonEventHandler((sender, e) => binding.PostprocessMouseRightButtonDown(e)), true);
                PreviewMouseRightButtonUp += (sender, e) => binding.PreprocessMouseRightButtonUp(e);
                AddHandler(MouseRightButtonUpEvent, new MouseButtonEventHandler((sender, e) => binding.PostprocessMouseRightButtonUp(e)), true);
                PreviewMouseMove += (sender, e) => binding.PreprocessMouseMove(e);
                AddHandler(MouseMoveEvent, new MouseEventHandler((sender, e) => binding.PostprocessMouseMove(e)), true);
            }
        }

        public ITextBuffer TextBuffer { get; }
        public ITextSnapshot TextSnapshot => TextBuffer.CurrentSnapshot;
        public ITextSelection Selection => selection;
        public IWpfTextCaret Caret => caret;
        ITextCaret ITextView.Caret => caret;
        public PropertyCollection Properties { get; } = new PropertyCollection();
        public FrameworkElement VisualElement => this;

        public event EventHandler<TextViewLayoutChangedEventArgs> LayoutChanged;

        public IList<IRenderedTextLine> TextViewLines
        {
            get
            {
                var lines = new List<IRenderedTextLine>();
                ITextSnapshot snapshot = shown;
                int first = GetFirstVisibleLineIndex();
                int start = first < 0 ? 0 : Math.Max(0, Math.Min(GetCharacterIndexFromLineIndex(first), snapshot.Length));
                for (int i = snapshot.GetLineFromPosition(start).LineNumber; i < snapshot.LineCount; i++)
                {
                    ITextSnapshotLine line = snapshot.GetLineFromLineNumber(i);
                    Rect rect = CharacterRect(line.Start, false);
                    if (rect.IsEmpty || rect.Top >= ActualHeight) break;
                    if (rect.Bottom > 0) lines.Add(new RenderedTextLine(line, rect.Top, rect.Height));
                }
                return lines;
            }
        }

        // In the view's coordinates, as its surfaces are.
        public Geometry GetMarkerGeometry(SnapshotSpan span)
        {
            Rect start = CharacterRect(span.Start, false);
            Rect end = span.Length == 0 ? start : CharacterRect(span.End - 1, true);
            if (start.IsEmpty || end.IsEmpty) return Geometry.Empty;
            return new RectangleGeometry(new Rect(start.Left, start.Top, Math.Max(0, end.Left - start.Left), start.Height));
        }

        Rect CharacterRect(int position, bool trailingEdge) =>
            GetRectFromCharacterIndex(Math.Max(0, Math.Min(position, shown.Length)), trailingEdge);

        public void AddAdornmentSurface(IAdornmentSurface surface)
        {
            surfaces.Add(surface);
            if (layers != null) PlaceSurface(surface);
        }

        void PlaceSurface(IAdornmentSurface surface)
        {
            if (surface.SurfacePosition == SurfacePosition.Background)
                layers.Children.Insert(0, surface.SurfaceFrameworkElement);
            else
                layers.Children.Add(surface.SurfaceFrameworkElement);
        }

        public bool WordWrap
        {
            get => TextWrapping == TextWrapping.Wrap;
            set
            {
                TextWrapping = value ? TextWrapping.Wrap : TextWrapping.NoWrap;
                HorizontalScrollBarVisibility = value ? ScrollBarVisibility.Disabled : ScrollBarVisibility.Auto;
            }
        }

        // The one span that differs between the texts (starting at or before limit), and what replaces it.
        static Span Difference(string before, string after, int limit, out string replacement)
        {
            int start = 0, end = 0, length = Math.Min(before.Length, after.Length);
            while (start < length && start < limit && before[start] == after[start]) start++;
            while (end < length - start && before[before.Length - 1 - end] == after[after.Length - 1 - end]) end++;
            replacement = after.Substring(start, after.Length - start - end);
            return Span.FromBounds(start, before.Length - end);
        }

        // The box edited its text: the same edit goes into the buffer, or the buffer's text comes back.
        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (syncing) return;
            if (shown == TextBuffer.CurrentSnapshot)
            {
                int limit = e.Changes.Select(change => change.Offset).DefaultIfEmpty(int.MaxValue).Min();
                Span span = Difference(shown.GetText(), Text, limit, out string replacement);
                syncing = true;
                try { if (span.Length > 0 || replacement.Length > 0) TextBuffer.Replace(span, replacement); }
                catch (InvalidOperationException) { }
                finally { syncing = false; }
            }
            if (shown == TextBuffer.CurrentSnapshot && Text.Length == shown.Length)
            {
                ReadSelection();
                RaiseLayoutChangedLater();
            }
            else
            {
                shown = null;
                ShowBuffer();
            }
        }

        // The buffer's text into the box, the caret and selection after it.
        void ShowBuffer()
        {
            ITextSnapshot snapshot = TextBuffer.CurrentSnapshot;
            if (snapshot == shown) return;
            Span span = Difference(Text, snapshot.GetText(), int.MaxValue, out string replacement);
            syncing = true;
            try
            {
                Select(span.Start, span.Length);
                SelectedText = replacement;
            }
            finally { syncing = false; }
            shown = snapshot;
            ShowSelection();
            RaiseLayoutChangedLater();
        }

        // The model's caret and selection into the box; the selection shows while the caret is at one of its ends.
        void ShowSelection()
        {
            if (syncing || !Dispatcher.CheckAccess() || shown != TextBuffer.CurrentSnapshot) return;
            SnapshotSpan span = selection.SelectionSpan;
            syncing = true;
            try
            {
                if (span.Length > 0 && (caret.Position == span.Start || caret.Position == span.End)) Select(span.Start, span.Length);
                else Select(caret.Position, 0);
            }
            finally { syncing = false; }
            selectionStart = SelectionStart;
            selectionEnd = SelectionStart + SelectionLength;
            Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
            {
                int line = GetLineIndexFromCharacterIndex(CaretIndex);
                if (line >= 0 && (line < GetFirstVisibleLineIndex() || line > GetLastVisibleLineIndex())) ScrollToLine(line);
            }));
        }

        // The box's caret and selection into the model.
        void ReadSelection()
        {
            int start = SelectionStart, end = SelectionStart + SelectionLength;
            if (syncing || shown != TextBuffer.CurrentSnapshot || end > shown.Length) return;
            bool reversed = start != end && end == selectionEnd && start != selectionStart;
            selectionStart = start;
            selectionEnd = end;
            syncing = true;
            try
            {
                if (start == end) selection.Clear();
                else selection.Select(new SnapshotSpan(shown, start, end - start), reversed);
                caret.MoveTo(reversed ? start : end);
            }
            finally { syncing = false; }
        }

        void RaiseLayoutChanged() => LayoutChanged?.Invoke(this, new TextViewLayoutChangedEventArgs());

        // Once the box has laid out the new text.
        void RaiseLayoutChangedLater()
        {
            if (layoutPending) return;
            layoutPending = true;
            Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
            {
                layoutPending = false;
                RaiseLayoutChanged();
            }));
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
