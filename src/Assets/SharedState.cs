using System;
using System.Collections.Generic;
using System.Management.Automation;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Media.Effects;

namespace Assets
{
    /// The values of the Lib module: trim chars, type accelerators and maps, and the blur of a modal dialog's owner.
    internal static partial class SharedState
    {
        /// <summary>
        /// The plain fields come first so that they are set even when the blur step throws.
        /// </summary>
        static SharedState()
        {
            TrimChars = new[] { ' ', '\t', '\r', '\n' };
            // GetProperty("Get") on the engine's non-public type; if the type is not found,
            // GetType returns null and the type initializer fails.
            BuiltInTypeAccelerators = (Dictionary<string, Type>)typeof(PSObject).Assembly
                .GetType("System.Management.Automation.TypeAccelerators").GetProperty("Get").GetValue(null);
            UserTypeAccelerators = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
            TypesDic = new SortedDictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
            try
            {
                // NoInlining keeps the WPF load inside this call, so its FileNotFoundException
                // reaches the catch below.
                SetPanelBlur();
            }
            catch (System.IO.FileNotFoundException)
            {
                // No WPF runtime (the tests' host): the values above still serve.
            }
        }

        // Set through reflection: a constructor that names a WPF-typed field does not compile where WPF does not load.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SetPanelBlur()
        {
            // Radius 3; the frozen copy cannot change and can be shared across threads.
            typeof(SharedState).GetField(nameof(PanelBlur), BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new BlurEffect { Radius = 3 }.GetAsFrozen());
        }
    }
}
