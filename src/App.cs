/*
 * Main sets up logging, composes the editor platform over this assembly and runs the Application
 * that the platform hands back; Run's return value becomes the exit code. OnStartup loads the
 * settings, resources and main window, hooks the command bindings into the window, and gives the
 * editor host the window's tab selector and a zoom model. It then opens the command-line files and
 * shows the window. OnExit saves the settings and releases the PowerShell host and the log before
 * the base exit runs.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Assets;
using Microsoft.FSharp.Core;
using Microsoft.VisualStudio.AssetSystem;

namespace PowerShellSE
{
    /// The other half of App: the start of the program, its startup and its exit.
    internal sealed partial class App
    {
        public App()
        {
            @this = new FSharpRef<App>(null);
            @this.contents = this;
            IsStarted = 1;
        }

        /// Creates the logger (and with it Assets.Startup's unhandled-exception handler),
        /// composes the editor platform over this assembly and runs the entry point it hands back.
        [STAThread]
        internal static int Main()
        {
            Logging.Logger.CreateLogger(TraceLevel.Error, true);
            AssetHost.Compose(typeof(App).Assembly);
            return ((Application)AssetHost.GetEntryPoint()).Run();
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            Settings.Load(Settings.DefaultPath);
            Resources.MergedDictionaries.Add(Lib.LoadItem<ResourceDictionary>("Xaml/AppResources.xaml"));
            MainWindow = Lib.LoadItem<Window>("Xaml/MainWindow.xaml");
            CommandRouter.BindCommands();
            MainWindow.CommandBindings.AddRange(CommandRegistry.Bindings);
            Lib.EditorHost._mainHost = (Selector)MainWindow.FindName("MainHost");
            Lib.EditorHost._zoom = new ZoomModel();
            ComboBox zoomBox = (ComboBox)MainWindow.FindName("ZoomBox");
            zoomBox.DataContext = Lib.EditorHost._zoom;
            // The items are text such as "150 %": trimming the spaces and percent signs leaves
            // "150", which gives a zoom of 1.5.
            zoomBox.SelectionChanged += (sender, args) =>
                Lib.EditorHost._zoom.Zoom = double.Parse(((string)zoomBox.SelectedItem).TrimEnd(' ', '%')) / 100.0;
            EditorShell.Windows.Output.IsVisible = true;
            Controls.Init(MainWindow);
            Controls.OpenFiles(e.Args);
            // With no files on the command line, the window still opens with one empty tab.
            if (Lib.EditorHost.MainHost.Items.Count == 0) Controls.NewTab();
            MainWindow.Show();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            Settings.Save(Settings.DefaultPath);
            Provider.Posh.Dispose();
            Logging.Close();
            base.OnExit(e);
        }
    }
}
