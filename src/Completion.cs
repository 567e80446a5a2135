/*
 * Keeps completion state in process-wide static fields of Assets.CompletionState and exposes two
 * of them through the Completion wrappers, so every caller reads and writes the same selection and
 * filter list.
 */
using System.Collections.Generic;
using System.Management.Automation;

namespace PowerShellSE
{
    internal static class Completion
    {
        internal static string CurrentSelection
        {
            get { return Assets.CompletionState.CurrentSelection; }
            set { Assets.CompletionState.CurrentSelection = value; }
        }

        internal static List<KeyValuePair<string, Base.IItem>> Filter
        {
            get { return Assets.CompletionState.FilterItems; }
        }
    }
}

namespace Assets
{
    internal static class CompletionState
    {
        internal static string CurrentSelection = string.Empty;
        /// <summary>
        /// Readonly fixes only the reference; Filter returns this same list, so callers who add or
        /// clear entries change the shared contents.
        /// </summary>
        internal static readonly List<KeyValuePair<string, PowerShellSE.Base.IItem>> FilterItems = new List<KeyValuePair<string, PowerShellSE.Base.IItem>>();
        internal static SortedDictionary<string, PowerShellSE.Base.IItem> CompletionTree = new SortedDictionary<string, PowerShellSE.Base.IItem>();
        internal static bool IsFirstTime = true;
        internal static PowerShellSE.Ps1Completion.Types CompletionType = PowerShellSE.Ps1Completion.Types.None;
        internal static PSToken CurrentToken = null;
        internal static int CurrentIndex;
    }
}
