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
        internal static FSharpFunc<T, Unit> CreateSaveAction<T>(ITextBufferDocument doc)
        {
            return new DocumentSaver<T>(doc);
        }

        internal class MarkListAdder : FSharpFunc<TextViewMarkInfo, Unit>
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::System.Collections.Generic.IList<TextViewMarkInfo> objectArg;
            internal MarkListAdder(global::System.Collections.Generic.IList<TextViewMarkInfo> objectArg)
            {
                this.objectArg = objectArg;
            }
            public override Unit Invoke(TextViewMarkInfo arg00)
            {
                objectArg.Add(arg00);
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

                if (doc.IsDirty)
                {
                    filename = tab.Header.Remove(tab.Header.Length - 1);
                }

                using (var saveFileDialog1 = new SaveFileDialog
                {
                    Filter = Lib.GetSaveFilter(doc),
                    FileName = filename
                })
                {
                    var result = saveFileDialog1.ShowDialog();

                    if (result == System.Windows.Forms.DialogResult.OK)
                    {
                        Provider.Posh.Debugger.RemoveAllBreakpoints(doc.FilePath);

                        Lib.SaveDocument(saveFileDialog1.FileName, doc);

                        if (Lib.IsScriptWrapper(saveFileDialog1.FileName))
                        {
                            Provider.Posh.Debugger.RemoveAllBreakpoints(saveFileDialog1.FileName);

                            var tmp = tab.Marks.Where(m => m.markType != TextViewMarks.breakpoint).ToList();
                            tab.Marks.Clear();
                            var arg = tab.Marks;
                            SeqModule.Iterate(new MarkListAdder(arg), tmp);
                        }

                        tab.LoadFile(saveFileDialog1.FileName);

                        return null;
                    }
                    return null;
                }
            }
        }
    }
}
