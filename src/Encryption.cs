/*
 * Gives internal access to shared client key bytes and an int-to-byte converter; first use of the
 * class resets SharedState.Counter to zero.
 */
using Assets;
using Microsoft.FSharp.Core;

namespace PowerShellSE
{
    [CompilationMapping(SourceConstructFlags.Module)]
    internal static class Encryption
    {
        internal static byte[] ClientKey => SharedState.ClientKeyData;

        static Encryption()
        {
            SharedState.Counter = 0;
            _ = SharedState.Counter;
        }

        internal sealed class ByteConverter
        {
            /// <summary>
            /// In an unchecked context the cast keeps only the low 8 bits: 300 becomes 44 and -1
            /// becomes 255.
            /// </summary>
            internal byte Invoke(int arg)
            {
                return (byte)arg;
            }
        }
    }
}
