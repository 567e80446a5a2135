using Microsoft.FSharp.Core;
using Microsoft.VisualStudio.Language.Intellisense;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Classification;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Windows;
using System.Windows.Documents;

namespace PowerShellSE
{
    [Serializable]
    public class CompletionItem : ICompletion
    {
        private ICompletionProvider source;
        private object itemMetadata;
        private bool isCommon;
        private string displayText;
        private string description;
        private IClassificationType classificationType;
        private ITrackingSpan applicableTo;

        private string _insertionText;

        public CompletionItem(ITrackingSpan applicableTo, IClassificationType classificationType, string description, 
            string displayText, string insertionText, bool isCommon, object itemMetadata, ICompletionProvider source)
        {
            this.applicableTo = applicableTo;
            this.classificationType = classificationType;
            this.description = description;
            this.displayText = displayText;
            this.isCommon = isCommon;
            this.itemMetadata = itemMetadata;
            this.source = source;

            _insertionText = insertionText;
        }

        /// <summary>
        /// Lets the inserted text differ from DisplayText after the item is built. The session
        /// reads it through ICompletion.InsertionText.
        /// </summary>
        public void SetInsertionText(string value)
        {
            _insertionText = value;
        }

        public string Description 
        { get { return description; } }

        public string DisplayText
        { get { return displayText; } }

        public object ItemMetadata
        { get { return itemMetadata; } }

        #region ICompletion Members

        /// <summary>
        /// The ICompletion members are implemented explicitly. Only Description, DisplayText and
        /// ItemMetadata are visible on the class itself.
        /// </summary>
        ITrackingSpan ICompletion.ApplicableTo
        { get { return applicableTo; } }

        IClassificationType ICompletion.ClassificationType
        { get { return classificationType; } }

        string ICompletion.Description
        { get { return this.Description; } }

        string ICompletion.DisplayText
        { get { return this.DisplayText; } }

        string ICompletion.InsertionText
        { get { return _insertionText; } }

        bool ICompletion.IsCommon
        { get { return isCommon; } }

        object ICompletion.ItemMetadata
        { get { return this.ItemMetadata; } }

        ICompletionProvider ICompletion.Source
        { get { return source; } }

        #endregion
    }

    [AbstractClass]
    [AllowNullLiteral]
    [Serializable]
    public abstract class DocumentModel
    {
        private int _page;
        internal FSharpRef<DocumentModel> @this;

        /// <summary>
        /// The reference cell is created empty and filled with this last, after _page is set.
        /// </summary>
        protected DocumentModel()
        {
            @this = new FSharpRef<DocumentModel>(null);
            _page = 1;
            @this.contents = this;
        }

        [field: NonSerialized]
        public event RoutedEventHandler LinkClick
        {
            // Each add and each remove wraps this model in a new subscription object.
            add { new Assets.SharedState.HyperlinkClickSubscriptionA(this).AddHandler(value); }
            remove { new Assets.SharedState.HyperlinkClickSubscriptionA(this).RemoveHandler(value); }
        }

        /// <summary>
        /// Pages count from 1.
        /// </summary>
        public int CurrentPage
        {
            get { return _page; }
            set { _page = value; }
        }

        public abstract FlowDocument Content { get; }
    }
}
