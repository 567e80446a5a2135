/*
 * Supplies the shared XML classification core: the format map and type registry services,
 * classification names for elements, text, attributes, comments and CDATA, and per-instance state.
 * That state holds a map from XmlNodeType to classification type, a span list, a cancellation
 * source and two lock objects. Callers query overlapping spans through
 * IClassifier.GetClassificationSpans, and OnClassificationChanged notifies subscribers of a
 * changed span. ValidateElement is an empty virtual hook that subclasses may override.
 */
namespace PowerShellSE
{
    using static PowerShellSE.Base;
    using static PowerShellSE.Lib;
    using Microsoft.FSharp.Control;
    using Microsoft.FSharp.Core;
    using Microsoft.VisualStudio.AssetSystem;
    using Microsoft.VisualStudio.Text;
    using Microsoft.VisualStudio.Text.Classification;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Xml;

    [Serializable, CompilationMapping(SourceConstructFlags.ObjectType)]
    internal partial class XmlClassifierBase : IClassifier, IXmlClassifier
    {
        /// <summary>
        /// Ref cell whose contents supply both the Spans collection read by GetClassificationSpans
        /// and the sender for ClassificationChanged.
        /// </summary>
        internal FSharpRef<XmlClassifierBase> @this;
        [ServiceConsumption]
        internal static IClassificationFormatMap ClassificationFormatMap;
        [ServiceConsumption]
        internal static IClassificationTypeRegistry ClassificationTypeRegistry;
        /// <summary>
        /// Unlike in Ps1Classifier, these extension fields are instance fields, while the two
        /// consumed services above stay static.
        /// </summary>
        [ExtensionProduction(typeof(IClassificationFormatExtension)), ClassificationType(Name="XmlClassifierBase.Element")]
        internal DataExtension ElementFormat;
        [ExtensionProduction(typeof(IClassificationTypeExtension)), ClassificationType(Name="XmlClassifierBase.Element")]
        internal DataExtension ElementTypeExtension;
        [ExtensionProduction(typeof(IClassificationFormatExtension)), ClassificationType(Name="XmlClassifierBase.Text")]
        internal DataExtension TextFormat;
        [ExtensionProduction(typeof(IClassificationTypeExtension)), ClassificationType(Name="XmlClassifierBase.Text")]
        internal DataExtension TextTypeExtension;
        [ExtensionProduction(typeof(IClassificationFormatExtension)), ClassificationType(Name="XmlClassifierBase.Attribute")]
        internal DataExtension AttributeFormat;
        [ExtensionProduction(typeof(IClassificationTypeExtension)), ClassificationType(Name="XmlClassifierBase.Attribute")]
        internal DataExtension AttributeTypeExtension;
        [ExtensionProduction(typeof(IClassificationFormatExtension)), ClassificationType(Name="XmlClassifierBase.Comment")]
        internal DataExtension CommentFormat;
        [ExtensionProduction(typeof(IClassificationTypeExtension)), ClassificationType(Name="XmlClassifierBase.Comment")]
        internal DataExtension CommentTypeExtension;
        [ExtensionProduction(typeof(IClassificationFormatExtension)), ClassificationType(Name="XmlClassifierBase.CDATA")]
        internal DataExtension CDATAFormat;
        [ExtensionProduction(typeof(IClassificationTypeExtension)), ClassificationType(Name="XmlClassifierBase.CDATA")]
        internal DataExtension CDATATypeExtension;
        internal object _sync;
        internal object _parseSync;
        internal FastEventHandler<ClassificationChangedEventArgs> _classificationChanged;
        /// <summary>
        /// Maps each XML node type to the classification type reported for it.
        /// </summary>
        internal Dictionary<XmlNodeType, IClassificationType> _tokenClassificationTypeMap;
        internal CancellationTokenSource _cancellationSource;
        /// <summary>
        /// Classification spans held by the instance.
        /// </summary>
        internal IList<ClassificationSpan> _spans;

        /// <summary>
        /// Does nothing here; subclasses can override it to check an element given its name, line,
        /// position and path.
        /// </summary>
        public virtual void ValidateElement(string name, int line, int pos, string[] path)
        {
        }

        /// <summary>
        /// Forwards subscription and removal to _classificationChanged through its IDelegateEvent
        /// view.
        /// </summary>
        event EventHandler<ClassificationChangedEventArgs> IClassifier.ClassificationChanged
        {
            add    { ((IDelegateEvent<EventHandler<ClassificationChangedEventArgs>>)this._classificationChanged).AddHandler(value); }
            remove { ((IDelegateEvent<EventHandler<ClassificationChangedEventArgs>>)this._classificationChanged).RemoveHandler(value); }
        }

        IList<ClassificationSpan> IClassifier.GetClassificationSpans(SnapshotSpan trackingSpan)
        {
            return 
                (from s in this.@this.contents.Spans
                    where s.Span.OverlapsWith(trackingSpan)
                 select s).ToList<ClassificationSpan>();
        }

        internal void OnClassificationChanged(SnapshotSpan span)
        {
            this._classificationChanged.Trigger(this.@this.contents, new ClassificationChangedEventArgs(span));
        }
    }
}
