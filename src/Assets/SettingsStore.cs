using System;

namespace Assets
{
    /// The settings' values (PowerShellSE.Settings), in the order of Settings.Property, with their defaults.
    internal static class SettingsStore
    {
        internal static readonly object[] PseProperties;
        internal static readonly IDisposable PropertiesHandle;

        static SettingsStore()
        {
            PseProperties = new object[] { 13.0, 14.0, false, 0, true, true, false, false, false, "LightSteelBlue" };
        }
    }
}
