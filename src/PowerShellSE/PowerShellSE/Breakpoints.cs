namespace PowerShellSE
{
    using System.Collections.Generic;
    using System.Management.Automation;

    internal static class Breakpoints
    {
        // Breakpoint info
        internal static Dictionary<Breakpoint, BreakpointData> BreakpointDataMap
        {
            get { return Assets.BreakpointStatics.BreakpointDataStore; }
        }

        internal class BreakpointData
        {
            public bool _isConditionEnabled { get; set; } = true;
            public string _condition { get; set; } = null;
            public int _count { get; set; } = 1;
            public int _selected { get; set; } = 0;
        }
    }
}

namespace Assets
{
    using System.Collections.Generic;
    using System.Management.Automation;

    internal static class BreakpointStatics
    {
        internal static readonly Dictionary<Breakpoint, PowerShellSE.Breakpoints.BreakpointData> BreakpointDataStore;
        internal static int RegistrationCount;

        static BreakpointStatics()
        {
            BreakpointDataStore = new Dictionary<Breakpoint, PowerShellSE.Breakpoints.BreakpointData>();
        }
    }
}
