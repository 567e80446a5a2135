using Microsoft.FSharp.Core;
using System;
using System.Windows.Documents;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Collections.Concurrent;
using System.Reflection;
using System.Reflection.Emit;
using Lib;

namespace PowerShellSE
{
    #region PowerShellSE.DocumentHelper
    [Serializable]
    [AbstractClass]
    [Sealed]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    internal static class DocumentHelper
    {
        internal static System.Reflection.MethodInfo _findMethod;

        static DocumentHelper()
        {
            Assets.EventBindings2.PendingCount = 0;
        }
    }
    #endregion PowerShellSE.DocumentHelper

    #region PowerShellSE.FlowDocumentTwoPageViewer
    [Serializable]
    [AllowNullLiteral]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class FlowDocumentTwoPageViewer : FlowDocumentPageViewer
    {
        #region FlowDocumentTwoPageViewer.Dependency properties
        internal Microsoft.FSharp.Core.FSharpRef<FlowDocumentTwoPageViewer> @this;

        internal static DependencyProperty _isTwoPageViewEnabledProperty;

        internal static DependencyProperty _findTextProperty;

        internal static DependencyProperty _findTextOptionsProperty;

        public static void Init()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(FlowDocumentTwoPageViewer), new FrameworkPropertyMetadata(typeof(FlowDocumentTwoPageViewer)));

            DocumentViewerBase.CanGoToNextPagePropertyKey.OverrideMetadata(typeof(FlowDocumentTwoPageViewer), new FrameworkPropertyMetadata(false, (PropertyChangedCallback)null, new CoerceValueCallback(new Assets.EventBindings2.NextPageCoercer().Invoke)));
        }

        public static DependencyProperty FindTextProperty
        {
            get
            {
                return _findTextProperty;
            }
        }

        public string FindText
        {
            get
            {
                object obj = this.@this.contents.GetValue(FindTextProperty);

                if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<object>(obj, null))
                {
                    return string.Empty;
                }

                return obj.ToString();
            }

            set
            {
                this.@this.contents.SetValue(FindTextProperty, value);
            }
        }

        public static DependencyProperty FindTextOptionsProperty
        {
            get
            {
                return _findTextOptionsProperty;
            }
        }

        public FindFlags FindTextOptions
        {
            get
            {
                return (global::PowerShellSE.FindFlags)this.@this.contents.GetValue(FindTextOptionsProperty);
            }

            set
            {
                this.@this.contents.SetValue(FindTextOptionsProperty, value);
            }
        }

        public static DependencyProperty IsTwoPageViewEnabledProperty
        {
            get
            {
                return _isTwoPageViewEnabledProperty;
            }
        }

        public bool IsTwoPageViewEnabled
        {
            get
            {
                return (global::System.Boolean)this.@this.contents.GetValue(IsTwoPageViewEnabledProperty);
            }

            set
            {
                this.@this.contents.SetValue(IsTwoPageViewEnabledProperty, value);
            }
        }
        #endregion FlowDocumentTwoPageViewer.Dependency properties

        internal int _pageNumber;

        internal IDocumentPaginatorSource _current;

        static FlowDocumentTwoPageViewer()
        {
            Assets.EventBindings2.PendingCount = 0;
        }
    }
    #endregion PowerShellSE.FlowDocumentTwoPageViewer

    #region PowerShellSE.FindToolBar
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class FindToolBar : Border
    {
        internal Microsoft.FSharp.Core.FSharpRef<FindToolBar> @this;

        internal FlowDocumentTwoPageViewer _viewer;

        internal Grid _findOptionsGrid;

        internal System.Windows.Controls.Primitives.Popup _findMessage;

        public string FindText
        {
            get
            {
                return this._viewer.FindText;
            }

            set
            {
                this._viewer.FindText = value;
            }
        }

        public FindFlags FindTextOptions
        {
            get
            {
                FlowDocumentTwoPageViewer v_viewer = this._viewer;

                if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FlowDocumentTwoPageViewer>(v_viewer, null))
                {
                    return FindFlags.@None;
                }

                return this._viewer.FindTextOptions;
            }

            set
            {
                FlowDocumentTwoPageViewer v_viewer = this._viewer;

                if (!Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FlowDocumentTwoPageViewer>(v_viewer, null))
                {
                    this._viewer.FindTextOptions = value;
                }
            }
        }
    }
    #endregion PowerShellSE.FindToolBar

    #region PowerShellSE.HelpContentTemplateSelector
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class HelpContentTemplateSelector : DataTemplateSelector
    {
        internal DataTemplate _documentModelTemplate;

        public HelpContentTemplateSelector()
        {
            this._documentModelTemplate = null;
        }
    }
    #endregion PowerShellSE.HelpContentTemplateSelector
}
