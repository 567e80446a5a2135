/*
 * Matches a help entry to a module name: the matcher holds one HelpInfo and compares its command's
 * module name with the given string.
 */
using System;
using PowerShellSE;

namespace Assets
{
    internal static partial class HelpFilters
    {
        internal sealed class ModuleNameMatcher
        {
            public HelpInfo help;

            public ModuleNameMatcher(HelpInfo help)
            {
                this.help = help;
            }

            internal bool Invoke(string arg)
            {
                string moduleName = help.command.ModuleName;
                // The comparison is ordinal and ignores case, so "Utility" matches "utility";
                // string.Compare also treats two nulls as equal.
                return string.Compare(moduleName, arg, StringComparison.OrdinalIgnoreCase) == 0;
            }
        }
    }
}
