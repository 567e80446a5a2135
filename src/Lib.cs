/*
 * Shared helpers for a PowerShell script editor built on the Visual Studio editor. It holds fixed
 * string keys and format strings, and properties that pass reads and writes through to
 * Assets.SharedState, so every caller sees one copy of that state. It also has small
 * signature-help types for IntelliSense, classifier and completion interfaces, and static slots
 * for editor services that the asset system fills in. Two helpers pick a content type from a file
 * name or read a script text out of an assembly's resources.
 */
using Microsoft.FSharp.Core;
using Microsoft.VisualStudio.Language.Intellisense;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Classification;
using Microsoft.VisualStudio.Text.Editor;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Management.Automation;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Xml;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using System.Resources;
using System.Windows.Media;
using Microsoft.VisualStudio.Text.Operations;
using Microsoft.VisualStudio.Text.Adornments;
using Microsoft.VisualStudio.UI.Text.AdornmentLibrary.Squiggles;

namespace PowerShellSE
{
    [AutoOpen]
    internal static partial class Lib
    {
        /// <summary>
        /// Format strings for String.Format; the member form takes two arguments ({0} and {1})
        /// joined by a dot, the type form takes one.
        /// </summary>
        internal const string MsdnMemberHelpUrl = "http://msdn.microsoft.com/en-us/library/{0}.{1}.aspx";        
        internal const string MsdnTypeHelpUrl = "http://msdn.microsoft.com/en-us/library/{0}.aspx";
        /// <summary>
        /// Plain compile-time constants, so every use of one of these names shares exactly the same
        /// text.
        /// </summary>
        internal const string ClassifierPropertyName = "ClassifierProperty";
        internal const string SquiggleProviderPropertyName = "SquiggleProviderProperty";
        internal const string TextOutputSpansPropertyName = "TextOutputSpansProperty";
        internal const string TextMarkerProviderPropertyName = "TextMarkerProviderProperty";
        internal const string DocumentPropertyName = "DocumentProperty";
        internal const string ResetIndexPropertyName = "ResetIndexProperty";
        internal const string TempFilePropertyName = "TempFileNameProperty";
        internal const string FunctionsPropertyName = "FunctionsProperty";
        internal const string VariablesPropertyName = "VariablesProperty";
        internal const string ReferencesPropertyName = "ReferencesPropertyName";
        /// <summary>
        /// Nothing is cached here; each read goes to Assets.SharedState and sees its current value.
        /// </summary>
        internal static char[] TrimChars
        {
            get { return Assets.SharedState.TrimChars; }
        }
        /// <summary>
        /// Four spaces, one indentation step.
        /// </summary>
        internal const string TabSpace = "    ";
        internal const string SectionPrefix = "Section_";
        /// <summary>
        /// Built-in and user type accelerators are kept as separate dictionaries, both reached
        /// through the shared state.
        /// </summary>
        internal static Dictionary<string, Type> BuiltInTypeAccelerators
        {
            get { return Assets.SharedState.BuiltInTypeAccelerators; }
        }
        internal static Dictionary<string, Type> UserTypeAccelerators
        {
            get { return Assets.SharedState.UserTypeAccelerators; }
        }
        /// <summary>
        /// A SortedDictionary, so enumeration comes back ordered by key.
        /// </summary>
        internal static SortedDictionary<string, Type> TypesDic
        {
            get { return Assets.SharedState.TypesDic; }
        }
        internal static SolidColorBrush LineNumberMarginFontBrush
        {
            get { return Assets.SharedState.LineNumberMarginFontBrush; }
        }
        internal static IDisposable ClassifierDisposable
        {
            get { return Assets.SharedState.ClassifierDisposable; }
        }
        /// <summary>
        /// Signature-help entry whose members are implemented explicitly, so callers must go
        /// through ISignature to read them.
        /// </summary>
        internal class PsSignature : Microsoft.VisualStudio.Language.Intellisense.ISignature
        {
            public PsSignature(ITrackingSpan applicableToSpan, string content, string documentation)
            {
                // The reference cell starts out empty and is pointed at this instance only after
                // the other fields are set, so it refers back to the finished object.
                this.@this = new FSharpRef<PsSignature>(null);
                this.applicableToSpan = applicableToSpan;
                this.content = content;
                this.documentation = documentation;
                this.@this.contents = this;
                _parameters = null;
            }
            internal string documentation;
            internal string content;
            internal ITrackingSpan applicableToSpan;
            internal FSharpRef<PsSignature> @this;
            internal ReadOnlyCollection<Microsoft.VisualStudio.Language.Intellisense.IParameter> _parameters;
            ITrackingSpan Microsoft.VisualStudio.Language.Intellisense.ISignature.ApplicableToSpan
            {
                get
                {
                    return applicableToSpan;
                }
            }
            string Microsoft.VisualStudio.Language.Intellisense.ISignature.Content
            {
                get
                {
                    return content;
                }
            }
            string Microsoft.VisualStudio.Language.Intellisense.ISignature.Documentation
            {
                get
                {
                    return documentation;
                }
            }
            ReadOnlyCollection<Microsoft.VisualStudio.Language.Intellisense.IParameter> Microsoft.VisualStudio.Language.Intellisense.ISignature.Parameters
            {
                get
                {
                    // The parameter list is built lazily on first read, starting empty, and the
                    // same read-only instance is returned on every later read.
                    if (_parameters == null)
                    {
                        _parameters = (new List<Microsoft.VisualStudio.Language.Intellisense.IParameter>()).AsReadOnly();
                    }
                    return _parameters;
                }
            }
        }
        /// <summary>
        /// Parameter entry for signature help; its Signature stays null until SetSignature is
        /// called, so the owning signature has to be attached after construction.
        /// </summary>
        internal class PsParameter : Microsoft.VisualStudio.Language.Intellisense.IParameter
        {
            public PsParameter(string documentation, string name)
            {
                this.documentation = documentation;
                this.name = name;
                _signature = null;
            }
            internal string name;
            internal string documentation;

            internal ISignature _signature;
            internal void SetSignature(ISignature value)
            {
                _signature = value;
            }
            string Microsoft.VisualStudio.Language.Intellisense.IParameter.Documentation
            {
                get
                {
                    return documentation;
                }
            }
            string Microsoft.VisualStudio.Language.Intellisense.IParameter.Name
            {
                get
                {
                    return name;
                }
            }
            Microsoft.VisualStudio.Language.Intellisense.ISignature Microsoft.VisualStudio.Language.Intellisense.IParameter.Signature
            {
                get
                {
                    return _signature;
                }
            }
        }
        /// <summary>
        /// Adds a hook called with the text view and the chosen completion, so extra editing can
        /// happen after a completion is committed.
        /// </summary>
        internal interface ICompletionProviderEx : ICompletionProvider
        {
            void AfterCommit(ITextView textView, ICompletion completion);
        }
        
        /// <summary>
        /// Classifier that also reports which Base.ContentType it handles.
        /// </summary>
        internal interface IClassifierEx : IClassifier
        {
            Base.ContentType Type { get; }
        }

        /// <summary>
        /// PowerShell classifier over a token list, with lookups from a buffer position to a token
        /// or its index and from a token type to a classification.
        /// </summary>
        internal interface IPs1Classifier : IClassifierEx
        {
            IList<PSToken> Tokens { get; set; }
            int GetTokenIndexAt(int position);
            PSToken GetTokenAt(int position);
            IClassificationType GetClassificationType(PSTokenType type);
        }

        /// <summary>
        /// Held in Assets.SharedState, so every completion session reads and writes this one value.
        /// </summary>
        internal static String CurrentCompletionToken
        {
            get { return Assets.SharedState.CurrentCompletionToken; }
            set { Assets.SharedState.CurrentCompletionToken = value; }
        }
        /// <summary>
        /// The session argument is not read; the result is always the shared
        /// CurrentCompletionToken.
        /// </summary>
        internal static String GetCompletionToken(ICompletionSession session)
        {
            return CurrentCompletionToken;
        }

        /// <summary>
        /// Overwrites the shared token regardless of which session is passed.
        /// </summary>
        internal static void SetCompletionToken(ICompletionSession session, String value)
        {
            CurrentCompletionToken = value;
        }

        internal static BlurEffect ModalEffect
        {
            get { return Assets.SharedState.PanelBlur; }
        }
        internal static IDisposable MarginDisposable
        {
            get { return Assets.SharedState.MarginDisposable; }
        }
        internal static IDisposable ThemeDisposable
        {
            get { return Assets.SharedState.ThemeDisposable; }
        }

        [AbstractClass]
        [Sealed]
        internal static partial class EditorHost
        {
            /// <summary>
            /// These static fields carry the ServiceConsumption attribute and stay null until the
            /// asset system fills them in, so they must not be read before then.
            /// </summary>
            [Microsoft.VisualStudio.AssetSystem.ServiceConsumption]
            internal static Microsoft.VisualStudio.Utilities.IContentTypeRegistry ContentTypeRegistry;
            [Microsoft.VisualStudio.AssetSystem.ServiceConsumption]
            internal static Microsoft.VisualStudio.Text.ITextBufferFactory TextBufferFactory;
            [Microsoft.VisualStudio.AssetSystem.ServiceConsumption]
            internal static Microsoft.VisualStudio.Text.Editor.ITextEditorFactory TextEditorFactory;
            [Microsoft.VisualStudio.AssetSystem.ServiceConsumption]
            internal static Microsoft.VisualStudio.Text.ITextBufferDocumentFactory TextBufferDocumentFactory;
            [Microsoft.VisualStudio.AssetSystem.ServiceConsumption]
            internal static Microsoft.VisualStudio.UI.Undo.IUndoHistoryRegistry UndoHistoryRegistry;
            [Microsoft.VisualStudio.AssetSystem.ServiceConsumption]
            internal static Microsoft.VisualStudio.UI.Text.AdornmentLibrary.Squiggles.ISquiggleProviderFactory SquiggleProviderFactory;
            [Microsoft.VisualStudio.AssetSystem.ServiceConsumption]
            internal static Microsoft.VisualStudio.Text.Adornments.ITextMarkerAdornmentProviderFactory TextMarkerAdornmentProviderFactory;
            [Microsoft.VisualStudio.AssetSystem.ServiceConsumption]
            internal static Microsoft.VisualStudio.Text.Operations.IEditorOperationsProvider EditorOperationsProvider;
            [Microsoft.VisualStudio.AssetSystem.ServiceConsumption]
            internal static Microsoft.VisualStudio.Text.Operations.IFindLogic Find;
            [Microsoft.VisualStudio.AssetSystem.ServiceConsumption]
            internal static Microsoft.VisualStudio.Text.Adornments.IBraceMarkerProviderFactory BraceMarkerProviderFactory;
            /// <summary>
            /// The host selector and zoom model start as null and are assigned elsewhere.
            /// </summary>
            internal static Selector _mainHost = null;
            internal static ZoomModel _zoom = null;
            /// <summary>
            /// Another name for the Find service; it returns whatever that field holds, including
            /// null.
            /// </summary>
            internal static IFindLogic FindLogic
            {
                get { return Find; }
            }
        }

        /// <summary>
        /// Serializable, so an instance can be passed along with its file path and result holder.
        /// Invoke writes its output into the shared CrossDomainParams instead of returning it.
        /// </summary>
        [Serializable]
        internal sealed class AssemblyScriptLoader
        {
            public string file;
            public NativeAPI.CrossDomainParams res;
            public AssemblyScriptLoader(string file, NativeAPI.CrossDomainParams res)
            {
                this.file = file;
                this.res = res;
            }
            internal void Invoke()
            {
                try
                {
                    // The assembly is loaded from the given path, and its resource set with base
                    // name "default" is searched for an entry named "Script.ps1".
                    var asm = Assembly.LoadFile(file);
                    var rm = new ResourceManager("default", asm);
                    // If the entry is missing or is not a byte array, the cast yields null, the
                    // MemoryStream constructor throws, and the catch below leaves res.Data
                    // unchanged. Otherwise the bytes are read to the end as text.
                    using (var sr = new StreamReader(new MemoryStream(rm.GetObject("Script.ps1") as byte[])))
                        res.Data = sr.ReadToEnd();
                }
                catch (Exception)
                { }
            }
        }

        /// <summary>
        /// Runs the loader and returns res.Data. On any failure that is whatever the freshly
        /// constructed CrossDomainParams held, because every exception is swallowed.
        /// </summary>
        internal static string OpenAsScript(string file)
        {
            var res = new NativeAPI.CrossDomainParams();
            try
            {
                new AssemblyScriptLoader(file, res).Invoke();
            }
            catch (Exception) { }
            return res.Data;
        }

        internal static string GetContentTypeName(string file)
        {
            // A missing file name or a .tmp file (any letter case) is treated as PowerShell.
            if (String.IsNullOrEmpty(file) || Path.GetExtension(file).Equals(".tmp", StringComparison.OrdinalIgnoreCase))
                return Base.ContentType.PowerShell.ToString();
            // The extension is lowercased, so the exact comparisons below ignore case: "Run.PS1"
            // matches ".ps1".
            var fileExt = Path.GetExtension(file).ToLower();
            // Because && binds tighter than ||, only .exe files go through IsScriptWrapper, and
            // .ps1, .psm1 and .psd1 match directly. For "Tool.exe", IsScriptWrapper returning
            // false drops through to the text type.
            if (String.Equals(fileExt, ".ps1") || String.Equals(fileExt, ".psm1") || String.Equals(fileExt, ".psd1") ||
                String.Equals(fileExt, ".exe") && IsScriptWrapper(file))
                return Base.ContentType.PowerShell.ToString();
            else if (String.Equals(fileExt, ".xml"))
                return Base.ContentType.Xml.ToString();
            else if (String.Equals(fileExt, ".xaml"))
                return Base.ContentType.Xaml.ToString();
            else if (String.Equals(fileExt, ".ps1xml"))
                return Base.ContentType.Ps1Xml.ToString();
            else
                return Base.ContentType.text.ToString();
        }
        /// <summary>
        /// Pairs a span of editor text with the kind of output it holds; the Snapshot property
        /// returns that SnapshotSpan itself, not an ITextSnapshot.
        /// </summary>
        internal class OutputSnapshotSpan
        {
            internal SnapshotSpan span;
            internal Base.OutputType outType;
            public OutputSnapshotSpan(SnapshotSpan span, Base.OutputType outType)
            {
                this.span = span;
                this.outType = outType;
            }
            internal SnapshotSpan Snapshot
            {
                get { return span; }
            }
            internal Base.OutputType Type
            {
                get { return outType; }
            }
        }
        /// <summary>
        /// Margin whose marks are refreshed on demand by calling UpdateMarks.
        /// </summary>
        internal interface ITextViewMarkMargin : IWpfTextViewMargin
        {
            void UpdateMarks();
        }
        
        internal interface IXmlClassifier : IClassifier
        {
            /// <summary>
            /// Classifies XML text against the given snapshot into classification spans, taking a
            /// cancellation token so a long parse can be stopped.
            /// </summary>
            IList<ClassificationSpan> ReadXml(string text, ITextSnapshot snapshot, CancellationToken cancellationToken);
            /// <summary>
            /// Maps a classification type back to the XmlNodeType it stands for.
            /// </summary>
            XmlNodeType GetXmlNodeType(IClassificationType type);
        }
    }
}
