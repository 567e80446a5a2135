/*
 * Swaps six engine cmdlets in an InitialSessionState for the editor's proxy types, rebuilding each
 * entry so it keeps the replaced cmdlet's help file and snap-in.
 */
namespace PowerShellSE
{
    using System;
    using System.Management.Automation.Runspaces;
    using System.Reflection;

    internal static class ProxyCommands
    {
        /// Puts the editor's proxies in the session in place of the engine's cmdlets of the same names,
        /// keeping their snap-in so that "Microsoft.PowerShell.Core\Import-Module" (module autoloading) finds them.
        internal static void Register(InitialSessionState state)
        {
            Add(state, "Import-Module", typeof(ImportModuleProxy));
            Add(state, "Remove-Module", typeof(RemoveModuleProxy));
            Add(state, "Add-PSSnapin", typeof(AddPSSnapinProxy));
            Add(state, "Remove-PSSnapin", typeof(RemovePSSnapinProxy));
            Add(state, "Start-Transcript", typeof(StartTranscriptProxy));
            Add(state, "Stop-Transcript", typeof(StopTranscriptProxy));
        }

        internal static void Add(InitialSessionState state, string name, Type proxy)
        {
            var entry = new SessionStateCmdletEntry(name, proxy, null);
            // Each cmdlet entry of this name rebuilds the new entry with its help file and
            // snap-in, set through the non-public SetPSSnapIn. If several match, the last one
            // wins; if none match, the entry has no help file.
            foreach (SessionStateCommandEntry old in state.Commands[name])
            {
                var cmdlet = old as SessionStateCmdletEntry;
                if (cmdlet == null) continue;
                entry = new SessionStateCmdletEntry(name, proxy, cmdlet.HelpFileName);
                typeof(SessionStateCmdletEntry).GetMethod("SetPSSnapIn", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(entry, new object[] { cmdlet.PSSnapIn });
            }
            // Removal must come before adding, because it drops every cmdlet entry of the name,
            // which would include the new one; functions or aliases of that name stay.
            state.Commands.Remove(name, typeof(SessionStateCmdletEntry));
            state.Commands.Add(entry);
        }
    }
}
