/*
 * Decides which editor commands are enabled and handles the About and Find/Replace commands.
 * QueryCommandEnabled is the entry point for enablement: each CanExecute method tests its own
 * commands and passes any other command down the chain Open, Save, Run, CutOrCopy, Paste,
 * SelectAll, and finally CanExecuteEdit. The order matters, because a command is answered by the
 * first method that matches it. Most checks read the active script view and find its document in
 * the text buffer's property bag.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.FSharp.Core;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Operations;
using PowerShellSE;
using InteractiveSession = System.Management.Automation.Host.IHostSupportsInteractiveSession;

namespace Assets
{
	internal static partial class CommandRouter
	{
		/// <summary>
		/// Key under which each text buffer's property bag stores its ITextBufferDocument;
		/// GetDocument assumes the entry is present.
		/// </summary>
		const string DocumentProperty = "DocumentProperty";

		static ITextBufferDocument GetDocument(IWpfTextView view)
		{
			return view.TextBuffer.Properties.GetProperty<ITextBufferDocument>(DocumentProperty);
		}

		/// <summary>
		/// A document counts as temporary only by its extension, compared without regard to case,
		/// so both "Untitled1.tmp" and "Untitled1.TMP" match. Temporary documents disable SaveAs,
		/// CopyPath and OpenContainingFolder.
		/// </summary>
		static bool IsTemporaryFile(IWpfTextView view)
		{
			string path = GetDocument(view).FilePath;
			return Path.GetExtension(path).Equals(".tmp", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// The returned F# function ignores its argument. It plays the exclamation sound and then
		/// shows an OK dialog with the About title and text.
		/// </summary>
		internal static FSharpFunc<T, Unit> CreateAboutHandler<T>()
		{
			return FuncConvert.ToFSharpFunc<T>(_ =>
			{
				DialogWindow dialog = new DialogWindow(DialogType.Ok);
				dialog.Title = Resources.AboutTitle;
				dialog.Content = Resources.AboutDescription;
				System.Media.SystemSounds.Exclamation.Play();
				dialog.Show();
			});
		}

		/// <summary>
		/// Find and Replace act as toggles: if the matching box already has focus, the toolbar
		/// hides; otherwise the toolbar shows and that box receives focus.
		/// </summary>
		internal static void ExecuteFindReplace(RoutedUICommand command, Unit unitVar)
		{
			ContentControl panel = (ContentControl)((Decorator)Controls.GetCurrentFindReplace()).Child;
			if (command == ApplicationCommands.Find)
			{
				TextBox findBox = (TextBox)panel.FindName("ftb");
				FindReplaceToolbar.Model.IsVisible = !findBox.IsFocused;
				if (FindReplaceToolbar.Model.IsVisible)
				{
					// Focus is queued at Background priority so it runs after the visibility
					// change has been processed. The caret goes to the end of any existing search
					// text.
					Lib.DispatcherInvoke(DispatcherPriority.Background, new Action(() =>
					{
						findBox.Focus();
						findBox.Select(findBox.Text.Length, 0);
					}), true);
				}
			}
			else if (command == ApplicationCommands.Replace)
			{
				UIElement replaceBox = (UIElement)panel.FindName("rtb");
				FindReplaceToolbar.Model.IsVisible = !replaceBox.IsFocused;
				if (FindReplaceToolbar.Model.IsVisible)
				{
					Lib.DispatcherInvoke(DispatcherPriority.Background, new Action(() => replaceBox.Focus()), true);
				}
			}

			// The lines below run for Find, for Replace and for any other command routed here.
			IWpfTextView view = Lib.EditorHost.GetActiveScriptView();
			if (view == null)
				return;
			// Once the toolbar is hidden, keyboard focus returns to the editor.
			if (!FindReplaceToolbar.Model.IsVisible)
			{
				view.VisualElement.Focus();
				return;
			}
			// A non-empty selection becomes the search text; an empty selection keeps the previous
			// FindWhat.
			if (!view.Selection.IsEmpty)
			{
				FindReplaceToolbar.Model.FindWhat = view.Selection.SelectionSpan.GetText();
			}
		}

		internal static bool CanExecuteSelectAll(CanExecuteRoutedEventArgs args, RoutedUICommand command, Unit unitVar)
		{
			if (command == ApplicationCommands.SelectAll)
			{
				// SelectAll and Copy read args.OriginalSource, so they are enabled only when the
				// command comes from a text view. Most of the other checks use the active script
				// view instead.
				IWpfTextView view = args.OriginalSource as IWpfTextView;
				return view != null && view.TextBuffer.CurrentSnapshot.Length > 0;
			}
			if (command == Commands.ToggleBookmark)
			{
				IWpfTextView view = Lib.EditorHost.GetActiveScriptView();
				bool focused = view != null && view.VisualElement.IsFocused;
				return focused && view.TextBuffer.CurrentSnapshot.Length > 0;
			}
			if (command == Commands.FullScreen)
			{
				Window window = Application.Current.MainWindow;
				return window != null && window.WindowState != WindowState.Minimized;
			}
			return CanExecuteEdit(args, command, null);
		}

		internal static bool CanExecutePaste(CanExecuteRoutedEventArgs args, RoutedUICommand command, Unit unitVar)
		{
			if (command == ApplicationCommands.Paste)
			{
				IWpfTextView view = args.OriginalSource as IWpfTextView;
				IEditorOperations operations = Lib.EditorHost.GetEditorOperations(view);
				bool canPaste = view != null && operations != null && operations.CanPaste;
				// Only position 0 is tested for read-only, so a buffer that is read-only at its
				// start blocks pasting anywhere in it.
				return canPaste && !view.TextSnapshot.IsReadOnly(0);
			}
			if (command == Commands.NextBookmark || command == Commands.PreviousBookmark)
			{
				WorkItem workItem = Lib.EditorHost.GetActiveWorkItem();
				bool focused = workItem != null && workItem.Editor.TextView.VisualElement.IsFocused;
				bool hasText = focused && workItem.Editor.TextView.TextBuffer.CurrentSnapshot.Length > 0;
				if (hasText)
				{
					// Next and Previous bookmark need at least one mark of type bookmark in the
					// active work item.
					TextViewMarkInfo bookmark = workItem.Marks.FirstOrDefault(mark => mark.markType == TextViewMarks.bookmark);
					return bookmark != null;
				}
				return false;
			}
			return CanExecuteSelectAll(args, command, null);
		}

		internal static bool CanExecuteCutOrCopy(CanExecuteRoutedEventArgs args, RoutedUICommand command, Unit unitVar)
		{
			// Stepping commands are enabled only while the debugger is stopped at a breakpoint.
			if (command == Commands.StepOver || command == Commands.StepInto || command == Commands.StepOut)
			{
				return Provider.Posh.Debugger.InBreakpoint;
			}
			if (command == Commands.ClearOutput)
			{
				return !Host.Current.PseUI.IsOutputEmpty;
			}
			if (command == ApplicationCommands.Cut)
			{
				IWpfTextView view = Lib.EditorHost.GetActiveScriptView();
				return view != null && !view.Selection.IsEmpty;
			}
			if (command == ApplicationCommands.Copy)
			{
				IWpfTextView view = args.OriginalSource as IWpfTextView;
				return view != null && !view.Selection.IsEmpty;
			}
			return CanExecutePaste(args, command, null);
		}

		internal static bool CanExecuteRun(CanExecuteRoutedEventArgs args, RoutedUICommand command, Unit unitVar)
		{
			if (command == Commands.RunWOD)
			{
				IWpfTextView view = Lib.EditorHost.GetActiveScriptView();
				bool isScript = view != null && Lib.IsPowerShellDoc(GetDocument(view));
				return isScript && view.TextBuffer.CurrentSnapshot.Length > 0;
			}
			if (command == Commands.Run)
			{
				IWpfTextView view = Lib.EditorHost.GetActiveScriptView();
				bool hasText = view != null && view.TextBuffer.CurrentSnapshot.Length > 0;
				bool isScript = hasText && Lib.IsPowerShellDoc(GetDocument(view));
				if (isScript)
				{
					// Run is allowed when nothing is running, or when a breakpoint is hit so the
					// paused script can continue.
					return !Provider.Posh.IsRunning || Provider.Posh.Debugger.InBreakpoint;
				}
				return false;
			}
			if (command == Commands.Stop)
			{
				return Provider.Posh.IsRunning;
			}
			return CanExecuteCutOrCopy(args, command, null);
		}

		internal static bool CanExecuteSave(CanExecuteRoutedEventArgs args, RoutedUICommand command, Unit unitVar)
		{
			if (command == ApplicationCommands.Save)
			{
				IWpfTextView view = Lib.EditorHost.GetActiveScriptView();
				bool writable = view != null && !view.TextSnapshot.IsReadOnly(0);
				if (writable)
				{
					// Save is enabled for a dirty document and also for an empty buffer, such as a
					// new empty tab.
					return GetDocument(view).IsDirty || view.TextBuffer.CurrentSnapshot.Length == 0;
				}
				return false;
			}
			if (command == ApplicationCommands.SaveAs)
			{
				IWpfTextView view = Lib.EditorHost.GetActiveScriptView();
				bool writable = view != null && !view.TextSnapshot.IsReadOnly(0);
				// SaveAs needs a writable buffer that is not a .tmp document.
				return writable && !IsTemporaryFile(view);
			}
			if (command == Commands.MaximizeWindow)
			{
				Window window = Application.Current.MainWindow;
				return window != null && window.WindowState != WindowState.Maximized;
			}
			if (command == Commands.RestoreWindow)
			{
				Window window = Application.Current.MainWindow;
				return window != null && window.WindowState == WindowState.Maximized;
			}
			return CanExecuteRun(args, command, null);
		}

		internal static bool CanExecuteOpen(CanExecuteRoutedEventArgs args, RoutedUICommand command, Unit unitVar)
		{
			if (command == Commands.CopyPath || command == Commands.OpenContainingFolder)
			{
				IWpfTextView view = Lib.EditorHost.GetActiveScriptView();
				return view != null && !IsTemporaryFile(view);
			}
			if (command == Commands.Reset)
			{
				// Reset is disabled while a runspace is pushed on the interactive host.
				return !((InteractiveSession)Host.Current).IsRunspacePushed;
			}
			if (command == ApplicationCommands.Open)
			{
				IWpfTextView view = Lib.EditorHost.GetActiveScriptView();
				return view != null && !view.TextSnapshot.IsReadOnly(0);
			}
			if (command == Commands.ChangeTab)
			{
				// Switching tabs needs at least two items in the main host.
				return Lib.EditorHost.MainHost.Items.Count > 1;
			}
			return CanExecuteSave(args, command, null);
		}

		/// <summary>
		/// Entry point for enablement. The commands listed here are enabled unconditionally, and
		/// every other command falls through the chain starting at CanExecuteOpen.
		/// </summary>
		internal static bool QueryCommandEnabled(CanExecuteRoutedEventArgs args, Unit unitVar)
		{
			RoutedUICommand command = (RoutedUICommand)args.Command;
			if (command == ApplicationCommands.New
				|| command == ApplicationCommands.Find
				|| command == ApplicationCommands.Replace
				|| command == Commands.SaveAll
				|| command == Commands.About
				|| command == Commands.CloseTab
				|| command == Commands.ToggleOutputView
				|| command == Commands.ToggleLocalsView
				|| command == Commands.ToggleHelpView
				|| command == Commands.MinimizeWindow
				|| command == Commands.ToggleWordWrap
				|| command == ApplicationCommands.Close)
			{
				return true;
			}
			if (command == Commands.CloseAllOther)
			{
				return Lib.EditorHost.MainHost.Items.Count > 1;
			}
			return CanExecuteOpen(args, command, null);
		}

		/// <summary>
		/// Returns a new instance of the nested FSharpFunc subclass below for each call.
		/// </summary>
		internal static FSharpFunc<T, Unit> CreateEmptyFunc<T>()
		{
			return new EmptyGenericFunc<T>();
		}

		[Serializable]
		internal partial class EmptyGenericFunc<T> : FSharpFunc<T, Unit>
		{
			internal EmptyGenericFunc()
			{
			}
		}
	}
}
