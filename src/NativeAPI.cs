/*
 * Wraps Windows native calls behind small static helpers for the editor: processor architecture
 * detection, installing and removing assemblies in the global assembly cache, glass window frames,
 * key-to-character translation, message boxes and memory trimming. The nested InternalImpl class
 * holds the raw P/Invoke signatures, COM interfaces, structs and flag enums. The outer methods
 * call into it, turn failing HRESULTs into exceptions, and return managed types. The helpers keep
 * no shared state, so they can be called in any order, though the glass helper needs a window that
 * already has a handle.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Security;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.IO;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace PowerShellSE
{
    internal static partial class NativeAPI
    {
        /// <summary>
        /// Raw interop declarations, kept apart from the managed wrappers so callers never touch
        /// pointers or HRESULTs directly.
        /// </summary>
        internal static class InternalImpl
        {
            #region SYSTEM_INFO
            /// <summary>
            /// Managed mirror of the native system info block; fields must stay in this order and
            /// with these sizes, because the native call fills them by position.
            /// </summary>
            [Serializable]
            internal struct SYSTEM_INFO
            {
                /// <summary>
                /// GetProcessorArchitecture switches on this first int.
                /// </summary>
                internal int OemId;
                internal int PageSize;
                internal IntPtr MinimumApplicationAddress;
                internal IntPtr MaximumApplicationAddress;
                internal IntPtr ActiveProcessorMask;
                internal int NumberOfProcessors;
                internal int ProcessorType;
                internal int AllocationGranularity;
                internal short ProcessorLevel;
                internal short ProcessorRevision;

                /// <summary>
                /// Read-only aliases that expose each field under a second, prefixed name.
                /// </summary>
                internal int dwOemId { get { return OemId; } }
                internal int dwPageSize { get { return PageSize; } }
                internal IntPtr lpMinimumApplicationAddress { get { return MinimumApplicationAddress; } }
                internal IntPtr lpMaximumApplicationAddress { get { return MaximumApplicationAddress; } }
                internal IntPtr dwActiveProcessorMask { get { return ActiveProcessorMask; } }
                internal int dwNumberOfProcessors { get { return NumberOfProcessors; } }
                internal int dwProcessorType { get { return ProcessorType; } }
                internal int dwAllocationGranularity { get { return AllocationGranularity; } }
                internal short wProcessorLevel { get { return ProcessorLevel; } }
                internal short wProcessorRevision { get { return ProcessorRevision; } }
            }
            /// <summary>
            /// Fills the struct passed by ref, so the caller must allocate it first.
            /// </summary>
            [DllImport("kernel32.dll", SetLastError = true)]
            [SuppressUnmanagedCodeSecurity]
            internal static extern void GetNativeSystemInfo(ref SYSTEM_INFO lpSystemInfo);
            #endregion

            #region GAC functions
            /// <summary>
            /// Returns an HRESULT rather than throwing; callers check it themselves.
            /// </summary>
            [DllImport("mscorwks.dll", CharSet = CharSet.Auto)]
            [SuppressUnmanagedCodeSecurity]
            internal static extern int CreateAssemblyEnum(ref IAssemblyEnum ppEnum,
                 IntPtr pAppCtx, IAssemblyName pName, ASM_CACHE_FLAGS dwFlags, IntPtr pvReserved);
            /// <summary>
            /// On success the cache object comes back through the ref argument; the reserved
            /// argument is passed as 0.
            /// </summary>
            [DllImport("mscorwks.dll", CharSet = CharSet.Auto)]
            [SuppressUnmanagedCodeSecurity]
            internal static extern int CreateAssemblyCache(ref IAssemblyCache ppAsmCache, Int32 dwReserved);
            /// <summary>
            /// PreserveSig on each method below keeps the HRESULT as the int return value, so COM
            /// failures never surface as exceptions here.
            /// </summary>
            [ComImport(), SuppressUnmanagedCodeSecurity,
            Guid("21b8916c-f28e-11d2-a473-00c04f8ef448"),
            InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
            internal interface IAssemblyEnum
            {
                [PreserveSig()]
                int GetNextAssembly(IntPtr dummy1, ref IAssemblyName name, uint dummy2);
                [PreserveSig()]
                int Reset();
                [PreserveSig()]
                int Clone(ref IAssemblyEnum @enum);
            }
            [ComImport(), SuppressUnmanagedCodeSecurity,
            Guid("e707dcde-d1cd-11d2-bab9-00c04f8eceae"),
            InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
            internal interface IAssemblyCache
            {
                [PreserveSig()]
                int UninstallAssembly(int dwFlags, string pszAssemblyName, IntPtr pvReserved, ref int pulDisposition);
                [PreserveSig()]
                int QueryAssemblyInfo(int dFlags, string pszAssemblyName, IntPtr pAsmInfo);
                [PreserveSig()]
                int CreateAssemblyCacheItem(int dwFlag, int dwReserved, IntPtr pdwCookie, string pszAssemblyName);
                [PreserveSig()]
                int CreateAssemblyScavenger(IntPtr pdwCookie);
                [PreserveSig()]
                int InstallAssembly(int dwFlags, string pszManifestFilePath, IntPtr pvReserved);
            }
            [ComImport(), SuppressUnmanagedCodeSecurity,
            Guid("CD193BC0-B4BC-11d2-9833-00C04FC31D2E"),
            InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
            internal interface IAssemblyName
            {
                [PreserveSig()]
                int SetProperty(
                    uint PropertyId,
                    IntPtr pvProperty,
                    uint cbProperty);
                [PreserveSig()]
                int GetProperty(
                    uint PropertyId,
                    IntPtr pvProperty,
                    ref uint pcbProperty);
                [PreserveSig()]
                int Finalize();
                [PreserveSig()]
                int GetDisplayName(
                    ref char pDisplayName,
                    ref int pccDisplayName,
                    ASM_DISPLAY_Flags displayFlags);
                [PreserveSig()]
                int BindToObject(
                    object refIID,
                    object AssemblyBindSink,
                    IntPtr pvReserved,
                    string szCodeBase,
                    int llFlags,
                    int pvReserved2,
                    uint cbReserved2,
                    ref int ppv);
                [PreserveSig()]
                int GetName(
                    ref int pcbName,
                    ref char pwzName);
                [PreserveSig()]
                int GetVersion(
                    ref uint pdwVersionHi,
                    ref uint pdwVersionLow);
                [PreserveSig()]
                int IsEqual(
                    IAssemblyName pName,
                    uint dwCmpFlags);
                [PreserveSig()]
                int Clone(ref IAssemblyName pName);
            }
            /// <summary>
            /// Bit values, so they can be OR-ed to select several caches at once.
            /// </summary>
            [Serializable]
            internal enum ASM_CACHE_FLAGS
            {
                ASM_CACHE_ZAP = 0x1,
                ASM_CACHE_GAC = 0x2,
                ASM_CACHE_DOWNLOAD = 0x4,
                ASM_CACHE_ROOT = 0x8,
                ASM_CACHE_ROOT_EX = 0x80,
            }
            [Serializable]
            internal enum ASM_DISPLAY_Flags
            {
                ASM_DISPLAYF_VERSION = 0x1,
                ASM_DISPLAYF_CULTURE = 0x2,
                ASM_DISPLAYF_PUBLIC_KEY_TOKEN = 0x4,
                ASM_DISPLAYF_PUBLIC_KEY = 0x8,
                ASM_DISPLAYF_CUSTOM = 0x10,
                ASM_DISPLAYF_PROCESSORARCHITECTURE = 0x20,
                ASM_DISPLAYF_LANGUAGEID = 0x40,
                ASM_DISPLAYF_RETARGET = 0x80,
                ASM_DISPLAYF_CONFIG_MASK = 0x100,
                ASM_DISPLAYF_MVID = 0x200,
                /// <summary>
                /// Equals FULL (0x3ff) with the CUSTOM bit (0x10) cleared: 0x3ff - 0x10 = 0x3ef.
                /// </summary>
                ASM_DISPLAYF_ASSEMBLY_NAME = 0x3ef,
                ASM_DISPLAYF_FULL = 0x3ff,
            }
            #endregion

            #region Aero Glass
            /// <summary>
            /// PreserveSig = false turns a failing HRESULT into an exception and maps the native
            /// out value to the bool return.
            /// </summary>
            [DllImport("dwmapi.dll", PreserveSig = false)]
            internal static extern bool DwmIsCompositionEnabled();
            [DllImport("dwmapi.dll", PreserveSig = false)]
            internal static extern void DwmExtendFrameIntoClientArea(IntPtr hWnd, ref MARGINS pMargins);
            /// <summary>
            /// Widths in pixels by which the glass frame reaches into the client area on each side.
            /// </summary>
            [Serializable]
            [StructLayout(LayoutKind.Sequential)]
            internal struct MARGINS
            {
                internal int cxLeftWidth;
                internal int cxRightWidth;
                internal int cyTopHeight;
                internal int cyBottomHeight;
            }
            #endregion

            #region ConvertKey functions
            /// <summary>
            /// With map type 0, used in ConvertKey, it turns a virtual-key code into a scan code.
            /// </summary>
            [DllImport("user32.dll", CharSet = CharSet.Auto)]
            internal static extern int MapVirtualKey(int uCode, int uMapType);
            [DllImport("user32.dll", CharSet = CharSet.Auto)]
            internal static extern bool GetKeyboardState(byte[] lpKeyState);
            /// <summary>
            /// Returns the number of characters written to the buffer; ConvertKey treats -1 and 0
            /// as no character.
            /// </summary>
            [DllImport("user32.dll", CharSet = CharSet.Auto)]
            internal static extern int ToUnicode(int wVirtKey, int wScanCode, byte[] lpKeyState, [Out]StringBuilder pwszBuff, int cchBuff, int wFlags);
            #endregion

            #region Other functions
            [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
            [SuppressUnmanagedCodeSecurity]
            internal static extern int MessageBox(IntPtr hWnd, String text, String caption, int flags);
            [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
            [SuppressUnmanagedCodeSecurity]
            internal static extern bool SetProcessWorkingSetSize(IntPtr handle, IntPtr min, IntPtr max);
            #endregion
        }

        /// <summary>
        /// Carries a single string; because it derives from MarshalByRefObject, another AppDomain
        /// reaches it through a proxy instead of a copy.
        /// </summary>
        [Serializable]
        internal class CrossDomainParams : MarshalByRefObject
        {
            internal string _data;
            public CrossDomainParams()
            {
                // Starts as an empty string, so Data is never null unless a caller sets it to
                // null.
                _data = String.Empty;
            }
            internal string Data
            {
                get { return _data; }
                set { _data = value; }
            }
        }

        /// <summary>
        /// Returns None for any value other than the three mapped ones. For example, 9 gives Amd64.
        /// </summary>
        internal static ProcessorArchitecture GetProcessorArchitecture()
        {
            var sysInfo = new InternalImpl.SYSTEM_INFO();
            InternalImpl.GetNativeSystemInfo(ref sysInfo);
            switch (sysInfo.OemId)
            {
                case 0:
                    return ProcessorArchitecture.X86;
                case 6:
                    return ProcessorArchitecture.IA64;
                case 9:
                    return ProcessorArchitecture.Amd64;
                default:
                    return ProcessorArchitecture.None;
            }
        }

        /// <summary>
        /// Any nonzero HRESULT, from creating the cache or from the install, is thrown as the
        /// matching exception. The path is passed straight to the cache as a manifest file path.
        /// </summary>
        internal static void InstallAssembly(string path)
        {
            InternalImpl.IAssemblyCache cache = null;
            int rv = InternalImpl.CreateAssemblyCache(ref cache, 0);
            if (rv != 0)
                throw Marshal.GetExceptionForHR(rv);
            rv = cache.InstallAssembly(0, path, IntPtr.Zero);
            if (rv != 0)
                throw Marshal.GetExceptionForHR(rv);
        }
        /// <summary>
        /// Needs a loadable assembly file, because the cache is addressed by full display name, not
        /// by path.
        /// </summary>
        internal static UninstallDisposition UninstallAssembly(string path)
        {
            InternalImpl.IAssemblyCache cache = null;
            int rv = InternalImpl.CreateAssemblyCache(ref cache, 0);
            if (rv != 0)
                throw Marshal.GetExceptionForHR(rv);
            int disposition = 0;
            // Loads the file into the current AppDomain only to read its name; a file that cannot
            // be loaded throws before anything is uninstalled.
            var asm = System.Reflection.Assembly.LoadFile(path);
            var asmName = asm.GetName();
            // Appends the architecture so the name matches one cache entry, e.g. FullName followed
            // by ", ProcessorArchitecture=MSIL" for an MSIL assembly.
            string strName = asmName.FullName + ", ProcessorArchitecture=" + asmName.ProcessorArchitecture.ToString();
            rv = cache.UninstallAssembly(0, strName, IntPtr.Zero, ref disposition);
            if (rv != 0)
                throw Marshal.GetExceptionForHR(rv);
            // Casts the native disposition only when the enum defines that number; any other
            // value, such as one the enum lacks, becomes Unknown.
            if (Enum.IsDefined(typeof(UninstallDisposition), disposition))
                return (UninstallDisposition)disposition;
            else
                return UninstallDisposition.Unknown;
        }
        /// <summary>
        /// The returned sequence is a GacAssemblyEnumerator built with null and zero arguments
        /// throughout.
        /// </summary>
        internal static IEnumerable<Assembly> GetGacAssemblies()
        {
            return new GacAssemblyEnumerator(null, null, null, null, null, 0, 0, null);
        }
        /// <summary>
        /// Does nothing on OS major version 5 or lower, or when desktop composition is off.
        /// </summary>
        internal static void InitAeroGlass(Window win)
        {
            // The version test comes first, so dwmapi.dll is only called on systems that have it.
            if ((Environment.OSVersion.Version.Major > 5) && InternalImpl.DwmIsCompositionEnabled())
            {
                // Both the WPF background and the HWND composition background must be transparent,
                // or the extended glass stays hidden behind painted pixels.
                win.Background = Brushes.Transparent;
                var helper = (new WindowInteropHelper(win));
                // Needs the window handle to exist already; before that, the helper returns a zero
                // handle and FromHwnd finds no source.
                HwndSource.FromHwnd(helper.Handle).CompositionTarget.BackgroundColor = Colors.Transparent;
                var margins = new InternalImpl.MARGINS();
                margins.cxLeftWidth = 0;
                margins.cxRightWidth = 0;
                margins.cyBottomHeight = 0;
                // Only the top 23 pixels get glass; the other edges stay at zero.
                margins.cyTopHeight = 23;
                InternalImpl.DwmExtendFrameIntoClientArea(helper.Handle, ref margins);
            }
        }
        /// <summary>
        /// Returns the character the key would type under the current keyboard state, including
        /// Shift and Caps Lock, or an empty string if there is none.
        /// </summary>
        internal static string ConvertKey(Key key)
        {
            string character = String.Empty;
            var keycode = KeyInterop.VirtualKeyFromKey(key);
            var scancode = InternalImpl.MapVirtualKey(keycode, 0);
            var sb = new StringBuilder(10);
            // 256 zeroed bytes, one per virtual-key code, which GetKeyboardState overwrites with
            // the live state.
            var keysbuffer = ArrayModule.Create<byte>(256, 0);
            if (InternalImpl.GetKeyboardState(keysbuffer))
            {
                // Flags 0 is the default translation; the buffer holds up to 10 characters.
                int result = InternalImpl.ToUnicode(keycode, scancode, keysbuffer, sb, sb.Capacity, 0);
                // -1 marks a dead key and 0 means no translation; for any positive count, only the
                // first character is kept.
                if ((result != -1) && (result != 0))
                    character = sb[0].ToString();
            }
            return character;
        }
        /// <summary>
        /// Zero owner handle and flags 0 give an ownerless box with an OK button and no icon.
        /// </summary>
        internal static void ShowMessage(string message)
        {
            InternalImpl.MessageBox(IntPtr.Zero, message, "PowerShell SE", 0);
        }
        internal static void ShowError(string message)
        {
            System.Media.SystemSounds.Hand.Play();
            // The WPF Error image value is passed as the native icon flag, and a system sound
            // plays before the box.
            InternalImpl.MessageBox(IntPtr.Zero, message, "PowerShell SE", (int)System.Windows.MessageBoxImage.Error);
        }
        internal static void CollectGarbage()
        {
            // Every exception is swallowed, so a failed collection or trim never reaches the
            // caller.
            try
            {
                GC.Collect();
                // The second Collect frees objects whose finalizers have just run, which the first
                // pass could not reclaim.
                GC.WaitForPendingFinalizers();
                GC.Collect();
                // Passing -1 as both the minimum and the maximum asks Windows to trim the process
                // working set as far as it can.
                var trim = new IntPtr(-1);
                var thisProc = System.Diagnostics.Process.GetCurrentProcess().Handle;
                InternalImpl.SetProcessWorkingSetSize(thisProc, trim, trim);
            }
            catch (System.Exception e) { }
        }
    }
}
