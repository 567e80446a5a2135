using System.Windows;
using System.Windows.Controls;

namespace PowerShellSE
{
    internal static partial class Controls
    {
        /// The find/replace bar of the main window, made and put in its FindReplaceHost on first use.
        internal static FindReplaceToolbar GetCurrentFindReplace()
        {
            Decorator host = (Decorator)Application.Current.MainWindow.FindName("FindReplaceHost");
            // Made on the first call only; later calls return the same bar, so its text and state
            // persist.
            if (host.Child == null)
                host.Child = new FindReplaceToolbar();
            return (FindReplaceToolbar)host.Child;
        }
    }
}
