namespace PowerShellSE {
    /// <summary>
    /// Pure pass-through: no property here caches anything, so a setter changes the ResourceStore
    /// field that every later reader of the matching getter sees.
    /// </summary>
    public static class Resources {
        /// <summary>
        /// Uses the file-dialog filter format of description and pattern pairs joined by bars; the
        /// string holds seven such pairs, with the all-files pair last.
        /// </summary>
        public static string OpenFilterString {
            get {
                return Assets.ResourceStore.OpenFilterString;
            }
        }
        public static string AboutTitle {
            get {
                return Assets.ResourceStore.AboutTitle;
            }
        }
        public static string Version {
            get {
                return Assets.ResourceStore.VersionText;
            }
        }
        /// <summary>
        /// Mail URL whose subject is the About title followed by a space and the version string.
        /// </summary>
        public static string MailToUrl {
            get {
                return Assets.ResourceStore.MailToUrl;
            }
        }
        /// <summary>
        /// Changing this after ResourceStore is initialized does not update the About text, because
        /// the license line was built from the value held at that time.
        /// </summary>
        public static string LicenseType {
            get {
                return Assets.ResourceStore.LicenseType;
            }
            set {
                Assets.ResourceStore.LicenseType = value;
            }
        }
        /// <summary>
        /// One shared StackPanel instance, and a WPF element can have only one logical parent, so
        /// it can be hosted in only one place at a time.
        /// </summary>
        public static System.Windows.Controls.StackPanel AboutDescription {
            get {
                return Assets.ResourceStore.AboutDescription;
            }
        }
        internal static System.Windows.Controls.StackPanel AboutPanel {
            get {
                return Assets.ResourceStore.OuterPanel;
            }
        }
        /// <summary>
        /// Replacing this field does not change AboutPanel, which is a separate readonly field that
        /// keeps the panel assigned during initialization.
        /// </summary>
        internal static System.Windows.Controls.StackPanel VerticalPanel {
            get {
                return Assets.ResourceStore.VerticalPanelField;
            }
            set {
                Assets.ResourceStore.VerticalPanelField = value;
            }
        }
        internal static System.Windows.Controls.StackPanel ActionRow {
            get {
                return Assets.ResourceStore.ActionRowField;
            }
        }
        /// <summary>
        /// As with VerticalPanel, a new value here leaves ActionRow holding the original horizontal
        /// panel.
        /// </summary>
        internal static System.Windows.Controls.StackPanel HorizontalPanel {
            get {
                return Assets.ResourceStore.HorizontalPanelField;
            }
            set {
                Assets.ResourceStore.HorizontalPanelField = value;
            }
        }
        internal static System.Windows.Controls.TextBlock InfoText {
            get {
                return Assets.ResourceStore.InfoTextField;
            }
        }
        internal static System.Windows.Controls.TextBlock InfoTextBlock {
            get {
                return Assets.ResourceStore.InfoTextBlockField;
            }
            set {
                Assets.ResourceStore.InfoTextBlockField = value;
            }
        }
        /// <summary>
        /// Index returned by Children.Add when the button went into the action row; the button is
        /// added first, so this is 0.
        /// </summary>
        internal static int ButtonSlot {
            get {
                return Assets.ResourceStore.ButtonSlotField;
            }
        }
        internal static System.Windows.Controls.Button RoundButton {
            get {
                return Assets.ResourceStore.RoundButtonField;
            }
            set {
                Assets.ResourceStore.RoundButtonField = value;
            }
        }
        /// <summary>
        /// The info text is the second child added to the action row, so this is 1.
        /// </summary>
        internal static int InfoTextSlot {
            get {
                return Assets.ResourceStore.InfoTextSlotField;
            }
        }
        internal static System.Windows.Controls.TextBlock CopyrightText {
            get {
                return Assets.ResourceStore.CopyrightTextField;
            }
        }
        internal static System.Windows.Controls.TextBlock CopyrightTextBlock {
            get {
                return Assets.ResourceStore.CopyrightTextBlockField;
            }
            set {
                Assets.ResourceStore.CopyrightTextBlockField = value;
            }
        }
        internal static System.Windows.Documents.Hyperlink MailLink {
            get {
                return Assets.ResourceStore.MailLinkField;
            }
            set {
                Assets.ResourceStore.MailLinkField = value;
            }
        }
        internal static int ActionRowSlot {
            get {
                return Assets.ResourceStore.ActionRowSlotField;
            }
        }
        internal static int CopyrightSlot {
            get {
                return Assets.ResourceStore.CopyrightSlotField;
            }
        }
        internal sealed class MailToHandler {
            public MailToHandler() {
            }
            
            /// <summary>
            /// Ignores its argument and asks the shell to open the mail URL, so the system's
            /// default mailto handler starts; Process.Start throws if no handler is registered.
            /// </summary>
            internal void Invoke(object obj) {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(PowerShellSE.Resources.MailToUrl) { UseShellExecute = true });
            }
        }
        
        /// <summary>
        /// Supplies the can-execute delegate for the same command.
        /// </summary>
        internal sealed class AlwaysEnabledPredicate {
            public AlwaysEnabledPredicate() {
            }
            
            /// <summary>
            /// Returns true for any argument, including null, so the link's command is never
            /// disabled.
            /// </summary>
            internal bool Invoke(object arg) {
                return true;
            }
        }
    }
}

namespace Assets {
    /// <summary>
    /// Holds all the backing state behind Resources; fields without readonly are the ones Resources
    /// exposes setters for.
    /// </summary>
    internal static class ResourceStore {
        /// <summary>
        /// Hides each field from the debugger's variable windows; it has no effect at run time.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly string OpenFilterString;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly string AboutTitle;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly string VersionText;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly string MailToUrl;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static string LicenseType;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly System.Windows.Controls.StackPanel AboutDescription;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly System.Windows.Controls.StackPanel OuterPanel;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static System.Windows.Controls.StackPanel VerticalPanelField;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly System.Windows.Controls.StackPanel ActionRowField;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static System.Windows.Controls.StackPanel HorizontalPanelField;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly System.Windows.Controls.TextBlock InfoTextField;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static System.Windows.Controls.TextBlock InfoTextBlockField;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly int ButtonSlotField;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static System.Windows.Controls.Button RoundButtonField;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly int InfoTextSlotField;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly System.Windows.Controls.TextBlock CopyrightTextField;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static System.Windows.Controls.TextBlock CopyrightTextBlockField;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static System.Windows.Documents.Hyperlink MailLinkField;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly int ActionRowSlotField;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly int CopyrightSlotField;
        /// <summary>
        /// Runs once, before the first access to any field. The WPF objects it creates belong to
        /// the thread that triggers it, and an exception here surfaces as
        /// TypeInitializationException and leaves the type unusable afterward.
        /// </summary>
        static ResourceStore() {
            OpenFilterString = "PowerShell Scripts (*.ps1)|*.ps1|" + "PowerShell Modules (*.psm1)|*.psm1|" + "PowerShell Format/Type Extensions (*.ps1xml)|*.ps1xml|" + "XML Files (*.xml)|*.xml|" + "XAML Files (*.xaml)|*.xaml|" + "Executable Scripts (*.exe)|*.exe|" + "All Files (*.*)|*.*";
            AboutTitle = "About " + "PowerShell SE";
            // Reads the version of the assembly running this code.
            VersionText = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            // AboutTitle and VersionText must already be set, because this line reads them back
            // through Resources; read any earlier, they would still be null and add nothing to the
            // subject.
            MailToUrl = "mailto:support@script-editor.example" + "?subject=" + PowerShellSE.Resources.AboutTitle + " " + PowerShellSE.Resources.Version;
            LicenseType = "Free";
            // The panel must exist before the next line sets its orientation through the Resources
            // getter, or that access would throw a NullReferenceException.
            VerticalPanelField = new System.Windows.Controls.StackPanel();
            PowerShellSE.Resources.VerticalPanel.Orientation = System.Windows.Controls.Orientation.Vertical;
            OuterPanel = PowerShellSE.Resources.VerticalPanel;
            HorizontalPanelField = new System.Windows.Controls.StackPanel();
            PowerShellSE.Resources.HorizontalPanel.Orientation = System.Windows.Controls.Orientation.Horizontal;
            ActionRowField = PowerShellSE.Resources.HorizontalPanel;
            InfoTextBlockField = new System.Windows.Controls.TextBlock();
            PowerShellSE.Resources.InfoTextBlock.TextWrapping = System.Windows.TextWrapping.Wrap;
            // Leaves 16 units on the left and 12 on top, and no margin on the right or bottom.
            PowerShellSE.Resources.InfoTextBlock.Margin = new System.Windows.Thickness(16.0, 12.0, 0.0, 0.0);
            InfoTextField = PowerShellSE.Resources.InfoTextBlock;
            // Builds three lines: the name, the version and the license, each followed by a line
            // break, so the text ends with an empty line.
            PowerShellSE.Resources.InfoText.Inlines.Add("PowerShell SE");
            PowerShellSE.Resources.InfoText.Inlines.Add(new System.Windows.Documents.LineBreak());
            PowerShellSE.Resources.InfoText.Inlines.Add(new System.Windows.Documents.Run("Version: " + PowerShellSE.Resources.Version));
            PowerShellSE.Resources.InfoText.Inlines.Add(new System.Windows.Documents.LineBreak());
            // The license value is copied into the Run here, which is why later changes to
            // LicenseType are not shown.
            PowerShellSE.Resources.InfoText.Inlines.Add(new System.Windows.Documents.Run("License: " + PowerShellSE.Resources.LicenseType));
            PowerShellSE.Resources.InfoText.Inlines.Add(new System.Windows.Documents.LineBreak());
            RoundButtonField = new System.Windows.Controls.Button();
            PowerShellSE.Resources.RoundButton.Width = 56.0;
            PowerShellSE.Resources.RoundButton.Height = 56.0;
            // FindResource throws if no resource with this key is found, and Application.Current
            // must already exist when this type is first touched.
            PowerShellSE.Resources.RoundButton.Style = (System.Windows.Style)System.Windows.Application.Current.FindResource("RoundButtonSE");
            // The button goes in first so it sits at the left of the horizontal row, with the info
            // text to its right.
            ButtonSlotField = PowerShellSE.Resources.ActionRow.Children.Add(PowerShellSE.Resources.RoundButton);
            InfoTextSlotField = PowerShellSE.Resources.ActionRow.Children.Add(PowerShellSE.Resources.InfoText);
            CopyrightTextBlockField = new System.Windows.Controls.TextBlock();
            PowerShellSE.Resources.CopyrightTextBlock.TextWrapping = System.Windows.TextWrapping.Wrap;
            CopyrightTextField = PowerShellSE.Resources.CopyrightTextBlock;
            PowerShellSE.Resources.CopyrightText.Inlines.Add(new System.Windows.Documents.Run("Copyright © 2011 by "));
            MailLinkField = new System.Windows.Documents.Hyperlink(new System.Windows.Documents.Run("Sample Author"));
            // The tooltip and NavigateUri repeat the mail address, but without the subject that
            // MailToUrl adds.
            PowerShellSE.Resources.MailLink.ToolTip = "mailto:support@script-editor.example";
            PowerShellSE.Resources.MailLink.FontStyle = System.Windows.FontStyles.Oblique;
            PowerShellSE.Resources.MailLink.Foreground = System.Windows.Media.Brushes.White;
            PowerShellSE.Resources.MailLink.NavigateUri = new System.Uri("mailto:support@script-editor.example");
            // The handler and predicate instances are created here only to be passed as delegates
            // to the command.
            PowerShellSE.Resources.MailLink.Command = new PowerShellSE.Base.Command(new System.Action<object>(new PowerShellSE.Resources.MailToHandler().Invoke), new System.Func<object, bool>(new PowerShellSE.Resources.AlwaysEnabledPredicate().Invoke));
            PowerShellSE.Resources.CopyrightText.Inlines.Add(PowerShellSE.Resources.MailLink);
            PowerShellSE.Resources.CopyrightText.Inlines.Add(new System.Windows.Documents.Run(". All rights reserved."));
            ActionRowSlotField = PowerShellSE.Resources.AboutPanel.Children.Add(PowerShellSE.Resources.ActionRow);
            CopyrightSlotField = PowerShellSE.Resources.AboutPanel.Children.Add(PowerShellSE.Resources.CopyrightText);
            // Published last, after the outer panel holds all of its children.
            AboutDescription = PowerShellSE.Resources.AboutPanel;
        }
    }
}
