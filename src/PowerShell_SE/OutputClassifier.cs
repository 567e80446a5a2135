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
    [Serializable]
    internal sealed class TextOutputClassifierProvider
    {
        public TextOutputClassifierProvider() : base() { }
    }

    [Serializable]
    internal class TextOutputClassifier : IClassifier
    {
        [ServiceConsumption]
        internal static IClassificationFormatMap ClassificationFormatMap;
        [ServiceConsumption]
        internal static IClassificationTypeRegistry ClassificationTypeRegistry;
        internal Base.FastEventHandler<ClassificationChangedEventArgs> _classificationChanged;
        internal Dictionary<Base.OutputType, IClassificationType> _tokenClassificationTypeMap;

        internal ITextBuffer textBuffer;

        internal void OnClassificationChanged(SnapshotSpan span)
        {
            _classificationChanged.Trigger(this, new ClassificationChangedEventArgs(span));
        }

        event EventHandler<ClassificationChangedEventArgs> IClassifier.ClassificationChanged
        {
            add { _classificationChanged.Handler += value; }
            remove { _classificationChanged.Handler -= value; }
        }

        [Name("TextOutput")]
        [ContentType("text")]
        [DisplayName("TextOutput")]
        [ExtensionProduction(typeof(IContentTypeExtension))]
        internal static DataExtension ContentTypeExtension;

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

        [ClassificationType(Name = "TextOutputClassifier.Warning")]
        internal static DataExtension WarningFormat;

        [ExtensionProduction(typeof(IClassificationTypeExtension))]
        [ClassificationType(Name = "TextOutputClassifier.Warning")]
        internal static DataExtension WarningTypeExtension;

        [ClassificationType(Name = "TextOutputClassifier.Verbose")]
        internal static DataExtension VerboseFormat;

        [ExtensionProduction(typeof(IClassificationTypeExtension))]
        [ClassificationType(Name = "TextOutputClassifier.Verbose")]
        internal static DataExtension VerboseTypeExtension;
    }
}
