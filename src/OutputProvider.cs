namespace PowerShellSE
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Management.Automation;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Media;
    using Microsoft.FSharp.Control;
    using Microsoft.VisualStudio.Text;
    using Microsoft.VisualStudio.Text.Editor;
    using Microsoft.VisualStudio.UI.Text.AdornmentLibrary.Squiggles;
    using Span = Microsoft.VisualStudio.Text.Span;

    /// <summary>
    /// Holds the writer behind the output view and places error squiggles in the script view that
    /// ran the code.
    /// </summary>
    internal static class OutputProvider
    {
        internal class TextOutput
        {
            // A reference to the textview
            internal IWpfTextViewHost _output = null;
            // A region is used to protect scrollback
            internal IReadOnlyRegion _region = null;
            // List to store pending lines when formatting
            internal List<string> _pendingLines = new List<string>();
            /// <summary>
            /// Raised from the view's SizeChanged handler only when the width changes, carrying the
            /// old and new width.
            /// </summary>
            internal Base.FastEventHandler<Base.SizeChangedArgs> _widthChanged = new Base.FastEventHandler<Base.SizeChangedArgs>();
            // The output buffer, and the kind of each pending line
            internal ITextBuffer _buffer;
            /// <summary>
            /// Index-aligned with _pendingLines. Write adds to both, and Flush and Clear empty both
            /// under the same lock, so entry i of each always describes the same text.
            /// </summary>
            internal List<Base.OutputType> _pendingTypes = new List<Base.OutputType>();

            internal event EventHandler<Base.SizeChangedArgs> WidthChanged
            {
                add { ((IDelegateEvent<EventHandler<Base.SizeChangedArgs>>)_widthChanged).AddHandler(value); }
                remove { ((IDelegateEvent<EventHandler<Base.SizeChangedArgs>>)_widthChanged).RemoveHandler(value); }
            }

            /// The writer over the output buffer; the spans it appends, with their kinds, are kept for the classifier.
            internal TextOutput(ITextBuffer buffer)
            {
                _buffer = buffer;
                // One span list per buffer. AddProperty throws on an existing key, so a second
                // TextOutput over the same buffer would fail here.
                buffer.Properties.AddProperty(Lib.TextOutputSpansPropertyName, new List<Lib.OutputSnapshotSpan>());
            }

            internal ITextBuffer Buffer
            {
                get { return _buffer; }
            }

            internal bool IsEmpty
            {
                // Text written but not yet flushed counts, so the output is not empty between
                // Write and Flush.
                get { lock (this) return _buffer.CurrentSnapshot.Length == 0 && _pendingLines.Count == 0; }
            }

            internal void Write(string text, Base.OutputType type)
            {
                lock (this)
                {
                    _pendingLines.Add(text);
                    _pendingTypes.Add(type);
                }
            }

            /// Appends the pending lines to the buffer and makes all the text read-only; the buffer's classifier
            /// hears of the new spans.
            internal void Flush()
            {
                lock (this)
                {
                    // With nothing pending, the read-only region is left alone and the classifier
                    // hears nothing.
                    if (_pendingLines.Count == 0) return;
                    var spans = _buffer.Properties.GetProperty<List<Lib.OutputSnapshotSpan>>(Lib.TextOutputSpansPropertyName);
                    // The changed range starts at the old end. With 10 characters and pending "ab"
                    // and "cde", the spans are [10,12) and [12,15), and the classifier is told
                    // 10..15.
                    int first = _buffer.CurrentSnapshot.Length;
                    // The region is dropped here and rebuilt over the whole text after the
                    // inserts, so it always covers exactly the flushed text.
                    if (_region != null) _buffer.RemoveReadOnlyRegion(_region);
                    for (int i = 0; i < _pendingLines.Count; i++)
                    {
                        int start = _buffer.CurrentSnapshot.Length;
                        ITextSnapshot snapshot = _buffer.Insert(start, _pendingLines[i]);
                        // Each span lies in the snapshot its own insert made. Nothing is put
                        // between lines, so a text must carry its own line breaks.
                        spans.Add(new Lib.OutputSnapshotSpan(new SnapshotSpan(snapshot, start, _pendingLines[i].Length), _pendingTypes[i]));
                    }
                    _pendingLines.Clear();
                    _pendingTypes.Clear();
                    _region = _buffer.CreateReadOnlyRegion(new Span(0, _buffer.CurrentSnapshot.Length));
                    TextOutputClassifier classifier;
                    // The classifier is optional; without the property, only the text and spans
                    // change.
                    if (_buffer.Properties.TryGetProperty(Lib.ClassifierPropertyName, out classifier))
                        classifier.OnClassificationChanged(new SnapshotSpan(_buffer.CurrentSnapshot, first, _buffer.CurrentSnapshot.Length - first));
                }
            }

            /// <summary>
            /// Drops all text, spans and pending lines. The region goes first because it covers the
            /// whole text that is deleted.
            /// </summary>
            internal void Clear()
            {
                lock (this)
                {
                    if (_region != null) _buffer.RemoveReadOnlyRegion(_region);
                    _region = null;
                    _buffer.Delete(new Span(0, _buffer.CurrentSnapshot.Length));
                    // Old spans point at snapshots of deleted text, so the list must be cleared
                    // along with the buffer.
                    _buffer.Properties.GetProperty<List<Lib.OutputSnapshotSpan>>(Lib.TextOutputSpansPropertyName).Clear();
                    _pendingLines.Clear();
                    _pendingTypes.Clear();
                }
            }

            /// Creates the output view (on the UI thread) in the place the main window keeps for it.
            internal IWpfTextViewHost CreateView(Decorator place)
            {
                IWpfTextView view = Lib.EditorHost.TextEditorFactory.CreateTextView(_buffer);
                // Columns reads _output, so it can only be called after this.
                _output = Lib.EditorHost.TextEditorFactory.CreateTextViewHost(view);
                view.VisualElement.SizeChanged += (sender, e) =>
                {
                    if (e.WidthChanged) _widthChanged.Trigger(this, new Base.SizeChangedArgs(e.PreviousSize.Width, e.NewSize.Width));
                };
                place.Child = _output.HostControl;
                return _output;
            }

            /// How many characters of the view's font fit in the width.
            internal int Columns(double width)
            {
                FrameworkElement element = _output.TextView.VisualElement;
                // Assumes a monospaced font: one "x" in Consolas at the view's font size stands
                // for every column.
                var text = new FormattedText("x", CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Consolas"),
                    TextElement.GetFontSize(element), Brushes.Black, VisualTreeHelper.GetDpi(element).PixelsPerDip);
                // The cast drops a partial column. At a width of 700 and a character 7 wide, this
                // gives 100.
                return (int)(width / text.WidthIncludingTrailingWhitespace);
            }
        }

        /// Marks the error's position in the script view that ran it.
        internal static void AddSquiggle(ErrorRecord item, int offset)
        {
            IWpfTextView view = Lib.EditorHost.GetActiveScriptView();
            // An error is marked only with an active script view, invocation info and a script
            // line of 1 or more.
            if (view == null || item.InvocationInfo == null || item.InvocationInfo.ScriptLineNumber < 1) return;
            // An error in another script (a module, a file the script calls) has no place in this view.
            string script = item.InvocationInfo.ScriptName;
            ITextBufferDocument document;
            // An empty script name is taken as the view's own text. A named script must equal the
            // view's file path, ignoring case.
            if (!string.IsNullOrEmpty(script) && !(view.TextBuffer.Properties.TryGetProperty(Lib.DocumentPropertyName, out document)
                && string.Equals(document.FilePath, script, StringComparison.OrdinalIgnoreCase))) return;
            ISquiggleProvider squiggles;
            // A provider is made once per view and cached in its properties.
            if (!view.Properties.TryGetProperty(Lib.SquiggleProviderPropertyName, out squiggles))
            {
                squiggles = Lib.EditorHost.SquiggleProviderFactory.GetSquiggleProvider(view);
                view.Properties.AddProperty(Lib.SquiggleProviderPropertyName, squiggles);
            }
            ITextSnapshot snapshot = view.TextSnapshot;
            // EdgeExclusive: text typed at either edge of the error does not widen the squiggle.
            squiggles.AddSquiggle(snapshot.CreateTrackingSpan(ErrorSpan(item, snapshot, offset), SpanTrackingMode.EdgeExclusive), item.ToString());
        }

        /// The document span of an error of a script that started at offset: its line and column from the
        /// record's InvocationInfo, its length from the marks under the position message.
        internal static Span ErrorSpan(ErrorRecord item, ITextSnapshot snapshot, int offset)
        {
            InvocationInfo info = item.InvocationInfo;
            int firstLine = snapshot.GetLineFromPosition(offset).LineNumber;
            ITextSnapshotLine line = snapshot.GetLineFromLineNumber(Math.Min(firstLine + info.ScriptLineNumber - 1, snapshot.LineCount - 1));
            int start = Math.Min((info.ScriptLineNumber == 1 ? offset : line.Start) + info.OffsetInLine - 1, line.End);
            // The length is the number of '~' marks on the last line of the position message.
            int length = info.PositionMessage.Split('\n').Last().Count(c => c == '~');
            // The span is kept within the line and is never negative.
            return new Span(start, Math.Max(0, Math.Min(length, line.End - start)));
        }
    }
}
