/*
 * Builds an F# function value that, when invoked, asks the user for a save path for the document
 * in the selected editor tab, saves it there and reloads the tab from that file. The function's
 * argument is ignored. Breakpoints for the old path are dropped, and for script wrappers the new
 * path's breakpoints and breakpoint marks are dropped too, with MarkListAdder refilling the tab's
 * mark list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.VisualStudio.Text;
using System.Windows.Controls;

namespace PowerShellSE
{
    [global::Microsoft.FSharp.Core.AutoOpenAttribute, global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]
    internal static class SaveUtils
    {
        /// <summary>
        /// The generic type only fits the caller's expected signature, since Invoke never reads its
        /// argument.
        /// </summary>
        internal static FSharpFunc<T, Unit> CreateSaveAction<T>(ITextBufferDocument doc)
        {
            return new DocumentSaver<T>(doc);
        }

        internal class MarkListAdder : FSharpFunc<TextViewMarkInfo, Unit>
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::System.Collections.Generic.IList<TextViewMarkInfo> marks;
            internal MarkListAdder(global::System.Collections.Generic.IList<TextViewMarkInfo> marks)
            {
                this.marks = marks;
            }
            public override Unit Invoke(TextViewMarkInfo mark)
            {
                marks.Add(mark);
                // Null is how F# unit is returned from C#.
                return null;
            }
        }

        internal class DocumentSaver<T> : FSharpFunc<T, Unit>
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public ITextBufferDocument doc;
            internal DocumentSaver(ITextBufferDocument doc)
            {
                this.doc = doc;
            }
            public override Unit Invoke(T _arg1)
            {
                var tab = (WorkItem)((TabItem)Lib.EditorHost.MainHost.SelectedItem).DataContext;

                String filename = tab.Header;

                // A dirty document's header has its last character removed before being offered as
                // the file name, so a header of length n yields its first n-1 characters.
                if (doc.IsDirty)
                {
                    filename = tab.Header.Remove(tab.Header.Length - 1);
                }

                using (var dialog = new SaveFileDialog
                {
                    Filter = Lib.GetSaveFilter(doc),
                    FileName = filename
                })
                {
                    if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        // This clears the breakpoints registered under the document's current path
                        // before the path changes.
                        Provider.Posh.Debugger.RemoveAllBreakpoints(doc.FilePath);

                        Lib.SaveDocument(dialog.FileName, doc);

                        if (Lib.IsScriptWrapper(dialog.FileName))
                        {
                            Provider.Posh.Debugger.RemoveAllBreakpoints(dialog.FileName);

                            // ToList copies the kept marks before Clear; a lazy Where would
                            // otherwise enumerate the already emptied list.
                            var kept = tab.Marks.Where(m => m.markType != TextViewMarks.breakpoint).ToList();
                            tab.Marks.Clear();
                            SeqModule.Iterate(new MarkListAdder(tab.Marks), kept);
                        }

                        // This runs only when the dialog returns OK; cancelling leaves the tab and
                        // breakpoints untouched.
                        tab.LoadFile(dialog.FileName);

                        return null;
                    }
                    return null;
                }
            }
        }
    }
}
