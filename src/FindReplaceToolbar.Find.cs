/*
 * The find/replace bar. It loads its content from XAML, binds that content and its own visibility
 * to Model, and binds the four find/replace commands to handlers on this bar. It also subscribes
 * to the find and replace boxes' focus, text and key events. ExecuteHandler works on the active
 * script view through CommandRouter and FindLogic. It then selects the resulting match, or reports
 * the outcome in a popup anchored to the find box. The key handler runs the box's command on Enter
 * and hides the bar on Esc.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;
using Assets;

namespace PowerShellSE
{
  /// The find/replace bar above the tabs: the find and replace boxes (ftb, rtb) and options over Model,
  /// shown while Model.IsVisible; Find Next, Find Previous, Replace and Replace All work on the active view.
  public partial class FindReplaceToolbar
  {
    static FindReplaceToolbar()
    {
      // A single FindReplaceModel is created for the type, before any toolbar instance is
      // constructed.
      DataModel = new FindReplaceModel();
    }

    public FindReplaceToolbar()
    {
      // The reference cell is created empty and then pointed at this instance.
      this.@this = new FSharpRef<FindReplaceToolbar>(null);
      this.@this.contents = this;
      ContentControl content = Lib.LoadItem<ContentControl>("Xaml/FindReplaceToolbar.xaml");
      // The XAML's bindings read the search options from Model.
      content.DataContext = Model;
      this.Child = content;
      // The converter turns Model.IsVisible false into Collapsed, so hiding the bar takes no
      // space.
      this.SetBinding(UIElement.VisibilityProperty, new Binding("IsVisible") { Source = Model, Converter = new BooleanToVisibilityConverter() });
      TextBox findBox = (TextBox)content.FindName("ftb");
      TextBox replaceBox = (TextBox)content.FindName("rtb");
      Label findLabel = (Label)content.FindName("findLabel");
      Label replaceLabel = (Label)content.FindName("replaceLabel");
      // StaysOpen false closes the message on the next click outside it. ShowMessage relies on
      // this exact Border-then-TextBlock structure.
      this._findMessage = new Popup { PlacementTarget = findBox, StaysOpen = false, Child = new Border { Background = SystemColors.InfoBrush, BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1), Padding = new Thickness(4), Child = new TextBlock() } };
      // All four commands share the same execute and can-execute handling, each bound through
      // router objects that hold this toolbar.
      foreach (RoutedUICommand command in new[] { Commands.FindNext, Commands.FindPrevious, Commands.Replace, Commands.ReplaceAll })
      {
        this.CommandBindings.Add(new CommandBinding(command, new HelpViewBindings.FindReplaceExecutedRouter { @this = this }.Invoke, new HelpViewBindings.FindReplaceQueryEnabledRouter { @this = this }.Invoke));
      }
      // Subscriptions are made as observables. A popup event leads to an action on the find box,
      // focus and text changes of the find box go to handlers built with the find label, and its
      // key presses go to OnBoxKeyDown.
      CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<EventHandler, EventArgs>(new HelpViewBindings.PopupDismissSubscriber(this._findMessage), new HelpViewBindings.PopupDismissUnsubscriber(this._findMessage), new HelpViewBindings.DismissHandlerFactory()), new HelpViewBindings.TextBoxFocusAction(findBox));
      CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<DependencyPropertyChangedEventHandler, DependencyPropertyChangedEventArgs>(new HelpViewBindings.ToolbarFocusSubscriber(findBox), new HelpViewBindings.ToolbarFocusUnsubscriber(findBox), new HelpViewBindings.ToolbarFocusChangedHandlerFactory()), new HelpViewBindings.FindLabelFocusHighlighter(findLabel));
      CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<TextChangedEventHandler, TextChangedEventArgs>(new HelpViewBindings.ToolbarTextChangedSubscriber(findBox), new HelpViewBindings.ToolbarTextChangedUnsubscriber(findBox), new HelpViewBindings.ToolbarTextChangedHandlerFactory()), new HelpViewBindings.TextChangedLabelUpdater(findBox, findLabel));
      // The Shift state is read when the key is pressed: Shift+Enter in the find box runs
      // FindPrevious, and Enter alone runs FindNext.
      CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<KeyEventHandler, KeyEventArgs>(new HelpViewBindings.ToolbarKeyDownSubscriber(findBox), new HelpViewBindings.ToolbarKeyDownUnsubscriber(findBox), new HelpViewBindings.ToolbarKeyDownHandlerFactory()), FuncConvert.ToFSharpFunc<KeyEventArgs>(e => OnBoxKeyDown(e, findBox, (Keyboard.Modifiers & ModifierKeys.Shift) != 0 ? Commands.FindPrevious : Commands.FindNext)));
      CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<DependencyPropertyChangedEventHandler, DependencyPropertyChangedEventArgs>(new HelpViewBindings.ReplaceFocusSubscriber(replaceBox), new HelpViewBindings.ReplaceFocusUnsubscriber(replaceBox), new HelpViewBindings.ReplaceFocusHandlerFactory()), new HelpViewBindings.ReplaceLabelFocusHighlighter(replaceLabel));
      // Enter in the replace box runs Replace.
      CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<KeyEventHandler, KeyEventArgs>(new HelpViewBindings.ReplaceKeyDownSubscriber(replaceBox), new HelpViewBindings.ReplaceKeyDownUnsubscriber(replaceBox), new HelpViewBindings.ReplaceKeyDownHandlerFactory()), FuncConvert.ToFSharpFunc<KeyEventArgs>(e => OnBoxKeyDown(e, replaceBox, Commands.Replace)));
    }

    /// Enter runs the box's command when it can run; Esc hides the bar and gives the focus back to the editor.
    static void OnBoxKeyDown(KeyEventArgs e, TextBox box, RoutedUICommand command)
    {
      if (e.Key == Key.Enter)
      {
        // The box is the command target, so routing starts at the box. Enter is marked handled
        // even when the command cannot run.
        if (command.CanExecute(null, box)) command.Execute(null, box);
        e.Handled = true;
      }
      else if (e.Key == Key.Escape)
      {
        Model.IsVisible = false;
        IWpfTextView view = Lib.EditorHost.GetActiveScriptView();
        // With no active script view the focus stays where it is, but the bar is still hidden.
        if (view != null) view.VisualElement.Focus();
        e.Handled = true;
      }
    }

    void ShowMessage(string text)
    {
      ((TextBlock)((Border)this._findMessage.Child).Child).Text = text;
      // The text is set before opening, so the popup opens sized to the new message.
      this._findMessage.IsOpen = true;
    }

    /// Find Next / Find Previous select the next / previous match (Model.SearchReverse turns them round), wrapping
    /// around; Replace replaces the selected match and selects the next one; Replace All replaces every match.
    internal void ExecuteHandler(object sender, ExecutedRoutedEventArgs e)
    {
      IWpfTextView view = Lib.EditorHost.GetActiveScriptView();
      // The current selection is where a search starts, and the match that Replace acts on.
      Span selection = view.Selection.SelectionSpan.Span;
      // Exclusive or: FindPrevious flips the direction set by SearchReverse. Example: with
      // SearchReverse true, FindNext searches backward and FindPrevious forward.
      bool reverse = (e.Command == Commands.FindPrevious) != Model.SearchReverse;
      e.Handled = true;
      try
      {
        if (e.Command == Commands.ReplaceAll)
        {
          // Replace All selects nothing; it only reports the count.
          ShowMessage(string.Format("{0} occurrence(s) replaced.", CommandRouter.ReplaceAll(Lib.EditorHost.FindLogic, Model, view.TextBuffer)));
          return;
        }
        // Replace works on the buffer (it edits), while a find reads the snapshot in the chosen
        // direction.
        SnapshotSpan? match = e.Command == Commands.Replace
          ? CommandRouter.ReplaceMatch(Lib.EditorHost.FindLogic, Model, view.TextBuffer, selection)
          : CommandRouter.FindMatch(Lib.EditorHost.FindLogic, Model, view.TextSnapshot, selection, reverse);
        // With no match the selection and caret are left as they were.
        if (!match.HasValue)
        {
          ShowMessage("The text was not found.");
          return;
        }
        view.Selection.Select(match.Value, false);
        // The caret goes to the match's end, after the selection is set.
        view.Caret.MoveTo(match.Value.End);
      }
      catch (ArgumentException error)
      {
        ShowMessage(error.Message);
      }
    }

    internal void QueryEnabledHandler(object sender, CanExecuteRoutedEventArgs e)
    {
      // Handled stops the query routing further once this bar has answered.
      e.CanExecute = CommandRouter.QueryCommandEnabled(e, null);
      e.Handled = true;
    }
  }
}
