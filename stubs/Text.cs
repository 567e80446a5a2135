// Stand-in for the early Visual Studio editor platform's text model (Microsoft.VisualStudio.Text):
// string-backed buffers with immutable snapshots, spans, tracking spans, read-only regions, properties
// and file documents. Nothing here touches WPF, so it loads and runs where WPF cannot.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Microsoft.VisualStudio.Utilities;

namespace Microsoft.VisualStudio.Text
{
    public struct Span
    {
        public Span(int start, int length)
        {
            if (start < 0) throw new ArgumentOutOfRangeException(nameof(start));
            if (length < 0) throw new ArgumentOutOfRangeException(nameof(length));
            Start = start;
            Length = length;
        }

        public int Start { get; }
        public int Length { get; }
        public int End => Start + Length;

        public static Span FromBounds(int start, int end) => new Span(start, end - start);

        public bool Contains(int position) => position >= Start && position < End;

        public override string ToString() => "[" + Start + ".." + End + ")";
    }

    public struct SnapshotSpan
    {
        public SnapshotSpan(ITextSnapshot snapshot, int start, int length)
        {
            if (snapshot == null) throw new ArgumentNullException(nameof(snapshot));
            if (start < 0 || length < 0 || start + length > snapshot.Length)
                throw new ArgumentOutOfRangeException(nameof(start));
            Snapshot = snapshot;
            Span = new Span(start, length);
        }

        public ITextSnapshot Snapshot { get; }
        public Span Span { get; }
        public int Start => Span.Start;
        public int End => Span.End;
        public int Length => Span.Length;

        public string GetText() => Snapshot.GetText(Span);

        // Both compare positions only: a classifier compares spans of an older snapshot with newer ones.
        public bool OverlapsWith(SnapshotSpan other) => Math.Max(Start, other.Start) < Math.Min(End, other.End);

        public bool IntersectsWith(Span other) => Math.Max(Start, other.Start) <= Math.Min(End, other.End);

        public override string ToString() => Span.ToString();
    }

    /// <summary>
    /// Only two modes here; the Visual Studio editor's SpanTrackingMode also has EdgePositive,
    /// EdgeNegative and Custom.
    /// </summary>
    public enum SpanTrackingMode
    {
        // Text inserted at either edge stays outside the span.
        EdgeExclusive,
        // Text inserted at either edge becomes part of the span.
        EdgeInclusive,
    }

    public interface IPropertyOwner
    {
        PropertyCollection Properties { get; }
    }

    public sealed class PropertyCollection
    {
        readonly Dictionary<object, object> properties = new Dictionary<object, object>();

        public T GetProperty<T>(object key)
        {
            lock (properties) return (T)properties[key];
        }

        // Adds the property, or replaces the value of an existing key.
        public void AddProperty(object key, object property)
        {
            // The Visual Studio editor's PropertyCollection throws ArgumentException for a key
            // that is already present; this stub overwrites the value instead.
            lock (properties) properties[key] = property;
        }

        public bool TryGetProperty<T>(object key, out T value)
        {
            lock (properties)
            {
                if (properties.TryGetValue(key, out object found) && found is T typed)
                {
                    value = typed;
                    return true;
                }
            }
            value = default(T);
            return false;
        }
    }

    public interface ITextBuffer : IPropertyOwner
    {
        ITextSnapshot CurrentSnapshot { get; }
        IContentType ContentType { get; }

        // Raised after every edit, with the snapshots before and after it.
        event EventHandler<TextContentChangedEventArgs> Changed;

        ITextSnapshot Insert(int position, string text);
        ITextSnapshot Delete(Span deleteSpan);
        // Throws InvalidOperationException when the edit touches the inside of a read-only region.
        ITextSnapshot Replace(Span replaceSpan, string replaceWith);

        IReadOnlyRegion CreateReadOnlyRegion(Span span);
        void RemoveReadOnlyRegion(IReadOnlyRegion region);
    }

    public interface ITextSnapshot
    {
        ITextBuffer TextBuffer { get; }
        int Length { get; }
        char this[int position] { get; }
        string GetText();
        string GetText(Span span);
        string GetText(int startIndex, int length);
        int LineCount { get; }
        ITextSnapshotLine GetLineFromPosition(int position);
        ITextSnapshotLine GetLineFromLineNumber(int lineNumber);
        // True when text may not be inserted at the position because a read-only region covers it.
        bool IsReadOnly(int position);
        ITrackingSpan CreateTrackingSpan(Span span, SpanTrackingMode trackingMode);
        ITrackingSpan CreateTrackingSpan(int start, int length, SpanTrackingMode trackingMode);
    }

    public interface ITextSnapshotLine
    {
        ITextSnapshot Snapshot { get; }
        int LineNumber { get; }
        int Start { get; }
        // End and Length leave out the line break.
        int End { get; }
        int Length { get; }
        SnapshotSpan Extent { get; }
        string GetText();
    }

    public interface ITrackingSpan
    {
        ITextBuffer TextBuffer { get; }
        SpanTrackingMode TrackingMode { get; }
        SnapshotSpan GetSpan(ITextSnapshot snapshot);
        string GetText(ITextSnapshot snapshot);
    }

    public interface IReadOnlyRegion
    {
        ITrackingSpan Span { get; }
    }

    public class TextSnapshotChangedEventArgs : EventArgs
    {
        public TextSnapshotChangedEventArgs(ITextSnapshot before, ITextSnapshot after)
        {
            Before = before;
            After = after;
        }

        public ITextSnapshot Before { get; }
        public ITextSnapshot After { get; }
    }

    public class TextContentChangedEventArgs : TextSnapshotChangedEventArgs
    {
        public TextContentChangedEventArgs(ITextSnapshot before, ITextSnapshot after) : base(before, after)
        {
        }
    }

    public interface ITextBufferFactory
    {
        ITextBuffer CreateTextBuffer(string text, IContentType contentType);
    }

    public interface ITextBufferDocument
    {
        ITextBuffer TextBuffer { get; }
        // Null for an untitled document.
        string FilePath { get; }
        Encoding Encoding { get; set; }
        bool IsDirty { get; }
        event EventHandler DirtyStateChanged;
        void Save();
        void SaveAs(string filePath);
    }

    public interface ITextBufferDocumentFactory
    {
        ITextBufferDocument CreateAndLoadTextBufferDocument(string filePath, IContentType contentType);
        ITextBufferDocument CreateTextBufferDocument(ITextBuffer textBuffer, string filePath);
    }

    // One step in a buffer's history: the edit that turns this version into Next.
    internal sealed class TextVersion
    {
        internal TextVersion(int number)
        {
            Number = number;
        }

        internal int Number { get; }
        internal TextVersion Next { get; private set; }
        internal int Position { get; private set; }
        internal int DeletedLength { get; private set; }
        internal int InsertedLength { get; private set; }

        internal TextVersion CreateNext(int position, int deletedLength, int insertedLength)
        {
            Position = position;
            DeletedLength = deletedLength;
            InsertedLength = insertedLength;
            Next = new TextVersion(Number + 1);
            return Next;
        }

        // Where a position of this version lands after the edit; movesRight decides for text inserted right at it.
        internal int MapForward(int position, bool movesRight)
        {
            if (position < Position) return position;
            if (position > Position && position >= Position + DeletedLength) return position + InsertedLength - DeletedLength;
            // At the edit's start or inside the deleted text.
            return movesRight ? Position + InsertedLength : Position;
        }
    }

    internal sealed class TextBuffer : ITextBuffer
    {
        readonly object sync = new object();
        readonly List<ReadOnlyRegion> regions = new List<ReadOnlyRegion>();
        TextSnapshot current;

        internal TextBuffer(string text, IContentType contentType)
        {
            ContentType = contentType;
            current = new TextSnapshot(this, text ?? string.Empty, new TextVersion(0));
        }

        public PropertyCollection Properties { get; } = new PropertyCollection();
        public ITextSnapshot CurrentSnapshot => current;
        public IContentType ContentType { get; }

        public event EventHandler<TextContentChangedEventArgs> Changed;

        public ITextSnapshot Insert(int position, string text) => Replace(new Span(position, 0), text);

        public ITextSnapshot Delete(Span deleteSpan) => Replace(deleteSpan, string.Empty);

        public ITextSnapshot Replace(Span replaceSpan, string replaceWith)
        {
            replaceWith = replaceWith ?? string.Empty;
            TextSnapshot before, after;
            lock (sync)
            {
                before = current;
                if (replaceSpan.End > before.Length) throw new ArgumentOutOfRangeException(nameof(replaceSpan));
                if (IsReadOnly(replaceSpan))
                    throw new InvalidOperationException("The edit " + replaceSpan + " touches a read-only region.");
                string text = before.Text.Remove(replaceSpan.Start, replaceSpan.Length).Insert(replaceSpan.Start, replaceWith);
                TextVersion next = before.Version.CreateNext(replaceSpan.Start, replaceSpan.Length, replaceWith.Length);
                after = new TextSnapshot(this, text, next);
                current = after;
            }
            Changed?.Invoke(this, new TextContentChangedEventArgs(before, after));
            return after;
        }

        public IReadOnlyRegion CreateReadOnlyRegion(Span span)
        {
            lock (sync)
            {
                var region = new ReadOnlyRegion(current.CreateTrackingSpan(span, SpanTrackingMode.EdgeExclusive));
                regions.Add(region);
                return region;
            }
        }

        public void RemoveReadOnlyRegion(IReadOnlyRegion region)
        {
            lock (sync) regions.Remove(region as ReadOnlyRegion);
        }

        // An insertion is refused from a region's start up to, not including, its end; a deletion or
        // replacement is refused when it overlaps a region.
        internal bool IsReadOnly(Span span)
        {
            lock (sync)
            {
                foreach (ReadOnlyRegion region in regions)
                {
                    Span protectedSpan = region.Span.GetSpan(current).Span;
                    bool touches = span.Length == 0
                        ? protectedSpan.Contains(span.Start)
                        : Math.Max(span.Start, protectedSpan.Start) < Math.Min(span.End, protectedSpan.End);
                    if (touches) return true;
                }
                return false;
            }
        }
    }

    internal sealed class TextSnapshot : ITextSnapshot
    {
        readonly TextBuffer buffer;
        int[] lineStarts;
        int[] lineEnds;

        internal TextSnapshot(TextBuffer buffer, string text, TextVersion version)
        {
            this.buffer = buffer;
            Text = text;
            Version = version;
        }

        internal string Text { get; }
        internal TextVersion Version { get; }

        public ITextBuffer TextBuffer => buffer;
        public int Length => Text.Length;
        public char this[int position] => Text[position];
        public string GetText() => Text;
        public string GetText(Span span) => Text.Substring(span.Start, span.Length);
        public string GetText(int startIndex, int length) => Text.Substring(startIndex, length);

        public int LineCount
        {
            get { FindLines(); return lineStarts.Length; }
        }

        public ITextSnapshotLine GetLineFromPosition(int position)
        {
            if (position < 0 || position > Length) throw new ArgumentOutOfRangeException(nameof(position));
            FindLines();
            int index = Array.BinarySearch(lineStarts, position);
            return GetLineFromLineNumber(index >= 0 ? index : ~index - 1);
        }

        public ITextSnapshotLine GetLineFromLineNumber(int lineNumber)
        {
            FindLines();
            if (lineNumber < 0 || lineNumber >= lineStarts.Length) throw new ArgumentOutOfRangeException(nameof(lineNumber));
            return new TextSnapshotLine(this, lineNumber, lineStarts[lineNumber], lineEnds[lineNumber]);
        }

        // Regions are read as they stand in the buffer now.
        public bool IsReadOnly(int position) => buffer.IsReadOnly(new Span(position, 0));

        public ITrackingSpan CreateTrackingSpan(Span span, SpanTrackingMode trackingMode)
        {
            if (span.End > Length) throw new ArgumentOutOfRangeException(nameof(span));
            return new TrackingSpan(this, span, trackingMode);
        }

        public ITrackingSpan CreateTrackingSpan(int start, int length, SpanTrackingMode trackingMode) =>
            CreateTrackingSpan(new Span(start, length), trackingMode);

        // Lines end at "\r\n", "\n" or "\r"; an empty text has one empty line.
        void FindLines()
        {
            if (lineStarts != null) return;
            var starts = new List<int> { 0 };
            var ends = new List<int>();
            // Only carriage return and line feed end a line in this stub; the Visual Studio editor
            // also breaks lines at U+0085, U+2028 and U+2029.
            for (int i = 0; i < Text.Length; i++)
            {
                char c = Text[i];
                if (c != '\r' && c != '\n') continue;
                ends.Add(i);
                if (c == '\r' && i + 1 < Text.Length && Text[i + 1] == '\n') i++;
                starts.Add(i + 1);
            }
            ends.Add(Text.Length);
            lineEnds = ends.ToArray();
            lineStarts = starts.ToArray();
        }
    }

    internal sealed class TextSnapshotLine : ITextSnapshotLine
    {
        internal TextSnapshotLine(ITextSnapshot snapshot, int lineNumber, int start, int end)
        {
            Snapshot = snapshot;
            LineNumber = lineNumber;
            Start = start;
            End = end;
        }

        public ITextSnapshot Snapshot { get; }
        public int LineNumber { get; }
        public int Start { get; }
        public int End { get; }
        public int Length => End - Start;
        public SnapshotSpan Extent => new SnapshotSpan(Snapshot, Start, Length);
        public string GetText() => Snapshot.GetText(Start, Length);
    }

    internal sealed class TrackingSpan : ITrackingSpan
    {
        readonly TextBuffer buffer;
        // The latest mapping, kept so each edit is walked through once.
        TextVersion version;
        Span span;

        internal TrackingSpan(TextSnapshot snapshot, Span span, SpanTrackingMode trackingMode)
        {
            buffer = (TextBuffer)snapshot.TextBuffer;
            version = snapshot.Version;
            this.span = span;
            TrackingMode = trackingMode;
        }

        public ITextBuffer TextBuffer => buffer;
        public SpanTrackingMode TrackingMode { get; }

        // A snapshot older than the last one asked for gets the span clamped to its length.
        public SnapshotSpan GetSpan(ITextSnapshot snapshot)
        {
            var target = snapshot as TextSnapshot;
            if (target == null || target.TextBuffer != buffer)
                throw new ArgumentException("The snapshot does not belong to this span's buffer.", nameof(snapshot));
            lock (this)
            {
                bool inclusive = TrackingMode == SpanTrackingMode.EdgeInclusive;
                while (version.Number < target.Version.Number)
                {
                    int start = version.MapForward(span.Start, !inclusive);
                    int end = version.MapForward(span.End, inclusive);
                    span = Span.FromBounds(start, Math.Max(start, end));
                    version = version.Next;
                }
                // The Visual Studio editor maps a tracking span back to an older snapshot through
                // its versions; this stub keeps only the forward mapping and clamps it.
                int clampedStart = Math.Min(span.Start, target.Length);
                return new SnapshotSpan(target, clampedStart, Math.Min(span.End, target.Length) - clampedStart);
            }
        }

        public string GetText(ITextSnapshot snapshot) => GetSpan(snapshot).GetText();
    }

    internal sealed class ReadOnlyRegion : IReadOnlyRegion
    {
        internal ReadOnlyRegion(ITrackingSpan span)
        {
            Span = span;
        }

        public ITrackingSpan Span { get; }
    }

    internal sealed class TextBufferFactory : ITextBufferFactory
    {
        public ITextBuffer CreateTextBuffer(string text, IContentType contentType) => new TextBuffer(text, contentType);
    }

    internal sealed class TextBufferDocument : ITextBufferDocument
    {
        bool isDirty;

        internal TextBufferDocument(ITextBuffer textBuffer, string filePath, Encoding encoding)
        {
            TextBuffer = textBuffer;
            FilePath = filePath;
            Encoding = encoding;
            textBuffer.Changed += (sender, e) => SetDirty(true);
        }

        public ITextBuffer TextBuffer { get; }
        public string FilePath { get; private set; }
        public Encoding Encoding { get; set; }
        public bool IsDirty => isDirty;

        public event EventHandler DirtyStateChanged;

        public void Save()
        {
            if (FilePath == null) throw new InvalidOperationException("An untitled document needs SaveAs.");
            SaveAs(FilePath);
        }

        public void SaveAs(string filePath)
        {
            File.WriteAllText(filePath, TextBuffer.CurrentSnapshot.GetText(), Encoding);
            FilePath = filePath;
            SetDirty(false);
        }

        void SetDirty(bool value)
        {
            if (isDirty == value) return;
            isDirty = value;
            DirtyStateChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    internal sealed class TextBufferDocumentFactory : ITextBufferDocumentFactory
    {
        // Files without a byte order mark are read, and written back, as UTF-8 without one.
        public ITextBufferDocument CreateAndLoadTextBufferDocument(string filePath, IContentType contentType)
        {
            using (var reader = new StreamReader(filePath, new UTF8Encoding(false), detectEncodingFromByteOrderMarks: true))
            {
                string text = reader.ReadToEnd();
                return new TextBufferDocument(new TextBuffer(text, contentType), filePath, reader.CurrentEncoding);
            }
        }

        public ITextBufferDocument CreateTextBufferDocument(ITextBuffer textBuffer, string filePath) =>
            new TextBufferDocument(textBuffer, filePath, new UTF8Encoding(false));
    }
}

namespace Microsoft.VisualStudio.Text.Tagging
{
    // Imported by the project but nothing of it is used.
    public interface ITag
    {
    }
}
