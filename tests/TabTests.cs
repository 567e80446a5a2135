/*
 * Checks editor documents opened through Controls: a header with "*" while there are unsaved
 * edits, saving to a file, an untitled script that needs save-as, and the close prompt driven by
 * injected ask and save callbacks.
 */
using System;
using System.IO;
using Microsoft.VisualStudio.AssetSystem;
using Microsoft.VisualStudio.Text;
using Xunit;

namespace PowerShellSE.Tests
{
    public class TabTests
    {
        /// <summary>
        /// With null text only the path is made and no file is written.
        /// </summary>
        static string TempFile(string name, string text)
        {
            string path = Path.Combine(Directory.CreateTempSubdirectory().FullName, name);
            if (text != null) File.WriteAllText(path, text);
            return path;
        }

        static ITextBufferDocument Open(string file)
        {
            return Controls.OpenDocument(file);
        }

        [Fact]
        public void AnEditedFileIsDirtyUntilSaved()
        {
            string file = TempFile("a.ps1", "Get-Date");
            ITextBufferDocument doc = Open(file);
            // The document is reachable from its own text buffer under Lib.DocumentPropertyName.
            Assert.Same(doc, doc.TextBuffer.Properties.GetProperty<ITextBufferDocument>(Lib.DocumentPropertyName));
            Assert.Equal("a.ps1", Controls.HeaderOf(doc));

            doc.TextBuffer.Insert(0, "# x\n");
            // An edit marks the document dirty, shown by "*" after the name.
            Assert.Equal("a.ps1*", Controls.HeaderOf(doc));

            Assert.True(Controls.SaveDocument(doc));
            Assert.Equal("# x\nGet-Date", File.ReadAllText(file));
            Assert.Equal("a.ps1", Controls.HeaderOf(doc));
        }

        [Fact]
        public void AnUntitledScriptIsWrittenOnlyThroughSaveAs()
        {
            ITextBufferDocument doc = Open(null);
            doc.TextBuffer.Insert(0, "1 + 1");
            Assert.Equal("Untitled*", Controls.HeaderOf(doc));
            // An untitled document has no file to save to: SaveDocument fails and nothing is
            // written at its FilePath.
            Assert.False(Controls.SaveDocument(doc));
            Assert.False(File.Exists(doc.FilePath));

            string file = TempFile("b.ps1", null);
            // Saving under a path acts as save-as: the header takes the new name and later plain
            // saves succeed.
            Lib.SaveDocument(file, doc);
            Assert.Equal("1 + 1", File.ReadAllText(file));
            Assert.Equal("b.ps1", Controls.HeaderOf(doc));
            Assert.True(Controls.SaveDocument(doc));
        }

        [Fact]
        public void ClosingAsksOnlyForADirtyDocumentAndFollowsTheAnswer()
        {
            ITextBufferDocument doc = Open(TempFile("c.ps1", "x"));
            int saves = 0;
            // The first call returns false, as a failed save, and every later call returns true.
            Func<bool> save = () => ++saves > 1;
            // A clean document may close without asking: the ask callback throws if it is ever
            // called.
            Assert.True(Controls.MayClose(doc, () => throw new InvalidOperationException("asked"), save));

            doc.TextBuffer.Insert(1, "y");
            // Cancel keeps the document open, No closes it without saving, and Yes closes only if
            // the save succeeds, so the first Yes fails and the second passes after two save
            // calls.
            Assert.False(Controls.MayClose(doc, () => DialogResult.Cancel, save));
            Assert.True(Controls.MayClose(doc, () => DialogResult.No, save));
            Assert.False(Controls.MayClose(doc, () => DialogResult.Yes, save));
            Assert.True(Controls.MayClose(doc, () => DialogResult.Yes, save));
            Assert.Equal(2, saves);
        }
    }
}
