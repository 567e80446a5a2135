using System;
using System.Diagnostics;
using System.Windows;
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
            AssetHost.Compose(typeof(App).Assembly);
            return ((Application)AssetHost.GetEntryPoint()).Run();
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            MainWindow = new Window { Title = "PowerShell SE" };
            MainWindow.Show();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            base.OnExit(e);
        }
    }
}
