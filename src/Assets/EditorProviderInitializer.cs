/*
 * Resets the completion and signature-help broker maps of EditorKeyProcessorProvider to null the
 * first time this class is touched, advancing the provider's InitState to 1 and then 2 as it goes.
 */
using Microsoft.FSharp.Core;
using System.Windows;

namespace Assets
{
    internal static class EditorProviderInitializer
    {
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static int InitializationFlag;
        static EditorProviderInitializer()
        {
            PowerShellSE.EditorKeyProcessorProvider.CompletionBrokerMap = null;
            PowerShellSE.EditorKeyProcessorProvider.InitState = 1;
            PowerShellSE.EditorKeyProcessorProvider.SignatureHelpBrokerMap = null;
            PowerShellSE.EditorKeyProcessorProvider.InitState = 2;
        }
    }
}
