/*
 * Builds the help page viewer: a flow-document page viewer that shows one page or a spread of two
 * with a page bar, text search, a find toolbar that hosts it, and a template selector. Find calls
 * WPF's own find engine through reflection. It searches from the end of the selection to the end
 * of the document, or backward from the start of the document to the start of the selection, and
 * selects the hit. The search text and flags come from the viewer's FindText and FindTextOptions
 * dependency properties, which the toolbar's option check boxes write. Page commands go through
 * ExecuteHandler and QueryEnabledHandler, which snap a two-page view to the first page of a
 * spread.
 */
using Microsoft.FSharp.Core;
using System;
using System.Windows.Documents;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Collections.Concurrent;
using System.Reflection;
using System.Reflection.Emit;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core.CompilerServices;
using static PowerShellSE.Lib;

namespace PowerShellSE
{
    #region PowerShellSE.DocumentHelper
    [Serializable]
    [AbstractClass]
    [Sealed]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    internal static class DocumentHelper
    {
        /// <summary>
        /// Null until the first Find looks it up, then reused by every later call.
        /// </summary>
        internal static System.Reflection.MethodInfo _findMethod;

        static DocumentHelper()
        {
            Assets.HelpViewBindings.PendingCount = 0;
        }

        /// Finds the viewer's FindText after (or, reversed, before) its selection with WPF's own find engine, and selects it.
        internal static bool Find(FlowDocumentTwoPageViewer viewer, bool reverse)
        {
            FlowDocument doc = viewer.Document as FlowDocument;
            // With no flow document or an empty search text, Find returns false and leaves the
            // selection untouched.
            if (doc == null || viewer.FindText.Length == 0)
            {
                return false;
            }
            if (_findMethod == null)
            {
                // The method is found by its name and parameter count in the assembly that defines
                // FrameworkElement.
                _findMethod = Array.Find(typeof(FrameworkElement).Assembly.GetType("System.Windows.Documents.TextFindEngine").GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic), m => m.Name == "Find" && m.GetParameters().Length == 5);
            }
            TextSelection selection = viewer.Selection;
            // The viewer's options are combined with FindInReverse when the search goes backward;
            // for example, MatchCase with reverse gives 3.
            FindFlags flags = viewer.FindTextOptions | (reverse ? FindFlags.FindInReverse : FindFlags.None);
            // The arguments are start, end, text, flags and culture. The local flags are converted
            // with Enum.ToObject into the parameter's own enum type, so their numeric values must
            // match that type bit for bit.
            TextRange found = _findMethod.Invoke(null, new object[] { reverse ? doc.ContentStart : selection.End, reverse ? selection.Start : doc.ContentEnd, viewer.FindText, Enum.ToObject(_findMethod.GetParameters()[3].ParameterType, (int)flags), CultureInfo.CurrentCulture }) as TextRange;
            // When nothing matches, Find returns false and the selection stays where it was.
            if (found == null)
            {
                return false;
            }
            selection.Select(found.Start, found.End);
            // Scrolls the paragraph of the hit into view; a hit that is not inside a paragraph is
            // selected without scrolling.
            found.Start.Paragraph?.BringIntoView();
            return true;
        }
    }

    /// The find options of WPF's find engine (MS.Internal.Documents.FindFlags).
    [Flags]
    public enum FindFlags
    {
        /// <summary>
        /// Bit flags that can be combined; for example, 5 means match case and whole words only.
        /// </summary>
        None = 0,
        MatchCase = 1,
        FindInReverse = 2,
        FindWholeWordsOnly = 4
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
            // Makes the theme style lookup use this type and gives CanGoToNextPage the
            // NextPageCoercer coercion. The static constructor already calls Init, and WPF rejects
            // a second metadata override for the same type.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(FlowDocumentTwoPageViewer), new FrameworkPropertyMetadata(typeof(FlowDocumentTwoPageViewer)));

            DocumentViewerBase.CanGoToNextPagePropertyKey.OverrideMetadata(typeof(FlowDocumentTwoPageViewer), new FrameworkPropertyMetadata(false, (PropertyChangedCallback)null, new CoerceValueCallback(new Assets.HelpViewBindings.NextPageCoercer().Invoke)));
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
                // A null value reads as an empty string, so Find's length test never sees null.
                object value = this.@this.contents.GetValue(FindTextProperty);

                if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<object>(value, null))
                {
                    return string.Empty;
                }

                return value.ToString();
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
                // Unboxes the stored value; the registered default is FindFlags.None.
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

        internal IDisposable _paginationCompleted;

        /// <summary>
        /// Static and shared by all viewers: 0 until the first viewer binds the page commands, then
        /// 1.
        /// </summary>
        internal static int _commandsBound;

        static FlowDocumentTwoPageViewer()
        {
            Assets.HelpViewBindings.PendingCount = 0;
            // Changing IsTwoPageViewEnabled re-coerces CanGoToNextPage, so the next-page state is
            // evaluated again with the new page step.
            _isTwoPageViewEnabledProperty = DependencyProperty.Register("IsTwoPageViewEnabled", typeof(bool), typeof(FlowDocumentTwoPageViewer), new FrameworkPropertyMetadata(false, (d, e) => d.CoerceValue(CanGoToNextPageProperty)));
            _findTextProperty = DependencyProperty.Register("FindText", typeof(string), typeof(FlowDocumentTwoPageViewer), new FrameworkPropertyMetadata(string.Empty));
            _findTextOptionsProperty = DependencyProperty.Register("FindTextOptions", typeof(FindFlags), typeof(FlowDocumentTwoPageViewer), new FrameworkPropertyMetadata(FindFlags.None));
            // Runs after the properties are registered, once per type.
            Init();
        }

        /// A page viewer that shows one page or, two-page view on, a spread of two, with page buttons below.
        public FlowDocumentTwoPageViewer()
        {
            this.@this = new Microsoft.FSharp.Core.FSharpRef<FlowDocumentTwoPageViewer>(null);
            this.@this.contents = this;
            // Each viewer gets a freshly built template instead of a theme template.
            this.Template = CreateTemplate();
            // The five navigation commands are bound only once per process, by the first viewer
            // that is constructed.
            if (_commandsBound == 0)
            {
                _commandsBound = 1;
                foreach (RoutedUICommand command in new[] { NavigationCommands.NextPage, NavigationCommands.PreviousPage, NavigationCommands.FirstPage, NavigationCommands.LastPage, NavigationCommands.GoToPage })
                {
                    new Assets.HelpViewBindings.CommandOwnerBinder(this, typeof(FlowDocumentTwoPageViewer)).Invoke(command);
                }
            }
            // Attaches a DocumentModelChangedHandler observer for this viewer through the
            // HelpViewBindings DataContext subscriber pair.
            CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<DependencyPropertyChangedEventHandler, DependencyPropertyChangedEventArgs>(new Assets.HelpViewBindings.DataContextChangedSubscriber(this), new Assets.HelpViewBindings.DataContextChangedUnsubscriber(this), new Assets.HelpViewBindings.PropertyChangedHandlerFactory()), new Assets.HelpViewBindings.DocumentModelChangedHandler(this));
        }

        static ControlTemplate CreateTemplate()
        {
            FrameworkElementFactory first = new FrameworkElementFactory(typeof(DocumentPageView));
            // The first page view is the master page at index 0; the second sits at index 1 in the
            // next column.
            first.SetValue(DocumentPageView.PageNumberProperty, 0);
            first.SetValue(DocumentViewerBase.IsMasterPageProperty, true);
            FrameworkElementFactory second = new FrameworkElementFactory(typeof(DocumentPageView));
            second.SetValue(DocumentPageView.PageNumberProperty, 1);
            second.SetValue(Grid.ColumnProperty, 1);
            // The second page shows only while the templated viewer's IsTwoPageViewEnabled is
            // true; when it is false, the converter collapses it.
            second.SetBinding(UIElement.VisibilityProperty, new Binding("IsTwoPageViewEnabled") { RelativeSource = RelativeSource.TemplatedParent, Converter = new BooleanToVisibilityConverter() });
            FrameworkElementFactory pages = new FrameworkElementFactory(typeof(UniformGrid));
            pages.SetValue(UniformGrid.RowsProperty, 1);
            pages.AppendChild(first);
            pages.AppendChild(second);
            FrameworkElementFactory bar = new FrameworkElementFactory(typeof(StackPanel));
            bar.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            bar.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center);
            bar.SetValue(DockPanel.DockProperty, Dock.Bottom);
            bar.AppendChild(PageButton("<", NavigationCommands.PreviousPage));
            FrameworkElementFactory page = new FrameworkElementFactory(typeof(TextBlock));
            page.SetValue(FrameworkElement.MarginProperty, new Thickness(8, 2, 8, 2));
            // Shows the master page number over the page count, such as "3 / 10".
            MultiBinding text = new MultiBinding { StringFormat = "{0} / {1}" };
            text.Bindings.Add(new Binding("MasterPageNumber") { RelativeSource = RelativeSource.TemplatedParent });
            text.Bindings.Add(new Binding("PageCount") { RelativeSource = RelativeSource.TemplatedParent });
            page.SetBinding(TextBlock.TextProperty, text);
            bar.AppendChild(page);
            bar.AppendChild(PageButton(">", NavigationCommands.NextPage));
            FrameworkElementFactory root = new FrameworkElementFactory(typeof(DockPanel));
            // The bar is added first and docked to the bottom; the page area is added last and
            // fills the remaining space.
            root.AppendChild(bar);
            // The adorner layer of the pages is where the viewer attaches its text editor, which keeps the selection that Find starts from.
            FrameworkElementFactory adorner = new FrameworkElementFactory(typeof(AdornerDecorator));
            adorner.AppendChild(pages);
            root.AppendChild(adorner);
            // The template is typed to this viewer, so the bindings resolve against this viewer.
            return new ControlTemplate(typeof(FlowDocumentTwoPageViewer)) { VisualTree = root };
        }

        static FrameworkElementFactory PageButton(string text, RoutedUICommand command)
        {
            FrameworkElementFactory button = new FrameworkElementFactory(typeof(Button));
            button.SetValue(ContentControl.ContentProperty, text);
            button.SetValue(ButtonBase.CommandProperty, command);
            button.SetValue(FrameworkElement.MinWidthProperty, 24.0);
            return button;
        }

        internal static object CoerceCanGoToNextPage(DependencyObject d, object baseValue)
        {
            // The coerced value ignores baseValue and comes entirely from IsNextPageAvailable.
            return Assets.HelpViewBindings.IsNextPageAvailable(d, null);
        }

        /// Page commands of the viewer that sent them; two-page view steps by spreads (1, 3, 5, ...).
        internal void ExecuteHandler(object sender, ExecutedRoutedEventArgs e)
        {
            // The handler works on the viewer that sent the command, not on this instance; any
            // other sender type throws InvalidCastException.
            FlowDocumentTwoPageViewer viewer = (FlowDocumentTwoPageViewer)sender;
            // The step is two in two-page view and one otherwise.
            int step = viewer.IsTwoPageViewEnabled ? 2 : 1;
            int page = viewer.MasterPageNumber;
            if (e.Command == NavigationCommands.NextPage)
            {
                // For example, with a two-page view, 7 pages and master page 3, NextPage gives
                // min(7, 5) = 5.
                page = Math.Min(viewer.PageCount, page + step);
            }
            else if (e.Command == NavigationCommands.PreviousPage)
            {
                page = Math.Max(1, page - step);
            }
            else if (e.Command == NavigationCommands.FirstPage)
            {
                page = 1;
            }
            else if (e.Command == NavigationCommands.LastPage)
            {
                page = viewer.PageCount;
            }
            else
            {
                // GoToPage takes its page number from the command parameter's text; a failed parse
                // leaves 0, which the clamp below raises to 1.
                int.TryParse(Convert.ToString(e.Parameter), out page);
            }
            // The page is clamped to the range 1 to PageCount and then snapped down to the start
            // of its spread. In a two-page view, page 4 becomes (3 / 2) * 2 + 1 = 3; with a step
            // of 1 the page is unchanged. With a PageCount of 0 the result is page 1.
            viewer.GoToPage((Math.Max(1, Math.Min(viewer.PageCount, page)) - 1) / step * step + 1);
            e.Handled = true;
        }

        internal void QueryEnabledHandler(object sender, CanExecuteRoutedEventArgs e)
        {
            FlowDocumentTwoPageViewer viewer = (FlowDocumentTwoPageViewer)sender;
            // Next and Last follow CanGoToNextPage, Previous and First follow CanGoToPreviousPage,
            // and GoToPage needs at least one page.
            if (e.Command == NavigationCommands.NextPage || e.Command == NavigationCommands.LastPage)
            {
                e.CanExecute = viewer.CanGoToNextPage;
            }
            else if (e.Command == NavigationCommands.PreviousPage || e.Command == NavigationCommands.FirstPage)
            {
                e.CanExecute = viewer.CanGoToPreviousPage;
            }
            else
            {
                e.CanExecute = viewer.PageCount > 0;
            }
            e.Handled = true;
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

        /// <summary>
        /// Shown only while the Options toggle is checked.
        /// </summary>
        internal Grid _findOptionsGrid;

        /// <summary>
        /// StaysOpen is false, so a click outside the "not found" message closes it.
        /// </summary>
        internal System.Windows.Controls.Primitives.Popup _findMessage;

        /// The help page: a find box with options above the viewer of the page (the DataContext, a DocumentModel).
        public FindToolBar()
        {
            this.@this = new Microsoft.FSharp.Core.FSharpRef<FindToolBar>(null);
            this.@this.contents = this;
            TextBox find = new TextBox { MinWidth = 160 };
            ToggleButton options = new ToggleButton { Content = "Options", Margin = new Thickness(4, 0, 0, 0) };
            CheckBox matchCase = new CheckBox { Content = "Match case" };
            CheckBox wholeWord = new CheckBox { Content = "Whole words", Margin = new Thickness(8, 0, 0, 0) };
            // Each click rebuilds the flags from both check boxes, so checking both gives
            // MatchCase | FindWholeWordsOnly = 5, and the value goes to FindTextOptions.
            RoutedEventHandler setOptions = (s, e) => this.FindTextOptions = (matchCase.IsChecked == true ? FindFlags.MatchCase : FindFlags.None) | (wholeWord.IsChecked == true ? FindFlags.FindWholeWordsOnly : FindFlags.None);
            matchCase.Click += setOptions;
            wholeWord.Click += setOptions;
            this._findOptionsGrid = new Grid { Margin = new Thickness(0, 4, 0, 0) };
            // The binding uses the toggle button itself as its source; when the toggle is
            // unchecked, the converter collapses the grid.
            this._findOptionsGrid.SetBinding(UIElement.VisibilityProperty, new Binding("IsChecked") { Source = options, Converter = new BooleanToVisibilityConverter() });
            StackPanel optionRow = new StackPanel { Orientation = Orientation.Horizontal };
            optionRow.Children.Add(matchCase);
            optionRow.Children.Add(wholeWord);
            this._findOptionsGrid.Children.Add(optionRow);
            this._findMessage = new System.Windows.Controls.Primitives.Popup { PlacementTarget = find, StaysOpen = false, Child = new Border { Background = SystemColors.InfoBrush, BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1), Padding = new Thickness(4), Child = new TextBlock { Text = "The text was not found." } } };
            StackPanel findRow = new StackPanel { Orientation = Orientation.Horizontal };
            findRow.Children.Add(new TextBlock { Text = "Find: ", VerticalAlignment = VerticalAlignment.Center });
            findRow.Children.Add(find);
            findRow.Children.Add(options);
            // The wrapper is not focusable, so focus goes to the viewer inside it rather than to
            // the host.
            ContentControl host = new ContentControl { Content = new FlowDocumentTwoPageViewer(), Focusable = false };
            ((FlowDocumentTwoPageViewer)host.Content).SetBinding(FlowDocumentTwoPageViewer.IsTwoPageViewEnabledProperty, new Binding("IsTwoPageViewEnabled") { Source = Assets.HelpViewBindings.CachedHelp._model, Mode = BindingMode.OneWay });
            DockPanel panel = new DockPanel();
            StackPanel top = new StackPanel { Margin = new Thickness(4) };
            top.Children.Add(findRow);
            top.Children.Add(this._findOptionsGrid);
            // The find area is docked to the top; the viewer host is added last and fills the
            // rest.
            DockPanel.SetDock(top, Dock.Top);
            panel.Children.Add(top);
            panel.Children.Add(host);
            this.Child = panel;
            // Observers from HelpViewBindings are attached through subscriber and unsubscriber
            // pairs. FindToolBarOpener and FindToolBarCloser go on the host, FindFocusHandler and
            // FindKeyHandler on the find box, TextBoxFocusAction on the popup, and
            // FindOptionsOpener on the options toggle.
            CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<RoutedEventHandler, RoutedEventArgs>(new Assets.HelpViewBindings.LoadedSubscriber(host), new Assets.HelpViewBindings.LoadedUnsubscriber(host), new Assets.HelpViewBindings.LoadedEventHandlerFactory()), new Assets.HelpViewBindings.FindToolBarOpener(this, host));
            CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<RoutedEventHandler, RoutedEventArgs>(new Assets.HelpViewBindings.UnloadedSubscriber(host), new Assets.HelpViewBindings.UnloadedUnsubscriber(host), new Assets.HelpViewBindings.UnloadedEventHandlerFactory()), new Assets.HelpViewBindings.FindToolBarCloser { @this = this });
            CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<DependencyPropertyChangedEventHandler, DependencyPropertyChangedEventArgs>(new Assets.HelpViewBindings.FindTextBoxFocusSubscriber(find), new Assets.HelpViewBindings.FindTextBoxFocusUnsubscriber(find), new Assets.HelpViewBindings.FindFocusChangedHandlerFactory()), new Assets.HelpViewBindings.FindFocusHandler(find));
            CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<KeyEventHandler, KeyEventArgs>(new Assets.HelpViewBindings.FindTextBoxKeyDownSubscriber(find), new Assets.HelpViewBindings.FindTextBoxKeyDownUnsubscriber(find), new Assets.HelpViewBindings.KeyEventHandlerFactory()), new Assets.HelpViewBindings.FindKeyHandler(this, find));
            CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<EventHandler, EventArgs>(new Assets.HelpViewBindings.PopupClosedSubscriber(this._findMessage), new Assets.HelpViewBindings.PopupClosedUnsubscriber(this._findMessage), new Assets.HelpViewBindings.PopupClosedEventHandlerFactory()), new Assets.HelpViewBindings.TextBoxFocusAction(find));
            CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<RoutedEventHandler, RoutedEventArgs>(new Assets.HelpViewBindings.ToggleCheckedSubscriber(options), new Assets.HelpViewBindings.ToggleCheckedUnsubscriber(options), new Assets.HelpViewBindings.CheckedEventHandlerFactory()), new Assets.HelpViewBindings.FindOptionsOpener(this, matchCase, wholeWord));
        }

        public string FindText
        {
            get
            {
                // Passes straight through to the viewer's FindText.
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
                // With no viewer, reading the options gives None and writing them is dropped.
                if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FlowDocumentTwoPageViewer>(this._viewer, null))
                {
                    return FindFlags.@None;
                }

                return this._viewer.FindTextOptions;
            }

            set
            {
                if (!Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FlowDocumentTwoPageViewer>(this._viewer, null))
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

        public DataTemplate DocumentModelTemplate
        {
            get { return this._documentModelTemplate; }
            set { this._documentModelTemplate = value; }
        }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // A DocumentModel item gets DocumentModelTemplate, which is null unless it has been
            // set; any other item falls to the base selector, which returns null.
            return item is DocumentModel ? this._documentModelTemplate : base.SelectTemplate(item, container);
        }
    }
    #endregion PowerShellSE.HelpContentTemplateSelector
}
