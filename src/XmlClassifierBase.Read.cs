/*
 * Classifies XML text in a buffer by reading it with XmlReader in the background. The constructor
 * maps five XML node kinds to classification types, hooks the buffer's change event and reads the
 * current snapshot. Each Tokenize call cancels the previous read before starting a new async
 * workflow. ReadXml turns reader line and column into snapshot offsets, emits a span per name,
 * text, comment or CDATA section, passes each element's path to ValidateElement, and stops at the
 * first malformed XML.
 */
namespace PowerShellSE
{
    using static PowerShellSE.Base;
    using static PowerShellSE.Lib;
    using Microsoft.FSharp.Control;
    using Microsoft.FSharp.Core;
    using Microsoft.VisualStudio.Text;
    using Microsoft.VisualStudio.Text.Classification;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Xml;

    internal partial class XmlClassifierBase
    {
        internal static int StaticInitStage;

        public XmlClassifierBase(ITextBuffer textBuffer)
        {
            this.@this = new FSharpRef<XmlClassifierBase>(null);
            this._sync = new object();
            this._parseSync = new object();
            this._classificationChanged = new FastEventHandler<ClassificationChangedEventArgs>();
            this._cancellationSource = new CancellationTokenSource();
            this._tokenClassificationTypeMap = new Dictionary<XmlNodeType, IClassificationType>();
            foreach (XmlNodeType type in new[] { XmlNodeType.Element, XmlNodeType.Text, XmlNodeType.Attribute, XmlNodeType.Comment, XmlNodeType.CDATA })
            {
                // Each type is registered under the prefix plus the enum name, e.g.
                // "XmlClassifierBase.Comment".
                this._tokenClassificationTypeMap[type] = ClassificationTypeRegistry.GetClassificationType("XmlClassifierBase." + type);
            }
            this.@this.contents = this;
            // With a null buffer nothing is hooked and nothing is read.
            if (textBuffer != null)
            {
                CommonExtensions.AddToObservable(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<EventHandler<TextContentChangedEventArgs>, TextContentChangedEventArgs>(new Assets.ClassifierWorkflows.XmlBufferChangedAdder(textBuffer), new Assets.ClassifierWorkflows.XmlBufferChangedRemover(textBuffer), new Assets.ClassifierWorkflows.XmlChangedHandlerFactory()), new Assets.ClassifierWorkflows.XmlChangeTokenizer { @this = this });
                // Reads the initial text so spans exist before the first edit.
                this.Tokenize(textBuffer.CurrentSnapshot);
            }
        }

        internal IList<ClassificationSpan> Spans
        {
            // Reads go through the workflow's GetSpans with no snapshot, while writes store the
            // list in _spans.
            get { return Assets.ClassifierWorkflows.GetSpans(this, null); }
            set { this._spans = value; }
        }

        /// Reads the snapshot in the background, after cancelling the read still running.
        internal void Tokenize(ITextSnapshot snapshot)
        {
            CancellationToken token;
            // Cancel and swap happen under one lock, so with overlapping calls each cancels the
            // source it replaces, and the captured token belongs to the source this call made.
            lock (this._sync)
            {
                this._cancellationSource.Cancel();
                this._cancellationSource = new CancellationTokenSource();
                token = this._cancellationSource.Token;
            }
            FSharpAsync.Start(Assets.ClassifierWorkflows.TokenizeXmlAsync(this, snapshot, snapshot.GetText()), FSharpOption<CancellationToken>.Some(token));
        }

        /// Spans for the element names, attribute names, text, comments and CDATA sections of the text, up to
        /// its first XML error; each element is also handed to ValidateElement with its path from the root.
        IList<ClassificationSpan> IXmlClassifier.ReadXml(string text, ITextSnapshot snapshot, CancellationToken ct)
        {
            var spans = new List<ClassificationSpan>();
            var path = new List<string>();
            Action<XmlNodeType, int, int> add = (type, start, end) =>
                spans.Add(new ClassificationSpan(new SnapshotSpan(snapshot, start, end - start), this._tokenClassificationTypeMap[type]));
            try
            {
                // DTDs are ignored and no resolver is set, so no external entity is fetched.
                using (XmlReader reader = XmlReader.Create(new StringReader(text), new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
                {
                    var info = (IXmlLineInfo)reader;
                    Func<int> offset = () => snapshot.GetLineFromLineNumber(info.LineNumber - 1).Start + info.LinePosition - 1;
                    while (reader.Read())
                    {
                        // Cancellation throws out of ReadXml, since only XmlException is caught
                        // below.
                        ct.ThrowIfCancellationRequested();
                        int start = offset();
                        switch (reader.NodeType)
                        {
                            case XmlNodeType.Element:
                                // Captured now because IsEmptyElement is false once the reader
                                // moves onto an attribute.
                                bool isEmpty = reader.IsEmptyElement;
                                path.Add(reader.Name);
                                // The path includes the current element and is passed as a copy.
                                this.ValidateElement(reader.Name, info.LineNumber, info.LinePosition, path.ToArray());
                                add(XmlNodeType.Element, start, start + reader.Name.Length);
                                while (reader.MoveToNextAttribute())
                                {
                                    // Recomputed per attribute, since the reader's position is now
                                    // on that attribute's name.
                                    add(XmlNodeType.Attribute, offset(), offset() + reader.Name.Length);
                                }
                                // A self-closing element has no EndElement node, so it is popped
                                // here.
                                if (isEmpty)
                                    path.RemoveAt(path.Count - 1);
                                break;
                            case XmlNodeType.EndElement:
                                path.RemoveAt(path.Count - 1);
                                add(XmlNodeType.Element, start, start + reader.Name.Length);
                                break;
                            case XmlNodeType.Text:
                                // Text runs to the next '<', or to the end when none follows.
                                int next = text.IndexOf('<', start);
                                add(XmlNodeType.Text, start, next < 0 ? text.Length : next);
                                break;
                            case XmlNodeType.Comment:
                                // The reader's position is just after "<!--"; for "<!--x-->" at
                                // offset 0, start is 4 and the span covers 0 to 5 + 3 = 8.
                                add(XmlNodeType.Comment, start - "<!--".Length, text.IndexOf("-->", start) + "-->".Length);
                                break;
                            case XmlNodeType.CDATA:
                                // Same scheme as comments, with the CDATA markers.
                                add(XmlNodeType.CDATA, start - "<![CDATA[".Length, text.IndexOf("]]>", start) + "]]>".Length);
                                break;
                        }
                    }
                }
            }
            catch (XmlException xe)
            {
                // Spans read before the error are kept and still returned.
                new Assets.ClassifierWorkflows.XmlErrorLogger(ct, xe).Invoke();
            }
            return spans;
        }

        XmlNodeType IXmlClassifier.GetXmlNodeType(IClassificationType type)
        {
            // First throws when no key matches the given classification type.
            return this._tokenClassificationTypeMap.Keys.First(new Assets.ClassifierWorkflows.XmlTokenTypeMatcher(this, type).Invoke);
        }
    }
}
