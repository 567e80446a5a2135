using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using System.Management.Automation;
using System.Collections.ObjectModel;
using Microsoft.FSharp.Core;
using Lib;
using Microsoft.FSharp.Control;
using System.Reflection;

namespace PowerShellSE
{
    #region PowerShellSE.UpdateStateEventArgs
    
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class UpdateStateEventArgs : EventArgs
    {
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

        internal object _sync;

        internal ObservableCollection<HelpInfo> _items;

        internal ObservableCollection<ExtensionInfo> _extensions;

        internal string _findText;

        internal HelpInfo _selectedItem;

        internal bool _searchInProgress;

        internal string _request;

        internal CancellationTokenSource _cancel;

        public HelpContentModel()
        {
            this.@this = new Microsoft.FSharp.Core.FSharpRef<HelpContentModel>(null);
            {
                this._sync = new object();

                this._items = new System.Collections.ObjectModel.ObservableCollection<HelpInfo>();

                this._extensions = new System.Collections.ObjectModel.ObservableCollection<ExtensionInfo>();

                this._findText = string.Empty;

                this._selectedItem = (HelpInfo)null;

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
                object obj_ = this._sync;

                System.Threading.Monitor.Enter(obj_);

                bool result;

                try
                {
                    result = this._searchInProgress;
                }
                finally
                {
                    System.Threading.Monitor.Exit(obj_);
                }

                return result;
            }
        }

        public string Request
        {
            get
            {
                return this._request;
            }
        }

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
        }
    }
    #endregion PowerShellSE.HelpContentModel
}
