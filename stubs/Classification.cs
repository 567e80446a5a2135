// Stand-in for the early Visual Studio editor platform's classification API
// (Microsoft.VisualStudio.Text.Classification): classifiers, classification types and their registry,
// and a format map that only stores one entry per format export. No WPF here.
using System;
using System.Collections.Generic;

namespace Microsoft.VisualStudio.Text.Classification
{
    public interface IClassificationType
    {
        string Classification { get; }
    }

    public class ClassificationSpan
    {
        public ClassificationSpan(SnapshotSpan span, IClassificationType classification)
        {
            Span = span;
            ClassificationType = classification;
        }

        public SnapshotSpan Span { get; }
        public IClassificationType ClassificationType { get; }
    }

    public class ClassificationChangedEventArgs : EventArgs
    {
        public ClassificationChangedEventArgs(SnapshotSpan changeSpan)
        {
            ChangeSpan = changeSpan;
        }

        public SnapshotSpan ChangeSpan { get; }
    }

    public interface IClassifier
    {
        event EventHandler<ClassificationChangedEventArgs> ClassificationChanged;

        IList<ClassificationSpan> GetClassificationSpans(SnapshotSpan span) => new List<ClassificationSpan>();
    }

    public interface IClassificationTypeRegistry
    {
        // Null when no such type is registered.
        IClassificationType GetClassificationType(string type);
        // Returns the existing type when the name is taken.
        IClassificationType CreateClassificationType(string type);
    }

    // Holds a format entry for each classification with a format export; the entry starts empty, and
    // whoever draws the text may keep its brushes or font settings there.
    public interface IClassificationFormatMap
    {
        // Null when the classification has no format entry.
        // Returns the existing entry when there is one.
        PropertyCollection AddFormat(string classification);
    }

    public interface IClassificationTypeExtension
    {
    }

    // The extension point of classifier providers; the view factory asks those whose [ContentType] the
    // buffer's content type is of for the buffer's classifier.
    public interface IClassifierProviderExtension
    {
    }

    public interface IClassifierProvider
    {
        IClassifier GetClassifier(ITextBuffer textBuffer);
    }

    public interface IClassificationFormatExtension
    {
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Field)]
    public sealed class ClassificationTypeAttribute : Attribute
    {
        public string Name { get; set; }
    }

    internal sealed class ClassificationTypeEntry : IClassificationType
    {
        internal ClassificationTypeEntry(string classification)
        {
            Classification = classification;
        }

        public string Classification { get; }

        public override string ToString() => Classification;
    }

    internal sealed class ClassificationTypeRegistry : IClassificationTypeRegistry
    {
        readonly Dictionary<string, IClassificationType> types = new Dictionary<string, IClassificationType>(StringComparer.OrdinalIgnoreCase);

        public IClassificationType GetClassificationType(string type)
        {
            lock (types) return types.TryGetValue(type, out IClassificationType found) ? found : null;
        }

        public IClassificationType CreateClassificationType(string type)
        {
            lock (types)
            {
                if (!types.TryGetValue(type, out IClassificationType found))
                {
                    found = new ClassificationTypeEntry(type);
                    types.Add(type, found);
                }
                return found;
            }
        }
    }

    internal sealed class ClassificationFormatMap : IClassificationFormatMap
    {
        readonly Dictionary<string, PropertyCollection> formats = new Dictionary<string, PropertyCollection>(StringComparer.OrdinalIgnoreCase);

        public PropertyCollection AddFormat(string classification)
        {
            lock (formats)
            {
                if (!formats.TryGetValue(classification, out PropertyCollection format))
                {
                    format = new PropertyCollection();
                    formats.Add(classification, format);
                }
                return format;
            }
        }
    }
}
