/*
 * Checks brace pairing over PowerShell tokens and the bookmark helpers: toggling, wrapping
 * navigation and a mark moving with edits above it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Management.Automation;
using Microsoft.VisualStudio.AssetSystem;
using Microsoft.VisualStudio.Text;
using Xunit;

namespace PowerShellSE.Tests
{
    public class MarkTests
    {
        /// <summary>
        /// A plain text buffer made by the editor host, on which bookmarks are set by position.
        /// </summary>
        static ITextBuffer Buffer(string text)
        {
            return Lib.EditorHost.TextBufferFactory.CreateTextBuffer(text, Lib.EditorHost.ContentTypeRegistry.GetContentType("text"));
        }

        [Fact]
        public void TheBraceNextToTheCaretIsPairedWithItsMatch()
        {
            const string text = "if ($a) { foo (1) }";
            Collection<PSParseError> errors;
            IList<PSToken> tokens = PSParser.Tokenize(text, out errors);

            // At the "{" the pair's second brace is the final "}"; just after the last ")" the
            // first brace is its "(". At offset 1, inside "if", no brace is found and the result
            // is null.
            var pair = Ps1BraceMarkerProvider.FindBracePair(tokens, text.IndexOf('{'));
            Assert.Equal(text.LastIndexOf('}'), pair.Item2.Start);
            pair = Ps1BraceMarkerProvider.FindBracePair(tokens, text.LastIndexOf(')') + 1);
            Assert.Equal(text.LastIndexOf('('), pair.Item1.Start);
            Assert.Null(Ps1BraceMarkerProvider.FindBracePair(tokens, 1));
        }

        [Fact]
        public void NextAndPreviousBookmarkWrapAround()
        {
            // In "a\nb\nc\nd" position 2 starts line "b" and position 6 starts line "d".
            ITextSnapshot snapshot = Buffer("a\nb\nc\nd").CurrentSnapshot;
            var marks = new List<TextViewMarkInfo>();
            Controls.ToggleBookmark(marks, snapshot, 2);
            Controls.ToggleBookmark(marks, snapshot, 6);

            // Forward from 2 gives 6, forward from 6 wraps to 2, and backward from 2 wraps to 6.
            Assert.Equal(6, Controls.FindBookmark(marks, snapshot, 2, true));
            Assert.Equal(2, Controls.FindBookmark(marks, snapshot, 6, true));
            Assert.Equal(6, Controls.FindBookmark(marks, snapshot, 2, false));
            // Toggling an existing mark removes it, leaving one.
            Controls.ToggleBookmark(marks, snapshot, 6);
            Assert.Single(marks);
        }

        [Fact]
        public void ABookmarkFollowsAnEditAboveIt()
        {
            ITextBuffer buffer = Buffer("a\nb");
            var marks = new List<TextViewMarkInfo>();
            Controls.ToggleBookmark(marks, buffer.CurrentSnapshot, 2);

            // Inserting the four characters "x\ny\n" at the start moves "b" from position 2 to 6;
            // the mark is expected to follow it to LineNumber 4.
            ITextSnapshot after = buffer.Insert(0, "x\ny\n");
            Assert.Equal(4, marks[0].LineNumber);
            Assert.Equal(6, Controls.FindBookmark(marks, after, 0, true));
        }
    }
}
