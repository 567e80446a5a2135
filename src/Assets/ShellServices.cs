using System;
using System.ComponentModel;
using System.Windows;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core.CompilerServices;
using PowerShellSE;

namespace Assets
{
    /// The values of the module EditorShell: the tool windows of the main window, the output window's model and
    /// the subscription to its changes.
    internal static class ShellServices
    {
        internal static readonly EditorShell.WindowsModel Windows;

        internal static readonly OutputWindowModel OutputWindow;

        internal static readonly IDisposable Subscription;

        static ShellServices()
        {
            Windows = new EditorShell.WindowsModel(Application.Current.MainWindow);
            OutputWindow = new OutputWindowModel();
            Subscription = CommonExtensions.SubscribeToObservable<PropertyChangedEventArgs>(RuntimeHelpers.CreateEvent<PropertyChangedEventHandler, PropertyChangedEventArgs>(new EditorShell.PropertyChangedSubscriber(OutputWindow), new EditorShell.PropertyChangedUnsubscriber(OutputWindow), new EditorShell.PropertyChangedArgsFactory()), new EditorShell.OutputModelPropertyChangedClosure(OutputWindow));
        }
    }
}
