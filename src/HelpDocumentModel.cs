/*
 * Two DocumentModel kinds whose Content is a FlowDocument built once in the constructor: the
 * document for a help topic, or a not-found document for a search request. Content returns that
 * same instance every time.
 */
using System;
using System.Windows.Documents;
using Microsoft.FSharp.Core;

namespace PowerShellSE
{
    #region PowerShellSE.HelpDocumentModel

    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class HelpDocumentModel : DocumentModel
    {
        internal FlowDocument _doc;

        public HelpDocumentModel(HelpInfo info)
        {
            {
                this._doc = global::PowerShellSE.Documents.GetDocument(info);
            }
        }

        public override FlowDocument Content
        {
            get { return this._doc; }
        }
    }

    #endregion PowerShellSE.HelpDocumentModel

    #region PowerShellSE.NotFoundDocumentModel

    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class NotFoundDocumentModel : DocumentModel
    {
        internal FlowDocument _doc;

        public NotFoundDocumentModel(string request)
        {
            {
                // The request text goes to GetNotFoundDocument as given.
                this._doc = global::PowerShellSE.Documents.GetNotFoundDocument(request);
            }
        }

        public override FlowDocument Content
        {
            get { return this._doc; }
        }
    }

    #endregion PowerShellSE.NotFoundDocumentModel
}
