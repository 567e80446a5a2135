/*
 * When DocumentSetup is first touched, such as through Placeholder, its static constructor sets
 * DocumentInfo.Delimiter to "#" and StaticInitState to 3.
 */
using System.Diagnostics;
using PowerShellSE;

// ReSharper disable once CheckNamespace
namespace Assets{
    static class DocumentSetup{
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static int Placeholder;
        static DocumentSetup(){
            DocumentInfo.Delimiter="#";
            DocumentInfo.StaticInitState=3;
        }
    }
}
