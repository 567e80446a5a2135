using System;
using System.IO;
using System.Management.Automation;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Windows.Threading;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Adornments;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Operations;

namespace PowerShellSE
{
    internal static partial class Lib
    {
        /// Runs the action on the UI thread: queued when async, else waited for; inline where no application runs.
        internal static object DispatcherInvoke(DispatcherPriority priority, Action action, bool async)
        {
            // No WPF Application means there is no UI thread to marshal to.
            Dispatcher dispatcher = Application.Current?.Dispatcher;
            // Without a dispatcher the action runs inline even when async is asked. A synchronous
            // call already on the UI thread also runs at once, ignoring priority.
            if (dispatcher == null || (!async && dispatcher.CheckAccess()))
            {
                action();
                return null;
            }
            if (async)
            {
                // Queued even when called from the UI thread. The DispatcherOperation is the only
                // non-null return.
                return dispatcher.BeginInvoke(action, priority);
            }
            dispatcher.Invoke(action, priority);
            return null;
        }

        /// Loads a loose XAML view shipped with the application, e.g. "Xaml/SignatureHelpView.xaml".
        internal static T LoadItem<T>(string path)
        {
            // The path is resolved against the application's base directory, not the working
            // directory; a missing file throws.
            using (FileStream stream = File.OpenRead(Path.Combine(AppContext.BaseDirectory, path)))
            {
                // The root element must be a T, else the cast throws. The stream is disposed once
                // Load returns.
                return (T)XamlReader.Load(stream);
            }
        }

        /// A label of PowerShell's help display, from its HelpDisplayStrings resource.
        internal static string GetLocalizedString(string key)
        {
            // A new ResourceManager is made on each call. A missing key gives null, and the text
            // comes in the current UI culture.
            return new ResourceManager("System.Management.Automation.resources.HelpDisplayStrings", typeof(PSObject).Assembly).GetString(key);
        }

        internal static bool IsPowerShellDoc(ITextBufferDocument doc)
        {
            // A document with no path counts as PowerShell, since GetContentTypeName maps an empty
            // path there.
            return doc != null && GetContentTypeName(doc.FilePath) == Base.ContentType.PowerShell.ToString();
        }

        /// An .exe that PowerShell SE wrapped around a script: it carries the script as the resource Script.ps1.
        internal static bool IsScriptWrapper(string file)
        {
            // The existence check comes first, so a missing file never reaches the assembly load
            // in OpenAsScript.
            return File.Exists(file) && !string.IsNullOrEmpty(OpenAsScript(file));
        }

        /// The entries of the open filter for the document's content type, and All Files.
        internal static string GetSaveFilter(ITextBufferDocument doc)
        {
            string type = GetContentTypeName(doc.FilePath);
            // OpenFilterString holds "label|pattern" pairs; an odd part count makes parts[i + 1]
            // go out of range.
            string[] parts = Resources.OpenFilterString.Split('|');
            var filter = new System.Collections.Generic.List<string>();
            for (int i = 0; i < parts.Length; i += 2)
            {
                // && binds tighter than ||: All Files is always kept, and a text document gets
                // nothing else.
                if (parts[i + 1] == "*.*" || type != Base.ContentType.text.ToString() && GetContentTypeName(parts[i + 1]) == type)
                    filter.Add(parts[i] + "|" + parts[i + 1]);
            }
            return string.Join("|", filter);
        }

        /// Writes the document to the path; the document then stands for that file.
        internal static void SaveDocument(string fileName, ITextBufferDocument doc)
        {
            doc.SaveAs(fileName);
        }

        internal static PSToken GetTokenAt(int pos, IPs1Classifier classifier)
        {
            return classifier.GetTokenAt(pos);
        }

        internal static partial class EditorHost
        {
            /// The main window's tab host; each tab's DataContext is its WorkItem.
            internal static Selector MainHost
            {
                get { return _mainHost; }
            }

            internal static WorkItem GetActiveWorkItem()
            {
                // Null when there is no host, nothing is selected, or the selection or its
                // DataContext is of another type.
                var tab = _mainHost?.SelectedItem as TabItem;
                return tab?.DataContext as WorkItem;
            }

            internal static IWpfTextView GetActiveScriptView()
            {
                return GetActiveWorkItem()?.Editor?.TextView;
            }

            internal static IEditorOperations GetEditorOperations(IWpfTextView view)
            {
                return EditorOperationsProvider.GetEditorOperations(view);
            }

            internal static ITextMarkerProvider GetTextMarkerProvider(ITextView view)
            {
                return TextMarkerAdornmentProviderFactory.GetTextMarkerProvider(view);
            }
        }
    }
}
