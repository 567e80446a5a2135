/*
 * Checks the editor's classifiers by the text and classification name of each span they report. It
 * covers a PowerShell script before and after an edit, XML-family markup read node by node, and
 * output text split by the typed spans stored on its buffer. Snapshot builds a buffer of a
 * registered content type through the shared editor host. Texts turns spans into "text
 * classification" strings, so one assertion can compare a whole classification.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Management.Automation;
using System.Threading;
using Microsoft.FSharp.Core;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Classification;
using Xunit;

namespace PowerShellSE.Tests
{
    // The classifiers' background parse hands its result to the UI thread (WPF's dispatcher), which the tests'
    // host lacks: these tests drive the parse and the spans that the background step runs, on a snapshot.
    public class ClassifierTests
    {
        private static ITextSnapshot Snapshot(string contentType, string text)
        {
            return Lib.EditorHost.TextBufferFactory.CreateTextBuffer(text, Lib.EditorHost.ContentTypeRegistry.GetContentType(contentType)).CurrentSnapshot;
        }

        private static List<string> Texts(IEnumerable<ClassificationSpan> spans)
        {
            // Each entry is the span's text, a space, then the classification name, such as "#
            // note Ps1Classifier.Comment". The spans keep their order, which the XML test depends
            // on.
            return spans.Select(s => s.Span.GetText() + " " + s.ClassificationType.Classification).ToList();
        }

        [Fact]
        public void AScriptIsClassifiedByTokenAndAgainAfterAnEdit()
        {
            // Line one is the comment, so "Get" starts at offset 7 (the six characters of "# note"
            // plus the line break); the edit below depends on that offset.
            ITextSnapshot snapshot = Snapshot("PowerShell", "# note\nGet-Item -Path $home \"a\"\nif ($x) { }");
            var classifier = new Ps1Classifier(null);
            var errors = new FSharpRef<Collection<PSParseError>>(null);
            classifier.Parse(snapshot.GetText(), errors);
            Assert.Empty(errors.contents);
            // xUnit's Subset takes the superset first: every listed entry must be among the
            // reported spans, while spans for other tokens may also be present.
            Assert.Subset(new HashSet<string>(Texts(((IClassifier)classifier).GetClassificationSpans(new SnapshotSpan(snapshot, 0, snapshot.Length)))),
                new HashSet<string> { "# note Ps1Classifier.Comment", "Get-Item Ps1Classifier.Command", "-Path Ps1Classifier.CommandParameter",
                    "$home Ps1Classifier.Variable", "\"a\" Ps1Classifier.String", "if Ps1Classifier.Keyword" });

            // After an edit: the chain's parse of the new text, then its result applier (run on the UI thread by the chain).
            int changes = 0;
            ((IClassifier)classifier).ClassificationChanged += (sender, e) => changes++;
            // Replacing the three characters at 7 turns "Get-Item" into "Set-Item".
            ITextSnapshot after = snapshot.TextBuffer.Replace(new Span(7, 3), "Set");
            classifier.Parse(after.GetText(), errors);
            new Assets.ClassifierWorkflows.ParseResultApplier(classifier, after, after.GetText(), errors).Invoke();
            // Applying the new parse once raises ClassificationChanged exactly once.
            Assert.Equal(1, changes);
            Assert.Contains("Set-Item Ps1Classifier.Command", Texts(((IClassifier)classifier).GetClassificationSpans(new SnapshotSpan(after, 0, after.Length))));
        }

        // XmlClassifier, XamlClassifier and Ps1XmlClassifier share this reading (XmlClassifierBase.ReadXml).
        [Fact]
        public void XmlIsClassifiedByNode()
        {
            const string contentType = "Xaml";
            string text = "<a x=\"1\">\n<!-- c --><b>t</b><![CDATA[d]]></a>";
            // With the constant set to "Xaml", the XamlClassifier is built; the other branches
            // pick the classifier for the other content types.
            var classifier = (Lib.IXmlClassifier)(contentType == "Xaml" ? new XamlClassifier(null) : contentType == "Ps1Xml" ? new Ps1XmlClassifier(null) : (XmlClassifierBase)new XmlClassifier(null));
            // Opening and closing tag names both come out as elements, in document order. The
            // attribute's name is classified, but its quoted value does not appear. The whole
            // comment and the whole CDATA section are single spans.
            Assert.Equal(new[] { "a XmlClassifierBase.Element", "x XmlClassifierBase.Attribute", "<!-- c --> XmlClassifierBase.Comment",
                "b XmlClassifierBase.Element", "t XmlClassifierBase.Text", "b XmlClassifierBase.Element", "<![CDATA[d]]> XmlClassifierBase.CDATA",
                "a XmlClassifierBase.Element" }, Texts(classifier.ReadXml(text, Snapshot(contentType, text), CancellationToken.None)));
        }

        [Fact]
        public void OutputIsClassifiedByItsTypedSpans()
        {
            ITextBuffer buffer = Lib.EditorHost.TextBufferFactory.CreateTextBuffer("out\nerr\nwarn\nverb", Lib.EditorHost.ContentTypeRegistry.GetContentType("TextOutput"));
            IClassifier classifier = new TextOutputClassifierProvider().GetClassifier(buffer);
            ITextSnapshot snapshot = buffer.CurrentSnapshot;
            // The typed spans are stored on the buffer after the classifier is made, so they are
            // read when spans are asked for. Offsets skip each line break: "out" is 0–2, "err"
            // 4–6, "warn" 8–11 and "verb" 13–16.
            buffer.Properties.AddProperty(Lib.TextOutputSpansPropertyName, new List<Lib.OutputSnapshotSpan>
            {
                new Lib.OutputSnapshotSpan(new SnapshotSpan(snapshot, 0, 3), Base.OutputType.Output),
                new Lib.OutputSnapshotSpan(new SnapshotSpan(snapshot, 4, 3), Base.OutputType.Error),
                new Lib.OutputSnapshotSpan(new SnapshotSpan(snapshot, 8, 4), Base.OutputType.Warning),
                new Lib.OutputSnapshotSpan(new SnapshotSpan(snapshot, 13, 4), Base.OutputType.Verbose),
            });
            Assert.Equal(new[] { "out TextOutputClassifier.Output", "err TextOutputClassifier.Error", "warn TextOutputClassifier.Warning",
                "verb TextOutputClassifier.Verbose" }, Texts(classifier.GetClassificationSpans(new SnapshotSpan(snapshot, 0, snapshot.Length))));
        }
    }
}
