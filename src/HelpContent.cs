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
            _model = new HelpContentModel();
            DataContext = _model;
            TextBox search = new TextBox { Margin = new Thickness(0, 0, 0, 4) };
            TextBlock searching = new TextBlock { Text = "Searching...", FontStyle = FontStyles.Italic };
            searching.SetBinding(UIElement.VisibilityProperty, new Binding("SearchInProgress") { Converter = new BooleanToVisibilityConverter() });
            HierarchicalDataTemplate topic = new HierarchicalDataTemplate { ItemsSource = new Binding("Items") };
            FrameworkElementFactory name = new FrameworkElementFactory(typeof(TextBlock));
            name.SetBinding(TextBlock.TextProperty, new Binding("Name"));
            topic.VisualTree = name;
            TreeView tree = new TreeView { ItemTemplate = topic, ItemsSource = _model.Items };
            DockPanel list = new DockPanel { Width = 220, Margin = new Thickness(4) };
            DockPanel.SetDock(search, Dock.Top);
            DockPanel.SetDock(searching, Dock.Top);
            list.Children.Add(search);
            list.Children.Add(searching);
            list.Children.Add(tree);
            DataTemplate page = new DataTemplate(typeof(DocumentModel)) { VisualTree = new FrameworkElementFactory(typeof(FindToolBar)) };
            _frame = new Frame { NavigationUIVisibility = NavigationUIVisibility.Hidden, ContentTemplateSelector = new HelpContentTemplateSelector { DocumentModelTemplate = page } };
            DockPanel panel = new DockPanel();
            DockPanel.SetDock(list, Dock.Left);
            panel.Children.Add(list);
            panel.Children.Add(_frame);
            Child = panel;
            DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(400) };
            CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<EventHandler, EventArgs>(new EventBindings2.TimerTickSubscriber(timer), new EventBindings2.TimerTickUnsubscriber(timer), new EventBindings2.TimerTickHandlerFactory()), new EventBindings2.SearchTimerTick(this, timer, search, tree));
            CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<RoutedEventHandler, RoutedEventArgs>(new EventBindings2.BorderLoadedSubscriber(this), new EventBindings2.BorderLoadedUnsubscriber(this), new EventBindings2.BorderLoadedHandlerFactory()), new EventBindings2.TimerStarter(timer));
            CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<TextChangedEventHandler, TextChangedEventArgs>(new EventBindings2.TextBoxTextChangedSubscriber(search), new EventBindings2.TextBoxTextChangedUnsubscriber(search), new EventBindings2.TextBoxTextChangedHandlerFactory()), new EventBindings2.TimerHolder(timer));
            CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<RoutedPropertyChangedEventHandler<object>, RoutedPropertyChangedEventArgs<object>>(new EventBindings2.TreeSelectionChangedSubscriber(tree), new EventBindings2.TreeSelectionChangedUnsubscriber(tree), new EventBindings2.SelectionChangedHandlerFactory()), new EventBindings2.HelpSelectionHandler(this));
            CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<FragmentNavigationEventHandler, FragmentNavigationEventArgs>(new EventBindings2.FragmentNavigationSubscriber(_frame), new EventBindings2.FragmentNavigationUnsubscriber(_frame), new EventBindings2.FragmentNavigationHandlerFactory()), new EventBindings2.FragmentNavigationNoOp());
            CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<NavigatingCancelEventHandler, NavigatingCancelEventArgs>(new EventBindings2.NavigatingSubscriber(_frame), new EventBindings2.NavigatingUnsubscriber(_frame), new EventBindings2.NavigatingHandlerFactory()), new EventBindings2.HelpNavigatingHandler());
            CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<NavigationFailedEventHandler, NavigationFailedEventArgs>(new EventBindings2.NavigationFailedSubscriber(_frame), new EventBindings2.NavigationFailedUnsubscriber(_frame), new EventBindings2.NavigationFailedHandlerFactory()), new EventBindings2.NavigationFailedNoOp());
        }

        /// Shows a page; its links to other topics open them.
        internal void Show(DocumentModel model) {
            CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<RoutedEventHandler, RoutedEventArgs>(new EventBindings2.LinkClickSubscriber(model), new EventBindings2.LinkClickUnsubscriber(model), new EventBindings2.LinkClickHandlerFactory()), new EventBindings2.HelpLinkHandler(this));
            _frame.Navigate(model);
        }

        /// Shows the page of the topic with that name, or the "not found" page.
        internal void ShowTopic(string name) {
            HelpInfo help = Provider.Posh.AllHelpIndex.Values.FirstOrDefault(h => string.Equals(h.Name, name, StringComparison.OrdinalIgnoreCase));
            Show(help != null ? (DocumentModel)new HelpDocumentModel(help) : new NotFoundDocumentModel(name));
        }
    }
}
