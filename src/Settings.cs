using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using Assets;
using Microsoft.FSharp.Core;

namespace PowerShellSE
{
    [CompilationMapping(SourceConstructFlags.Module)]
    internal static class Settings
    {
        /// The settings, in the order of their values in InternalImpl.PseProperties.
        internal enum Property
        {
            FontSize, DocumentFontSize, IsTwoPageViewEnabled, FindTextOptions, SearchInParameters,
            SearchInSynopsis, SearchInContent, GroupByModule, MatchCase, MatchedGroupBrush
        }

        /// The settings file in the user's application-data folder.
        internal static string DefaultPath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "PowerShell SE", "settings.txt"); }
        }

        /// A setting as T; a value kept as text (a brush, say) is converted on reading.
        internal static T GetProperty<T>(Property property)
        {
            // The enum value is the index into PseProperties, so the two orders must match.
            object value = InternalImpl.PseProperties[(int)property];
            // A value that is already a T is returned as is. Anything else goes through invariant
            // text, so a stored 12.5 read as a string is "12.5" in every culture.
            return value is T ? (T)value : (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        /// Sets a setting; the editors' font size (the zoom's FontSize) follows FontSize.
        internal static void SetProperty(Property property, object value)
        {
            InternalImpl.PseProperties[(int)property] = value;
            // Only FontSize is pushed to the open editors, and only once the zoom exists.
            if (property == Property.FontSize && Lib.EditorHost._zoom != null)
            {
                Lib.EditorHost._zoom.OnPropertyChanged("FontSize");
            }
        }

        /// Reads "Name=Value" lines; each value takes the type of the setting it replaces. A missing file keeps the defaults.
        internal static void Load(string path)
        {
            using (Logging.Logger.Instance.LogScope())
            {
                if (!File.Exists(path))
                {
                    return;
                }
                foreach (string line in File.ReadAllLines(path))
                {
                    // Everything after the first '=' is the value, so a value may itself contain
                    // '='.
                    int eq = line.IndexOf('=');
                    Property property;
                    // Lines without a name, or with an unknown one, are skipped. Names match
                    // case-sensitively. A numeric name parses too, so "3=..." sets
                    // FindTextOptions. If a name repeats, its last line wins.
                    if (eq > 0 && Enum.TryParse(line.Substring(0, eq), out property))
                    {
                        object current = InternalImpl.PseProperties[(int)property];
                        // The current value must not be null, because its type picks the
                        // converter. A value that fails to convert throws, and the lines read
                        // before it stay applied.
                        SetProperty(property, TypeDescriptor.GetConverter(current.GetType()).ConvertFromInvariantString(line.Substring(eq + 1)));
                    }
                }
            }
        }

        internal static void Save(string path)
        {
            using (Logging.Logger.Instance.LogScope())
            {
                // The folder may not exist on first save. CreateDirectory does nothing if it is
                // already there.
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                // Every setting is written, one per line in enum order, in invariant text, so Load
                // reads it back the same under any locale.
                File.WriteAllLines(path, Enum.GetValues(typeof(Property)).Cast<Property>().Select(p =>
                    p + "=" + TypeDescriptor.GetConverter(InternalImpl.PseProperties[(int)p].GetType()).ConvertToInvariantString(InternalImpl.PseProperties[(int)p])));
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
