namespace Assets
{
    internal static class EditorHostStatics
    {
        internal static readonly PowerShellSE.Host.PSEditorHost SharedHost;
        internal static readonly PowerShellSE.Host.PSEditorHost DefaultHost;
        internal static int InitializationFlag;

        static EditorHostStatics()
        {
            PowerShellSE.Host.PSEditorHostUserInterface.TimeFormat = "dd MMM yyyy HH:mm:ss";
            PowerShellSE.Host.PSEditorHostUserInterface.ccx = 2;
            DefaultHost = new PowerShellSE.Host.PSEditorHost();
            PowerShellSE.Host.dfc.InitRunspace(PowerShellSE.Host.GetRunspace(PowerShellSE.Host.dfc));
            SharedHost = PowerShellSE.Host.dfc;
        }
    }
}
