using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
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

            /// <summary>
            /// Headers are compared ordinally, ignoring case.
            /// </summary>
            internal int Invoke(SnippetInfo x, SnippetInfo y)
            {
                return string.Compare(x.header, y.header, StringComparison.OrdinalIgnoreCase);
            }
        }

        /// The snippets file shipped with the application.
        internal static string DefaultPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Data", "Snippets.xml"); }
        }

        /// The snippets of the file, by header: each Snippet element has a header, a type (a Base.ContentType name),
        /// a tooltip, and its text; the text's line breaks become the system's.
        internal static List<SnippetInfo> Load(string path)
        {
            List<SnippetInfo> snippets = new List<SnippetInfo>();
            // PreserveWhitespace keeps the indentation and line breaks of each snippet's text.
            foreach (XElement snippet in XDocument.Load(path, LoadOptions.PreserveWhitespace).Root.Elements("Snippet"))
            {
                // CRLF is folded to LF first. Otherwise the second Replace would turn "\r\n" into
                // "\r\r\n".
                string body = snippet.Value.Replace("\r\n", "\n").Replace("\n", Environment.NewLine);
                // A missing header or tooltip gives null. A missing or unknown type makes
                // Enum.Parse throw and stops the load.
                snippets.Add(new SnippetInfo((string)snippet.Attribute("header"), body,
                    (Base.ContentType)Enum.Parse(typeof(Base.ContentType), (string)snippet.Attribute("type")), (string)snippet.Attribute("tooltip")));
            }
            // List.Sort is not stable, so snippets with equal headers may come out in any order.
            snippets.Sort(new SnippetHeaderComparer().Invoke);
            return snippets;
        }
    }
}
