/*
 * Builds the routed commands once, in the static constructor. Create gives each command its
 * display text, its name, the owner type ThisType and its key gestures, and a CommandHandle made
 * right after it adds a CommandBinding for that command to the shared Bindings collection. Find
 * and Replace, which are built into WPF, get handles without a Create call. Disposing a handle
 * takes its binding out of Bindings again. The collection is what CommandRouter.BindCommands hooks
 * up and App copies into the main window, so the bindings must exist before either runs.
 */
using System;
using System.Windows.Input;
using PowerShellSE;

namespace Assets
{
    /// The values of the module Commands: its routed commands, each with its text and key gesture, and for each
    /// a handle on the command's binding in Bindings, the bindings the main window takes.
    internal static class CommandRegistry
    {
        /// <summary>
        /// The owner type of each command Create builds; the static constructor sets it first
        /// because Create reads it.
        /// </summary>
        internal static readonly Type ThisType;

        /// <summary>
        /// Shared by all handles: each CommandHandle adds its binding here when it is built,
        /// BindCommands attaches the handlers to what it holds, and App copies it into the main
        /// window.
        /// </summary>
        internal static readonly CommandBindingCollection Bindings;

        /// <summary>
        /// Each command is paired with the handle of its binding, kept so that the binding can be
        /// taken out of Bindings later by disposing the handle.
        /// </summary>
        internal static readonly IDisposable SaveAllHandle;
        internal static readonly RoutedUICommand SaveAll;
        internal static readonly IDisposable RunHandle;
        internal static readonly RoutedUICommand Run;
        internal static readonly IDisposable RunSelectionHandle;
        internal static readonly RoutedUICommand RunSelection;
        internal static readonly IDisposable StopHandle;
        internal static readonly RoutedUICommand Stop;
        internal static readonly IDisposable RunWODHandle;
        internal static readonly RoutedUICommand RunWOD;
        internal static readonly IDisposable StepOverHandle;
        internal static readonly RoutedUICommand StepOver;
        internal static readonly IDisposable StepIntoHandle;
        internal static readonly RoutedUICommand StepInto;
        internal static readonly IDisposable StepOutHandle;
        internal static readonly RoutedUICommand StepOut;
        internal static readonly IDisposable GotoDefinitionHandle;
        internal static readonly RoutedUICommand GotoDefinition;
        internal static readonly IDisposable OptionsHandle;
        internal static readonly RoutedUICommand Options;
        internal static readonly IDisposable AboutHandle;
        internal static readonly RoutedUICommand About;
        internal static readonly IDisposable CloseTabHandle;
        internal static readonly RoutedUICommand CloseTab;
        internal static readonly IDisposable CloseAllOtherHandle;
        internal static readonly RoutedUICommand CloseAllOther;
        internal static readonly IDisposable CopyPathHandle;
        internal static readonly RoutedUICommand CopyPath;
        internal static readonly IDisposable OpenContainingFolderHandle;
        internal static readonly RoutedUICommand OpenContainingFolder;
        internal static readonly IDisposable ToggleBreakpointHandle;
        internal static readonly RoutedUICommand ToggleBreakpoint;
        internal static readonly IDisposable ToggleBookmarkHandle;
        internal static readonly RoutedUICommand ToggleBookmark;
        internal static readonly IDisposable NextBookmarkHandle;
        internal static readonly RoutedUICommand NextBookmark;
        internal static readonly IDisposable PreviousBookmarkHandle;
        internal static readonly RoutedUICommand PreviousBookmark;
        internal static readonly IDisposable ClearOutputHandle;
        internal static readonly RoutedUICommand ClearOutput;
        internal static readonly IDisposable ToggleWordWrapHandle;
        internal static readonly RoutedUICommand ToggleWordWrap;
        internal static readonly IDisposable ResetHandle;
        internal static readonly RoutedUICommand Reset;
        internal static readonly IDisposable ToggleOutputViewHandle;
        internal static readonly RoutedUICommand ToggleOutputView;
        internal static readonly IDisposable ToggleLocalsViewHandle;
        internal static readonly RoutedUICommand ToggleLocalsView;
        internal static readonly IDisposable ToggleHelpViewHandle;
        internal static readonly RoutedUICommand ToggleHelpView;
        internal static readonly IDisposable CommentBlockHandle;
        internal static readonly RoutedUICommand CommentBlock;
        internal static readonly IDisposable UncommentBlockHandle;
        internal static readonly RoutedUICommand UncommentBlock;
        internal static readonly IDisposable MinimizeWindowHandle;
        internal static readonly RoutedUICommand MinimizeWindow;
        internal static readonly IDisposable MaximizeWindowHandle;
        internal static readonly RoutedUICommand MaximizeWindow;
        internal static readonly IDisposable RestoreWindowHandle;
        internal static readonly RoutedUICommand RestoreWindow;
        internal static readonly IDisposable ChangeTabHandle;
        internal static readonly RoutedUICommand ChangeTab;
        internal static readonly IDisposable GotoLineHandle;
        internal static readonly RoutedUICommand GotoLine;
        internal static readonly IDisposable TabifySelectionHandle;
        internal static readonly RoutedUICommand TabifySelection;
        internal static readonly IDisposable UntabifySelectionHandle;
        internal static readonly RoutedUICommand UntabifySelection;
        internal static readonly IDisposable MakeUppercaseHandle;
        internal static readonly RoutedUICommand MakeUppercase;
        internal static readonly IDisposable MakeLowercaseHandle;
        internal static readonly RoutedUICommand MakeLowercase;
        internal static readonly IDisposable FullScreenHandle;
        internal static readonly RoutedUICommand FullScreen;
        internal static readonly IDisposable FindPreviousHandle;
        internal static readonly RoutedUICommand FindPrevious;
        internal static readonly IDisposable FindNextHandle;
        internal static readonly RoutedUICommand FindNext;
        internal static readonly IDisposable ReplaceHandle;
        internal static readonly RoutedUICommand Replace;
        internal static readonly IDisposable ReplaceAllHandle;
        internal static readonly RoutedUICommand ReplaceAll;
        internal static readonly IDisposable InsertSnippetHandle;
        internal static readonly RoutedUICommand InsertSnippet;
        /// <summary>
        /// Handles for WPF's built-in Find and Replace commands, so that their own default
        /// gestures, Ctrl+F and Ctrl+H, reach the router through Bindings.
        /// </summary>
        internal static readonly IDisposable ApplicationFindHandle;

        internal static readonly IDisposable ApplicationReplaceHandle;

        static CommandRegistry()
        {
            // ThisType and Bindings are set before any command or handle, because Create and the
            // CommandHandle constructor read them; left null, they would make the first Create or
            // Bindings.Add fail.
            ThisType = typeof(Commands);
            Bindings = new CommandBindingCollection();
            // Each pair follows one pattern: Create builds the command, then its handle adds the
            // binding, so Bindings holds the bindings in this order. Save All is Ctrl+Shift+S.
            SaveAll = Create("Save All", "SaveAll", new KeyGesture(Key.S, ModifierKeys.Control | ModifierKeys.Shift));
            SaveAllHandle = new CommandHandle(SaveAll);
            // Run is F5. While a script is running, the router turns this command into Continue
            // for the debugger.
            Run = Create("Run", "Run", new KeyGesture(Key.F5));
            RunHandle = new CommandHandle(Run);
            RunSelection = Create("Run Selection", "RunSelection", new KeyGesture(Key.F8));
            RunSelectionHandle = new CommandHandle(RunSelection);
            Stop = Create("Stop", "Stop", new KeyGesture(Key.Cancel, ModifierKeys.Control));
            StopHandle = new CommandHandle(Stop);
            // Ctrl+F5 runs without debugging: the router passes debug as false, so the view's text
            // runs instead of its file.
            RunWOD = Create("Run Without Debugging", "RunWOD", new KeyGesture(Key.F5, ModifierKeys.Control));
            RunWODHandle = new CommandHandle(RunWOD);
            // The step commands use F10, F11 and Shift+F11, and each one resumes the debugger with
            // the matching DebuggerResumeAction.
            StepOver = Create("Step Over", "StepOver", new KeyGesture(Key.F10));
            StepOverHandle = new CommandHandle(StepOver);
            StepInto = Create("Step Into", "StepInto", new KeyGesture(Key.F11));
            StepIntoHandle = new CommandHandle(StepInto);
            StepOut = Create("Step Out", "StepOut", new KeyGesture(Key.F11, ModifierKeys.Shift));
            StepOutHandle = new CommandHandle(StepOut);
            GotoDefinition = Create("Go To Definition", "GotoDefinition", new KeyGesture(Key.F12));
            GotoDefinitionHandle = new CommandHandle(GotoDefinition);
            // A command built without a gesture gets an empty gesture collection through Create's
            // params array, so it can be reached only from menus or other command sources.
            Options = Create("Options...", "Options");
            OptionsHandle = new CommandHandle(Options);
            About = Create("About...", "About");
            AboutHandle = new CommandHandle(About);
            // Ctrl+W closes the tab and Ctrl+Shift+W the others; Alt+W below is Word Wrap, so the
            // three W gestures differ only in their modifiers.
            CloseTab = Create("Close Tab", "CloseTab", new KeyGesture(Key.W, ModifierKeys.Control));
            CloseTabHandle = new CommandHandle(CloseTab);
            CloseAllOther = Create("Close All Other Tabs", "CloseAllOther", new KeyGesture(Key.W, ModifierKeys.Control | ModifierKeys.Shift));
            CloseAllOtherHandle = new CommandHandle(CloseAllOther);
            CopyPath = Create("Copy Full Path", "CopyPath");
            CopyPathHandle = new CommandHandle(CopyPath);
            OpenContainingFolder = Create("Open Containing Folder", "OpenContainingFolder");
            OpenContainingFolderHandle = new CommandHandle(OpenContainingFolder);
            // F9 toggles a breakpoint at the caret's position in the active work item.
            ToggleBreakpoint = Create("Toggle Breakpoint", "ToggleBreakpoint", new KeyGesture(Key.F9));
            ToggleBreakpointHandle = new CommandHandle(ToggleBreakpoint);
            // Bookmarks use F2: Ctrl+F2 toggles one, plain F2 goes forward and Shift+F2 goes back.
            ToggleBookmark = Create("Toggle Bookmark", "ToggleBookmark", new KeyGesture(Key.F2, ModifierKeys.Control));
            ToggleBookmarkHandle = new CommandHandle(ToggleBookmark);
            NextBookmark = Create("Next Bookmark", "NextBookmark", new KeyGesture(Key.F2));
            NextBookmarkHandle = new CommandHandle(NextBookmark);
            PreviousBookmark = Create("Previous Bookmark", "PreviousBookmark", new KeyGesture(Key.F2, ModifierKeys.Shift));
            PreviousBookmarkHandle = new CommandHandle(PreviousBookmark);
            // Ctrl+Shift+L clears the output, while Ctrl+Alt+L below toggles the Locals view.
            ClearOutput = Create("Clear Output", "ClearOutput", new KeyGesture(Key.L, ModifierKeys.Control | ModifierKeys.Shift));
            ClearOutputHandle = new CommandHandle(ClearOutput);
            ToggleWordWrap = Create("Word Wrap", "ToggleWordWrap", new KeyGesture(Key.W, ModifierKeys.Alt));
            ToggleWordWrapHandle = new CommandHandle(ToggleWordWrap);
            // Reset has no gesture; the router resets the runspace through Provider.Posh.
            Reset = Create("Reset Runspace", "Reset");
            ResetHandle = new CommandHandle(Reset);
            // The three view toggles share Ctrl+Alt and differ only in O, L and H.
            ToggleOutputView = Create("Output", "ToggleOutputView", new KeyGesture(Key.O, ModifierKeys.Control | ModifierKeys.Alt));
            ToggleOutputViewHandle = new CommandHandle(ToggleOutputView);
            ToggleLocalsView = Create("Locals", "ToggleLocalsView", new KeyGesture(Key.L, ModifierKeys.Control | ModifierKeys.Alt));
            ToggleLocalsViewHandle = new CommandHandle(ToggleLocalsView);
            ToggleHelpView = Create("Help", "ToggleHelpView", new KeyGesture(Key.H, ModifierKeys.Control | ModifierKeys.Alt));
            ToggleHelpViewHandle = new CommandHandle(ToggleHelpView);
            // Ctrl+K comments and Ctrl+Shift+K uncomments the lines of the selection, or the
            // caret's line when nothing is selected.
            CommentBlock = Create("Comment Block", "CommentBlock", new KeyGesture(Key.K, ModifierKeys.Control));
            CommentBlockHandle = new CommandHandle(CommentBlock);
            UncommentBlock = Create("Uncomment Block", "UncommentBlock", new KeyGesture(Key.K, ModifierKeys.Control | ModifierKeys.Shift));
            UncommentBlockHandle = new CommandHandle(UncommentBlock);
            // The window-state commands have no gestures of their own.
            MinimizeWindow = Create("Minimize", "MinimizeWindow");
            MinimizeWindowHandle = new CommandHandle(MinimizeWindow);
            MaximizeWindow = Create("Maximize", "MaximizeWindow");
            MaximizeWindowHandle = new CommandHandle(MaximizeWindow);
            RestoreWindow = Create("Restore", "RestoreWindow");
            RestoreWindowHandle = new CommandHandle(RestoreWindow);
            // Ctrl+Tab moves to the next tab.
            ChangeTab = Create("Next Tab", "ChangeTab", new KeyGesture(Key.Tab, ModifierKeys.Control));
            ChangeTabHandle = new CommandHandle(ChangeTab);
            // Ctrl+G opens the go-to-line dialog for the active view.
            GotoLine = Create("Go To Line...", "GotoLine", new KeyGesture(Key.G, ModifierKeys.Control));
            GotoLineHandle = new CommandHandle(GotoLine);
            TabifySelection = Create("Tabify Selection", "TabifySelection");
            TabifySelectionHandle = new CommandHandle(TabifySelection);
            UntabifySelection = Create("Untabify Selection", "UntabifySelection");
            UntabifySelectionHandle = new CommandHandle(UntabifySelection);
            // Ctrl+Shift+U makes the selection uppercase and Ctrl+U makes it lowercase.
            MakeUppercase = Create("Make Uppercase", "MakeUppercase", new KeyGesture(Key.U, ModifierKeys.Control | ModifierKeys.Shift));
            MakeUppercaseHandle = new CommandHandle(MakeUppercase);
            MakeLowercase = Create("Make Lowercase", "MakeLowercase", new KeyGesture(Key.U, ModifierKeys.Control));
            MakeLowercaseHandle = new CommandHandle(MakeLowercase);
            // Alt+Shift+Enter switches full screen on and off.
            FullScreen = Create("Full Screen", "FullScreen", new KeyGesture(Key.Enter, ModifierKeys.Alt | ModifierKeys.Shift));
            FullScreenHandle = new CommandHandle(FullScreen);
            // F3 finds forward and Shift+F3 finds backward, using the options of the find
            // toolbar's model.
            FindPrevious = Create("Find Previous", "FindPrevious", new KeyGesture(Key.F3, ModifierKeys.Shift));
            FindPreviousHandle = new CommandHandle(FindPrevious);
            FindNext = Create("Find Next", "FindNext", new KeyGesture(Key.F3));
            FindNextHandle = new CommandHandle(FindNext);
            // Alt+R replaces the current match and Alt+A replaces all matches; both need a text to
            // find and a writable buffer.
            Replace = Create("Replace", "Replace", new KeyGesture(Key.R, ModifierKeys.Alt));
            ReplaceHandle = new CommandHandle(Replace);
            ReplaceAll = Create("Replace All", "ReplaceAll", new KeyGesture(Key.A, ModifierKeys.Alt));
            ReplaceAllHandle = new CommandHandle(ReplaceAll);
            // Ctrl+J opens the snippet picker.
            InsertSnippet = Create("Insert Snippet", "InsertSnippet", new KeyGesture(Key.J, ModifierKeys.Control));
            InsertSnippetHandle = new CommandHandle(InsertSnippet);
            // These commands already exist in WPF, so only their bindings are added here.
            ApplicationFindHandle = new CommandHandle(ApplicationCommands.Find);
            ApplicationReplaceHandle = new CommandHandle(ApplicationCommands.Replace);
        }

        /// <summary>
        /// Builds a command owned by ThisType. For example, Create("Run", "Run", F5) gives a
        /// command named "Run" whose InputGestures hold F5; with no gestures, the collection is
        /// empty.
        /// </summary>
        static RoutedUICommand Create(string text, string name, params InputGesture[] gestures)
        {
            return new RoutedUICommand(text, name, ThisType, new InputGestureCollection(gestures));
        }

        /// A command's binding, in Bindings until disposed.
        internal sealed class CommandHandle : IDisposable
        {
            /// <summary>
            /// The binding that the handlers are later attached to; BindCommands adds Executed and
            /// CanExecute to this same object.
            /// </summary>
            internal readonly CommandBinding Binding;

            /// <summary>
            /// Building a handle has a side effect: the binding joins Bindings at once. A handle
            /// built after App has copied Bindings into the window therefore never reaches the
            /// window.
            /// </summary>
            internal CommandHandle(ICommand command)
            {
                Binding = new CommandBinding(command);
                Bindings.Add(Binding);
            }

            /// <summary>
            /// Removes the binding from Bindings only; a binding already added to the main window's
            /// own collection stays there.
            /// </summary>
            public void Dispose()
            {
                Bindings.Remove(Binding);
            }
        }
    }
}
