using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Management.Automation;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;

namespace PowerShellSE
{
  /// The Locals tool window: watch expressions (a double-click edits one in place, the last row adds one) over the
  /// variables of the stopped scope, read while the debugger is stopped through the window's ExpressionCallback.
  internal static partial class EditorShell
  {
    /// Builds the view in its place; call before the runspace is initialised, so the view follows each new debugger.
    internal static void CreateLocalsView(EditorShell.WindowsModel windows)
    {
      LocalsModel model = new LocalsModel();
      // The row with an empty name is the adding row. EvaluateWatch skips it, and Enter on it
      // inserts a fresh one below.
      model.Items.Add(new WatchItemModel(string.Empty, null, false));
      FrameworkElementFactory nameCell = new FrameworkElementFactory(typeof(Border));
      // ListViewDoubleClickClosure finds the name cell by this tag, so change both together.
      nameCell.SetValue(FrameworkElement.TagProperty, "nameCell");
      // A Border with no background is not hit-tested where its text doesn't reach, so a click on
      // a short or empty name would miss the cell.
      nameCell.SetValue(Border.BackgroundProperty, Brushes.Transparent);
      FrameworkElementFactory text = new FrameworkElementFactory(typeof(TextBlock));
      text.SetBinding(TextBlock.TextProperty, new Binding("Name"));
      nameCell.AppendChild(text);
      GridView gridView = new GridView();
      gridView.Columns.Add(new GridViewColumn { Header = "Name", Width = 150, CellTemplate = new DataTemplate { VisualTree = nameCell } });
      gridView.Columns.Add(new GridViewColumn { Header = "Value", Width = 250, DisplayMemberBinding = new Binding("Value") });
      // The cells take their column's width (a row's cells are as wide as their content otherwise), so an empty name can be double-clicked.
      Style rowStyle = new Style(typeof(ListViewItem));
      rowStyle.Setters.Add(new Setter(Control.HorizontalContentAlignmentProperty, HorizontalAlignment.Stretch));
      ListView view = new ListView { View = gridView, ItemContainerStyle = rowStyle };
      view.SetBinding(ItemsControl.ItemsSourceProperty, "Items");
      windows.Locals.Parent.DataContext = model;
      windows.Locals.Parent.Child = view;
      CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<MouseButtonEventHandler, MouseButtonEventArgs>(new EditorShell.ListViewDoubleClickAttacher(view), new EditorShell.ListViewDoubleClickDetacher(view), new EditorShell.MouseButtonEventHandlerFactory()), new EditorShell.ListViewDoubleClickClosure(windows, view));
      Provider.Posh.Initialized += (sender, e) =>
      {
        Provider.PSDebugger debugger = Provider.Posh.Debugger;
        // A stop may end before the work item runs. GetLocals then throws, the failure is logged
        // and nothing is shown.
        debugger.DebuggerStop += (s, stop) => ThreadPool.QueueUserWorkItem(state =>
        {
          Collection<PSObject> locals;
          try
          {
            locals = debugger.GetLocals();
          }
          catch (Exception ex)
          {
            Logging.LogException(ex, System.Diagnostics.TraceLevel.Warning, "locals of a stop that ended");
            return;
          }
          // Watches pass their name twice, and only the expression argument is evaluated.
          Lib.DispatcherInvoke(DispatcherPriority.Normal, new Action(() => ShowLocals(windows, new Func<string, string, object>((item, expression) => Evaluate(debugger, expression)), locals)), true);
        });
      };
      Provider.Posh.StateChanged += (sender, e) =>
      {
        PSInvocationState state = e.InvocationStateInfo.State;
        // Any terminal state drops the callback and the variables, which marks every watch as not
        // current.
        if (state == PSInvocationState.Completed || state == PSInvocationState.Failed || state == PSInvocationState.Stopped)
          Lib.DispatcherInvoke(DispatcherPriority.Normal, new Action(() => ShowLocals(windows, null, null)), true);
      };
    }

    /// The value of an expression in the stopped scope: the one object, the objects joined, or the error.
    internal static object Evaluate(Provider.PSDebugger debugger, string expression)
    {
      try
      {
        Collection<PSObject> result = debugger.Invoke(expression);
        // Zero results give an empty string, and three give, for example, "1, 2, 3".
        return result == null ? null : result.Count == 1 ? (object)result[0] : string.Join(", ", result);
      }
      catch (Exception ex)
      {
        // The error message becomes the value, so a bad watch shows its error in place.
        return ex.Message;
      }
    }

    /// A stop (callback and locals) or the end of the run (null): the watches are evaluated again, or marked not
    /// current; the variables follow.
    internal static void ShowLocals(EditorShell.WindowsModel windows, Func<string, string, object> callback, Collection<PSObject> locals)
    {
      LocalsModel model = (LocalsModel)windows.Locals.Parent.DataContext;
      windows.Locals.ExpressionCallback = callback;
      // ToList copies first, because removing from the collection while enumerating it would
      // throw.
      foreach (WatchItemModel item in model.Items.Where(item => item._readonly).ToList()) model.Items.Remove(item);
      // Evaluating doesn't change the collection, so this lazy query needs no copy. Watches are
      // evaluated before the variables are appended.
      foreach (WatchItemModel item in model.Items.Where(item => item.Name.Length > 0)) EvaluateWatch(windows, item);
      foreach (PSObject local in locals ?? new Collection<PSObject>())
      {
        // Each local must wrap a PSVariable, or the cast throws.
        PSVariable variable = (PSVariable)local.BaseObject;
        model.Items.Add(new WatchItemModel(variable.Name, variable.Value));
      }
    }

    internal static void EvaluateWatch(EditorShell.WindowsModel windows, WatchItemModel item)
    {
      Func<string, string, object> callback = windows.Locals.ExpressionCallback;
      if (callback != null) item.Value = callback(item.Name, item.Name);
      // With no stop, the value is left as it was and flagged stale.
      item.IsDirty = callback == null;
    }

    /// The edit box leaves its cell, which shows the name again.
    internal static void EndEdit(TextBox tb)
    {
      // Parent is null once the box has left its cell, so a later call, such as from LostFocus,
      // does nothing.
      Decorator cell = tb.Parent as Decorator;
      if (cell != null) cell.Child = (UIElement)tb.Tag;
    }

    internal partial class ListViewDoubleClickClosure
    {
      /// A double-click on the name of a watch row puts an edit box over it.
      public override Unit Invoke(MouseButtonEventArgs e)
      {
        DependencyObject element = e.OriginalSource as DependencyObject;
        while (element is Visual && !(element is Border && "nameCell".Equals(((Border)element).Tag))) element = VisualTreeHelper.GetParent(element);
        Border cell = element as Border;
        WatchItemModel item = this.view.SelectedItem as WatchItemModel;
        // Ignores clicks outside a name cell, on a row other than the selected one, on read-only
        // rows, and on a cell already being edited.
        if (cell == null || item == null || cell.DataContext != item || item._readonly || cell.Child is TextBox) return null;
        // Tag keeps the cell's TextBlock for EndEdit. DataContext lets the key handler find the
        // item after the box leaves the tree.
        TextBox tb = new TextBox { Text = item.Name, DataContext = item, Tag = cell.Child };
        CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<RoutedEventHandler, RoutedEventArgs>(new EditorShell.TextBoxLostFocusAttacher(tb), new EditorShell.TextBoxLostFocusDetacher(tb), new EditorShell.RoutedEventHandlerFactory()), new EditorShell.TextBoxOldValueClosure(tb, item.Name));
        CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<KeyEventHandler, KeyEventArgs>(new EditorShell.TextBoxKeyDownAttacher(tb), new EditorShell.TextBoxKeyDownDetacher(tb), new EditorShell.KeyEventHandlerFactory()), new EditorShell.TextBoxKeyDownClosure(this.windows, tb));
        cell.Child = tb;
        tb.Focus();
        tb.SelectAll();
        e.Handled = true;
        return null;
      }
    }

    internal partial class TextBoxOldValueClosure
    {
      /// Leaving the edit box without Enter keeps the old name.
      public override Unit Invoke(RoutedEventArgs e)
      {
        this.tb.Text = (string)this.oldValue;
        EndEdit(this.tb);
        return null;
      }
    }

    internal partial class TextBoxKeyDownClosure
    {
      /// Enter sets the watch's expression and evaluates it (a blank one is removed; the last row makes a new
      /// last row); Esc keeps the old one.
      public override Unit Invoke(KeyEventArgs e)
      {
        if (e.Key != Key.Enter && e.Key != Key.Escape) return null;
        e.Handled = true;
        if (e.Key == Key.Escape)
        {
          EndEdit(this.tb);
          return null;
        }
        ObservableCollection<WatchItemModel> items = ((LocalsModel)this.windows.Locals.Parent.DataContext).Items;
        WatchItemModel item = (WatchItemModel)this.tb.DataContext;
        // The text is read before EndEdit, because the LostFocus handler writes the old name back
        // into the box.
        string expression = this.tb.Text.Trim();
        bool added = item.Name.Length == 0;
        EndEdit(this.tb);
        if (expression.Length == 0)
        {
          if (!added) items.Remove(item);
          return null;
        }
        item.Name = expression;
        EvaluateWatch(this.windows, item);
        // Inserted right after the item, not at the end, so it stays above the variables that
        // ShowLocals appends.
        if (added) items.Insert(items.IndexOf(item) + 1, new WatchItemModel(string.Empty, null, false));
        return null;
      }
    }

    internal partial class OutputModelPropertyChangedClosure
    {
      /// The output model shows or hides the output tool window.
      public override Unit Invoke(PropertyChangedEventArgs e)
      {
        if (e.PropertyName == "IsVisible") EditorShell.Windows.Output.IsVisible = this.model.IsVisible;
        return null;
      }
    }
  }
}
