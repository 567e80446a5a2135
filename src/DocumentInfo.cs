/*
 * Holds a document's title and version. ToString joins the title, the static Delimiter and the
 * version: title "Help" with version 1.2 gives "Help", then the delimiter, then "1.2". A null part
 * is written as nothing.
 */
using Microsoft.FSharp.Core;
using System;
using System.Windows;

namespace PowerShellSE
{
    #region PowerShellSE.DocumentInfo

    [Serializable]
    [AllowNullLiteral]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class DocumentInfo
    {
        internal System.Version version;

        internal string title;

        internal Microsoft.FSharp.Core.FSharpRef<DocumentInfo> @this;

        public override string ToString()
        {
            // Reads through the self-reference cell, which the constructor sets after the fields
            // are assigned.
            return string.Format("{0}{1}{2}", this.@this.contents.Title, DocumentInfo.Delimiter, this.@this.contents.Version);
        }

        public DocumentInfo(string title, System.Version version)
        {
            this.@this = new Microsoft.FSharp.Core.FSharpRef<DocumentInfo>(null);
            {
                this.title = title;

                this.version = version;

                this.@this.contents = this;
            }
        }

        public string Title
        {
            get
            {
                return this.title;
            }
        }

        public System.Version Version
        {
            get
            {
                return this.version;
            }
        }

        internal static string Delimiter;

        internal static int StaticInitState;

        static DocumentInfo()
        {
            Assets.DocumentSetup.Placeholder = 0;
        }
    }

    #endregion PowerShellSE.DocumentInfo
}
