using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;

using Microsoft.VisualStudio;
using Microsoft.VisualStudio.AssetSystem;
using Microsoft.VisualStudio.AssetSystem.CommonAttributes;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Classification;
using Microsoft.VisualStudio.Utilities;

namespace PowerShellSE
{
    /// <summary>
    /// Supplies the classifier for buffers of the "TextOutput" content type declared below.
    /// </summary>
    [Serializable]
    [ExtensionProduction(typeof(IClassifierProviderExtension))]
    [ContentType("TextOutput")]
    internal sealed class TextOutputClassifierProvider : IClassifierProvider
    {
        public TextOutputClassifierProvider() : base() { }

        /// The buffer's classifier, created on the first call and kept in the buffer's properties.
        public IClassifier GetClassifier(ITextBuffer textBuffer)
        {
            IClassifier classifier;
            // Keeps one classifier per buffer, so later calls and ClassificationChanged
            // subscribers share one instance.
            if (!textBuffer.Properties.TryGetProperty(PowerShellSE.Lib.ClassifierPropertyName, out classifier))
            {
                classifier = new TextOutputClassifier(textBuffer);
                textBuffer.Properties.AddProperty(PowerShellSE.Lib.ClassifierPropertyName, classifier);
            }
            return classifier;
        }
    }

    [Serializable]
    internal class TextOutputClassifier : IClassifier
    {
        /// <summary>
        /// Filled in by the extension host. ClassificationTypeRegistry must be set before any
        /// instance is constructed, because the constructor reads it.
        /// </summary>
        [ServiceConsumption]
        internal static IClassificationFormatMap ClassificationFormatMap;
        [ServiceConsumption]
        internal static IClassificationTypeRegistry ClassificationTypeRegistry;
        internal Base.FastEventHandler<ClassificationChangedEventArgs> _classificationChanged;
        internal Dictionary<Base.OutputType, IClassificationType> _tokenClassificationTypeMap;

        internal ITextBuffer textBuffer;
        internal static int staticInitState;

        public TextOutputClassifier(ITextBuffer textBuffer)
        {
            this.textBuffer = textBuffer;
            _classificationChanged = new Base.FastEventHandler<ClassificationChangedEventArgs>();
            _tokenClassificationTypeMap = new Dictionary<Base.OutputType, IClassificationType>();
            foreach (Base.OutputType type in Enum.GetValues(typeof(Base.OutputType)))
            {
                // Looks up "TextOutputClassifier." plus each OutputType name, e.g.
                // "TextOutputClassifier.Error", so every OutputType member needs a classification
                // type of that name declared below.
                _tokenClassificationTypeMap[type] = ClassificationTypeRegistry.GetClassificationType("TextOutputClassifier." + type);
            }
        }

        /// The typed output spans (the buffer's TextOutputSpansProperty) in the requested span.
        IList<ClassificationSpan> IClassifier.GetClassificationSpans(SnapshotSpan span)
        {
            var spans = new List<ClassificationSpan>();
            IList<PowerShellSE.Lib.OutputSnapshotSpan> outputSpans;
            // With no spans property on the buffer, nothing is classified.
            if (textBuffer.Properties.TryGetProperty(PowerShellSE.Lib.TextOutputSpansPropertyName, out outputSpans))
            {
                foreach (PowerShellSE.Lib.OutputSnapshotSpan output in outputSpans)
                {
                    // Stored spans are rebuilt on the requested snapshot at the same offsets. One
                    // that ends past that snapshot's length is skipped, since SnapshotSpan would
                    // throw.
                    if (output.Snapshot.OverlapsWith(span) && output.Snapshot.End <= span.Snapshot.Length)
                        spans.Add(new ClassificationSpan(new SnapshotSpan(span.Snapshot, output.Snapshot.Start, output.Snapshot.Length), _tokenClassificationTypeMap[output.Type]));
                }
            }
            return spans;
        }

        /// <summary>
        /// Tells listeners the span must be classified again.
        /// </summary>
        internal void OnClassificationChanged(SnapshotSpan span)
        {
            _classificationChanged.Trigger(this, new ClassificationChangedEventArgs(span));
        }

        event EventHandler<ClassificationChangedEventArgs> IClassifier.ClassificationChanged
        {
            add { _classificationChanged.Handler += value; }
            remove { _classificationChanged.Handler -= value; }
        }

        /// <summary>
        /// Declares "TextOutput" as a kind of "text"; the provider's ContentType attribute refers
        /// to it by name.
        /// </summary>
        [Name("TextOutput")]
        [ContentType("text")]
        [DisplayName("TextOutput")]
        [ExtensionProduction(typeof(IContentTypeExtension))]
        internal static DataExtension ContentTypeExtension;

        /// <summary>
        /// Each classification name needs both a format and a type extension.
        /// </summary>
        [ExtensionProduction(typeof(IClassificationFormatExtension))]
        [ClassificationType(Name = "TextOutputClassifier.Output")]
        internal static DataExtension OutputFormat;

        [ExtensionProduction(typeof(IClassificationTypeExtension))]
        [ClassificationType(Name = "TextOutputClassifier.Output")]
        internal static DataExtension OutputTypeExtension;

        [ExtensionProduction(typeof(IClassificationFormatExtension))]
        [ClassificationType(Name = "TextOutputClassifier.Error")]
        internal static DataExtension ErrorFormat;

        [ExtensionProduction(typeof(IClassificationTypeExtension))]
        [ClassificationType(Name = "TextOutputClassifier.Error")]
        internal static DataExtension ErrorTypeExtension;

        [ExtensionProduction(typeof(IClassificationFormatExtension))]
        [ClassificationType(Name = "TextOutputClassifier.Warning")]
        internal static DataExtension WarningFormat;

        [ExtensionProduction(typeof(IClassificationTypeExtension))]
        [ClassificationType(Name = "TextOutputClassifier.Warning")]
        internal static DataExtension WarningTypeExtension;

        [ExtensionProduction(typeof(IClassificationFormatExtension))]
        [ClassificationType(Name = "TextOutputClassifier.Verbose")]
        internal static DataExtension VerboseFormat;

        [ExtensionProduction(typeof(IClassificationTypeExtension))]
        [ClassificationType(Name = "TextOutputClassifier.Verbose")]
        internal static DataExtension VerboseTypeExtension;
    }
}
