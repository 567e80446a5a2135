using System;
using Assets;
using Microsoft.FSharp.Core;

namespace PowerShellSE
{
    [CompilationMapping(SourceConstructFlags.Module)]
    internal static class Settings
    {
        internal static void Load(string path)
        {
            using (Logging.Logger.Instance.LogScope())
            {
            }
        }

        internal static void Save(string path)
        {
            using (Logging.Logger.Instance.LogScope())
            {
            }
        }

        [CompilationMapping(SourceConstructFlags.Module)]
        internal static class InternalImpl
        {
            internal static object[] PseProperties => SettingsStore.PseProperties;

            internal static IDisposable PropertiesHandle => SettingsStore.PropertiesHandle;
        }
    }
}
