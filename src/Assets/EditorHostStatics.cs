/*
 * Builds the editor's PowerShell hosts once, in a static constructor: it sets the host UI's time
 * format and margin columns, creates DefaultHost, initializes the runspace of
 * PowerShellSE.Host.DefaultHost, and then captures that host as SharedHost.
 */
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
            PowerShellSE.Host.PSEditorHostUserInterface.MarginColumns = 2;
            DefaultHost = new PowerShellSE.Host.PSEditorHost();
            PowerShellSE.Host.DefaultHost.InitRunspace(PowerShellSE.Host.GetRunspace(PowerShellSE.Host.DefaultHost));
            SharedHost = PowerShellSE.Host.DefaultHost;
        }
    }
}
