/*
 * Routes the main window's commands. BindCommands adds handles for the standard application
 * commands and then attaches ExecuteCommand and QueryCommandEnabled to every binding in
 * CommandRegistry.Bindings. ExecuteCommand tests the command against each known command in turn
 * and acts on the active script view, the active work item or the main window. CanExecuteEdit
 * decides which editing, selection, breakpoint and find commands are enabled, using the rules in
 * the text half of CommandRouter. The remaining helpers run or stop scripts through Provider.Posh,
 * toggle full screen, jump to a function's definition across open documents and insert snippets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.FSharp.Core;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;
using PowerShellSE;

namespace Assets
{
	/// The commands' bindings on the main window and their Executed handlers, each on the active view.
	internal static partial class CommandRouter
	{
		/// Adds the application commands the router answers (the registry binds Find and Replace), then joins every
		/// binding of CommandRegistry.Bindings to ExecuteCommand and QueryCommandEnabled; App calls it before the main
		/// window takes the bindings.
		internal static void BindCommands()
		{
			// The handles are not kept, so nothing disposes them and their bindings stay in
			// Bindings. They must be added before the loop below so that these commands get the
			// handlers too.
			foreach (RoutedUICommand command in new[] { ApplicationCommands.New, ApplicationCommands.Open, ApplicationCommands.Save,
				ApplicationCommands.SaveAs, ApplicationCommands.Close, ApplicationCommands.Cut, ApplicationCommands.Copy,
				ApplicationCommands.Paste, ApplicationCommands.SelectAll })
				new CommandRegistry.CommandHandle(command);
			foreach (CommandBinding binding in CommandRegistry.Bindings)
			{
				// A single Executed handler and a single CanExecute handler serve every command;
				// each handler tells the commands apart by itself.
				binding.Executed += ExecuteCommand;
				binding.CanExecute += QueryCommandEnabled;
			}
		}

		internal static void QueryCommandEnabled(object sender, CanExecuteRoutedEventArgs args)
		{
			// Handled stops the query from routing any further, so this answer is final for the
			// command.
			args.CanExecute = QueryCommandEnabled(args, null);
			args.Handled = true;
		}

		/// The commands that fall through the other rules: editing, running a selection, breakpoints, find/replace.
		internal static bool CanExecuteEdit(CanExecuteRoutedEventArgs args, RoutedUICommand command, Unit unitVar)
		{
			IWpfTextView view = Lib.EditorHost.GetActiveScriptView();
			ITextBuffer buffer = view == null ? null : view.TextBuffer;
			// Options is enabled even when no view is open.
			if (command == Commands.Options)
				return true;
			// With no view, the empty default span fails the selection test;
			// Provider.Posh.IsRunning is read only when there is a buffer.
			if (command == Commands.RunSelection)
				return CanRunSelection(buffer, view == null ? default(Span) : view.Selection.SelectionSpan.Span, buffer != null && Provider.Posh.IsRunning);
			if (command == Commands.ToggleBreakpoint)
				return IsScript(buffer);
			if (command == Commands.CommentBlock || command == Commands.UncommentBlock || command == Commands.TabifySelection
				|| command == Commands.UntabifySelection || command == Commands.InsertSnippet)
				return CanEdit(buffer);
			if (command == Commands.MakeUppercase || command == Commands.MakeLowercase)
				return CanChangeCase(buffer, view == null ? default(Span) : view.Selection.SelectionSpan.Span);
			if (command == Commands.GotoLine)
				return buffer != null;
			if (command == Commands.GotoDefinition)
				return CanGotoDefinition(buffer, view == null ? 0 : view.Caret.Position);
			if (command == Commands.FindNext || command == Commands.FindPrevious)
				return CanFind(buffer, FindReplaceToolbar.Model, false);
			if (command == Commands.Replace || command == Commands.ReplaceAll)
				return CanFind(buffer, FindReplaceToolbar.Model, true);
			// Any command that no rule names is disabled.
			return false;
		}

		internal static void ExecuteCommand(object sender, ExecutedRoutedEventArgs args)
		{
			// Every binding in Bindings is for a RoutedUICommand, so the cast holds for whatever
			// this handler receives.
			RoutedUICommand command = (RoutedUICommand)args.Command;
			// The view, the work item and the window are read once, before the branch is chosen,
			// even for commands that use none of them.
			IWpfTextView view = Lib.EditorHost.GetActiveScriptView();
			WorkItem item = Lib.EditorHost.GetActiveWorkItem();
			Window window = Application.Current.MainWindow;
			// The first matching branch wins, so the order matters. Run while a script is running
			// resumes the debugger with Continue before the later branch that would start a new
			// run. A command that matches no branch does nothing.
			if (command == ApplicationCommands.Find || command == ApplicationCommands.Replace)
				ExecuteFindReplace(command, null);
			else if (command == Commands.FindNext || command == Commands.FindPrevious || command == Commands.Replace || command == Commands.ReplaceAll)
				Controls.GetCurrentFindReplace().ExecuteHandler(sender, args);
			else if (command == Commands.About)
				CreateAboutHandler<Unit>().Invoke(null);
			else if (command == Commands.Options)
				Dialogs.ShowOptions();
			else if (command == ApplicationCommands.Cut)
				Lib.EditorHost.GetEditorOperations(view).CutSelection();
			else if (command == ApplicationCommands.Copy)
				Lib.EditorHost.GetEditorOperations((IWpfTextView)args.OriginalSource).CopySelection();
			else if (command == ApplicationCommands.Paste)
				Lib.EditorHost.GetEditorOperations((IWpfTextView)args.OriginalSource).Paste();
			else if (command == ApplicationCommands.SelectAll)
				Lib.EditorHost.GetEditorOperations((IWpfTextView)args.OriginalSource).SelectAll();
			else if (command == Commands.CommentBlock)
				EditLines(view, CommentLine);
			else if (command == Commands.UncommentBlock)
				EditLines(view, UncommentLine);
			else if (command == Commands.TabifySelection)
				EditLines(view, TabifyLine);
			else if (command == Commands.UntabifySelection)
				EditLines(view, UntabifyLine);
			else if (command == Commands.MakeUppercase || command == Commands.MakeLowercase)
				Select(view, ChangeCase(view.TextBuffer, view.Selection.SelectionSpan.Span, command == Commands.MakeUppercase));
			else if (command == Commands.GotoLine)
				Dialogs.ShowGotoLine(view);
			else if (command == Commands.InsertSnippet)
				InsertSnippet(view);
			else if (command == Commands.GotoDefinition)
				GotoDefinition(view);
			else if (command == Commands.ToggleBookmark)
				Controls.ToggleBookmark(item);
			else if (command == Commands.NextBookmark || command == Commands.PreviousBookmark)
				Controls.GotoBookmark(item, command == Commands.NextBookmark);
			else if (command == Commands.ToggleBreakpoint)
				Controls.ToggleBreakpoint(item, view.Caret.Position);
			else if (command == Commands.ToggleWordWrap)
				item.IsWordWrap = !item.IsWordWrap;
			else if (command == Commands.ClearOutput)
				Host.Current.PseUI.Output.Clear();
			else if (command == Commands.ToggleOutputView)
				EditorShell.Windows.Output.IsVisible = !EditorShell.Windows.Output.IsVisible;
			else if (command == Commands.ToggleLocalsView)
				EditorShell.Windows.Locals.IsVisible = !EditorShell.Windows.Locals.IsVisible;
			else if (command == Commands.ToggleHelpView)
				EditorShell.Windows.Help.IsVisible = !EditorShell.Windows.Help.IsVisible;
			else if (command == Commands.MinimizeWindow)
				window.WindowState = WindowState.Minimized;
			else if (command == Commands.MaximizeWindow)
				window.WindowState = WindowState.Maximized;
			else if (command == Commands.RestoreWindow)
				window.WindowState = WindowState.Normal;
			else if (command == Commands.FullScreen)
				ToggleFullScreen(window);
			else if (command == Commands.ChangeTab)
				Controls.ChangeTab();
			else if (command == Commands.CopyPath)
				Controls.CopyPath();
			else if (command == Commands.OpenContainingFolder)
				Controls.OpenContainingFolder();
			else if (command == Commands.Run && Provider.Posh.IsRunning)
				Provider.Posh.Debugger.Resume(DebuggerResumeAction.Continue);
			else if (command == Commands.Run || command == Commands.RunWOD)
				RunScript(view, command == Commands.Run);
			else if (command == Commands.RunSelection)
				Provider.Posh.Run(view.Selection.SelectionSpan.GetText(), view.Selection.SelectionSpan.Start, true, false, false);
			else if (command == Commands.Stop)
				Stop();
			else if (command == Commands.Reset)
				Provider.Posh.Reset();
			else if (command == Commands.StepOver)
				Provider.Posh.Debugger.Resume(DebuggerResumeAction.StepOver);
			else if (command == Commands.StepInto)
				Provider.Posh.Debugger.Resume(DebuggerResumeAction.StepInto);
			else if (command == Commands.StepOut)
				Provider.Posh.Debugger.Resume(DebuggerResumeAction.StepOut);
			else if (command == ApplicationCommands.Close)
				window.Close();
			else if (command == ApplicationCommands.New)
				Controls.NewTab();
			else if (command == ApplicationCommands.Open)
				Controls.Open();
			else if (command == ApplicationCommands.Save)
				Controls.SaveActive();
			else if (command == ApplicationCommands.SaveAs)
				Controls.SaveAsActive();
			else if (command == Commands.SaveAll)
				Controls.SaveAll();
			else if (command == Commands.CloseTab)
				Controls.CloseActiveTab();
			else if (command == Commands.CloseAllOther)
				Controls.CloseAllOther();
		}

		/// <summary>
		/// Selects the span in the view's current snapshot with the anchor at its start, then puts
		/// the caret at its end; the span must lie inside that snapshot.
		/// </summary>
		static void Select(IWpfTextView view, Span span)
		{
			view.Selection.Select(new SnapshotSpan(view.TextSnapshot, span.Start, span.Length), false);
			view.Caret.MoveTo(span.End);
		}

		/// The rule on the lines of the selection (the caret's line without one); a selection then holds the new lines.
		static void EditLines(IWpfTextView view, Func<string, string> rule)
		{
			bool selected = !view.Selection.IsEmpty;
			Span span = TransformLines(view.TextBuffer, view.Selection.SelectionSpan.Span, rule);
			if (selected)
				Select(view, span);
		}

		/// Runs the script: with debugging it runs from its file (its breakpoints are on the path): a saved file
		/// saved first, an untitled one written to its temporary path; else the text of the view runs.
		/// At a breakpoint Run continues (ExecuteCommand).
		static void RunScript(IWpfTextView view, bool debug)
		{
			ITextBufferDocument document = GetDocument(view);
			// The file runs only when debugging and its path is not a script wrapper; otherwise
			// the view's text runs directly.
			bool file = debug && !Lib.IsScriptWrapper(document.FilePath);
			// An untitled script's text is always written to its temporary path, dirty or not, so
			// the file matches the view.
			if (file && IsTemporaryFile(view))
				System.IO.File.WriteAllText(document.FilePath, view.TextSnapshot.GetText());
			else if (file && document.IsDirty)
				document.Save();
			// The second IsTemporaryFile test chooses the ParseFile form of the command for
			// untitled scripts.
			string script = file ? DotSourceCommand(document.FilePath, IsTemporaryFile(view)) : view.TextSnapshot.GetText();
			Provider.Posh.Run(script, 0, debug, false, false);
		}

		/// Runs the script file in the runspace's scope. PowerShell starts an untitled script's .tmp file as a program:
		/// its text is parsed with the path as its file name instead, so that the line breakpoints on that path bind.
		internal static string DotSourceCommand(string path, bool temporary)
		{
			// Single quotes are doubled for a PowerShell single-quoted string, so a path such as
			// C:\it's.ps1 becomes 'C:\it''s.ps1'.
			string quoted = "'" + path.Replace("'", "''") + "'";
			return temporary ? ". ([System.Management.Automation.Language.Parser]::ParseFile(" + quoted + ", [ref]$null, [ref]$null).GetScriptBlock())" : ". " + quoted;
		}

		/// Stops the running script; stopped at a breakpoint, the debugger then resumes with Stop.
		static void Stop()
		{
			// The breakpoint state is read before Posh.Stop, so the choice rests on the state at
			// the moment of the command.
			bool stopped = Provider.Posh.Debugger.InBreakpoint;
			Provider.Posh.Stop();
			if (stopped)
				Provider.Posh.Debugger.Stop();
		}

		static void ToggleFullScreen(Window window)
		{
			bool full = window.WindowStyle == WindowStyle.None;
			// Going back to Normal first means the style is changed on a restored window, and the
			// maximized state that follows is then taken with the new style.
			window.WindowState = WindowState.Normal;
			window.WindowStyle = full ? WindowStyle.SingleBorderWindow : WindowStyle.None;
			window.WindowState = full ? WindowState.Normal : WindowState.Maximized;
		}

		/// Goes to the definition of the function at the caret: in the view's script, else in another open document's.
		static void GotoDefinition(IWpfTextView view)
		{
			// The name may be null; FindDefinition returns null for it, so the loop then ends
			// without doing anything.
			string name = GetFunctionNameAt(view.TextBuffer, view.Caret.Position);
			List<WorkItem> items = Controls.WorkItems.ToList();
			WorkItem active = Lib.EditorHost.GetActiveWorkItem();
			// The active document is moved to the front of the list, so a definition in it wins
			// over one in another open document.
			items.Remove(active);
			items.Insert(0, active);
			foreach (WorkItem item in items)
			{
				IWpfTextView target = item.Editor.TextView;
				int? position = FindDefinition(target.TextBuffer, name);
				if (position.HasValue)
				{
					// The tab is selected before the span, so the target view becomes the visible
					// one.
					Lib.EditorHost.MainHost.SelectedItem = item.View;
					Select(target, new Span(position.Value, name.Length));
					// Focus is deferred to Background priority so that it happens after the tab
					// switch has been processed.
					Lib.DispatcherInvoke(System.Windows.Threading.DispatcherPriority.Background, () => target.VisualElement.Focus(), true);
					return;
				}
			}
		}

		/// Asks for a snippet of the document's kind and inserts its text at the caret.
		static void InsertSnippet(IWpfTextView view)
		{
			string type = Lib.GetContentTypeName(GetDocument(view).FilePath);
			ListBox list = new ListBox { MinWidth = 250, MinHeight = 200 };
			// The snippets are loaded from disk each time, and only those whose snippetType text
			// equals the document's content type name are listed.
			foreach (SnippetInfo snippet in Snippets.Load(Snippets.DefaultPath).Where(s => s.snippetType.ToString() == type))
				list.Items.Add(new ListBoxItem { Content = snippet.header, ToolTip = snippet.tooltip, Tag = snippet });
			DialogWindow dialog = new DialogWindow(DialogType.OkCancel);
			dialog.Title = "Insert Snippet";
			dialog.Content = list;
			dialog.Show();
			// The choice and the dialog result are both read after Show returns.
			ListBoxItem chosen = list.SelectedItem as ListBoxItem;
			// The snippet needs OK and a chosen item; its body is inserted at the caret without
			// changing the selection.
			if (dialog.Result == DialogResult.OK && chosen != null)
				view.TextBuffer.Insert(view.Caret.Position, ((SnippetInfo)chosen.Tag).body);
		}

		internal partial class EmptyGenericFunc<T>
		{
			/// Does nothing.
			public override Unit Invoke(T arg)
			{
				// Null is how compiled F# represents the unit value.
				return null;
			}
		}
	}
}
