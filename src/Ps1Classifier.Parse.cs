/*
 * Parses a PowerShell buffer into tokens in the background and turns the last parse into
 * classification spans for the editor. The constructor maps every token type to a classification
 * type, subscribes to buffer changes and starts the first parse. Tokenize cancels any parse still
 * running before it starts a new one. Parse stores the tokens through the Tokens setter, and the
 * lookup and span methods read them back through the getter. AddScriptDefinitions records the
 * names of the script's functions and variables, plus those of files it dot-sources one level
 * deep, in the buffer's properties for completion.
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
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Management.Automation;
    using System.Threading;

    internal partial class Ps1Classifier
    {
        internal static int StaticInitStage;
        // The errors of the last parse, for the squiggles.
        internal Collection<PSParseError> _parseErrors;

        public Ps1Classifier(ITextBuffer textBuffer)
        {
            this.@this = new FSharpRef<Ps1Classifier>(null);
            this.textBuffer = textBuffer;
            this._sync = new object();
            this._parseSync = new object();
            this._classificationChanged = new FastEventHandler<ClassificationChangedEventArgs>();
            this._cancellationSource = new CancellationTokenSource();
            this._tokenClassificationTypeMap = new Dictionary<PSTokenType, IClassificationType>();
            // Every value of the enum gets an entry named "Ps1Classifier." plus the token type, so
            // indexing the map by any PSTokenType never misses a key.
            foreach (PSTokenType type in Enum.GetValues(typeof(PSTokenType)))
            {
                this._tokenClassificationTypeMap[type] = ClassificationTypeRegistry.GetClassificationType("Ps1Classifier." + type);
            }
            this._tokenInBreakpointClassification = ClassificationTypeRegistry.GetClassificationType("Ps1Classifier.TokenInBreakpoint");
            this.@this.contents = this;
            // A classifier without a buffer is never subscribed or parsed, FilePath is null for
            // it, and AddScriptDefinitions stores nothing.
            if (textBuffer != null)
            {
                // Routes the buffer's Changed events through an observable to the change handler
                // bound to this classifier, so that later edits trigger new parses.
                CommonExtensions.AddToObservable(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<EventHandler<TextContentChangedEventArgs>, TextContentChangedEventArgs>(new Assets.ClassifierWorkflows.BufferChangedAdder(textBuffer), new Assets.ClassifierWorkflows.BufferChangedRemover(textBuffer), new Assets.ClassifierWorkflows.ChangedHandlerFactory()), new Assets.ClassifierWorkflows.Ps1ChangeTokenizer { @this = this });
                // Parses the text the buffer already holds when the classifier is created.
                this.Tokenize(textBuffer.CurrentSnapshot);
            }
        }

        /// Parses the snapshot in the background, after cancelling the parse still running.
        internal void Tokenize(ITextSnapshot snapshot)
        {
            CancellationToken token;
            // The swap happens under the lock so that two Tokenize calls racing each other each
            // cancel the previous source, and each captures the token of its own new source.
            lock (this._sync)
            {
                this._cancellationSource.Cancel();
                this._cancellationSource = new CancellationTokenSource();
                token = this._cancellationSource.Token;
            }
            // The text is read from the snapshot now, and the parse runs asynchronously under the
            // new token, so the next Tokenize can cancel it.
            FSharpAsync.Start(Assets.ClassifierWorkflows.ParseAsync(this, snapshot, snapshot.GetText()), FSharpOption<CancellationToken>.Some(token));
        }

        /// <summary>
        /// Replaces the tokens synchronously on the caller's thread and hands the parse errors back
        /// through the reference cell.
        /// </summary>
        internal void Parse(string text, FSharpRef<Collection<PSParseError>> errors)
        {
            Collection<PSParseError> parseErrors;
            ((IPs1Classifier)this).Tokens = PSParser.Tokenize(text, out parseErrors);
            errors.contents = parseErrors;
        }

        /// Keeps the functions and variables the script defines, and those of the files it dot-sources,
        /// by name in the buffer's properties, with the token that names them.
        internal void AddScriptDefinitions(IList<PSToken> tokens, CancellationToken ct)
        {
            // Lookups ignore case, and only the first definition of a name is kept, so each token
            // is the earliest one that names it.
            var functions = new Dictionary<string, PSToken>(StringComparer.OrdinalIgnoreCase);
            var variables = new Dictionary<string, PSToken>(StringComparer.OrdinalIgnoreCase);
            var sourced = new List<IList<PSToken>>();
            // Only the script itself receives the sourced list. The files it dot-sources get null,
            // so their own dot-sources are not followed.
            AddDefinitions(tokens, functions, variables, sourced);
            foreach (IList<PSToken> fileTokens in sourced)
            {
                AddDefinitions(fileTokens, functions, variables, null);
            }
            // A cancelled parse leaves the stored properties as they were.
            if (this.textBuffer != null && !ct.IsCancellationRequested)
            {
                this.textBuffer.Properties.AddProperty(FunctionsPropertyName, functions);
                this.textBuffer.Properties.AddProperty(VariablesPropertyName, variables);
            }
        }

        private void AddDefinitions(IList<PSToken> tokens, Dictionary<string, PSToken> functions, Dictionary<string, PSToken> variables, List<IList<PSToken>> sourced)
        {
            for (int i = 0; i < tokens.Count; i++)
            {
                PSToken token = tokens[i];
                // Holds null at the last token, so the name-taking branches cannot match there.
                PSToken next = i + 1 < tokens.Count ? tokens[i + 1] : null;
                if (token.Type == PSTokenType.Variable && !variables.ContainsKey(token.Content))
                {
                    variables.Add(token.Content, token);
                }
                else if (token.Type == PSTokenType.Keyword && next != null && next.Type == PSTokenType.CommandArgument
                    && (token.Content.Equals("function", StringComparison.OrdinalIgnoreCase) || token.Content.Equals("filter", StringComparison.OrdinalIgnoreCase))
                    && !functions.ContainsKey(next.Content))
                {
                    functions.Add(next.Content, next);
                }
                else if (sourced != null && token.Type == PSTokenType.Operator && token.Content == "." && next != null
                    && (next.Type == PSTokenType.Command || next.Type == PSTokenType.String))
                {
                    var err = new FSharpRef<Collection<PSParseError>>(null);
                    // Resolves the name against the document's folder. For a document dir\a.ps1,
                    // ".\lib.ps1" becomes dir\.\lib.ps1.
                    string file = this.FilePath == null ? null : Path.Combine(Path.GetDirectoryName(this.FilePath), next.Content);
                    // The name is tried as written first, then relative to the document. A file
                    // found by neither way is skipped without any error.
                    if (File.Exists(next.Content))
                        sourced.Add(new Assets.ClassifierWorkflows.PathTokenizerFactory(err, next.Content).Invoke(null)());
                    else if (file != null && File.Exists(file))
                        sourced.Add(new Assets.ClassifierWorkflows.FileTokenizerFactory(file, err).Invoke(null)());
                }
            }
        }

        /// The path of the buffer's document, or null for a buffer without one.
        internal string FilePath
        {
            get
            {
                ITextBufferDocument doc;
                return this.textBuffer != null && this.textBuffer.Properties.TryGetProperty(DocumentPropertyName, out doc) ? doc.FilePath : null;
            }
        }

        IList<PSToken> IPs1Classifier.Tokens
        {
            // Reads through GetTokens instead of returning _tokens directly.
            get { return Assets.ClassifierWorkflows.GetTokens(this, null); }
            set { this._tokens = value; }
        }

        /// The index of the token that covers the position, or -1.
        int IPs1Classifier.GetTokenIndexAt(int position)
        {
            IList<PSToken> tokens = ((IPs1Classifier)this).Tokens;
            // Linear scan. A token with Start 4 and Length 3 covers positions 4, 5 and 6, so
            // position 7, just past its end, returns -1 unless another token starts there.
            for (int i = 0; i < tokens.Count; i++)
            {
                if (tokens[i].Start <= position && position < tokens[i].Start + tokens[i].Length)
                    return i;
            }
            return -1;
        }

        PSToken IPs1Classifier.GetTokenAt(int position)
        {
            IList<PSToken> tokens = ((IPs1Classifier)this).Tokens;
            int index = ((IPs1Classifier)this).GetTokenIndexAt(position);
            return index < 0 ? null : tokens[index];
        }

        IClassificationType IPs1Classifier.GetClassificationType(PSTokenType type)
        {
            return this._tokenClassificationTypeMap[type];
        }

        /// A span for each token of the last parse in the requested span; tokens on a line of the script
        /// that has a debugger breakpoint are typed TokenInBreakpoint.
        IList<ClassificationSpan> IClassifier.GetClassificationSpans(SnapshotSpan span)
        {
            var spans = new List<ClassificationSpan>();
            IDictionary<int, Breakpoint> breakpoints = null;
            if (this.FilePath != null)
            {
                // Breakpoints are looked up by the document's path, ignoring case. Without a
                // debugger or a breakpoint table, breakpoints stays null and normal types are
                // used.
                Provider.Posh._debugger?._breakpoints?.TryGetValue(this.FilePath, out breakpoints);
            }
            foreach (PSToken token in ((IPs1Classifier)this).Tokens)
            {
                int end = token.Start + token.Length;
                // Keeps tokens that overlap the requested span: a token at 18 with length 5
                // overlaps the span 10 to 20. Tokens from an older parse that reach past the end
                // of the current snapshot are dropped, because a span built from them would be
                // invalid.
                if (token.Start < span.End && end > span.Start && end <= span.Snapshot.Length)
                {
                    // Every token whose start line has a breakpoint takes the breakpoint type,
                    // whatever its own token type is.
                    IClassificationType type = breakpoints != null && breakpoints.ContainsKey(token.StartLine)
                        ? this._tokenInBreakpointClassification
                        : this._tokenClassificationTypeMap[token.Type];
                    spans.Add(new ClassificationSpan(new SnapshotSpan(span.Snapshot, token.Start, token.Length), type));
                }
            }
            return spans;
        }
    }
}
