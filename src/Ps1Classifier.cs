/*
 * Declares the PowerShell syntax classifier and registers the "PowerShell" content type, which
 * files ending in .ps1 or .psm1 map to. It also declares one classification type and one format
 * under each token category name. Per-instance state holds the text buffer, a token list, a map
 * from PSTokenType to classification type, a cancellation source and two lock objects. Handlers
 * subscribe through IClassifier.ClassificationChanged, and OnClassificationChanged raises that
 * event for a changed snapshot span. IClassifierEx.Type tags the classifier as PowerShell.
 */
namespace PowerShellSE
{
    using static PowerShellSE.Base;
    using static PowerShellSE.Lib;
    using Microsoft.FSharp.Control;
    using Microsoft.FSharp.Core;
    using Microsoft.VisualStudio.AssetSystem;
    using Microsoft.VisualStudio.AssetSystem.CommonAttributes;
    using Microsoft.VisualStudio.Text;
    using Microsoft.VisualStudio.Text.Classification;
    using Microsoft.VisualStudio.Utilities;
    using System;
    using System.Collections.Generic;
    using System.Management.Automation;
    using System.Threading;

    [Serializable, CompilationMapping(SourceConstructFlags.ObjectType)]
    internal partial class Ps1Classifier : IClassifierEx, IClassifier, IPs1Classifier
    {
        /// <summary>
        /// The text buffer this classifier is attached to.
        /// </summary>
        internal ITextBuffer textBuffer;
        /// <summary>
        /// Ref cell whose contents are passed as the sender when ClassificationChanged is raised,
        /// so it must be filled before OnClassificationChanged is called.
        /// </summary>
        internal FSharpRef<Ps1Classifier> @this;
        /// <summary>
        /// Marked as consumed services and held in static fields, so every instance of the class
        /// shares the same format map and type registry.
        /// </summary>
        [ServiceConsumption]
        internal static IClassificationFormatMap ClassificationFormatMap;
        [ServiceConsumption]
        internal static IClassificationTypeRegistry ClassificationTypeRegistry;
        /// <summary>
        /// Declares the "PowerShell" content type based on "text"; the Name string must match the
        /// ContentType strings in the two file-extension mappings below or those mappings point at
        /// no type.
        /// </summary>
        [ExtensionProduction(typeof(IContentTypeExtension)), DisplayName("PowerShell"), Name("PowerShell"), ContentType("text")]
        internal static DataExtension ContentTypeExtension;
        /// <summary>
        /// Maps files ending in .ps1 to the "PowerShell" content type declared above.
        /// </summary>
        [ExtensionProduction(typeof(IExtensionToContentTypeExtension)), ExtensionToContentType(Extension=".ps1", ContentType="PowerShell")]
        internal static DataExtension Ps1ExtensionToContentTypeExtension;
        /// <summary>
        /// Maps .psm1 module files to the same content type as .ps1.
        /// </summary>
        [ExtensionProduction(typeof(IExtensionToContentTypeExtension)), ExtensionToContentType(Extension=".psm1", ContentType="PowerShell")]
        internal static DataExtension Psm1ExtensionToContentTypeExtension;
        /// <summary>
        /// Each category name is declared twice, once as a format extension and once as a type
        /// extension, and the two Name strings must be identical for the format to attach to the
        /// type.
        /// </summary>
        [ExtensionProduction(typeof(IClassificationFormatExtension)), ClassificationType(Name="Ps1Classifier.Unknown")]
        internal static DataExtension UnknownFormat;
        [ExtensionProduction(typeof(IClassificationTypeExtension)), ClassificationType(Name="Ps1Classifier.Unknown")]
        internal static DataExtension UnknownTypeExtension;
        /// <summary>
        /// Category for command names, paired by name with the type extension below.
        /// </summary>
        [ExtensionProduction(typeof(IClassificationFormatExtension)), ClassificationType(Name="Ps1Classifier.Command")]
        internal static DataExtension CommandFormat;
        [ExtensionProduction(typeof(IClassificationTypeExtension)), ClassificationType(Name="Ps1Classifier.Command")]
        internal static DataExtension CommandTypeExtension;
        [ExtensionProduction(typeof(IClassificationFormatExtension)), ClassificationType(Name="Ps1Classifier.CommandParameter")]
        internal static DataExtension CommandParameterFormat;
        [ExtensionProduction(typeof(IClassificationTypeExtension)), ClassificationType(Name="Ps1Classifier.CommandParameter")]
        internal static DataExtension CommandParameterTypeExtension;
        [ExtensionProduction(typeof(IClassificationFormatExtension)), ClassificationType(Name="Ps1Classifier.CommandArgument")]
        internal static DataExtension CommandArgumentFormat;
        [ExtensionProduction(typeof(IClassificationTypeExtension)), ClassificationType(Name="Ps1Classifier.CommandArgument")]
        internal static DataExtension CommandArgumentTypeExtension;
        /// <summary>
        /// Category for numeric literals; the String, Variable and Member pairs below follow the
        /// same two-declaration pattern.
        /// </summary>
        [ExtensionProduction(typeof(IClassificationFormatExtension)), ClassificationType(Name="Ps1Classifier.Number")]
        internal static DataExtension NumberFormat;
        [ExtensionProduction(typeof(IClassificationTypeExtension)), ClassificationType(Name="Ps1Classifier.Number")]
        internal static DataExtension NumberTypeExtension;
        [ExtensionProduction(typeof(IClassificationFormatExtension)), ClassificationType(Name="Ps1Classifier.String")]
        internal static DataExtension StringFormat;
        [ExtensionProduction(typeof(IClassificationTypeExtension)), ClassificationType(Name="Ps1Classifier.String")]
        internal static DataExtension StringTypeExtension;
        [ExtensionProduction(typeof(IClassificationFormatExtension)), ClassificationType(Name="Ps1Classifier.Variable")]
        internal static DataExtension VariableFormat;
        [ExtensionProduction(typeof(IClassificationTypeExtension)), ClassificationType(Name="Ps1Classifier.Variable")]
        internal static DataExtension VariableTypeExtension;
        [ExtensionProduction(typeof(IClassificationFormatExtension)), ClassificationType(Name="Ps1Classifier.Member")]
        internal static DataExtension MemberFormat;
        [ExtensionProduction(typeof(IClassificationTypeExtension)), ClassificationType(Name="Ps1Classifier.Member")]
        internal static DataExtension MemberTypeExtension;
        [ExtensionProduction(typeof(IClassificationFormatExtension)), ClassificationType(Name="Ps1Classifier.LoopLabel")]
        internal static DataExtension LoopLabelFormat;
        [ExtensionProduction(typeof(IClassificationTypeExtension)), ClassificationType(Name="Ps1Classifier.LoopLabel")]
        internal static DataExtension LoopLabelTypeExtension;
        [ExtensionProduction(typeof(IClassificationFormatExtension)), ClassificationType(Name="Ps1Classifier.Attribute")]
        internal static DataExtension AttributeFormat;
        [ExtensionProduction(typeof(IClassificationTypeExtension)), ClassificationType(Name="Ps1Classifier.Attribute")]
        internal static DataExtension AttributeTypeExtension;
        [ExtensionProduction(typeof(IClassificationFormatExtension)), ClassificationType(Name="Ps1Classifier.Type")]
        internal static DataExtension TypeFormat;
        [ExtensionProduction(typeof(IClassificationTypeExtension)), ClassificationType(Name="Ps1Classifier.Type")]
        internal static DataExtension TypeTypeExtension;
        [ExtensionProduction(typeof(IClassificationFormatExtension)), ClassificationType(Name="Ps1Classifier.Operator")]
        internal static DataExtension OperatorFormat;
        [ExtensionProduction(typeof(IClassificationTypeExtension)), ClassificationType(Name="Ps1Classifier.Operator")]
        internal static DataExtension OperatorTypeExtension;
        [ExtensionProduction(typeof(IClassificationFormatExtension)), ClassificationType(Name="Ps1Classifier.GroupStart")]
        internal static DataExtension GroupStartFormat;
        [ExtensionProduction(typeof(IClassificationTypeExtension)), ClassificationType(Name="Ps1Classifier.GroupStart")]
        internal static DataExtension GroupStartTypeExtension;
        [ExtensionProduction(typeof(IClassificationFormatExtension)), ClassificationType(Name="Ps1Classifier.GroupEnd")]
        internal static DataExtension GroupEndFormat;
        [ExtensionProduction(typeof(IClassificationTypeExtension)), ClassificationType(Name="Ps1Classifier.GroupEnd")]
        internal static DataExtension GroupEndTypeExtension;
        /// <summary>
        /// Category for language keywords, declared as a format and as a type under one name.
        /// </summary>
        [ExtensionProduction(typeof(IClassificationFormatExtension)), ClassificationType(Name="Ps1Classifier.Keyword")]
        internal static DataExtension KeywordFormat;
        [ExtensionProduction(typeof(IClassificationTypeExtension)), ClassificationType(Name="Ps1Classifier.Keyword")]
        internal static DataExtension KeywordTypeExtension;
        [ExtensionProduction(typeof(IClassificationFormatExtension)), ClassificationType(Name="Ps1Classifier.Comment")]
        internal static DataExtension CommentFormat;
        [ExtensionProduction(typeof(IClassificationTypeExtension)), ClassificationType(Name="Ps1Classifier.Comment")]
        internal static DataExtension CommentTypeExtension;
        [ExtensionProduction(typeof(IClassificationFormatExtension)), ClassificationType(Name="Ps1Classifier.StatementSeparator")]
        internal static DataExtension StatementSeparatorFormat;
        [ExtensionProduction(typeof(IClassificationTypeExtension)), ClassificationType(Name="Ps1Classifier.StatementSeparator")]
        internal static DataExtension StatementSeparatorTypeExtension;
        [ExtensionProduction(typeof(IClassificationFormatExtension)), ClassificationType(Name="Ps1Classifier.NewLine")]
        internal static DataExtension NewLineFormat;
        [ExtensionProduction(typeof(IClassificationTypeExtension)), ClassificationType(Name="Ps1Classifier.NewLine")]
        internal static DataExtension NewLineTypeExtension;
        [ExtensionProduction(typeof(IClassificationFormatExtension)), ClassificationType(Name="Ps1Classifier.LineContinuation")]
        internal static DataExtension LineContinuationFormat;
        [ExtensionProduction(typeof(IClassificationTypeExtension)), ClassificationType(Name="Ps1Classifier.LineContinuation")]
        internal static DataExtension LineContinuationTypeExtension;
        /// <summary>
        /// The Position and TokenInBreakpoint pairs are declared like the token categories, but no
        /// PSTokenType is implied by their names.
        /// </summary>
        [ExtensionProduction(typeof(IClassificationFormatExtension)), ClassificationType(Name="Ps1Classifier.Position")]
        internal static DataExtension PositionFormat;
        [ExtensionProduction(typeof(IClassificationTypeExtension)), ClassificationType(Name="Ps1Classifier.Position")]
        internal static DataExtension PositionTypeExtension;
        /// <summary>
        /// Category whose classification type is held per instance in
        /// _tokenInBreakpointClassification.
        /// </summary>
        [ExtensionProduction(typeof(IClassificationFormatExtension)), ClassificationType(Name="Ps1Classifier.TokenInBreakpoint")]
        internal static DataExtension TokenInBreakpointFormat;
        [ExtensionProduction(typeof(IClassificationTypeExtension)), ClassificationType(Name="Ps1Classifier.TokenInBreakpoint")]
        internal static DataExtension TokenInBreakpointTypeExtension;
        /// <summary>
        /// Lock object kept separate from _parseSync, so the two can guard different state.
        /// </summary>
        internal object _sync;
        /// <summary>
        /// Second lock object, independent of _sync.
        /// </summary>
        internal object _parseSync;
        /// <summary>
        /// Backing store for ClassificationChanged; both the event accessors and
        /// OnClassificationChanged go through it.
        /// </summary>
        internal FastEventHandler<ClassificationChangedEventArgs> _classificationChanged;
        /// <summary>
        /// Maps each PowerShell token type to the classification type reported for tokens of that
        /// kind.
        /// </summary>
        internal Dictionary<PSTokenType, IClassificationType> _tokenClassificationTypeMap;
        /// <summary>
        /// The PowerShell tokens held for the buffer.
        /// </summary>
        internal IList<PSToken> _tokens;
        /// <summary>
        /// Source of cancellation tokens held by the instance.
        /// </summary>
        internal CancellationTokenSource _cancellationSource;
        /// <summary>
        /// Classification type for the TokenInBreakpoint category, held apart from the token-type
        /// map.
        /// </summary>
        internal IClassificationType _tokenInBreakpointClassification;

        /// <summary>
        /// Parameterless constructor; it delegates to the constructor overload, passing null as its
        /// argument.
        /// </summary>
        public Ps1Classifier() : this(null)
        {
        }

        /// <summary>
        /// Explicit IClassifier event whose add and remove forward to _classificationChanged
        /// through its IDelegateEvent view, so subscribers land in the same handler list that
        /// OnClassificationChanged triggers.
        /// </summary>
        event EventHandler<ClassificationChangedEventArgs> IClassifier.ClassificationChanged
        {
            add    { ((IDelegateEvent<EventHandler<ClassificationChangedEventArgs>>)this._classificationChanged).AddHandler(value); }
            remove { ((IDelegateEvent<EventHandler<ClassificationChangedEventArgs>>)this._classificationChanged).RemoveHandler(value); }
        }

        /// <summary>
        /// Reports this classifier as the PowerShell kind through IClassifierEx.
        /// </summary>
        ContentType IClassifierEx.Type
        {
            get { return 
            ContentType.PowerShell; }
        }

        internal void OnClassificationChanged(SnapshotSpan span)
        {
            this._classificationChanged.Trigger(this.@this.contents, new ClassificationChangedEventArgs(span));
        }
    }
}
