namespace Assets
{
    static partial class EventBindings2
    {
        /// The help tool window's content, made once with the module (Controls.HelpView).
        static EventBindings2()
        {
            CachedHelp = new PowerShellSE.HelpContent();
        }
    }
}
