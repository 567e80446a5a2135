/*
 * View model of the help browser: the search request, the topics found (Items), their module
 * groups (LoadedExtensions) and the selected topic. Most display options are read from Settings on
 * each get instead of being stored. Setting Request cancels the running search, clears both
 * collections, raises PropertyChanged, marks a search in progress and starts an async workflow
 * under a fresh token. HelpIndexFilterFunc is the match test for a topic, and UpdateCollection
 * adds a found topic to the collections. _sync guards the search-in-progress flag.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using System.Management.Automation;
using System.Collections.ObjectModel;
using Microsoft.FSharp.Core;
using static PowerShellSE.Lib;
using Microsoft.FSharp.Control;
using System.Reflection;

namespace PowerShellSE
{
    #region PowerShellSE.UpdateStateEventArgs
    
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class UpdateStateEventArgs : EventArgs
    {
        /// <summary>
        /// The only data the event carries is whether an update is running.
        /// </summary>
        internal bool updateInProgress;

        public UpdateStateEventArgs(bool updateInProgress)
        {
            this.updateInProgress = updateInProgress;
        }
    }
    #endregion PowerShellSE.UpdateStateEventArgs

    #region PowerShellSE.HelpContentModel

    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class HelpContentModel : SupportPropertyChanged
    {
        internal Microsoft.FSharp.Core.FSharpRef<HelpContentModel> @this;

        /// <summary>
        /// Lock object for _searchInProgress only; the collections are not guarded by it.
        /// </summary>
        internal object _sync;

        internal ObservableCollection<HelpInfo> _items;

        internal ObservableCollection<ExtensionInfo> _extensions;

        internal string _findText;

        internal HelpInfo _selectedItem;

        internal bool _searchInProgress;

        internal string _request;

        /// <summary>
        /// Replaced on each new Request after the previous source has been cancelled.
        /// </summary>
        internal CancellationTokenSource _cancel;

        public HelpContentModel()
        {
            this.@this = new Microsoft.FSharp.Core.FSharpRef<HelpContentModel>(null);
            {
                this._sync = new object();

                this._items = new System.Collections.ObjectModel.ObservableCollection<HelpInfo>();

                this._extensions = new System.Collections.ObjectModel.ObservableCollection<ExtensionInfo>();

                this._findText = string.Empty;

                this._selectedItem = null;

                this._searchInProgress = false;

                this._request = string.Empty;

                this._cancel = new CancellationTokenSource();

                this.@this.contents = this;
            }
        }

        public object DocumentFontSize
        {
            get
            {
                return global::PowerShellSE.Settings.GetProperty<object>(Settings.Property.DocumentFontSize);
            }
        }

        public object IsTwoPageViewEnabled
        {
            get
            {
                return global::PowerShellSE.Settings.GetProperty<object>(Settings.Property.IsTwoPageViewEnabled);
            }
        }

        public string FindText
        {
            get
            {
                return this._findText;
            }
        }

        public object FindTextOptions
        {
            get
            {
                return global::PowerShellSE.Settings.GetProperty<object>(Settings.Property.FindTextOptions);
            }
        }

        public ObservableCollection<HelpInfo> Items
        {
            get
            {
                return this._items;
            }
        }

        public ObservableCollection<ExtensionInfo> LoadedExtensions
        {
            get
            {
                return this._extensions;
            }
        }

        public bool SearchInProgress
        {
            get
            {
                object sync = this._sync;

                // An explicit Monitor pair, equivalent to a lock statement.
                System.Threading.Monitor.Enter(sync);

                bool result;

                try
                {
                    result = this._searchInProgress;
                }
                finally
                {
                    System.Threading.Monitor.Exit(sync);
                }

                return result;
            }

            set
            {
                lock (this._sync)
                {
                    // The write itself is done by HelpFilters.SetSearchInProgress, called while
                    // holding _sync.
                    Assets.HelpFilters.SetSearchInProgress(this, value, null);
                }
            }
        }

        /// The search text. Setting it cancels the running search and starts a new one over the help index.
        public string Request
        {
            get
            {
                return this._request;
            }

            set
            {
                // The previous search's token is cancelled before the source is replaced, so the
                // old workflow sees the cancellation while the new one gets an untouched token.
                this._cancel.Cancel();
                this._cancel = new CancellationTokenSource();
                this._items.Clear();
                this._extensions.Clear();
                // A null request is stored as an empty string, which the filter treats as matching
                // every topic.
                this._request = value ?? string.Empty;
                this.OnPropertyChanged("Request");
                this.SearchInProgress = true;
                // Delay defers building the workflow until Start runs it, and Start runs it on the
                // thread pool under the new token.
                FSharpAsync.Start(ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new Assets.HelpFilters.LoggedScopeAsync(this)), FSharpOption<CancellationToken>.Some(this._cancel.Token));
            }
        }

        /// True for a topic whose name contains the search text, or its synopsis, parameters or description when those are searched.
        internal bool HelpIndexFilterFunc(HelpInfo help)
        {
            // Settings are read on every call, so a changed option applies to the next topic
            // tested.
            bool matchCase = Settings.GetProperty<bool>(Settings.Property.MatchCase);
            string text = this._request;
            // An empty request matches all topics. Otherwise the name is always searched, while
            // synopsis, parameter names or descriptions, and description text are searched only
            // when their setting is on. The first match ends the test, and a null parameter table
            // is skipped.
            return string.IsNullOrEmpty(text)
                || Assets.HelpFilters.ContainsText(matchCase, text, help.Name)
                || (Settings.GetProperty<bool>(Settings.Property.SearchInSynopsis) && Assets.HelpFilters.ContainsText(matchCase, text, help.Synopsis))
                || (Settings.GetProperty<bool>(Settings.Property.SearchInParameters) && help.Params != null
                    && System.Linq.Enumerable.Any(help.Params.Values, p => Assets.HelpFilters.ContainsText(matchCase, text, p.Name) || Assets.HelpFilters.ContainsText(matchCase, text, p.Description)))
                || (Settings.GetProperty<bool>(Settings.Property.SearchInContent) && Assets.HelpFilters.ContainsText(matchCase, text, Documents.TextOf(help.Item, "description")));
        }

        /// Adds a found topic; grouped by module, it also goes into the module's entry of LoadedExtensions (built-in commands share one).
        internal void UpdateCollection(HelpInfo help)
        {
            this._items.Add(help);
            if (Settings.GetProperty<bool>(Settings.Property.GroupByModule))
            {
                string module = help.Command.ModuleName;
                // A topic with no module name goes into the shared Unspecified entry; a module
                // topic goes into the first entry that ExtensionModuleMatch accepts.
                ExtensionInfo ext = module == null
                    ? System.Linq.Enumerable.FirstOrDefault(this._extensions, x => x._type == ExtensionType.Unspecified)
                    : System.Linq.Enumerable.FirstOrDefault(this._extensions, new Assets.HelpFilters.ExtensionModuleMatch(help).Invoke);
                // A missing entry is created; only module topics set the name and the Module type
                // on it.
                if (ext == null)
                {
                    ext = new ExtensionInfo();
                    if (module != null)
                    {
                        ext._name = module;
                        ext._type = ExtensionType.Module;
                    }
                    this._extensions.Add(ext);
                }
                ext._items.Add(help);
            }
        }

        /// <summary>
        /// Like the properties, these methods read the setting anew on every call.
        /// </summary>
        public object get_SearchInParameters()
        {
            return global::PowerShellSE.Settings.GetProperty<object>(Settings.Property.SearchInParameters);
        }

        public object get_SearchInSynopsis()
        {
            return global::PowerShellSE.Settings.GetProperty<object>(Settings.Property.SearchInSynopsis);
        }

        public object get_SearchInContent()
        {
            return global::PowerShellSE.Settings.GetProperty<object>(Settings.Property.SearchInContent);
        }

        public object GroupByModule
        {
            get
            {
                return global::PowerShellSE.Settings.GetProperty<object>(Settings.Property.GroupByModule);
            }
        }

        public object MatchCase
        {
            get
            {
                return global::PowerShellSE.Settings.GetProperty<object>(Settings.Property.MatchCase);
            }
        }

        public HelpInfo SelectedItem
        {
            get
            {
                return this._selectedItem;
            }

            set
            {
                // Raises PropertyChanged on every set, even when the value is unchanged.
                this._selectedItem = value;
                this.OnPropertyChanged("SelectedItem");
            }
        }
    }
    #endregion PowerShellSE.HelpContentModel
}
