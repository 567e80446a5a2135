// Stand-in for the Windows PowerShell 5.1 cmdlets Add-PSSnapin and Remove-PSSnapin
// (Microsoft.PowerShell.Commands), which PowerShell 7 no longer has: it has no snap-ins.
// Both report that as an error.
using System;
using System.Management.Automation;

namespace Microsoft.PowerShell.Commands
{
    [Cmdlet(VerbsCommon.Add, "PSSnapin")]
    public sealed class AddPSSnapinCommand : PSCmdlet
    {
        [Parameter(Mandatory = true, Position = 0)]
        public string[] Name { get; set; }

        protected override void ProcessRecord() => WriteError(SnapIns.NotSupported("Add-PSSnapin", Name));
    }

    [Cmdlet(VerbsCommon.Remove, "PSSnapin")]
    public sealed class RemovePSSnapinCommand : PSCmdlet
    {
        [Parameter(Mandatory = true, Position = 0)]
        public string[] Name { get; set; }

        protected override void ProcessRecord() => WriteError(SnapIns.NotSupported("Remove-PSSnapin", Name));
    }

    internal static class SnapIns
    {
        internal static ErrorRecord NotSupported(string command, string[] names) =>
            new ErrorRecord(
                new NotSupportedException(command + ": this PowerShell has no snap-ins (" + string.Join(", ", names ?? new string[0]) + ")."),
                "PSSnapinNotSupported",
                ErrorCategory.NotImplemented,
                names);
    }
}
