/*
 * Publishes the editor's routed UI commands as static properties that markup and code-behind can
 * bind to. Each command has an internal IDisposable handle beside it. Every getter reads the
 * matching member of CommandRegistry on each access. Commands and handles come from one registry,
 * so bindings and any code that uses the handles reach the objects the registry holds at that
 * moment.
 */
using System;
using System.Windows.Input;
using Assets;
using Microsoft.FSharp.Core;

namespace PowerShellSE
{
    /// <summary>
    /// The FSharp.Core CompilationMapping attribute marks this class as an F# module, so F# code
    /// sees its members as module-level values.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class Commands
    {
        /// <summary>
        /// Returns whatever Type CommandRegistry.ThisType holds; the value is read again on every
        /// access.
        /// </summary>
        internal static Type thisType => CommandRegistry.ThisType;

        /// <summary>
        /// Each handle and command pair below works the same way: the handle is internal, the
        /// RoutedUICommand is public, and neither value is cached here. If a registry field is
        /// replaced, every later read returns the new object, and a binding made earlier keeps the
        /// object it received. A binding made while the registry field is still null gets null.
        /// </summary>
        internal static IDisposable SaveAllHandle => CommandRegistry.SaveAllHandle;

        public static RoutedUICommand SaveAll => CommandRegistry.SaveAll;

        internal static IDisposable RunHandle => CommandRegistry.RunHandle;

        /// <summary>
        /// A RoutedUICommand routes through the WPF element tree, starting at the focused element,
        /// until a CommandBinding for this exact command object handles it. A handler must
        /// therefore be bound to the instance returned here and not to a new command with the same
        /// name.
        /// </summary>
        public static RoutedUICommand Run => CommandRegistry.Run;

        internal static IDisposable RunSelectionHandle => CommandRegistry.RunSelectionHandle;

        public static RoutedUICommand RunSelection => CommandRegistry.RunSelection;

        internal static IDisposable StopHandle => CommandRegistry.StopHandle;

        public static RoutedUICommand Stop => CommandRegistry.Stop;

        internal static IDisposable RunWODHandle => CommandRegistry.RunWODHandle;

        /// <summary>
        /// RunWOD keeps its registry name; it is a separate member from Run, with its own handle.
        /// </summary>
        public static RoutedUICommand RunWOD => CommandRegistry.RunWOD;

        internal static IDisposable StepOverHandle => CommandRegistry.StepOverHandle;

        /// <summary>
        /// The three stepping commands are separate registry members, so each one needs its own
        /// CommandBinding and its own CanExecute logic.
        /// </summary>
        public static RoutedUICommand StepOver => CommandRegistry.StepOver;

        internal static IDisposable StepIntoHandle => CommandRegistry.StepIntoHandle;

        public static RoutedUICommand StepInto => CommandRegistry.StepInto;

        internal static IDisposable StepOutHandle => CommandRegistry.StepOutHandle;

        public static RoutedUICommand StepOut => CommandRegistry.StepOut;

        /// <summary>
        /// Editor actions from here on follow the same pattern. A menu item or key gesture that
        /// uses one of these commands is enabled only while some element on the route has a binding
        /// whose CanExecute reports true.
        /// </summary>
        internal static IDisposable GotoDefinitionHandle => CommandRegistry.GotoDefinitionHandle;

        public static RoutedUICommand GotoDefinition => CommandRegistry.GotoDefinition;

        internal static IDisposable OptionsHandle => CommandRegistry.OptionsHandle;

        public static RoutedUICommand Options => CommandRegistry.Options;

        internal static IDisposable AboutHandle => CommandRegistry.AboutHandle;

        public static RoutedUICommand About => CommandRegistry.About;

        internal static IDisposable CloseTabHandle => CommandRegistry.CloseTabHandle;

        public static RoutedUICommand CloseTab => CommandRegistry.CloseTab;

        internal static IDisposable CloseAllOtherHandle => CommandRegistry.CloseAllOtherHandle;

        public static RoutedUICommand CloseAllOther => CommandRegistry.CloseAllOther;

        internal static IDisposable CopyPathHandle => CommandRegistry.CopyPathHandle;

        public static RoutedUICommand CopyPath => CommandRegistry.CopyPath;

        internal static IDisposable OpenContainingFolderHandle => CommandRegistry.OpenContainingFolderHandle;

        public static RoutedUICommand OpenContainingFolder => CommandRegistry.OpenContainingFolder;

        /// <summary>
        /// Breakpoint and bookmark commands. NextBookmark and PreviousBookmark each have their own
        /// registry member, so one handler can't cover both through this class.
        /// </summary>
        internal static IDisposable ToggleBreakpointHandle => CommandRegistry.ToggleBreakpointHandle;

        public static RoutedUICommand ToggleBreakpoint => CommandRegistry.ToggleBreakpoint;

        internal static IDisposable ToggleBookmarkHandle => CommandRegistry.ToggleBookmarkHandle;

        public static RoutedUICommand ToggleBookmark => CommandRegistry.ToggleBookmark;

        internal static IDisposable NextBookmarkHandle => CommandRegistry.NextBookmarkHandle;

        public static RoutedUICommand NextBookmark => CommandRegistry.NextBookmark;

        internal static IDisposable PreviousBookmarkHandle => CommandRegistry.PreviousBookmarkHandle;

        public static RoutedUICommand PreviousBookmark => CommandRegistry.PreviousBookmark;

        internal static IDisposable ClearOutputHandle => CommandRegistry.ClearOutputHandle;

        public static RoutedUICommand ClearOutput => CommandRegistry.ClearOutput;

        internal static IDisposable ToggleWordWrapHandle => CommandRegistry.ToggleWordWrapHandle;

        public static RoutedUICommand ToggleWordWrap => CommandRegistry.ToggleWordWrap;

        internal static IDisposable ResetHandle => CommandRegistry.ResetHandle;

        public static RoutedUICommand Reset => CommandRegistry.Reset;

        /// <summary>
        /// Each view has its own toggle command, so showing the output, locals or help view is
        /// bound separately.
        /// </summary>
        internal static IDisposable ToggleOutputViewHandle => CommandRegistry.ToggleOutputViewHandle;

        public static RoutedUICommand ToggleOutputView => CommandRegistry.ToggleOutputView;

        internal static IDisposable ToggleLocalsViewHandle => CommandRegistry.ToggleLocalsViewHandle;

        public static RoutedUICommand ToggleLocalsView => CommandRegistry.ToggleLocalsView;

        internal static IDisposable ToggleHelpViewHandle => CommandRegistry.ToggleHelpViewHandle;

        public static RoutedUICommand ToggleHelpView => CommandRegistry.ToggleHelpView;

        internal static IDisposable CommentBlockHandle => CommandRegistry.CommentBlockHandle;

        public static RoutedUICommand CommentBlock => CommandRegistry.CommentBlock;

        internal static IDisposable UncommentBlockHandle => CommandRegistry.UncommentBlockHandle;

        public static RoutedUICommand UncommentBlock => CommandRegistry.UncommentBlock;

        /// <summary>
        /// The minimize, maximize and restore commands are separate members, so window-state
        /// bindings must name each one.
        /// </summary>
        internal static IDisposable MinimizeWindowHandle => CommandRegistry.MinimizeWindowHandle;

        public static RoutedUICommand MinimizeWindow => CommandRegistry.MinimizeWindow;

        internal static IDisposable MaximizeWindowHandle => CommandRegistry.MaximizeWindowHandle;

        public static RoutedUICommand MaximizeWindow => CommandRegistry.MaximizeWindow;

        internal static IDisposable RestoreWindowHandle => CommandRegistry.RestoreWindowHandle;

        public static RoutedUICommand RestoreWindow => CommandRegistry.RestoreWindow;

        internal static IDisposable ChangeTabHandle => CommandRegistry.ChangeTabHandle;

        public static RoutedUICommand ChangeTab => CommandRegistry.ChangeTab;

        internal static IDisposable GotoLineHandle => CommandRegistry.GotoLineHandle;

        public static RoutedUICommand GotoLine => CommandRegistry.GotoLine;

        internal static IDisposable TabifySelectionHandle => CommandRegistry.TabifySelectionHandle;

        public static RoutedUICommand TabifySelection => CommandRegistry.TabifySelection;

        internal static IDisposable UntabifySelectionHandle => CommandRegistry.UntabifySelectionHandle;

        public static RoutedUICommand UntabifySelection => CommandRegistry.UntabifySelection;

        internal static IDisposable MakeUppercaseHandle => CommandRegistry.MakeUppercaseHandle;

        public static RoutedUICommand MakeUppercase => CommandRegistry.MakeUppercase;

        internal static IDisposable MakeLowercaseHandle => CommandRegistry.MakeLowercaseHandle;

        public static RoutedUICommand MakeLowercase => CommandRegistry.MakeLowercase;

        internal static IDisposable FullScreenHandle => CommandRegistry.FullScreenHandle;

        public static RoutedUICommand FullScreen => CommandRegistry.FullScreen;

        /// <summary>
        /// FindPrevious and FindNext are separate commands, and so are Replace and ReplaceAll; code
        /// that binds any one of them still has to bind the others.
        /// </summary>
        internal static IDisposable FindPreviousHandle => CommandRegistry.FindPreviousHandle;

        public static RoutedUICommand FindPrevious => CommandRegistry.FindPrevious;

        internal static IDisposable FindNextHandle => CommandRegistry.FindNextHandle;

        public static RoutedUICommand FindNext => CommandRegistry.FindNext;

        internal static IDisposable ReplaceHandle => CommandRegistry.ReplaceHandle;

        public static RoutedUICommand Replace => CommandRegistry.Replace;

        internal static IDisposable ReplaceAllHandle => CommandRegistry.ReplaceAllHandle;

        public static RoutedUICommand ReplaceAll => CommandRegistry.ReplaceAll;

        internal static IDisposable InsertSnippetHandle => CommandRegistry.InsertSnippetHandle;

        public static RoutedUICommand InsertSnippet => CommandRegistry.InsertSnippet;

        /// <summary>
        /// ApplicationFind and ApplicationReplace appear here only as internal handles, with no
        /// public RoutedUICommand beside them, so markup can't refer to them through this class.
        /// </summary>
        internal static IDisposable ApplicationFindHandle => CommandRegistry.ApplicationFindHandle;

        internal static IDisposable ApplicationReplaceHandle => CommandRegistry.ApplicationReplaceHandle;
    }
}
