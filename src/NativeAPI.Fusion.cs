/*
 * Names the outcomes of removing an assembly from the global assembly cache, numbered as fusion
 * returns them.
 */
namespace PowerShellSE
{
    internal static partial class NativeAPI
    {
        /// What IAssemblyCache.UninstallAssembly did, as fusion reports it.
        internal enum UninstallDisposition
        {
            /// <summary>
            /// Zero, so an unset disposition also reads as Unknown.
            /// </summary>
            Unknown = 0,
            Uninstalled = 1,
            StillInUse = 2,
            AlreadyUninstalled = 3,
            DeletePending = 4,
            HasInstallReferences = 5,
            ReferenceNotFound = 6
        }
    }
}
