/*
 * Exercises CommandRouter's editing commands as static functions on plain text buffers. These are
 * the line transforms (comment, uncomment, tabify, untabify), case changes, find and replace
 * through the host's find logic and a FindReplaceModel, go-to-definition over a parsed script, the
 * shipped snippets, and the rules that enable each command. Buffer makes a buffer of a registered
 * content type, "text" by default. Text reads back the current snapshot, so each assertion checks
 * the whole buffer after an edit.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Assets;
using Microsoft.VisualStudio.AssetSystem;
using Microsoft.VisualStudio.Text;
using Microsoft.FSharp.Core;
using System.Management.Automation;
using Xunit;

namespace PowerShellSE.Tests
{
    public class CommandTests
    {
        static ITextBuffer Buffer(string text, string contentType = "text")
        {
            return Lib.EditorHost.TextBufferFactory.CreateTextBuffer(text, Lib.EditorHost.ContentTypeRegistry.GetContentType(contentType));
        }

        static string Text(ITextBuffer buffer) => buffer.CurrentSnapshot.GetText();

        [Fact]
        public void CommentAndUncommentTheSelectedLines()
        {
            ITextBuffer buffer = Buffer("a\n  b\nc");
            Span lines = CommandRouter.TransformLines(buffer, new Span(1, 5), CommandRouter.CommentLine);
            Assert.Equal("#a\n#  b\nc", Text(buffer));
            // The returned span covers the changed lines without their last line break: "#a\n#  b"
            // is 2 + 1 + 4 = 7 characters.
            Assert.Equal(new Span(0, 7), lines);
            buffer.Insert(0, "  ");
            CommandRouter.TransformLines(buffer, new Span(0, 9), CommandRouter.UncommentLine);
            Assert.Equal("  a\n  b\nc", Text(buffer));
        }

        [Fact]
        public void TabifyAndUntabifyTheIndent()
        {
            ITextBuffer buffer = Buffer("        x  y\n  \t z\n");
            // Span 0..19 is both lines with their breaks. Only leading whitespace changes: eight
            // spaces become two tabs, and "  \t " becomes a tab and a space, so a tab counts as
            // four columns here. The two spaces inside "x  y" stay.
            CommandRouter.TransformLines(buffer, new Span(0, 19), CommandRouter.TabifyLine);
            Assert.Equal("\t\tx  y\n\t z\n", Text(buffer));
            // Each leading tab becomes four spaces again, so "\t z" turns into five spaces and z.
            // Span 0..10 is the two tabified lines without the final break.
            CommandRouter.TransformLines(buffer, new Span(0, 10), CommandRouter.UntabifyLine);
            Assert.Equal("        x  y\n     z\n", Text(buffer));
        }

        [Fact]
        public void UpperAndLowerCaseOfTheSelection()
        {
            ITextBuffer buffer = Buffer("get-item Path");
            // Only the selected characters change case: 0..8 is "get-item", and 4..13 then lowers
            // "ITEM Path" to "item path".
            CommandRouter.ChangeCase(buffer, new Span(0, 8), true);
            Assert.Equal("GET-ITEM Path", Text(buffer));
            CommandRouter.ChangeCase(buffer, new Span(4, 9), false);
            Assert.Equal("GET-item path", Text(buffer));
        }

        [Fact]
        public void FindNextAndPreviousWrapAround()
        {
            ITextSnapshot snapshot = Buffer("foo Foo bar foo").CurrentSnapshot;
            var model = new FindReplaceModel { FindWhat = "foo" };
            // A new model matches case: searching forward from the selection at 0 skips "Foo" at 4
            // and lands on the "foo" at 12.
            Assert.Equal(12, CommandRouter.FindMatch(Lib.EditorHost.FindLogic, model, snapshot, new Span(0, 3), false).Value.Start);
            // Searching forward from the last match wraps around to the start of the text.
            Assert.Equal(0, CommandRouter.FindMatch(Lib.EditorHost.FindLogic, model, snapshot, new Span(12, 3), false).Value.Start);
            // With the direction argument true, the search goes backwards from 0 and wraps around
            // to the match at 12.
            Assert.Equal(12, CommandRouter.FindMatch(Lib.EditorHost.FindLogic, model, snapshot, new Span(0, 3), true).Value.Start);
            model.MatchCase = false;
            model.SearchReverse = true;
            // Once case is ignored, a backward search from 12 stops at "Foo" at 4.
            Assert.Equal(4, CommandRouter.FindMatch(Lib.EditorHost.FindLogic, model, snapshot, new Span(12, 3), model.SearchReverse).Value.Start);
            model.FindWhat = "baz";
            // A term that does not occur gives null rather than a span.
            Assert.Null(CommandRouter.FindMatch(Lib.EditorHost.FindLogic, model, snapshot, new Span(0, 0), false));
        }

        [Fact]
        public void ReplaceAllWithMatchCaseWholeWordAndRegularExpression()
        {
            ITextBuffer buffer = Buffer("$a = $A + $ab");
            // Text between matches (" + ") keeps its marks: each match is its own edit.
            ITrackingSpan between = buffer.CurrentSnapshot.CreateTrackingSpan(7, 3, SpanTrackingMode.EdgeExclusive);
            var model = new FindReplaceModel { FindWhat = "$a", ReplaceWith = "$x", WholeWord = true };
            // Whole word plus the default case match leaves only the "$a" at 0: "$A" differs in
            // case and "$ab" is a longer word.
            Assert.Equal(1, CommandRouter.ReplaceAll(Lib.EditorHost.FindLogic, model, buffer));
            Assert.Equal("$x = $A + $ab", Text(buffer));
            model.MatchCase = false;
            model.WholeWord = false;
            model.UseRegularExpression = true;
            model.FindWhat = @"\$(a\w*)";
            // In a .NET replacement, "$$" is a literal dollar sign and "$1" is the captured name.
            // So "$A" becomes "$v_A" and "$ab" becomes "$v_ab", while "$x" does not match the
            // pattern.
            model.ReplaceWith = "$$v_$1";
            Assert.Equal(2, CommandRouter.ReplaceAll(Lib.EditorHost.FindLogic, model, buffer));
            Assert.Equal("$x = $v_A + $v_ab", Text(buffer));
            Assert.Equal(" + ", between.GetText(buffer.CurrentSnapshot));
        }

        [Fact]
        public void ReplaceReplacesTheSelectedMatchAndFindsTheNext()
        {
            ITextBuffer buffer = Buffer("ab ab ab");
            var model = new FindReplaceModel { FindWhat = "ab", ReplaceWith = "c" };
            // The selection 0..1 is not a whole match, so nothing is replaced and the next match,
            // at 3, is returned.
            Assert.Equal(3, CommandRouter.ReplaceMatch(Lib.EditorHost.FindLogic, model, buffer, new Span(0, 1)).Value.Start);
            Assert.Equal("ab ab ab", Text(buffer));
            // Now the selection is the match at 3, so it becomes "c". The following match, moved
            // to 5 by the shorter text, is returned.
            Assert.Equal(5, CommandRouter.ReplaceMatch(Lib.EditorHost.FindLogic, model, buffer, new Span(3, 2)).Value.Start);
            Assert.Equal("ab c ab", Text(buffer));
        }

        [Fact]
        public void GoToDefinitionFindsTheLineOfAFunction()
        {
            const string text = "Get-Item .\nfunction Get-Thing { 1 }\nGet-Thing";
            ITextBuffer buffer = Buffer(text, "PowerShell");
            // The parse step of the classifier's background chain (whose hand-over to the UI thread needs WPF).
            var classifier = new Ps1Classifier(null) { textBuffer = buffer };
            classifier.Parse(text, new FSharpRef<System.Collections.ObjectModel.Collection<PSParseError>>(null));
            // Definitions are gathered from the parsed tokens, and the classifier is put on the
            // buffer's properties so the router can reach it from the buffer alone.
            classifier.AddScriptDefinitions(((Lib.IPs1Classifier)classifier).Tokens, CancellationToken.None);
            buffer.Properties.AddProperty(Lib.ClassifierPropertyName, classifier);

            // The position falls inside "Thing" in the last line's call; the whole hyphenated
            // command name is returned.
            string name = CommandRouter.GetFunctionNameAt(buffer, text.LastIndexOf("Thing"));
            Assert.Equal("Get-Thing", name);
            int? position = CommandRouter.FindDefinition(buffer, name);
            Assert.Equal(1, buffer.CurrentSnapshot.GetLineFromPosition(position.Value).LineNumber);
            // The found position is the start of the name in the declaration: 11 characters for
            // the first line plus 9 for "function ". That is the first occurrence of "Get-Thing".
            Assert.Equal(text.IndexOf("Get-Thing"), position);
            // A cmdlet that is called but not defined in the script has no definition.
            Assert.Null(CommandRouter.FindDefinition(buffer, "Get-Item"));
        }

        [Fact]
        public void TheShippedSnippetsLoadByHeader()
        {
            var snippets = Snippets.Load(Snippets.DefaultPath);
            Assert.Contains(snippets, s => s.header == "function" && s.snippetType == Base.ContentType.PowerShell && s.body.StartsWith("function Verb-Noun"));
            // Load must return the headers already sorted, ignoring case.
            Assert.Equal(snippets.Select(s => s.header).OrderBy(h => h, System.StringComparer.OrdinalIgnoreCase), snippets.Select(s => s.header));
        }

        [Fact]
        public void CanExecuteRulesOfTheEditingCommands()
        {
            ITextBuffer script = Buffer("Get-Item .", "PowerShell");
            // Each buffer gets a document with a file name: the .ps1 buffer is the script and the
            // .txt buffer is not.
            script.Properties.AddProperty(Lib.DocumentPropertyName, Lib.EditorHost.TextBufferDocumentFactory.CreateTextBufferDocument(script, "a.ps1"));
            ITextBuffer text = Buffer("x");
            text.Properties.AddProperty(Lib.DocumentPropertyName, Lib.EditorHost.TextBufferDocumentFactory.CreateTextBufferDocument(text, "a.txt"));

            Assert.False(CommandRouter.CanEdit(null));
            Assert.True(CommandRouter.CanChangeCase(script, new Span(0, 3)));
            // An empty selection cannot have its case changed.
            Assert.False(CommandRouter.CanChangeCase(script, new Span(3, 0)));
            Assert.True(CommandRouter.CanRunSelection(script, new Span(0, 3), false));
            Assert.False(CommandRouter.CanRunSelection(script, new Span(0, 3), true));
            Assert.False(CommandRouter.CanRunSelection(text, new Span(0, 1), false));
            Assert.True(CommandRouter.IsScript(script));
            Assert.False(CommandRouter.IsScript(text));

            var model = new FindReplaceModel();
            // There is nothing to find while FindWhat is empty.
            Assert.False(CommandRouter.CanFind(text, model, false));
            model.FindWhat = "x";
            Assert.True(CommandRouter.CanFind(text, model, true));
            // The read-only region covers the whole one-character text, so editing is refused.
            // After that, only the find call with false still passes; the one with true is refused
            // like an edit.
            text.CreateReadOnlyRegion(new Span(0, 1));
            Assert.False(CommandRouter.CanEdit(text));
            Assert.True(CommandRouter.CanFind(text, model, false));
            Assert.False(CommandRouter.CanFind(text, model, true));
        }
    }
}
