/*
 * Holds the closures of the classifier's parse workflow. ParseAsync only wraps ParseLoggedStep in
 * a delayed async, so no parsing happens until the workflow is started. ParseResultApplier ends it
 * by storing the collected errors on the classifier and announcing a change over the whole text.
 */
namespace Assets
{
    internal static partial class ClassifierWorkflows
    {
        /// The PowerShell parse of the snapshot's text, as Tokenize starts it.
        static internal global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> ParseAsync(global::PowerShellSE.Ps1Classifier classifier, global::Microsoft.VisualStudio.Text.ITextSnapshot snapshot, global::System.String text)
        {
            return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<global::Microsoft.FSharp.Core.Unit>(new global::Assets.ClassifierWorkflows.ParseLoggedStep(classifier, snapshot, text));
        }
        // The empty dispatches only let the UI thread catch up before the parse goes on.
        sealed internal partial class ParseEmptyDispatch
        {
            internal void Invoke()
            {
            }
        }
        sealed internal partial class EmptyXmlDispatch
        {
            internal void Invoke()
            {
            }
        }
        sealed internal partial class XmlEmptyDispatch
        {
            internal void Invoke()
            {
            }
        }
        sealed internal partial class ParseResultApplier
        {
            internal void Invoke()
            {
                this.classifier._parseErrors = this.errors.contents;
                // The span covers the whole parsed text, so text must be no longer than the
                // snapshot; every classification of that text is then asked for again.
                this.classifier.OnClassificationChanged(new global::Microsoft.VisualStudio.Text.SnapshotSpan(snapshot, 0, text.Length));
            }
        }
    }
}
