/*
 * Small command helpers: a character shift over a string, and accessors for reflection results
 * held in Assets.ReflectionStatics, whose static constructor looks them up once on first use.
 */
namespace PowerShellSE
{
    using System;
    using System.Linq;
    using System.Reflection;

    internal static class CommandUtils
    {
        /// <summary>
        /// Lowers every char code by 7, so "H" becomes "A"; a null input makes ToCharArray throw.
        /// </summary>
        internal static string Decode(string s)
        {
            return new string(s.ToCharArray()
                .Select(c => (char)(c - 7))
                .ToArray());
        }

        internal static PropertyInfo ContextProperty
        {
            get { return Assets.ReflectionStatics.ContextProperty; }
        }

        internal static IDisposable HostDisposable
        {
            get { return Assets.ReflectionStatics.ReflectedDisposable; }
        }
    }
}

namespace Assets
{
    using System;
    using System.Reflection;

    internal static class ReflectionStatics
    {
        internal static readonly PropertyInfo ContextProperty;
        internal static readonly IDisposable ReflectedDisposable;
        internal static int InitializationFlag;

        /// The engine context of a command (InternalCommand.Context), which the cmdlet proxies hand on.
        static ReflectionStatics()
        {
            // GetProperty returns null when no such property exists, so ContextProperty can be
            // null; InitializationFlag is set only after the lookup.
            ContextProperty = typeof(System.Management.Automation.Internal.InternalCommand)
                .GetProperty("Context", BindingFlags.Instance | BindingFlags.NonPublic);
            InitializationFlag = 1;
        }
    }
}
