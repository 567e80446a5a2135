namespace Assets
{
    static partial class HelpViewBindings
    {
        /// The module's values: the help tool window's content (Controls.HelpView) and the subscription of the
        /// module's timer to its tick (Controls.ActiveSubscription).
        static HelpViewBindings()
        {
            CachedHelp = new PowerShellSE.HelpContent();
            // A DispatcherTimer made without a dispatcher binds to the current thread's, so this
            // type must first be touched on the UI thread whose loop is to run the ticks.
            System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer();
            Subscription = Microsoft.FSharp.Control.CommonExtensions.SubscribeToObservable(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<System.EventHandler, System.EventArgs>(new PowerShellSE.Controls.TimerTickSubscriber(timer), new PowerShellSE.Controls.TimerTickUnsubscriber(timer), new PowerShellSE.Controls.TimerEventHandlerFactory()), new PowerShellSE.Controls.TimerStopper(timer));
        }
    }
}
