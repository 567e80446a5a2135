using System;
using Microsoft.FSharp.Core;
using System.Management.Automation;
using System.DirectoryServices;

namespace PowerShellSE
{
    internal static class Snippets
    {
        [Serializable]
        internal sealed class SnippetHeaderComparer
        {
            public SnippetHeaderComparer()
            {
            }

            internal int Invoke(SnippetInfo x, SnippetInfo y)
            {
                return string.Compare(x.header, y.header, StringComparison.OrdinalIgnoreCase);
            }
        }
    }
}
