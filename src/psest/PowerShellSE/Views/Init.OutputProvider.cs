namespace PowerShellSE
{
    using System;
    using System.Collections.Generic;
    using Microsoft.FSharp.Control;
    using Microsoft.VisualStudio.Text;
    using Microsoft.VisualStudio.Text.Editor;

    internal static class OutputProvider
    {
        internal class TextOutput
        {
            // A reference to the textview
            internal IWpfTextViewHost _output = null;
            // A region is used to protect scrollback
            internal IReadOnlyRegion _region = null;
            // List to store pending lines when formatting
            internal List<string> _pendingLines = new List<string>();
            internal Base.FastEventHandler<Base.SizeChangedArgs> _withChanged = new Base.FastEventHandler<Base.SizeChangedArgs>();

            internal event EventHandler<Base.SizeChangedArgs> WidthChanged
            {
                add { ((IDelegateEvent<EventHandler<Base.SizeChangedArgs>>)_withChanged).AddHandler(value); }
                remove { ((IDelegateEvent<EventHandler<Base.SizeChangedArgs>>)_withChanged).RemoveHandler(value); }
            }
        }
    }
}
