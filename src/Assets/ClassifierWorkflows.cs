/*
 * Runs background classification for PowerShell script buffers and XML-family buffers. F# async
 * workflows parse a snapshot's text under each classifier's _parseSync lock, store the tokens or
 * spans on the classifier, and post follow-up work to the dispatcher. Each workflow is a chain of
 * FSharpFunc steps joined with the default async builder: a log scope (Using), exception handling
 * (TryWith), the ambient cancellation token (Bind) and, for XML, a Combine that runs a notify step
 * after the parse. Around them sit small function values that wrap a text buffer's Changed event,
 * retokenize after an edit, tokenize files lazily with errors reported through a shared ref cell,
 * and filter spans, node types and names. The static constructor resets the classifiers' shared
 * static fields before any member here is used.
 */
namespace Assets
{
    internal static partial class ClassifierWorkflows
    {
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        static internal int InitializationState;
        /// <summary>
        /// Synchronous core of a script parse. Unless ct is already cancelled, it parses text on
        /// the classifier reached through its self-reference cell, then reads Tokens through
        /// IPs1Classifier, then passes them with cancellationToken to AddScriptDefinitions.
        /// ParseStep calls it while holding _parseSync and passes the same token for both
        /// parameters. When ct is cancelled nothing is touched, and errors keeps whatever it held.
        /// The unit parameter carries no value.
        /// </summary>
        static internal void ParseAndApplyDefinitions(global::PowerShellSE.Ps1Classifier classifier, global::System.String text, global::System.Threading.CancellationToken cancellationToken, global::System.Threading.CancellationToken ct, global::Microsoft.FSharp.Core.FSharpRef<global::System.Collections.ObjectModel.Collection<global::System.Management.Automation.PSParseError>> errors, global::Microsoft.FSharp.Core.Unit unit)
        {
            // Checked once, at entry. A cancel that arrives while Parse runs is not seen here; it
            // is left to AddScriptDefinitions, which gets cancellationToken, and to ParseStep's
            // second check.
            if (!ct.IsCancellationRequested)
            {
                // CheckThis goes through the classifier's self-reference cell and guards against
                // use of the object before its construction finished. Parse receives the caller's
                // errors ref cell, so anything it stores there is what ParseStep later hands to
                // ParseResultApplier.
                global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis<global::PowerShellSE.Ps1Classifier>(classifier.@this.contents).Parse(text, errors);
                // Read only after Parse has returned, through the IPs1Classifier view of the same
                // object.
                global::System.Collections.Generic.IList<global::System.Management.Automation.PSToken> tokens = ((global::PowerShellSE.Lib.IPs1Classifier)global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis<global::PowerShellSE.Ps1Classifier>(classifier.@this.contents)).Tokens;
                // Gets the outer cancellationToken, not ct. The entry check and this step can
                // therefore use different tokens, though ParseStep passes the same one to both.
                classifier.AddScriptDefinitions(tokens, cancellationToken);
            }
            return;
        }
        /// <summary>
        /// Never returns null. A null _tokens gives a new empty List, a fresh one on each call, so
        /// items added to that result are not stored on the classifier. Otherwise the classifier's
        /// own list is returned, not a copy, and changes to it reach the classifier.
        /// </summary>
        static internal global::System.Collections.Generic.IList<global::System.Management.Automation.PSToken> GetTokens(global::PowerShellSE.Ps1Classifier classifier, global::Microsoft.FSharp.Core.Unit unit)
        {
            global::System.Collections.Generic.IList<global::System.Management.Automation.PSToken> result;
            // F# generic equality against null serves as the null test on the list reference.
            if (!global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<global::System.Collections.Generic.IList<global::System.Management.Automation.PSToken>>(classifier._tokens, null))
            {
                result = classifier._tokens;
            }
            else
            {
                result = new global::System.Collections.Generic.List<global::System.Management.Automation.PSToken>();
            }
            return result;
        }
        /// <summary>
        /// Mirror of GetTokens for XML classifiers: _spans when set, else a new empty List on each
        /// call, so callers can enumerate without a null check. The branches are in the opposite
        /// order to GetTokens but give the same mapping.
        /// </summary>
        static internal global::System.Collections.Generic.IList<global::Microsoft.VisualStudio.Text.Classification.ClassificationSpan> GetSpans(global::PowerShellSE.XmlClassifierBase classifier, global::Microsoft.FSharp.Core.Unit unit)
        {
            global::System.Collections.Generic.IList<global::Microsoft.VisualStudio.Text.Classification.ClassificationSpan> result;
            if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<global::System.Collections.Generic.IList<global::Microsoft.VisualStudio.Text.Classification.ClassificationSpan>>(classifier._spans, null))
            {
                result = new global::System.Collections.Generic.List<global::Microsoft.VisualStudio.Text.Classification.ClassificationSpan>();
            }
            else
            {
                result = classifier._spans;
            }
            return result;
        }
        /// <summary>
        /// Synchronous XML parse, run by XmlParseStep under _parseSync. Unless ct is cancelled, it
        /// first posts an EmptyXmlDispatch to the dispatcher at Normal priority. It then replaces
        /// the classifier's Spans with what IXmlClassifier.ReadXml returns for text and snapshot.
        /// If ReadXml throws, Spans keeps its old value and the exception goes up to
        /// XmlCancellationHandler. On a cancelled ct, Spans is left as it was.
        /// </summary>
        static internal void ReadXmlSpans(global::PowerShellSE.XmlClassifierBase classifier, global::Microsoft.VisualStudio.Text.ITextSnapshot snapshot, global::System.String text, global::System.Threading.CancellationToken cancellationToken, global::System.Threading.CancellationToken ct, global::Microsoft.FSharp.Core.Unit unit)
        {
            if (!ct.IsCancellationRequested)
            {
                // Posted before ReadXml starts. This call passes false as DispatcherInvoke's last
                // argument, unlike the result posts in ParseStep and XmlNotifyStep, which pass
                // true.
                global::PowerShellSE.Lib.DispatcherInvoke(global::System.Windows.Threading.DispatcherPriority.Normal, new global::System.Action(new global::Assets.ClassifierWorkflows.EmptyXmlDispatch().Invoke), false);
                // Spans is assigned only after ReadXml has returned, so a read that throws leaves
                // no partial list on the classifier. Both the setter and the interface call go
                // through the CheckThis-guarded self-reference.
                global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis<global::PowerShellSE.XmlClassifierBase>(classifier.@this.contents).Spans = ((global::PowerShellSE.Lib.IXmlClassifier)global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis<global::PowerShellSE.XmlClassifierBase>(classifier.@this.contents)).ReadXml(text, snapshot, cancellationToken);
            }
            return;
        }
        /// <summary>
        /// Returns a cold async: because of Delay, nothing runs and no log scope opens until the
        /// caller starts it. Each start runs the whole XmlLoggedStep chain again with the captured
        /// classifier, snapshot and text. Cancellation comes from the token the async is started
        /// with, which XmlScopeStep reads.
        /// </summary>
        static internal global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> TokenizeXmlAsync(global::PowerShellSE.XmlClassifierBase classifier, global::Microsoft.VisualStudio.Text.ITextSnapshot snapshot, global::System.String text)
        {
            return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<global::Microsoft.FSharp.Core.Unit>(new global::Assets.ClassifierWorkflows.XmlLoggedStep(classifier, snapshot, text));
        }
        /// <summary>
        /// Runs once, before the first use of any static member of ClassifierWorkflows. It resets
        /// the shared static fields of the script and XML classifier classes: the format map and
        /// type registry to null, and every content-type, format and type extension to
        /// DataExtension.Default. A value assigned to any of these fields before that point is
        /// overwritten.
        /// </summary>
        static ClassifierWorkflows()
        {
            // Each assignment is followed by a write of the class's StaticInitStage. The values
            // written rise by one, from 2 here to 48 after TokenInBreakpointTypeExtension. A field
            // inserted into the sequence means shifting the later values to keep them consecutive.
            global::PowerShellSE.Ps1Classifier.ClassificationFormatMap = null;
            global::PowerShellSE.Ps1Classifier.StaticInitStage = 2;
            global::PowerShellSE.Ps1Classifier.ClassificationTypeRegistry = null;
            global::PowerShellSE.Ps1Classifier.StaticInitStage = 3;
            // The content-type extension and the .ps1 and .psm1 extension mappings come before the
            // per-token entries.
            global::PowerShellSE.Ps1Classifier.ContentTypeExtension = global::Microsoft.VisualStudio.AssetSystem.DataExtension.Default;
            global::PowerShellSE.Ps1Classifier.StaticInitStage = 4;
            global::PowerShellSE.Ps1Classifier.Ps1ExtensionToContentTypeExtension = global::Microsoft.VisualStudio.AssetSystem.DataExtension.Default;
            global::PowerShellSE.Ps1Classifier.StaticInitStage = 5;
            global::PowerShellSE.Ps1Classifier.Psm1ExtensionToContentTypeExtension = global::Microsoft.VisualStudio.AssetSystem.DataExtension.Default;
            global::PowerShellSE.Ps1Classifier.StaticInitStage = 6;
            // From here on the fields come in Format and TypeExtension pairs, one pair per token
            // kind, from Unknown through TokenInBreakpoint.
            global::PowerShellSE.Ps1Classifier.UnknownFormat = global::Microsoft.VisualStudio.AssetSystem.DataExtension.Default;
            global::PowerShellSE.Ps1Classifier.StaticInitStage = 7;
            global::PowerShellSE.Ps1Classifier.UnknownTypeExtension = global::Microsoft.VisualStudio.AssetSystem.DataExtension.Default;
            global::PowerShellSE.Ps1Classifier.StaticInitStage = 8;
            global::PowerShellSE.Ps1Classifier.CommandFormat = global::Microsoft.VisualStudio.AssetSystem.DataExtension.Default;
            global::PowerShellSE.Ps1Classifier.StaticInitStage = 9;
            global::PowerShellSE.Ps1Classifier.CommandTypeExtension = global::Microsoft.VisualStudio.AssetSystem.DataExtension.Default;
            global::PowerShellSE.Ps1Classifier.StaticInitStage = 10;
            global::PowerShellSE.Ps1Classifier.CommandParameterFormat = global::Microsoft.VisualStudio.AssetSystem.DataExtension.Default;
            global::PowerShellSE.Ps1Classifier.StaticInitStage = 11;
            global::PowerShellSE.Ps1Classifier.CommandParameterTypeExtension = global::Microsoft.VisualStudio.AssetSystem.DataExtension.Default;
            global::PowerShellSE.Ps1Classifier.StaticInitStage = 12;
            global::PowerShellSE.Ps1Classifier.CommandArgumentFormat = global::Microsoft.VisualStudio.AssetSystem.DataExtension.Default;
            global::PowerShellSE.Ps1Classifier.StaticInitStage = 13;
            global::PowerShellSE.Ps1Classifier.CommandArgumentTypeExtension = global::Microsoft.VisualStudio.AssetSystem.DataExtension.Default;
            global::PowerShellSE.Ps1Classifier.StaticInitStage = 14;
            global::PowerShellSE.Ps1Classifier.NumberFormat = global::Microsoft.VisualStudio.AssetSystem.DataExtension.Default;
            global::PowerShellSE.Ps1Classifier.StaticInitStage = 15;
            global::PowerShellSE.Ps1Classifier.NumberTypeExtension = global::Microsoft.VisualStudio.AssetSystem.DataExtension.Default;
            global::PowerShellSE.Ps1Classifier.StaticInitStage = 16;
            global::PowerShellSE.Ps1Classifier.StringFormat = global::Microsoft.VisualStudio.AssetSystem.DataExtension.Default;
            global::PowerShellSE.Ps1Classifier.StaticInitStage = 17;
            global::PowerShellSE.Ps1Classifier.StringTypeExtension = global::Microsoft.VisualStudio.AssetSystem.DataExtension.Default;
            global::PowerShellSE.Ps1Classifier.StaticInitStage = 18;
            global::PowerShellSE.Ps1Classifier.VariableFormat = global::Microsoft.VisualStudio.AssetSystem.DataExtension.Default;
            global::PowerShellSE.Ps1Classifier.StaticInitStage = 19;
            global::PowerShellSE.Ps1Classifier.VariableTypeExtension = global::Microsoft.VisualStudio.AssetSystem.DataExtension.Default;
            global::PowerShellSE.Ps1Classifier.StaticInitStage = 20;
            global::PowerShellSE.Ps1Classifier.MemberFormat = global::Microsoft.VisualStudio.AssetSystem.DataExtension.Default;
            global::PowerShellSE.Ps1Classifier.StaticInitStage = 21;
            global::PowerShellSE.Ps1Classifier.MemberTypeExtension = global::Microsoft.VisualStudio.AssetSystem.DataExtension.Default;
            global::PowerShellSE.Ps1Classifier.StaticInitStage = 22;
            global::PowerShellSE.Ps1Classifier.LoopLabelFormat = global::Microsoft.VisualStudio.AssetSystem.DataExtension.Default;
            global::PowerShellSE.Ps1Classifier.StaticInitStage = 23;
            global::PowerShellSE.Ps1Classifier.LoopLabelTypeExtension = global::Microsoft.VisualStudio.AssetSystem.DataExtension.Default;
            global::PowerShellSE.Ps1Classifier.StaticInitStage = 24;
            global::PowerShellSE.Ps1Classifier.AttributeFormat = global::Microsoft.VisualStudio.AssetSystem.DataExtension.Default;
            global::PowerShellSE.Ps1Classifier.StaticInitStage = 25;
            global::PowerShellSE.Ps1Classifier.AttributeTypeExtension = global::Microsoft.VisualStudio.AssetSystem.DataExtension.Default;
            global::PowerShellSE.Ps1Classifier.StaticInitStage = 26;
            global::PowerShellSE.Ps1Classifier.TypeFormat = global::Microsoft.VisualStudio.AssetSystem.DataExtension.Default;
            global::PowerShellSE.Ps1Classifier.StaticInitStage = 27;
            global::PowerShellSE.Ps1Classifier.TypeTypeExtension = global::Microsoft.VisualStudio.AssetSystem.DataExtension.Default;
            global::PowerShellSE.Ps1Classifier.StaticInitStage = 28;
            global::PowerShellSE.Ps1Classifier.OperatorFormat = global::Microsoft.VisualStudio.AssetSystem.DataExtension.Default;
            global::PowerShellSE.Ps1Classifier.StaticInitStage = 29;
            global::PowerShellSE.Ps1Classifier.OperatorTypeExtension = global::Microsoft.VisualStudio.AssetSystem.DataExtension.Default;
            global::PowerShellSE.Ps1Classifier.StaticInitStage = 30;
            global::PowerShellSE.Ps1Classifier.GroupStartFormat = global::Microsoft.VisualStudio.AssetSystem.DataExtension.Default;
            global::PowerShellSE.Ps1Classifier.StaticInitStage = 31;
            global::PowerShellSE.Ps1Classifier.GroupStartTypeExtension = global::Microsoft.VisualStudio.AssetSystem.DataExtension.Default;
            global::PowerShellSE.Ps1Classifier.StaticInitStage = 32;
            global::PowerShellSE.Ps1Classifier.GroupEndFormat = global::Microsoft.VisualStudio.AssetSystem.DataExtension.Default;
            global::PowerShellSE.Ps1Classifier.StaticInitStage = 33;
            global::PowerShellSE.Ps1Classifier.GroupEndTypeExtension = global::Microsoft.VisualStudio.AssetSystem.DataExtension.Default;
            global::PowerShellSE.Ps1Classifier.StaticInitStage = 34;
            global::PowerShellSE.Ps1Classifier.KeywordFormat = global::Microsoft.VisualStudio.AssetSystem.DataExtension.Default;
            global::PowerShellSE.Ps1Classifier.StaticInitStage = 35;
            global::PowerShellSE.Ps1Classifier.KeywordTypeExtension = global::Microsoft.VisualStudio.AssetSystem.DataExtension.Default;
            global::PowerShellSE.Ps1Classifier.StaticInitStage = 36;
            global::PowerShellSE.Ps1Classifier.CommentFormat = global::Microsoft.VisualStudio.AssetSystem.DataExtension.Default;
            global::PowerShellSE.Ps1Classifier.StaticInitStage = 37;
            global::PowerShellSE.Ps1Classifier.CommentTypeExtension = global::Microsoft.VisualStudio.AssetSystem.DataExtension.Default;
            global::PowerShellSE.Ps1Classifier.StaticInitStage = 38;
            global::PowerShellSE.Ps1Classifier.StatementSeparatorFormat = global::Microsoft.VisualStudio.AssetSystem.DataExtension.Default;
            global::PowerShellSE.Ps1Classifier.StaticInitStage = 39;
            global::PowerShellSE.Ps1Classifier.StatementSeparatorTypeExtension = global::Microsoft.VisualStudio.AssetSystem.DataExtension.Default;
            global::PowerShellSE.Ps1Classifier.StaticInitStage = 40;
            global::PowerShellSE.Ps1Classifier.NewLineFormat = global::Microsoft.VisualStudio.AssetSystem.DataExtension.Default;
            global::PowerShellSE.Ps1Classifier.StaticInitStage = 41;
            global::PowerShellSE.Ps1Classifier.NewLineTypeExtension = global::Microsoft.VisualStudio.AssetSystem.DataExtension.Default;
            global::PowerShellSE.Ps1Classifier.StaticInitStage = 42;
            global::PowerShellSE.Ps1Classifier.LineContinuationFormat = global::Microsoft.VisualStudio.AssetSystem.DataExtension.Default;
            global::PowerShellSE.Ps1Classifier.StaticInitStage = 43;
            global::PowerShellSE.Ps1Classifier.LineContinuationTypeExtension = global::Microsoft.VisualStudio.AssetSystem.DataExtension.Default;
            global::PowerShellSE.Ps1Classifier.StaticInitStage = 44;
            global::PowerShellSE.Ps1Classifier.PositionFormat = global::Microsoft.VisualStudio.AssetSystem.DataExtension.Default;
            global::PowerShellSE.Ps1Classifier.StaticInitStage = 45;
            global::PowerShellSE.Ps1Classifier.PositionTypeExtension = global::Microsoft.VisualStudio.AssetSystem.DataExtension.Default;
            global::PowerShellSE.Ps1Classifier.StaticInitStage = 46;
            global::PowerShellSE.Ps1Classifier.TokenInBreakpointFormat = global::Microsoft.VisualStudio.AssetSystem.DataExtension.Default;
            global::PowerShellSE.Ps1Classifier.StaticInitStage = 47;
            global::PowerShellSE.Ps1Classifier.TokenInBreakpointTypeExtension = global::Microsoft.VisualStudio.AssetSystem.DataExtension.Default;
            global::PowerShellSE.Ps1Classifier.StaticInitStage = 48;
            // XmlClassifierBase has its own StaticInitStage counter, which starts again at 2 after
            // its format map is cleared.
            global::PowerShellSE.XmlClassifierBase.ClassificationFormatMap = null;
            global::PowerShellSE.XmlClassifierBase.StaticInitStage = 2;
            global::PowerShellSE.XmlClassifierBase.ClassificationTypeRegistry = null;
            global::PowerShellSE.XmlClassifierBase.StaticInitStage = 3;
            // Each of the three XML-family classifiers gets a content-type extension and sets a
            // separate StaticInitState field to 1 rather than a stage counter.
            global::PowerShellSE.XmlClassifier.ContentTypeExtension = global::Microsoft.VisualStudio.AssetSystem.DataExtension.Default;
            global::PowerShellSE.XmlClassifier.StaticInitState = 1;
            global::PowerShellSE.Ps1XmlClassifier.ContentTypeExtension = global::Microsoft.VisualStudio.AssetSystem.DataExtension.Default;
            global::PowerShellSE.Ps1XmlClassifier.StaticInitState = 1;
            global::PowerShellSE.XamlClassifier.ContentTypeExtension = global::Microsoft.VisualStudio.AssetSystem.DataExtension.Default;
            global::PowerShellSE.XamlClassifier.StaticInitState = 1;
        }
        /// <summary>
        /// Add half of an add/remove pair over an ITextBuffer's Changed event, shaped as an F#
        /// function that takes the handler. Invoke subscribes the given delegate and returns unit
        /// as null.
        /// </summary>
        internal class BufferChangedAdder : global::Microsoft.FSharp.Core.FSharpFunc<global::System.EventHandler<global::Microsoft.VisualStudio.Text.TextContentChangedEventArgs>, global::Microsoft.FSharp.Core.Unit> 
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.VisualStudio.Text.ITextBuffer eventTarget;
            internal BufferChangedAdder(global::Microsoft.VisualStudio.Text.ITextBuffer eventTarget)
            {
                this.eventTarget = eventTarget;
            }
            public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.EventHandler<global::Microsoft.VisualStudio.Text.TextContentChangedEventArgs> eventDelegate)
            {
                // Each call adds another subscription. Invoking twice with the same delegate makes
                // it run twice per change until it has been removed twice.
                eventTarget.Changed += eventDelegate;
                return null;
            }
        }
        /// <summary>
        /// Remove half of the pair. It must be built over the same buffer and given the very
        /// delegate instance that was added, since removal matches delegates by target and method.
        /// </summary>
        internal class BufferChangedRemover : global::Microsoft.FSharp.Core.FSharpFunc<global::System.EventHandler<global::Microsoft.VisualStudio.Text.TextContentChangedEventArgs>, global::Microsoft.FSharp.Core.Unit> 
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.VisualStudio.Text.ITextBuffer eventTarget;
            internal BufferChangedRemover(global::Microsoft.VisualStudio.Text.ITextBuffer eventTarget)
            {
                this.eventTarget = eventTarget;
            }
            public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.EventHandler<global::Microsoft.VisualStudio.Text.TextContentChangedEventArgs> eventDelegate)
            {
                eventTarget.Changed -= eventDelegate;
                return null;
            }
        }
        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        sealed internal class ChangedHandlerAdapter
        {
            /// <summary>
            /// Curried callback: applied to the sender, it yields a function of the change
            /// arguments that returns unit.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Core.FSharpFunc<global::System.Object, global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.VisualStudio.Text.TextContentChangedEventArgs, global::Microsoft.FSharp.Core.Unit>> callback;
            /// <summary>
            /// Keeps the curried callback and exposes Invoke with the sender-and-arguments shape
            /// that an EventHandler needs.
            /// </summary>
            public ChangedHandlerAdapter(global::Microsoft.FSharp.Core.FSharpFunc<global::System.Object, global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.VisualStudio.Text.TextContentChangedEventArgs, global::Microsoft.FSharp.Core.Unit>> callback)
            {
                this.callback = callback;
            }
            internal void Invoke(global::System.Object sender, global::Microsoft.VisualStudio.Text.TextContentChangedEventArgs e)
            {
                // InvokeFast passes sender and e together. It calls the two-argument form directly
                // when the callback has one; otherwise it applies the arguments one after the
                // other. The unit result is dropped.
                global::Microsoft.FSharp.Core.FSharpFunc<global::System.Object, global::Microsoft.VisualStudio.Text.TextContentChangedEventArgs>.InvokeFast<global::Microsoft.FSharp.Core.Unit>(callback, sender, e);
            }
        }
        /// <summary>
        /// F# function from a curried callback to an EventHandler for Changed. Each call wraps the
        /// callback in a new ChangedHandlerAdapter, so two calls with the same callback give
        /// delegates that do not compare equal. Only the delegate that was actually added will
        /// remove it.
        /// </summary>
        [global::System.Serializable]
        internal class ChangedHandlerFactory : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.FSharpFunc<global::System.Object, global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.VisualStudio.Text.TextContentChangedEventArgs, global::Microsoft.FSharp.Core.Unit>>, global::System.EventHandler<global::Microsoft.VisualStudio.Text.TextContentChangedEventArgs>> 
        {
            internal ChangedHandlerFactory()
            {
            }
            public override global::System.EventHandler<global::Microsoft.VisualStudio.Text.TextContentChangedEventArgs> Invoke(global::Microsoft.FSharp.Core.FSharpFunc<global::System.Object, global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.VisualStudio.Text.TextContentChangedEventArgs, global::Microsoft.FSharp.Core.Unit>> callback)
            {
                return new global::System.EventHandler<global::Microsoft.VisualStudio.Text.TextContentChangedEventArgs>(new global::Assets.ClassifierWorkflows.ChangedHandlerAdapter(callback).Invoke);
            }
        }
        [global::System.Serializable]
        internal class Ps1ChangeTokenizer : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.VisualStudio.Text.TextContentChangedEventArgs, global::Microsoft.FSharp.Core.Unit> 
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::PowerShellSE.Ps1Classifier @this;
            public override global::Microsoft.FSharp.Core.Unit Invoke(global::Microsoft.VisualStudio.Text.TextContentChangedEventArgs e)
            {
                // The first @this is the captured classifier. The second is that classifier's own
                // self-reference cell, whose contents CheckThis guards.
                global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis<global::PowerShellSE.Ps1Classifier>(this.@this.@this.contents).Tokenize(e.After);
                return null;
            }
        }
        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        sealed internal partial class ParseEmptyDispatch
        {
            /// <summary>
            /// Carries no fields. ParseStep makes a new one for every run and posts its Invoke to
            /// the dispatcher before the parse starts.
            /// </summary>
            public ParseEmptyDispatch()
            {
            }
        }
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        sealed internal partial class ParseResultApplier
        {
            /// <summary>
            /// State handed to the dispatcher after a script parse: the classifier, the snapshot
            /// and text that were parsed, and the errors cell filled during the parse.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::PowerShellSE.Ps1Classifier classifier;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.VisualStudio.Text.ITextSnapshot snapshot;
            public global::System.String text;
            /// <summary>
            /// The same FSharpRef instance that ParseStep gave to ParseAndApplyDefinitions, not a
            /// copy of its collection. The applier therefore reads the errors as they stood once
            /// the parse returned.
            /// </summary>
            public global::Microsoft.FSharp.Core.FSharpRef<global::System.Collections.ObjectModel.Collection<global::System.Management.Automation.PSParseError>> errors;
            public ParseResultApplier(global::PowerShellSE.Ps1Classifier classifier, global::Microsoft.VisualStudio.Text.ITextSnapshot snapshot, global::System.String text, global::Microsoft.FSharp.Core.FSharpRef<global::System.Collections.ObjectModel.Collection<global::System.Management.Automation.PSParseError>> errors)
            {
                this.classifier = classifier;
                this.snapshot = snapshot;
                this.text = text;
                this.errors = errors;
            }
        }
        /// <summary>
        /// Body of the script parse once the async's cancellation token is known. If the token is
        /// not cancelled, it posts a ParseEmptyDispatch, creates a fresh errors cell and runs
        /// ParseAndApplyDefinitions under the classifier's _parseSync lock. If the token is still
        /// not cancelled after that, it posts a ParseResultApplier. Every path returns the empty
        /// async Zero, so the workflow ends after this step whether the parse ran, was skipped or
        /// was cancelled midway.
        /// </summary>
        internal class ParseStep : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Threading.CancellationToken, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> 
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::PowerShellSE.Ps1Classifier classifier;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.VisualStudio.Text.ITextSnapshot snapshot;
            public global::System.String text;
            internal ParseStep(global::PowerShellSE.Ps1Classifier classifier, global::Microsoft.VisualStudio.Text.ITextSnapshot snapshot, global::System.String text)
            {
                this.classifier = classifier;
                this.snapshot = snapshot;
                this.text = text;
            }
            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::System.Threading.CancellationToken cancellationToken)
            {
                global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> result;
                // A token cancelled before the step starts skips everything, including the first
                // dispatcher post.
                if (!cancellationToken.IsCancellationRequested)
                {
                    global::PowerShellSE.Lib.DispatcherInvoke(global::System.Windows.Threading.DispatcherPriority.Normal, new global::System.Action(new global::Assets.ClassifierWorkflows.ParseEmptyDispatch().Invoke), false);
                    // A new cell for each run, starting from an empty collection, so the errors in
                    // an earlier run's cell do not carry into this run's result.
                    global::Microsoft.FSharp.Core.FSharpRef<global::System.Collections.ObjectModel.Collection<global::System.Management.Automation.PSParseError>> errors = new global::Microsoft.FSharp.Core.FSharpRef<global::System.Collections.ObjectModel.Collection<global::System.Management.Automation.PSParseError>>(new global::System.Collections.ObjectModel.Collection<global::System.Management.Automation.PSParseError>());
                    // Two runs on the same classifier wait for each other here. Only one Parse and
                    // AddScriptDefinitions sequence works on its state at a time.
                    global::System.Object syncObject = classifier._parseSync;
                    // Enter is outside the try, so Exit runs only once the lock is really held.
                    // The finally releases it even when the parse throws, before the exception
                    // reaches ParseExceptionLogger.
                    global::System.Threading.Monitor.Enter(syncObject);
                    try
                    {
                        // The same token goes to both parameters, so the entry check inside and
                        // the token given to AddScriptDefinitions agree.
                        global::Assets.ClassifierWorkflows.ParseAndApplyDefinitions(classifier, text, cancellationToken, cancellationToken, errors, null);
                    }
                    finally
                    {
                        global::System.Threading.Monitor.Exit(syncObject);
                    }
                    // Checked again after the lock is released. A cancel that arrives during the
                    // parse stops the results from being posted, but whatever the parse already
                    // stored on the classifier stays.
                    if (!cancellationToken.IsCancellationRequested)
                    {
                        // Posted with true as the last argument, unlike the post before the parse.
                        // The applier gets this run's snapshot and text, not the buffer's current
                        // ones.
                        global::PowerShellSE.Lib.DispatcherInvoke(global::System.Windows.Threading.DispatcherPriority.Normal, new global::System.Action(new global::Assets.ClassifierWorkflows.ParseResultApplier(classifier, snapshot, text, errors).Invoke), true);
                        result = global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                    }
                    else
                    {
                        result = global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                    }
                }
                else
                {
                    result = global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                return result;
            }
        }
        /// <summary>
        /// Delayed body that asks the async for its ambient cancellation token and binds it into
        /// ParseStep. The token used is the one the whole workflow was started with, read when this
        /// step runs.
        /// </summary>
        internal class ParseBindStep : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> 
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::PowerShellSE.Ps1Classifier classifier;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.VisualStudio.Text.ITextSnapshot snapshot;
            public global::System.String text;
            internal ParseBindStep(global::PowerShellSE.Ps1Classifier classifier, global::Microsoft.VisualStudio.Text.ITextSnapshot snapshot, global::System.String text)
            {
                this.classifier = classifier;
                this.snapshot = snapshot;
                this.text = text;
            }
            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitVar)
            {
                // Async.CancellationToken is itself an async, so the token is fetched when the
                // workflow reaches this bind. ParseStep then checks that token twice.
                return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Bind<global::System.Threading.CancellationToken, global::Microsoft.FSharp.Core.Unit>(global::Microsoft.FSharp.Control.FSharpAsync.CancellationToken, new global::Assets.ClassifierWorkflows.ParseStep(classifier, snapshot, text));
            }
        }
        /// <summary>
        /// Handler for the TryWith around the script parse. It does not test the exception's type:
        /// any exception it is given is logged at Warning level and turned into Zero. A failed
        /// parse therefore ends the workflow normally instead of failing it. The XML path's handler
        /// differs by skipping the log for OperationCanceledException.
        /// </summary>
        [global::System.Serializable]
        internal class ParseExceptionLogger : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Exception, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> 
        {
            internal ParseExceptionLogger()
            {
            }
            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::System.Exception exception)
            {
                global::PowerShellSE.Logging.LogException(exception, global::System.Diagnostics.TraceLevel.Warning, null);
                return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }
        /// <summary>
        /// Body of the Using. It receives the log scope as its argument without reading it, and
        /// wraps the delayed ParseBindStep in TryWith with ParseExceptionLogger. Because Using
        /// disposes the scope when this async ends, both the parse and any exception logging happen
        /// inside the scope.
        /// </summary>
        internal class ParseScopeStep : global::Microsoft.FSharp.Core.FSharpFunc<global::System.IDisposable, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> 
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::PowerShellSE.Ps1Classifier classifier;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.VisualStudio.Text.ITextSnapshot snapshot;
            public global::System.String text;
            internal ParseScopeStep(global::PowerShellSE.Ps1Classifier classifier, global::Microsoft.VisualStudio.Text.ITextSnapshot snapshot, global::System.String text)
            {
                this.classifier = classifier;
                this.snapshot = snapshot;
                this.text = text;
            }
            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::System.IDisposable scope)
            {
                return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.TryWith<global::Microsoft.FSharp.Core.Unit>(global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<global::Microsoft.FSharp.Core.Unit>(new global::Assets.ClassifierWorkflows.ParseBindStep(classifier, snapshot, text)), new global::Assets.ClassifierWorkflows.ParseExceptionLogger());
            }
        }
        /// <summary>
        /// Outermost step of the script workflow. It opens a log scope with
        /// Logger.Instance.LogScope and hands it to Using, which disposes it when ParseScopeStep's
        /// async ends, however it ends.
        /// </summary>
        internal class ParseLoggedStep : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> 
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::PowerShellSE.Ps1Classifier classifier;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.VisualStudio.Text.ITextSnapshot snapshot;
            public global::System.String text;
            internal ParseLoggedStep(global::PowerShellSE.Ps1Classifier classifier, global::Microsoft.VisualStudio.Text.ITextSnapshot snapshot, global::System.String text)
            {
                this.classifier = classifier;
                this.snapshot = snapshot;
                this.text = text;
            }
            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitVar)
            {
                // LogScope is called each time Invoke runs, so every run of the workflow gets its
                // own scope.
                return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Using<global::System.IDisposable, global::Microsoft.FSharp.Core.Unit>(global::PowerShellSE.Logging.Logger.Instance.LogScope(), new global::Assets.ClassifierWorkflows.ParseScopeStep(classifier, snapshot, text));
            }
        }
        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        sealed internal class FileTokenizer
        {
            /// <summary>
            /// Reads the whole file named by file and tokenizes it with PSParser.Tokenize when
            /// Invoke runs. It stores that call's parse errors in the shared err cell and returns
            /// the tokens. Nothing is read at construction. Exceptions from File.ReadAllText, such
            /// as for a missing file, leave err untouched and go to the caller.
            /// </summary>
            public global::System.String file;
            /// <summary>
            /// Shared with whoever created this object. Each Invoke replaces err.contents with the
            /// newest errors, so after two calls only the second call's errors remain.
            /// </summary>
            public global::Microsoft.FSharp.Core.FSharpRef<global::System.Collections.ObjectModel.Collection<global::System.Management.Automation.PSParseError>> err;
            public FileTokenizer(global::System.String file, global::Microsoft.FSharp.Core.FSharpRef<global::System.Collections.ObjectModel.Collection<global::System.Management.Automation.PSParseError>> err)
            {
                this.file = file;
                this.err = err;
            }
            internal global::System.Collections.Generic.IList<global::System.Management.Automation.PSToken> Invoke()
            {
                global::System.Collections.ObjectModel.Collection<global::System.Management.Automation.PSParseError> parseErrors;
                // Tokenize returns the token list and gives the errors through its out parameter.
                // Both describe the same text: the file's full contents at the moment it was read.
                global::System.Collections.Generic.IList<global::System.Management.Automation.PSToken> tokens = global::System.Management.Automation.PSParser.Tokenize(global::System.IO.File.ReadAllText(this.file), out parseErrors);
                this.err.contents = parseErrors;
                return tokens;
            }
        }
        /// <summary>
        /// F# function of unit that returns a Func wrapping a new FileTokenizer over the same file
        /// and err cell. Calling it does no I/O. The returned Func reads the file again each time
        /// it is called.
        /// </summary>
        [global::System.Serializable]
        internal class FileTokenizerFactory : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::System.Func<global::System.Collections.Generic.IList<global::System.Management.Automation.PSToken>>> 
        {
            public global::System.String file;
            public global::Microsoft.FSharp.Core.FSharpRef<global::System.Collections.ObjectModel.Collection<global::System.Management.Automation.PSParseError>> err;
            internal FileTokenizerFactory(global::System.String file, global::Microsoft.FSharp.Core.FSharpRef<global::System.Collections.ObjectModel.Collection<global::System.Management.Automation.PSParseError>> err)
            {
                this.file = file;
                this.err = err;
            }
            public override global::System.Func<global::System.Collections.Generic.IList<global::System.Management.Automation.PSToken>> Invoke(global::Microsoft.FSharp.Core.Unit unitVar)
            {
                return new global::System.Func<global::System.Collections.Generic.IList<global::System.Management.Automation.PSToken>>(new global::Assets.ClassifierWorkflows.FileTokenizer(this.file, this.err).Invoke);
            }
        }
        /// <summary>
        /// Same behaviour as FileTokenizer with the fields in the other order: Invoke reads path in
        /// full, tokenizes it and overwrites err.contents with that call's errors.
        /// </summary>
        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        sealed internal class PathTokenizer
        {
            public global::Microsoft.FSharp.Core.FSharpRef<global::System.Collections.ObjectModel.Collection<global::System.Management.Automation.PSParseError>> err;
            public global::System.String path;
            public PathTokenizer(global::Microsoft.FSharp.Core.FSharpRef<global::System.Collections.ObjectModel.Collection<global::System.Management.Automation.PSParseError>> err, global::System.String path)
            {
                this.err = err;
                this.path = path;
            }
            internal global::System.Collections.Generic.IList<global::System.Management.Automation.PSToken> Invoke()
            {
                global::System.Collections.ObjectModel.Collection<global::System.Management.Automation.PSParseError> parseErrors;
                global::System.Collections.Generic.IList<global::System.Management.Automation.PSToken> tokens = global::System.Management.Automation.PSParser.Tokenize(global::System.IO.File.ReadAllText(this.path), out parseErrors);
                // Overwritten, not merged: the cell holds only the errors from this call.
                this.err.contents = parseErrors;
                return tokens;
            }
        }
        /// <summary>
        /// Defers the PathTokenizer. The Func it returns does the read and tokenize only when
        /// called, so the file I/O happens on whichever thread calls it.
        /// </summary>
        [global::System.Serializable]
        internal class PathTokenizerFactory : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::System.Func<global::System.Collections.Generic.IList<global::System.Management.Automation.PSToken>>> 
        {
            public global::Microsoft.FSharp.Core.FSharpRef<global::System.Collections.ObjectModel.Collection<global::System.Management.Automation.PSParseError>> err;
            public global::System.String path;
            internal PathTokenizerFactory(global::Microsoft.FSharp.Core.FSharpRef<global::System.Collections.ObjectModel.Collection<global::System.Management.Automation.PSParseError>> err, global::System.String path)
            {
                this.err = err;
                this.path = path;
            }
            public override global::System.Func<global::System.Collections.Generic.IList<global::System.Management.Automation.PSToken>> Invoke(global::Microsoft.FSharp.Core.Unit unitVar)
            {
                return new global::System.Func<global::System.Collections.Generic.IList<global::System.Management.Automation.PSToken>>(new global::Assets.ClassifierWorkflows.PathTokenizer(this.err, this.path).Invoke);
            }
        }
        /// <summary>
        /// Add half of the Changed-event pair for XML buffers. It works like BufferChangedAdder,
        /// over a textBuffer field that has no debugger attribute.
        /// </summary>
        internal class XmlBufferChangedAdder : global::Microsoft.FSharp.Core.FSharpFunc<global::System.EventHandler<global::Microsoft.VisualStudio.Text.TextContentChangedEventArgs>, global::Microsoft.FSharp.Core.Unit> 
        {
            public global::Microsoft.VisualStudio.Text.ITextBuffer textBuffer;
            internal XmlBufferChangedAdder(global::Microsoft.VisualStudio.Text.ITextBuffer textBuffer)
            {
                this.textBuffer = textBuffer;
            }
            public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.EventHandler<global::Microsoft.VisualStudio.Text.TextContentChangedEventArgs> eventDelegate)
            {
                textBuffer.Changed += eventDelegate;
                return null;
            }
        }
        /// <summary>
        /// Undoes XmlBufferChangedAdder only when given the same buffer and the identical delegate
        /// instance that was added.
        /// </summary>
        internal class XmlBufferChangedRemover : global::Microsoft.FSharp.Core.FSharpFunc<global::System.EventHandler<global::Microsoft.VisualStudio.Text.TextContentChangedEventArgs>, global::Microsoft.FSharp.Core.Unit> 
        {
            public global::Microsoft.VisualStudio.Text.ITextBuffer textBuffer;
            internal XmlBufferChangedRemover(global::Microsoft.VisualStudio.Text.ITextBuffer textBuffer)
            {
                this.textBuffer = textBuffer;
            }
            public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.EventHandler<global::Microsoft.VisualStudio.Text.TextContentChangedEventArgs> eventDelegate)
            {
                textBuffer.Changed -= eventDelegate;
                return null;
            }
        }
        /// <summary>
        /// Same adapter as ChangedHandlerAdapter, for the XML path. It keeps the curried callback
        /// and presents it as a two-argument handler method.
        /// </summary>
        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        sealed internal class XmlChangedHandlerAdapter
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Core.FSharpFunc<global::System.Object, global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.VisualStudio.Text.TextContentChangedEventArgs, global::Microsoft.FSharp.Core.Unit>> callback;
            public XmlChangedHandlerAdapter(global::Microsoft.FSharp.Core.FSharpFunc<global::System.Object, global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.VisualStudio.Text.TextContentChangedEventArgs, global::Microsoft.FSharp.Core.Unit>> callback)
            {
                this.callback = callback;
            }
            internal void Invoke(global::System.Object sender, global::Microsoft.VisualStudio.Text.TextContentChangedEventArgs e)
            {
                global::Microsoft.FSharp.Core.FSharpFunc<global::System.Object, global::Microsoft.VisualStudio.Text.TextContentChangedEventArgs>.InvokeFast<global::Microsoft.FSharp.Core.Unit>(callback, sender, e);
            }
        }
        /// <summary>
        /// Each call creates a new adapter and a new EventHandler. The delegate handed to
        /// XmlBufferChangedAdder has to be kept in order to remove it later.
        /// </summary>
        [global::System.Serializable]
        internal class XmlChangedHandlerFactory : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.FSharpFunc<global::System.Object, global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.VisualStudio.Text.TextContentChangedEventArgs, global::Microsoft.FSharp.Core.Unit>>, global::System.EventHandler<global::Microsoft.VisualStudio.Text.TextContentChangedEventArgs>> 
        {
            internal XmlChangedHandlerFactory()
            {
            }
            public override global::System.EventHandler<global::Microsoft.VisualStudio.Text.TextContentChangedEventArgs> Invoke(global::Microsoft.FSharp.Core.FSharpFunc<global::System.Object, global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.VisualStudio.Text.TextContentChangedEventArgs, global::Microsoft.FSharp.Core.Unit>> callback)
            {
                return new global::System.EventHandler<global::Microsoft.VisualStudio.Text.TextContentChangedEventArgs>(new global::Assets.ClassifierWorkflows.XmlChangedHandlerAdapter(callback).Invoke);
            }
        }
        [global::System.Serializable]
        internal class XmlChangeTokenizer : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.VisualStudio.Text.TextContentChangedEventArgs, global::Microsoft.FSharp.Core.Unit> 
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::PowerShellSE.XmlClassifierBase @this;
            public override global::Microsoft.FSharp.Core.Unit Invoke(global::Microsoft.VisualStudio.Text.TextContentChangedEventArgs e)
            {
                global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis<global::PowerShellSE.XmlClassifierBase>(this.@this.@this.contents).Tokenize(e.After);
                return null;
            }
        }
        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        sealed internal partial class EmptyXmlDispatch
        {
            /// <summary>
            /// Carries no state. ReadXmlSpans builds one per parse and posts its Invoke before
            /// ReadXml runs.
            /// </summary>
            public EmptyXmlDispatch()
            {
            }
        }
        /// <summary>
        /// Delayed parse body for XML. It holds the classifier's _parseSync only around
        /// ReadXmlSpans, passes its token for both cancellation parameters, and returns Zero. The
        /// token is the one XmlScopeStep bound, captured when XmlCombinedStep built this step.
        /// </summary>
        internal class XmlParseStep : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> 
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::PowerShellSE.XmlClassifierBase classifier;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.VisualStudio.Text.ITextSnapshot snapshot;
            public global::System.String text;
            public global::System.Threading.CancellationToken cancellationToken;
            internal XmlParseStep(global::PowerShellSE.XmlClassifierBase classifier, global::Microsoft.VisualStudio.Text.ITextSnapshot snapshot, global::System.String text, global::System.Threading.CancellationToken cancellationToken)
            {
                this.classifier = classifier;
                this.snapshot = snapshot;
                this.text = text;
                this.cancellationToken = cancellationToken;
            }
            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitVar)
            {
                global::System.Object syncObject = classifier._parseSync;
                global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> result;
                // Taken before the try, so the finally only releases a lock that is held. Any
                // exception from ReadXmlSpans unlocks first and then reaches
                // XmlCancellationHandler.
                global::System.Threading.Monitor.Enter(syncObject);
                try
                {
                    global::Assets.ClassifierWorkflows.ReadXmlSpans(classifier, snapshot, text, cancellationToken, cancellationToken, null);
                    result = global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                finally
                {
                    global::System.Threading.Monitor.Exit(syncObject);
                }
                return result;
            }
        }
        /// <summary>
        /// Handler for the TryWith around XmlParseStep. An OperationCanceledException, including
        /// derived types such as TaskCanceledException, is swallowed without a log entry; any other
        /// exception is logged at Warning. Both cases return Zero, so Combine goes on to
        /// XmlNotifyStep and the classification change is still raised.
        /// </summary>
        [global::System.Serializable]
        internal class XmlCancellationHandler : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Exception, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> 
        {
            internal XmlCancellationHandler()
            {
            }
            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::System.Exception exception)
            {
                // The as test matches subclasses of OperationCanceledException too, not just that
                // exact type.
                global::System.OperationCanceledException cancelled = exception as global::System.OperationCanceledException;
                global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> result;
                if (cancelled != null)
                {
                    result = global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                else
                {
                    global::PowerShellSE.Logging.LogException(exception, global::System.Diagnostics.TraceLevel.Warning, null);
                    result = global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                return result;
            }
        }
        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        sealed internal partial class XmlEmptyDispatch
        {
            /// <summary>
            /// Carries no state. XmlNotifyStep posts its Invoke just before the notifier.
            /// </summary>
            public XmlEmptyDispatch()
            {
            }
        }
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        sealed internal class XmlClassificationNotifier
        {
            /// <summary>
            /// Dispatcher action that raises the classifier's classification-changed notice over
            /// the whole parsed text. It covers a SnapshotSpan that starts at 0 and has length
            /// text.Length on the captured snapshot. For example, a text of 120 characters gives
            /// the span from 0 up to 120 on that snapshot, even if the buffer has since moved on to
            /// a newer snapshot.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::PowerShellSE.XmlClassifierBase classifier;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.VisualStudio.Text.ITextSnapshot snapshot;
            public global::System.String text;
            public XmlClassificationNotifier(global::PowerShellSE.XmlClassifierBase classifier, global::Microsoft.VisualStudio.Text.ITextSnapshot snapshot, global::System.String text)
            {
                this.classifier = classifier;
                this.snapshot = snapshot;
                this.text = text;
            }
            internal void Invoke()
            {
                // The length is taken from text, not from the snapshot itself.
                global::Microsoft.VisualStudio.Text.SnapshotSpan span = new global::Microsoft.VisualStudio.Text.SnapshotSpan(snapshot, 0, text.Length);
                this.classifier.OnClassificationChanged(span);
            }
        }
        /// <summary>
        /// Second half of the Combine. It posts an XmlEmptyDispatch, then an
        /// XmlClassificationNotifier for the captured snapshot and text, and returns Zero. It runs
        /// whether XmlParseStep returned normally, skipped its work or had its exception handled,
        /// so listeners are told to reclassify even when Spans was not replaced.
        /// </summary>
        internal class XmlNotifyStep : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> 
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::PowerShellSE.XmlClassifierBase classifier;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.VisualStudio.Text.ITextSnapshot snapshot;
            public global::System.String text;
            internal XmlNotifyStep(global::PowerShellSE.XmlClassifierBase classifier, global::Microsoft.VisualStudio.Text.ITextSnapshot snapshot, global::System.String text)
            {
                this.classifier = classifier;
                this.snapshot = snapshot;
                this.text = text;
            }
            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitVar)
            {
                // The empty dispatch is posted first with false, then the notifier with true.
                global::PowerShellSE.Lib.DispatcherInvoke(global::System.Windows.Threading.DispatcherPriority.Normal, new global::System.Action(new global::Assets.ClassifierWorkflows.XmlEmptyDispatch().Invoke), false);
                global::PowerShellSE.Lib.DispatcherInvoke(global::System.Windows.Threading.DispatcherPriority.Normal, new global::System.Action(new global::Assets.ClassifierWorkflows.XmlClassificationNotifier(classifier, snapshot, text).Invoke), true);
                return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }
        /// <summary>
        /// Receives the workflow's cancellation token and builds the two-part body: a TryWith over
        /// the delayed XmlParseStep with XmlCancellationHandler, combined with the delayed
        /// XmlNotifyStep. Unlike the script workflow, the handler covers only the parse, so an
        /// exception from the notify step is not caught at this level.
        /// </summary>
        internal class XmlCombinedStep : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Threading.CancellationToken, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> 
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::PowerShellSE.XmlClassifierBase classifier;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.VisualStudio.Text.ITextSnapshot snapshot;
            public global::System.String text;
            internal XmlCombinedStep(global::PowerShellSE.XmlClassifierBase classifier, global::Microsoft.VisualStudio.Text.ITextSnapshot snapshot, global::System.String text)
            {
                this.classifier = classifier;
                this.snapshot = snapshot;
                this.text = text;
            }
            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::System.Threading.CancellationToken cancellationToken)
            {
                // Combine starts the second async only after the first has finished. The TryWith
                // turns a parse exception into a normal finish, which is what lets the notify step
                // run after a failed read.
                return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Combine<global::Microsoft.FSharp.Core.Unit>(global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.TryWith<global::Microsoft.FSharp.Core.Unit>(global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<global::Microsoft.FSharp.Core.Unit>(new global::Assets.ClassifierWorkflows.XmlParseStep(classifier, snapshot, text, cancellationToken)), new global::Assets.ClassifierWorkflows.XmlCancellationHandler()), global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<global::Microsoft.FSharp.Core.Unit>(new global::Assets.ClassifierWorkflows.XmlNotifyStep(classifier, snapshot, text)));
            }
        }
        /// <summary>
        /// Body of the Using for XML. It ignores the scope argument and binds
        /// Async.CancellationToken into XmlCombinedStep, so the token passed down is the one the
        /// async was started with.
        /// </summary>
        internal class XmlScopeStep : global::Microsoft.FSharp.Core.FSharpFunc<global::System.IDisposable, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> 
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::PowerShellSE.XmlClassifierBase classifier;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.VisualStudio.Text.ITextSnapshot snapshot;
            public global::System.String text;
            internal XmlScopeStep(global::PowerShellSE.XmlClassifierBase classifier, global::Microsoft.VisualStudio.Text.ITextSnapshot snapshot, global::System.String text)
            {
                this.classifier = classifier;
                this.snapshot = snapshot;
                this.text = text;
            }
            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::System.IDisposable scope)
            {
                return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Bind<global::System.Threading.CancellationToken, global::Microsoft.FSharp.Core.Unit>(global::Microsoft.FSharp.Control.FSharpAsync.CancellationToken, new global::Assets.ClassifierWorkflows.XmlCombinedStep(classifier, snapshot, text));
            }
        }
        /// <summary>
        /// The step that TokenizeXmlAsync delays. Each run opens a new log scope and keeps it open,
        /// through Using, until the parse and notify steps have finished or failed.
        /// </summary>
        internal class XmlLoggedStep : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> 
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::PowerShellSE.XmlClassifierBase classifier;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.VisualStudio.Text.ITextSnapshot snapshot;
            public global::System.String text;
            internal XmlLoggedStep(global::PowerShellSE.XmlClassifierBase classifier, global::Microsoft.VisualStudio.Text.ITextSnapshot snapshot, global::System.String text)
            {
                this.classifier = classifier;
                this.snapshot = snapshot;
                this.text = text;
            }
            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitVar)
            {
                // LogScope is called when Invoke runs, at each start of the delayed workflow, not
                // when TokenizeXmlAsync was called.
                return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Using<global::System.IDisposable, global::Microsoft.FSharp.Core.Unit>(global::PowerShellSE.Logging.Logger.Instance.LogScope(), new global::Assets.ClassifierWorkflows.XmlScopeStep(classifier, snapshot, text));
            }
        }
        /// <summary>
        /// Predicate over XmlNodeType: true when the classifier's _tokenClassificationTypeMap gives
        /// classificationType for that node type. The map is read on each call, so later changes to
        /// it are seen.
        /// </summary>
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        sealed internal class XmlTokenTypeMatcher
        {
            public global::PowerShellSE.XmlClassifierBase classifier;
            public global::Microsoft.VisualStudio.Text.Classification.IClassificationType classificationType;
            public XmlTokenTypeMatcher(global::PowerShellSE.XmlClassifierBase classifier, global::Microsoft.VisualStudio.Text.Classification.IClassificationType classificationType)
            {
                this.classifier = classifier;
                this.classificationType = classificationType;
            }
            internal bool Invoke(global::System.Xml.XmlNodeType nodeType)
            {
                // The map is indexed with nodeType on every call. The comparison uses F# generic
                // equality, so two distinct objects that are Equals also count as a match.
                return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<global::Microsoft.VisualStudio.Text.Classification.IClassificationType>(this.classifier._tokenClassificationTypeMap[nodeType], this.classificationType);
            }
        }
        /// <summary>
        /// Deferred log action for an XmlException. Invoke checks ct at the moment it runs, not
        /// when it was built, and logs at Verbose only if no cancel has been requested. Errors from
        /// a run that was cancelled in the meantime are therefore dropped.
        /// </summary>
        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        sealed internal class XmlErrorLogger
        {
            public global::System.Threading.CancellationToken ct;
            public global::System.Xml.XmlException error;
            public XmlErrorLogger(global::System.Threading.CancellationToken ct, global::System.Xml.XmlException error)
            {
                this.ct = ct;
                this.error = error;
            }
            internal void Invoke()
            {
                if (!this.ct.IsCancellationRequested)
                {
                    global::PowerShellSE.Logging.LogException(this.error, global::System.Diagnostics.TraceLevel.Verbose, null);
                }
            }
        }
        /// <summary>
        /// Predicate that keeps classification spans whose positions intersect trackingSpan. Only
        /// the Span parts are compared, so the two snapshots are not checked against each other.
        /// </summary>
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        sealed internal class SpanIntersectionFilter
        {
            public global::Microsoft.VisualStudio.Text.SnapshotSpan trackingSpan;
            public SpanIntersectionFilter(global::Microsoft.VisualStudio.Text.SnapshotSpan trackingSpan)
            {
                this.trackingSpan = trackingSpan;
            }
            internal bool Invoke(global::Microsoft.VisualStudio.Text.Classification.ClassificationSpan arg)
            {
                global::Microsoft.VisualStudio.Text.SnapshotSpan span = arg.Span;
                return span.IntersectsWith(this.trackingSpan.Span);
            }
        }
        /// <summary>
        /// Mapping function that builds one new QualifiedName per string. Nothing is cached, so
        /// equal strings give separate objects.
        /// </summary>
        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        sealed internal class QualifiedNameFactory
        {
            public QualifiedNameFactory()
            {
            }
            internal global::PowerShellSE.XmlLib.QualifiedName Invoke(global::System.String arg)
            {
                return new global::PowerShellSE.XmlLib.QualifiedName(arg);
            }
        }
        /// <summary>
        /// Predicate for case-insensitive ordinal name matching. For example, "Name" matches
        /// "NAME". Two nulls compare equal under String.Compare, while null and any non-null string
        /// do not.
        /// </summary>
        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        sealed internal class NameEqualityMatcher
        {
            public global::System.String name;
            public NameEqualityMatcher(global::System.String name)
            {
                this.name = name;
            }
            internal bool Invoke(global::System.String arg)
            {
                return global::System.String.Compare(arg, this.name, global::System.StringComparison.OrdinalIgnoreCase) == 0;
            }
        }
        /// <summary>
        /// Pairs one classification span with the errors cell of a script parse. It keeps the
        /// FSharpRef itself, so it sees whatever collection the cell holds when read, not the one
        /// it held at construction.
        /// </summary>
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        sealed internal class ParseSpanErrors
        {
            public global::Microsoft.VisualStudio.Text.Classification.ClassificationSpan span;
            public global::Microsoft.FSharp.Core.FSharpRef<global::System.Collections.ObjectModel.Collection<global::System.Management.Automation.PSParseError>> errors;
            public ParseSpanErrors(global::Microsoft.VisualStudio.Text.Classification.ClassificationSpan span, global::Microsoft.FSharp.Core.FSharpRef<global::System.Collections.ObjectModel.Collection<global::System.Management.Automation.PSParseError>> errors)
            {
                this.span = span;
                this.errors = errors;
            }
        }
    }
}
