/*
 * Lays out the editor's tool-window area for output, XAML view, locals and help, and provides the
 * adapter classes that let F# event helpers subscribe to .NET events. WindowsModel looks up named
 * rows, splitters, grids and host decorators under a root element and creates one model per host.
 * It hooks each model's PropertyChanged so any change reruns UpdateToolWindows, which collapses or
 * shows hosts and splitters, sets column widths and saves or restores the row height. Each
 * Attacher/Detacher (or Subscriber/Unsubscriber) pair adds or removes a delegate on one event
 * source. Each Factory wraps a curried callback in an Adapter whose Invoke becomes that delegate,
 * and the Closure classes hold the values their handlers capture.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.FSharp.Core;
using Assets;

namespace PowerShellSE
{
  internal static partial class EditorShell
  {
    /// <summary>
    /// Reads through to ShellServices.Windows on every access, so callers see whatever instance
    /// ShellServices holds at that moment.
    /// </summary>
    internal static EditorShell.WindowsModel Windows
    {
      get
      {
        return ShellServices.Windows;
      }
    }
    /// <summary>
    /// Forwards to ShellServices.OutputWindow on each read; nothing is cached here.
    /// </summary>
    internal static OutputWindowModel OutputWindow
    {
      get
      {
        return ShellServices.OutputWindow;
      }
    }
    /// <summary>
    /// Forwards to ShellServices.Subscription on each read.
    /// </summary>
    internal static IDisposable Subscription
    {
      get
      {
        return ShellServices.Subscription;
      }
    }
    /// <summary>
    /// Owns the layout state of the tool-window row; the hosting window must define every element
    /// name looked up in the constructor.
    /// </summary>
    [Serializable]
    internal class WindowsModel
    {
      /// <summary>
      /// Reference cell pointing back at this instance, filled as the first step of the
      /// constructor.
      /// </summary>
      internal FSharpRef<EditorShell.WindowsModel> @this;
      /// <summary>
      /// Height restored when the area reappears; it starts at one star, so an area that begins
      /// hidden first opens at 1* of the grid.
      /// </summary>
      internal System.Windows.GridLength _lastToolsRowHeight;
      internal System.Windows.Controls.RowDefinition _toolWindowRow;
      internal System.Windows.Controls.RowDefinition _editorAndToolsRow;
      internal System.Windows.Controls.GridSplitter _editorAndToolsSplitter;
      internal System.Windows.Controls.Grid _toolWindowGrid;
      internal System.Windows.Controls.GridSplitter _outputAndLocalsSplitter;
      internal System.Windows.Controls.GridSplitter _localsAndHelpSplitter;
      internal System.Windows.Controls.Grid _localsGrid;
      internal System.Windows.Controls.Grid _helpViewGrid;
      internal ToolWindowModel _output;
      internal ContentToolWindowModel _xamlView;
      internal ToolWindowModel _locals;
      internal ToolWindowModel _help;
      /// <summary>
      /// Stays 0 until all four tool-window models exist; the getters below throw through FailInit
      /// while it is below 1.
      /// </summary>
      internal int initStage;
      /// Takes the tool-window area's rows, splitters and grids from the main window by name and gives each tool
      /// window its place; shows, hides and sizes the area as the models' IsVisible change.
      internal WindowsModel(FrameworkElement root)
      {
        this.@this = new FSharpRef<EditorShell.WindowsModel>(null);
        // The cell is created empty and then pointed at this, so it holds the instance before any
        // field is set.
        this.@this.contents = this;
        this._lastToolsRowHeight = new GridLength(1.0, GridUnitType.Star);
        // FindName searches root's name scope, and the cast throws InvalidCastException if a name
        // resolves to an element of another type.
        this._toolWindowRow = (RowDefinition)root.FindName("toolWindowRow");
        this._editorAndToolsRow = (RowDefinition)root.FindName("editorAndToolsRow");
        this._editorAndToolsSplitter = (GridSplitter)root.FindName("editorAndToolsSplitter");
        this._toolWindowGrid = (Grid)root.FindName("toolWindowGrid");
        this._outputAndLocalsSplitter = (GridSplitter)root.FindName("outputAndLocalsSplitter");
        this._localsAndHelpSplitter = (GridSplitter)root.FindName("localsAndHelpSplitter");
        this._localsGrid = (Grid)root.FindName("localsGrid");
        this._helpViewGrid = (Grid)root.FindName("helpViewGrid");
        // Each tool window is bound to a Decorator host, and UpdateToolWindows collapses or shows
        // that host through Parent.
        this._output = new ToolWindowModel { Parent = (System.Windows.Controls.Decorator)root.FindName("OutputHost") };
        // ContentToolWindowModel must derive from ToolWindowModel, since it goes into the
        // ToolWindowModel array below.
        this._xamlView = new ContentToolWindowModel { Parent = (System.Windows.Controls.Decorator)root.FindName("XamlViewHost") };
        this._locals = new ToolWindowModel { Parent = (System.Windows.Controls.Decorator)root.FindName("LocalsHost") };
        this._help = new ToolWindowModel { Parent = (System.Windows.Controls.Decorator)root.FindName("HelpHost") };
        // Marked initialised before subscribing, so any model change raised from here on sees all
        // four fields set.
        this.initStage = 1;
        // One subscription per model. CreateEvent builds an event from the attacher, detacher and
        // handler factory for that model, and the lambda ignores the arguments, so a change to any
        // property, not only IsVisible, reruns the layout.
        foreach (ToolWindowModel model in new ToolWindowModel[] { this._output, this._xamlView, this._locals, this._help })
        {
          Microsoft.FSharp.Control.CommonExtensions.AddToObservable<PropertyChangedEventArgs>(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<PropertyChangedEventHandler, PropertyChangedEventArgs>(new EditorShell.PropertyChangedAttacher(model), new EditorShell.PropertyChangedDetacher(model), new EditorShell.PropertyChangedHandlerFactory()), FuncConvert.ToFSharpFunc<PropertyChangedEventArgs>(e => this.UpdateToolWindows()));
        }
        // Initial sync so the grid matches the models' starting visibility before any change
        // fires.
        this.UpdateToolWindows();
      }
      /// Shows the places of the visible tool windows; the area takes back its last height when one shows and
      /// keeps its height in _lastToolsRowHeight when the last one hides.
      internal void UpdateToolWindows()
      {
        bool output = this._output.IsVisible;
        bool locals = this._locals.IsVisible;
        // The right-hand column is needed if either the help or the XAML view is visible.
        bool help = this._help.IsVisible || this._xamlView.IsVisible;
        bool any = output || locals || help;
        Show(this._output.Parent, output);
        Show(this._localsGrid, locals);
        Show(this._helpViewGrid, help);
        // Inside the shared column, each of the two hosts is shown or collapsed on its own flag.
        Show(this._help.Parent, this._help.IsVisible);
        Show(this._xamlView.Parent, this._xamlView.IsVisible);
        // The first splitter appears only when output has a visible neighbour to its right; the
        // second only when both locals and the help column are visible.
        Show(this._outputAndLocalsSplitter, output && (locals || help));
        Show(this._localsAndHelpSplitter, locals && help);
        // The splitter between editor and tools shows whenever at least one tool window is
        // visible.
        Show(this._editorAndToolsSplitter, any);
        // Only columns 0, 2 and 4 are sized, so the grid needs at least five column definitions or
        // the indexer throws.
        ColumnDefinitionCollection columns = this._toolWindowGrid.ColumnDefinitions;
        // Visible panes share space by star weight. For example, output and help visible with
        // locals hidden gives 2*, 0*, 1*, so output takes two thirds and help one third.
        columns[0].Width = new GridLength(output ? 2.0 : 0.0, GridUnitType.Star);
        columns[2].Width = new GridLength(locals ? 1.0 : 0.0, GridUnitType.Star);
        columns[4].Width = new GridLength(help ? 1.0 : 0.0, GridUnitType.Star);
        // Compares only the numeric Value and not the unit, so a 0-pixel and a 0-star height both
        // count as closed.
        if (any && this._toolWindowRow.Height.Value == 0.0)
        {
          // Example: the row was 200 px when the last window hid, so showing any window brings it
          // back to 200 px.
          this._toolWindowRow.Height = this._lastToolsRowHeight;
        }
        else if (!any && this._toolWindowRow.Height.Value != 0.0)
        {
          // Saves the user's current height, including any splitter drag, before closing the row
          // so it can be restored later.
          this._lastToolsRowHeight = this._toolWindowRow.Height;
          // GridLength(0.0) is a 0-pixel height, which gives the row no space at all.
          this._toolWindowRow.Height = new GridLength(0.0);
        }
      }
      /// <summary>
      /// Collapsed removes the element from layout, unlike Hidden, which would still reserve its
      /// space.
      /// </summary>
      static void Show(UIElement element, bool visible)
      {
        element.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
      }
      /// <summary>
      /// Returns the output model, or throws through FailInit if read before initialisation has
      /// finished.
      /// </summary>
      internal ToolWindowModel Output
      {
        get
        {
          if (initStage < 1)
          {
            Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
          }
          return _output;
        }
      }
      /// <summary>
      /// Returns the XAML view model, with the same initialisation guard.
      /// </summary>
      internal ContentToolWindowModel XamlView
      {
        get
        {
          if (initStage < 1)
          {
            Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
          }
          return _xamlView;
        }
      }
      /// <summary>
      /// Returns the locals model, with the same initialisation guard.
      /// </summary>
      internal ToolWindowModel Locals
      {
        get
        {
          if (initStage < 1)
          {
            Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
          }
          return _locals;
        }
      }
      /// <summary>
      /// Returns the help model, with the same initialisation guard.
      /// </summary>
      internal ToolWindowModel Help
      {
        get
        {
          if (initStage < 1)
          {
            Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
          }
          return _help;
        }
      }
    }
    /// <summary>
    /// Add function for CreateEvent: Invoke attaches the given delegate to the target's
    /// PropertyChanged.
    /// </summary>
    internal class PropertyChangedAttacher : FSharpFunc<PropertyChangedEventHandler, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public INotifyPropertyChanged eventTarget;
      internal PropertyChangedAttacher(INotifyPropertyChanged eventTarget)
      {
        this.eventTarget = eventTarget;
      }
      public override Unit Invoke(PropertyChangedEventHandler eventDelegate)
      {
        this.eventTarget.PropertyChanged += eventDelegate;
        // Unit is represented as null, so returning null is the unit result.
        return null;
      }
    }
    /// <summary>
    /// Remove function paired with PropertyChangedAttacher; it detaches the same delegate instance
    /// that was attached.
    /// </summary>
    internal class PropertyChangedDetacher : FSharpFunc<PropertyChangedEventHandler, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public INotifyPropertyChanged eventTarget;
      internal PropertyChangedDetacher(INotifyPropertyChanged eventTarget)
      {
        this.eventTarget = eventTarget;
      }
      public override Unit Invoke(PropertyChangedEventHandler eventDelegate)
      {
        this.eventTarget.PropertyChanged -= eventDelegate;
        return null;
      }
    }
    /// <summary>
    /// Turns a curried F# callback taking sender and then args into an (object,
    /// PropertyChangedEventArgs) method that can be bound to a delegate.
    /// </summary>
    [Serializable]
    internal sealed class PropertyChangedHandlerAdapter
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback;
      public PropertyChangedHandlerAdapter(FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback)
      {
        this.callback = callback;
      }
      internal void Invoke(object sender, PropertyChangedEventArgs e)
      {
        // InvokeFast applies both arguments in one call instead of first building a partial
        // application for the sender.
        FSharpFunc<object, PropertyChangedEventArgs>.InvokeFast<Unit>(this.callback, sender, e);
      }
    }
    /// <summary>
    /// Handler factory for CreateEvent: each call wraps the callback in a new adapter and returns a
    /// delegate bound to its Invoke.
    /// </summary>
    [Serializable]
    internal class PropertyChangedHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>>, PropertyChangedEventHandler>
    {
      internal PropertyChangedHandlerFactory()
      {
      }
      public override PropertyChangedEventHandler Invoke(FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback)
      {
        return new PropertyChangedEventHandler(new EditorShell.PropertyChangedHandlerAdapter(callback).Invoke);
      }
    }
    /// <summary>
    /// Same attach step as PropertyChangedAttacher, kept as a separate type for a different
    /// subscription site.
    /// </summary>
    internal class ModelPropertyChangedAttacher : FSharpFunc<PropertyChangedEventHandler, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public INotifyPropertyChanged eventTarget;
      internal ModelPropertyChangedAttacher(INotifyPropertyChanged eventTarget)
      {
        this.eventTarget = eventTarget;
      }
      public override Unit Invoke(PropertyChangedEventHandler eventDelegate)
      {
        this.eventTarget.PropertyChanged += eventDelegate;
        return null;
      }
    }
    /// <summary>
    /// Removes the delegate added through ModelPropertyChangedAttacher.
    /// </summary>
    internal class ModelPropertyChangedDetacher : FSharpFunc<PropertyChangedEventHandler, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public INotifyPropertyChanged eventTarget;
      internal ModelPropertyChangedDetacher(INotifyPropertyChanged eventTarget)
      {
        this.eventTarget = eventTarget;
      }
      public override Unit Invoke(PropertyChangedEventHandler eventDelegate)
      {
        this.eventTarget.PropertyChanged -= eventDelegate;
        return null;
      }
    }
    /// <summary>
    /// Adapter for curried PropertyChanged callbacks, matching PropertyChangedHandlerAdapter.
    /// </summary>
    [Serializable]
    internal sealed class ModelPropertyChangedHandlerAdapter
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback;
      public ModelPropertyChangedHandlerAdapter(FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback)
      {
        this.callback = callback;
      }
      internal void Invoke(object sender, PropertyChangedEventArgs e)
      {
        FSharpFunc<object, PropertyChangedEventArgs>.InvokeFast<Unit>(this.callback, sender, e);
      }
    }
    /// <summary>
    /// Builds a PropertyChangedEventHandler from a curried callback through a new
    /// ModelPropertyChangedHandlerAdapter.
    /// </summary>
    [Serializable]
    internal class ModelPropertyChangedHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>>, PropertyChangedEventHandler>
    {
      internal ModelPropertyChangedHandlerFactory()
      {
      }
      public override PropertyChangedEventHandler Invoke(FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback)
      {
        return new PropertyChangedEventHandler(new EditorShell.ModelPropertyChangedHandlerAdapter(callback).Invoke);
      }
    }
    /// <summary>
    /// Attaches a mouse-button handler to the list view's MouseDoubleClick event.
    /// </summary>
    internal class ListViewDoubleClickAttacher : FSharpFunc<MouseButtonEventHandler, Unit>
    {
      public ListView view;
      internal ListViewDoubleClickAttacher(ListView view)
      {
        this.view = view;
      }
      public override Unit Invoke(MouseButtonEventHandler eventDelegate)
      {
        this.view.MouseDoubleClick += eventDelegate;
        return null;
      }
    }
    /// <summary>
    /// Detaches the handler from MouseDoubleClick; it must be the same delegate instance, or
    /// nothing is removed.
    /// </summary>
    internal class ListViewDoubleClickDetacher : FSharpFunc<MouseButtonEventHandler, Unit>
    {
      public ListView view;
      internal ListViewDoubleClickDetacher(ListView view)
      {
        this.view = view;
      }
      public override Unit Invoke(MouseButtonEventHandler eventDelegate)
      {
        this.view.MouseDoubleClick -= eventDelegate;
        return null;
      }
    }
    /// <summary>
    /// Forwards sender and MouseButtonEventArgs to a curried F# callback.
    /// </summary>
    [Serializable]
    internal sealed class MouseButtonEventHandlerAdapter
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<object, FSharpFunc<MouseButtonEventArgs, Unit>> callback;
      public MouseButtonEventHandlerAdapter(FSharpFunc<object, FSharpFunc<MouseButtonEventArgs, Unit>> callback)
      {
        this.callback = callback;
      }
      internal void Invoke(object sender, MouseButtonEventArgs e)
      {
        FSharpFunc<object, MouseButtonEventArgs>.InvokeFast<Unit>(this.callback, sender, e);
      }
    }
    /// <summary>
    /// Turns a curried callback into a MouseButtonEventHandler through a fresh adapter on each
    /// call.
    /// </summary>
    [Serializable]
    internal class MouseButtonEventHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<MouseButtonEventArgs, Unit>>, MouseButtonEventHandler>
    {
      internal MouseButtonEventHandlerFactory()
      {
      }
      public override MouseButtonEventHandler Invoke(FSharpFunc<object, FSharpFunc<MouseButtonEventArgs, Unit>> callback)
      {
        return new MouseButtonEventHandler(new EditorShell.MouseButtonEventHandlerAdapter(callback).Invoke);
      }
    }
    /// <summary>
    /// Attaches a routed handler to the text box's LostFocus event.
    /// </summary>
    internal class TextBoxLostFocusAttacher : FSharpFunc<RoutedEventHandler, Unit>
    {
      public TextBox tb;
      internal TextBoxLostFocusAttacher(TextBox tb)
      {
        this.tb = tb;
      }
      public override Unit Invoke(RoutedEventHandler eventDelegate)
      {
        this.tb.LostFocus += eventDelegate;
        return null;
      }
    }
    /// <summary>
    /// Detaches the matching LostFocus handler.
    /// </summary>
    internal class TextBoxLostFocusDetacher : FSharpFunc<RoutedEventHandler, Unit>
    {
      public TextBox tb;
      internal TextBoxLostFocusDetacher(TextBox tb)
      {
        this.tb = tb;
      }
      public override Unit Invoke(RoutedEventHandler eventDelegate)
      {
        this.tb.LostFocus -= eventDelegate;
        return null;
      }
    }
    /// <summary>
    /// Forwards sender and RoutedEventArgs to a curried F# callback.
    /// </summary>
    [Serializable]
    internal sealed class RoutedEventHandlerAdapter
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<object, FSharpFunc<RoutedEventArgs, Unit>> callback;
      public RoutedEventHandlerAdapter(FSharpFunc<object, FSharpFunc<RoutedEventArgs, Unit>> callback)
      {
        this.callback = callback;
      }
      internal void Invoke(object sender, RoutedEventArgs e)
      {
        FSharpFunc<object, RoutedEventArgs>.InvokeFast<Unit>(this.callback, sender, e);
      }
    }
    /// <summary>
    /// Wraps a curried callback as a RoutedEventHandler through a new adapter.
    /// </summary>
    [Serializable]
    internal class RoutedEventHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<RoutedEventArgs, Unit>>, RoutedEventHandler>
    {
      internal RoutedEventHandlerFactory()
      {
      }
      public override RoutedEventHandler Invoke(FSharpFunc<object, FSharpFunc<RoutedEventArgs, Unit>> callback)
      {
        return new RoutedEventHandler(new EditorShell.RoutedEventHandlerAdapter(callback).Invoke);
      }
    }
    internal partial class TextBoxOldValueClosure : FSharpFunc<RoutedEventArgs, Unit>
    {
      /// <summary>
      /// Captured state for a handler taking RoutedEventArgs: the text box and a value kept with
      /// it, typed as object.
      /// </summary>
      public TextBox tb;
      public object oldValue;
      internal TextBoxOldValueClosure(TextBox tb, object oldValue)
      {
        this.tb = tb;
        this.oldValue = oldValue;
      }
    }
    /// <summary>
    /// Attaches a key handler to the text box's KeyDown event.
    /// </summary>
    internal class TextBoxKeyDownAttacher : FSharpFunc<KeyEventHandler, Unit>
    {
      public TextBox tb;
      internal TextBoxKeyDownAttacher(TextBox tb)
      {
        this.tb = tb;
      }
      public override Unit Invoke(KeyEventHandler eventDelegate)
      {
        this.tb.KeyDown += eventDelegate;
        return null;
      }
    }
    /// <summary>
    /// Detaches the matching KeyDown handler.
    /// </summary>
    internal class TextBoxKeyDownDetacher : FSharpFunc<KeyEventHandler, Unit>
    {
      public TextBox tb;
      internal TextBoxKeyDownDetacher(TextBox tb)
      {
        this.tb = tb;
      }
      public override Unit Invoke(KeyEventHandler eventDelegate)
      {
        this.tb.KeyDown -= eventDelegate;
        return null;
      }
    }
    /// <summary>
    /// Forwards sender and KeyEventArgs to a curried F# callback in one InvokeFast call.
    /// </summary>
    [Serializable]
    internal sealed class KeyEventHandlerAdapter
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<object, FSharpFunc<KeyEventArgs, Unit>> callback;
      public KeyEventHandlerAdapter(FSharpFunc<object, FSharpFunc<KeyEventArgs, Unit>> callback)
      {
        this.callback = callback;
      }
      internal void Invoke(object sender, KeyEventArgs e)
      {
        FSharpFunc<object, KeyEventArgs>.InvokeFast<Unit>(this.callback, sender, e);
      }
    }
    /// <summary>
    /// Wraps a curried callback as a KeyEventHandler through a new KeyEventHandlerAdapter.
    /// </summary>
    [Serializable]
    internal class KeyEventHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<KeyEventArgs, Unit>>, KeyEventHandler>
    {
      internal KeyEventHandlerFactory()
      {
      }
      public override KeyEventHandler Invoke(FSharpFunc<object, FSharpFunc<KeyEventArgs, Unit>> callback)
      {
        return new KeyEventHandler(new EditorShell.KeyEventHandlerAdapter(callback).Invoke);
      }
    }
    internal partial class TextBoxKeyDownClosure : FSharpFunc<KeyEventArgs, Unit>
    {
      /// <summary>
      /// Captured state for a KeyDown handler: the windows model and the text box the keys arrive
      /// on.
      /// </summary>
      public EditorShell.WindowsModel windows;
      public TextBox tb;
      internal TextBoxKeyDownClosure(EditorShell.WindowsModel windows, TextBox tb)
      {
        this.windows = windows;
        this.tb = tb;
      }
    }
    internal partial class ListViewDoubleClickClosure : FSharpFunc<MouseButtonEventArgs, Unit>
    {
      /// <summary>
      /// Captured state for a double-click handler: the windows model and the list view that was
      /// clicked.
      /// </summary>
      public EditorShell.WindowsModel windows;
      public ListView view;
      internal ListViewDoubleClickClosure(EditorShell.WindowsModel windows, ListView view)
      {
        this.windows = windows;
        this.view = view;
      }
    }
    /// <summary>
    /// Another PropertyChanged add function, identical in behaviour to PropertyChangedAttacher.
    /// </summary>
    internal class PropertyChangedSubscriber : FSharpFunc<PropertyChangedEventHandler, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public INotifyPropertyChanged eventTarget;
      internal PropertyChangedSubscriber(INotifyPropertyChanged eventTarget)
      {
        this.eventTarget = eventTarget;
      }
      public override Unit Invoke(PropertyChangedEventHandler eventDelegate)
      {
        this.eventTarget.PropertyChanged += eventDelegate;
        return null;
      }
    }
    /// <summary>
    /// Removes the delegate added through PropertyChangedSubscriber.
    /// </summary>
    internal class PropertyChangedUnsubscriber : FSharpFunc<PropertyChangedEventHandler, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public INotifyPropertyChanged eventTarget;
      internal PropertyChangedUnsubscriber(INotifyPropertyChanged eventTarget)
      {
        this.eventTarget = eventTarget;
      }
      public override Unit Invoke(PropertyChangedEventHandler eventDelegate)
      {
        this.eventTarget.PropertyChanged -= eventDelegate;
        return null;
      }
    }
    /// <summary>
    /// Adapter from a curried callback to the (object, PropertyChangedEventArgs) shape.
    /// </summary>
    [Serializable]
    internal sealed class PropertyChangedArgsAdapter
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback;
      public PropertyChangedArgsAdapter(FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback)
      {
        this.callback = callback;
      }
      internal void Invoke(object sender, PropertyChangedEventArgs e)
      {
        FSharpFunc<object, PropertyChangedEventArgs>.InvokeFast<Unit>(this.callback, sender, e);
      }
    }
    /// <summary>
    /// Builds a PropertyChangedEventHandler through a new PropertyChangedArgsAdapter on each call.
    /// </summary>
    [Serializable]
    internal class PropertyChangedArgsFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>>, PropertyChangedEventHandler>
    {
      internal PropertyChangedArgsFactory()
      {
      }
      public override PropertyChangedEventHandler Invoke(FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback)
      {
        return new PropertyChangedEventHandler(new EditorShell.PropertyChangedArgsAdapter(callback).Invoke);
      }
    }
    [Serializable]
    internal partial class OutputModelPropertyChangedClosure : FSharpFunc<PropertyChangedEventArgs, Unit>
    {
      /// <summary>
      /// The output window model captured for a handler that receives PropertyChangedEventArgs.
      /// </summary>
      public OutputWindowModel model;
      internal OutputModelPropertyChangedClosure(OutputWindowModel model)
      {
        this.model = model;
      }
    }
  }
}
