/*
 * Dialogs for going to a line, editing a breakpoint's hit count or condition, and setting options.
 * Each method builds WPF content, shows it in a dialog window, reads the dialog's Result right
 * after Show, and keeps the edits only on OK. The small closure classes are event handlers
 * attached through the F# event helpers: a digit filter and a focus-and-select step for the
 * go-to-line box, and drag-moving for dialog windows.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Microsoft.VisualStudio.Text.Editor;

namespace PowerShellSE {
    internal static partial class Dialogs {
        internal partial class DialogCloseAction {
            /// <summary>
            /// Closes the dialog's window; the null return is the F# unit value.
            /// </summary>
            public override Unit Invoke(Unit unitVar) {
                Dialog.Window.Close();
                return null;
            }
        }
        /// Lets through digits only, and only while the number stays within the lines of the view.
        internal partial class TextViewTextBoxClosure {
            public override Unit Invoke(TextCompositionEventArgs e) {
                // Builds the text as it would be after this keystroke, with the selected text
                // replaced by the typed text: "12" with all of it selected plus a typed "5" gives
                // "5".
                string text = TargetTextBox.Text.Remove(TargetTextBox.SelectionStart, TargetTextBox.SelectionLength).Insert(TargetTextBox.SelectionStart, e.Text);
                int line;
                // Setting Handled drops the keystroke. With 40 lines in the view, "4" plus a typed
                // "5" gives 45, which is more than 40, so the 5 is refused. Deleting is not text
                // input, so an empty box or "0" still gets past this filter.
                e.Handled = !e.Text.All(new DigitCharPredicate().Invoke) || !int.TryParse(text, out line) || line > view.TextSnapshot.LineCount;
                return null;
            }
        }
        internal partial class LoadedTextBoxClosure {
            public override Unit Invoke(RoutedEventArgs e) {
                // Focuses the box and selects the prefilled line number, so typing replaces it
                // instead of adding to it.
                TargetTextBox.Focus();
                TargetTextBox.SelectAll();
                return null;
            }
        }

        /// Go to line: asks for a line number of the view (1-based) and moves the caret to the start of that line.
        internal static void ShowGotoLine(IWpfTextView view) {
            // The caret's line, from the snapshot's 0-based number to the 1-based number shown to
            // the user.
            int current = view.TextSnapshot.GetLineFromPosition(view.Caret.Position).LineNumber + 1;
            TextBox box = new TextBox { Text = current.ToString(), Margin = new Thickness(0, 4, 0, 0) };
            CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<TextCompositionEventHandler, TextCompositionEventArgs>(new PreviewTextInputAdder(box), new PreviewTextInputRemover(box), new TextCompositionHandlerFactory()), new TextViewTextBoxClosure(view, box));
            CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<RoutedEventHandler, RoutedEventArgs>(new LoadedHandlerAdder(box), new LoadedHandlerRemover(box), new RoutedHandlerFactory()), new LoadedTextBoxClosure(box));
            StackPanel panel = new StackPanel();
            panel.Children.Add(new TextBlock { Text = string.Format("Line number (1 - {0}):", view.TextSnapshot.LineCount) });
            panel.Children.Add(box);
            DialogWindow dialog = new DialogWindow(DialogType.OkCancel);
            dialog.Title = "Go To Line";
            dialog.Content = panel;
            dialog.Show();
            int line;
            // Checked again on OK because an empty box or 0 can get past the input filter; only 1
            // through LineCount moves the caret.
            if (dialog.Result == DialogResult.OK && int.TryParse(box.Text, out line) && line >= 1 && line <= view.TextSnapshot.LineCount) {
                // Back to the 0-based line number the snapshot uses.
                view.Caret.MoveTo(view.TextSnapshot.GetLineFromLineNumber(line - 1).Start);
            }
        }

        /// Edits the hit count of a breakpoint; Cancel puts the model's values back.
        internal static DialogResult ShowHitCount(HitCountBreakpointModel model) {
            // The dialog edits the model itself, so these values are kept beforehand and written
            // back if the user does not press OK.
            int index = model.SelectedIndex, stop = model.StopHitCount, current = model.CurrentHitCount;
            HitCountDialog dialog = new HitCountDialog(model);
            dialog.Show();
            if (dialog.Result != DialogResult.OK) {
                model.SelectedIndex = index;
                model.StopHitCount = stop;
                model.CurrentHitCount = current;
            }
            return dialog.Result;
        }

        /// Edits the condition of a breakpoint: enabled, the expression, and whether to break when it is true or when it has changed.
        internal static DialogResult ShowCondition(ConditionBreakpointModel model) {
            // Unlike the hit count dialog, the controls are bound to a copy, and the copy's values
            // reach the model only on OK.
            ConditionBreakpointModel edit = new ConditionBreakpointModel { IsEnabled = model.IsEnabled, Expression = model.Expression, IsTrueCondition = model.IsTrueCondition, HasChangedCondition = model.HasChangedCondition };
            CheckBox enabled = new CheckBox { Content = "Condition" };
            enabled.SetBinding(ToggleButton.IsCheckedProperty, "IsEnabled");
            TextBox expression = new TextBox { Margin = new Thickness(0, 4, 0, 4), MinWidth = 300 };
            expression.SetBinding(TextBox.TextProperty, new Binding("Expression") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            RadioButton isTrue = new RadioButton { Content = "Is true" };
            isTrue.SetBinding(ToggleButton.IsCheckedProperty, "IsTrueCondition");
            RadioButton hasChanged = new RadioButton { Content = "Has changed" };
            hasChanged.SetBinding(ToggleButton.IsCheckedProperty, "HasChangedCondition");
            StackPanel panel = new StackPanel { DataContext = edit };
            panel.Children.Add(enabled);
            panel.Children.Add(expression);
            panel.Children.Add(isTrue);
            panel.Children.Add(hasChanged);
            DialogWindow dialog = new DialogWindow(DialogType.OkCancel);
            dialog.Title = "Breakpoint Condition";
            dialog.Content = panel;
            dialog.Show();
            if (dialog.Result == DialogResult.OK) {
                model.IsEnabled = edit.IsEnabled;
                model.Expression = edit.Expression;
                model.IsTrueCondition = edit.IsTrueCondition;
                model.HasChangedCondition = edit.HasChangedCondition;
            }
            return dialog.Result;
        }

        /// Options: the font sizes and the on/off settings (help search, match case, two-page view); OK sets and saves them.
        internal static void ShowOptions() {
            StackPanel panel = new StackPanel();
            // One control for each settings property whose current value is a bool (a check box)
            // or a double (a text box). Each control yields a setter that runs only after OK.
            Func<Unit>[] apply = Enum.GetValues(typeof(Settings.Property)).Cast<Settings.Property>()
                .Where(p => Settings.GetProperty<object>(p) is bool || Settings.GetProperty<object>(p) is double)
                .Select(p => {
                    // Puts a space before each capital that is not at the start of a word, so a
                    // name such as "MatchCase" is labelled "Match Case".
                    string label = Regex.Replace(p.ToString(), "(\\B[A-Z])", " $1");
                    if (Settings.GetProperty<object>(p) is bool) {
                        CheckBox box = new CheckBox { Content = label, IsChecked = Settings.GetProperty<bool>(p), Margin = new Thickness(0, 2, 0, 2) };
                        panel.Children.Add(box);
                        return new Func<Unit>(() => { Settings.SetProperty(p, box.IsChecked == true); return null; });
                    }
                    TextBox size = new TextBox { Text = Settings.GetProperty<double>(p).ToString(), Width = 60, Margin = new Thickness(8, 0, 0, 0) };
                    DockPanel row = new DockPanel { Margin = new Thickness(0, 2, 0, 2) };
                    DockPanel.SetDock(size, Dock.Right);
                    row.Children.Add(size);
                    row.Children.Add(new TextBlock { Text = label, VerticalAlignment = VerticalAlignment.Center });
                    panel.Children.Add(row);
                    // Text that is not a number, or a value of 0 or less, leaves the setting as it
                    // was.
                    return new Func<Unit>(() => { double value; if (double.TryParse(size.Text, out value) && value > 0) { Settings.SetProperty(p, value); } return null; });
                }).ToArray();
            DialogWindow dialog = new DialogWindow(DialogType.OkCancel);
            dialog.Title = "Options";
            dialog.Content = panel;
            dialog.Show();
            if (dialog.Result == DialogResult.OK) {
                foreach (Func<Unit> set in apply) {
                    set();
                }
                // The settings are written to the default path only after every setter has run.
                Settings.Save(Settings.DefaultPath);
                if (Controls.HelpView != null) {
                    // An empty property name tells listeners that every property changed, so the
                    // help view reads all its values again with the new settings.
                    Controls.HelpView._model.OnPropertyChanged(string.Empty);
                }
            }
        }
    }
}
namespace Assets {
    internal static partial class DialogCommandBindings {
        internal partial class DialogMouseDownClosure {
            public override Unit Invoke(MouseButtonEventArgs e) {
                // Lets the user move the window by pressing the mouse on it and dragging.
                win.DragMove();
                return null;
            }
        }
        internal partial class HitCountMouseDownClosure {
            public override Unit Invoke(MouseButtonEventArgs e) {
                // Same as the dialog window's handler, for the hit count dialog.
                win.DragMove();
                return null;
            }
        }
    }
}
