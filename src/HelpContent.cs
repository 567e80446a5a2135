/*
 * The help tool window. A left column holds a search box, a "Searching..." line bound to the
 * model's SearchInProgress, and a tree of found topics; a Frame to the right shows the chosen
 * page. Several events are subscribed as observables, each feeding a handler built with the
 * controls concerned: a 400 ms timer's Tick, the control's Loaded, the search box's TextChanged,
 * the tree's selection, and the frame's navigation events. Show subscribes to a page's link clicks
 * and then navigates the frame to it. ShowTopic looks a name up in the help index and falls back
 * to a "not found" page.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Navigation;
using System.Windows.Threading;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core.CompilerServices;
using Assets;

namespace PowerShellSE {
    public partial class HelpContent {
        /// The help tool window: a search box and the found topics (by module when so set) beside a frame with the chosen page.
        public HelpContent() {
            // The model is the DataContext, so the "Searching..." line's binding reads
            // SearchInProgress from it.
            _model = new HelpContentModel();
            DataContext = _model;
            TextBox search = new TextBox { Margin = new Thickness(0, 0, 0, 4) };
            TextBlock searching = new TextBlock { Text = "Searching...", FontStyle = FontStyles.Italic };
            searching.SetBinding(UIElement.VisibilityProperty, new Binding("SearchInProgress") { Converter = new BooleanToVisibilityConverter() });
            // Each node's children come from its Items, so topics can nest under group nodes;
            // every node shows its Name.
            HierarchicalDataTemplate topic = new HierarchicalDataTemplate { ItemsSource = new Binding("Items") };
            FrameworkElementFactory name = new FrameworkElementFactory(typeof(TextBlock));
            name.SetBinding(TextBlock.TextProperty, new Binding("Name"));
            topic.VisualTree = name;
            TreeView tree = new TreeView { ItemTemplate = topic, ItemsSource = _model.Items };
            DockPanel list = new DockPanel { Width = 220, Margin = new Thickness(4) };
            // Docking order matters: the search box goes on top, the searching line under it, and
            // the tree, added last, fills the rest.
            DockPanel.SetDock(search, Dock.Top);
            DockPanel.SetDock(searching, Dock.Top);
            list.Children.Add(search);
            list.Children.Add(searching);
            list.Children.Add(tree);
            // A DocumentModel page is shown inside a FindToolBar, which the template selector
            // picks for that type.
            DataTemplate page = new DataTemplate(typeof(DocumentModel)) { VisualTree = new FrameworkElementFactory(typeof(FindToolBar)) };
            // The frame's own back and forward UI is hidden; its content is chosen by the
            // selector.
            _frame = new Frame { NavigationUIVisibility = NavigationUIVisibility.Hidden, ContentTemplateSelector = new HelpContentTemplateSelector { DocumentModelTemplate = page } };
            DockPanel panel = new DockPanel();
            DockPanel.SetDock(list, Dock.Left);
            panel.Children.Add(list);
            // Added last, the frame fills the space to the right of the 220-wide list.
            panel.Children.Add(_frame);
            Child = panel;
            // The timer is created stopped. Its Tick handler gets the timer, the search box and
            // the tree, and the Loaded handler and the search box's TextChanged handler each get
            // the timer.
            DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(400) };
            CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<EventHandler, EventArgs>(new HelpViewBindings.TimerTickSubscriber(timer), new HelpViewBindings.TimerTickUnsubscriber(timer), new HelpViewBindings.TimerTickHandlerFactory()), new HelpViewBindings.SearchTimerTick(this, timer, search, tree));
            CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<RoutedEventHandler, RoutedEventArgs>(new HelpViewBindings.BorderLoadedSubscriber(this), new HelpViewBindings.BorderLoadedUnsubscriber(this), new HelpViewBindings.BorderLoadedHandlerFactory()), new HelpViewBindings.TimerStarter(timer));
            CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<TextChangedEventHandler, TextChangedEventArgs>(new HelpViewBindings.TextBoxTextChangedSubscriber(search), new HelpViewBindings.TextBoxTextChangedUnsubscriber(search), new HelpViewBindings.TextBoxTextChangedHandlerFactory()), new HelpViewBindings.SearchTimerRestarter(timer));
            CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<RoutedPropertyChangedEventHandler<object>, RoutedPropertyChangedEventArgs<object>>(new HelpViewBindings.TreeSelectionChangedSubscriber(tree), new HelpViewBindings.TreeSelectionChangedUnsubscriber(tree), new HelpViewBindings.SelectionChangedHandlerFactory()), new HelpViewBindings.HelpSelectionHandler(this));
            // Fragment navigation, navigating and navigation failures of the frame each get their
            // own handler.
            CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<FragmentNavigationEventHandler, FragmentNavigationEventArgs>(new HelpViewBindings.FragmentNavigationSubscriber(_frame), new HelpViewBindings.FragmentNavigationUnsubscriber(_frame), new HelpViewBindings.FragmentNavigationHandlerFactory()), new HelpViewBindings.FragmentNavigationSuppressor());
            CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<NavigatingCancelEventHandler, NavigatingCancelEventArgs>(new HelpViewBindings.NavigatingSubscriber(_frame), new HelpViewBindings.NavigatingUnsubscriber(_frame), new HelpViewBindings.NavigatingHandlerFactory()), new HelpViewBindings.HelpNavigatingHandler());
            CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<NavigationFailedEventHandler, NavigationFailedEventArgs>(new HelpViewBindings.NavigationFailedSubscriber(_frame), new HelpViewBindings.NavigationFailedUnsubscriber(_frame), new HelpViewBindings.NavigationFailedHandlerFactory()), new HelpViewBindings.NavigationFailedHandler());
        }

        /// Shows a page; its links to other topics open them.
        internal void Show(DocumentModel model) {
            // A new subscription is made for each model shown, with a handler that holds this
            // window.
            CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<RoutedEventHandler, RoutedEventArgs>(new HelpViewBindings.LinkClickSubscriber(model), new HelpViewBindings.LinkClickUnsubscriber(model), new HelpViewBindings.LinkClickHandlerFactory()), new HelpViewBindings.HelpLinkHandler(this));
            // The frame navigates to the model object itself, and the template selector draws it.
            _frame.Navigate(model);
        }

        /// Shows the page of the topic with that name, or the "not found" page.
        internal void ShowTopic(string name) {
            // A linear, case-insensitive scan of the index; the first match wins.
            HelpInfo help = Provider.Posh.AllHelpIndex.Values.FirstOrDefault(h => string.Equals(h.Name, name, StringComparison.OrdinalIgnoreCase));
            // The cast gives both branches of the conditional one type.
            Show(help != null ? (DocumentModel)new HelpDocumentModel(help) : new NotFoundDocumentModel(name));
        }
    }
}
