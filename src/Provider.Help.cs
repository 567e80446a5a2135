/*
 * Two lazy sequences, each run as a hand-built state machine over GeneratedSequenceBase.
 * HelpParamSequence opens a log scope, pulls parameters from a help item one at a time, and
 * disposes the inner enumerator and then the scope when it ends or is closed.
 * GacAssemblyEnumerator walks the global assembly cache through a native enumeration interface and
 * loads each entry by display name for reflection only. In both, GenerateNext returns 1 after
 * setting the current item and returns 0 once finished, and GetFreshEnumerator restarts the walk
 * from state 0.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using static PowerShellSE.Logging;
using System;
using System.Collections.Generic;
using System.Management.Automation;
using System.Reflection;
using System.Text;

namespace PowerShellSE
{
    internal static partial class Provider
    {
        /// <summary>
        /// The states are 0 (not started), 1 (scope open, no live enumerator), 2 (enumerator
        /// created), 3 (an item was just yielded) and 4 (finished).
        /// </summary>
        internal sealed class HelpParamSequence : GeneratedSequenceBase<HelpParam>
        {
            internal PSObject item;
            /// <summary>
            /// Opened on the first GenerateNext call and disposed when the sequence ends or Close
            /// runs, so the scope lasts exactly as long as the enumeration.
            /// </summary>
            internal IDisposable logScope;
            internal HelpParam currentParam;
            internal IEnumerator<HelpParam> enumerator;
            internal int state;
            internal HelpParam current;

            public HelpParamSequence(PSObject item, IDisposable logScope, HelpParam currentParam, IEnumerator<HelpParam> enumerator, int state, HelpParam current)
            {
                this.item = item;
                this.logScope = logScope;
                this.currentParam = currentParam;
                this.enumerator = enumerator;
                this.state = state;
                this.current = current;
            }

            /// <summary>
            /// With an item that has two parameters, the first call opens the scope, gets the
            /// enumerator and yields p1 (state 3). The second call yields p2, and the third finds
            /// no more, disposes the enumerator and scope, and returns 0. With a null item, the
            /// first call opens the scope, leaves state at 1 and returns 0.
            /// </summary>
            public override int GenerateNext(ref IEnumerable<HelpParam> next)
            {
                bool moveNext = false;
                switch (this.state)
                {
                    case 1:
                    case 2:
                        break;

                    case 3:
                        this.currentParam = null;
                        moveNext = true;
                        break;

                    case 4:
                        this.current = null;
                        return 0;

                    default:
                        // The scope is opened before the null check so that it is disposed on both
                        // the null and non-null paths.
                        this.logScope = Logger.Instance.LogScope();
                        this.state = 1;
                        if (!Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<PSObject>(this.item, null))
                        {
                            this.enumerator = Provider.ParametersFromHelpItem(this.item, null).GetEnumerator();
                            this.state = 2;
                            moveNext = true;
                        }
                        break;
                }
                // Short-circuit evaluation keeps a null enumerator from being touched when the
                // item was null.
                if (moveNext && this.enumerator.MoveNext())
                {
                    this.currentParam = this.enumerator.Current;
                    this.state = 3;
                    this.current = this.currentParam;
                    return 1;
                }
                // State 1 here means no enumerator was ever created, so only the scope needs
                // disposing.
                if (this.state != 1)
                {
                    this.state = 1;
                    Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<HelpParam>>(this.enumerator);
                    this.enumerator = null;
                }
                this.state = 4;
                Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose<IDisposable>(this.logScope);
                this.logScope = null;
                this.current = null;
                return 0;
            }

            /// <summary>
            /// Each step sets the state before it disposes anything, so a dispose that throws is
            /// not retried when the loop repeats. The next step still runs, and the last error is
            /// rethrown once state reaches 4. From state 0 nothing was opened, and the state just
            /// becomes 4.
            /// </summary>
            public override void Close()
            {
                Exception error = null;
                while (this.state != 4)
                {
                    try
                    {
                        if (this.state != 0 && this.state != 1)
                        {
                            this.state = 1;
                            Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<HelpParam>>(this.enumerator);
                        }
                        if (this.state == 1)
                        {
                            this.state = 4;
                            Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose<IDisposable>(this.logScope);
                        }
                        this.state = 4;
                        this.current = null;
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                    }
                }
                if (error != null)
                {
                    throw error;
                }
            }

            public override bool CheckClose
            {
                get
                {
                    // Cleanup is due only after the sequence has started and before it has
                    // finished.
                    return this.state != 0 && this.state != 4;
                }
            }

            public override HelpParam LastGenerated
            {
                get
                {
                    return this.current;
                }
            }

            public override IEnumerator<HelpParam> GetFreshEnumerator()
            {
                // Each new enumeration reopens its own log scope and reruns ParametersFromHelpItem
                // over the same item.
                return new HelpParamSequence(this.item, null, null, null, 0, null);
            }
        }
    }

    internal static partial class NativeAPI
    {
        /// <summary>
        /// The states are 0 (start, native enumeration not yet created), 1 (an assembly was just
        /// yielded) and 2 (done).
        /// </summary>
        internal sealed class GacAssemblyEnumerator : GeneratedSequenceBase<Assembly>
        {
            internal NativeAPI.InternalImpl.IAssemblyEnum pendingEnum;
            internal NativeAPI.InternalImpl.IAssemblyEnum assemblyEnum;
            /// <summary>
            /// The shared status code drives the loop: 0 keeps it going, and a non-zero result or a
            /// null name ends it.
            /// </summary>
            internal FSharpRef<int> resultCode;
            internal NativeAPI.InternalImpl.IAssemblyName assemblyName;
            internal char[] name;
            internal int size;
            internal int state;
            internal Assembly current;

            public GacAssemblyEnumerator(NativeAPI.InternalImpl.IAssemblyEnum pendingEnum, NativeAPI.InternalImpl.IAssemblyEnum assemblyEnum, FSharpRef<int> resultCode, NativeAPI.InternalImpl.IAssemblyName assemblyName, char[] name, int size, int state, Assembly current)
            {
                this.pendingEnum = pendingEnum;
                this.assemblyEnum = assemblyEnum;
                this.resultCode = resultCode;
                this.assemblyName = assemblyName;
                this.name = name;
                this.size = size;
                this.state = state;
                this.current = current;
            }

            public override int GenerateNext(ref IEnumerable<Assembly> next)
            {
                if (this.state == 2)
                {
                    this.current = null;
                    return 0;
                }
                if (this.state == 1)
                {
                    // Resuming after a yield drops the previous entry's buffer. The loop then
                    // continues, because resultCode is still 0.
                    this.size = 0;
                    this.name = null;
                    this.assemblyName = null;
                }
                else
                {
                    this.pendingEnum = null;
                    // The enumeration is limited to the global assembly cache, with no name
                    // filter.
                    NativeAPI.InternalImpl.CreateAssemblyEnum(ref this.pendingEnum, IntPtr.Zero, null, NativeAPI.InternalImpl.ASM_CACHE_FLAGS.ASM_CACHE_GAC, IntPtr.Zero);
                    this.assemblyEnum = this.pendingEnum;
                    this.resultCode = new FSharpRef<int>(0);
                }
                while (this.resultCode.contents == 0)
                {
                    this.assemblyName = null;
                    this.resultCode.contents = this.assemblyEnum.GetNextAssembly(IntPtr.Zero, ref this.assemblyName, 0u);
                    if (this.resultCode.contents == 0 && !Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<NativeAPI.InternalImpl.IAssemblyName>(this.assemblyName, null))
                    {
                        // A fresh buffer of 255 chars is used for each entry. GetDisplayName fills
                        // it and writes the length into size.
                        this.name = ArrayModule.Create<char>(0xff, '\0');
                        this.size = 0xff;
                        this.assemblyName.GetDisplayName(ref this.name[0], ref this.size, NativeAPI.InternalImpl.ASM_DISPLAY_Flags.ASM_DISPLAYF_ASSEMBLY_NAME);
                        if (this.size > 0)
                        {
                            this.state = 1;
                            // The count is cut by one before the chars become a string, so a size
                            // of 12 gives an 11-character name. Any exception from
                            // ReflectionOnlyLoad reaches the caller.
                            this.current = Assembly.ReflectionOnlyLoad(new StringBuilder().Append(this.name).ToString(0, this.size - 1));
                            return 1;
                        }
                        // An entry with an empty display name is skipped, and the loop asks for
                        // the next one.
                        this.size = 0;
                        this.name = null;
                    }
                    else
                    {
                        // A null assembly name is treated like a failed fetch, and both end the
                        // walk.
                        this.resultCode.contents = -1;
                    }
                    this.assemblyName = null;
                }
                this.resultCode = null;
                this.assemblyEnum = null;
                this.pendingEnum = null;
                this.state = 2;
                this.current = null;
                return 0;
            }

            public override void Close()
            {
                // Later GenerateNext calls return 0 at once. CheckClose is false, so only this
                // flag changes.
                this.state = 2;
            }

            public override bool CheckClose
            {
                get
                {
                    return false;
                }
            }

            public override Assembly LastGenerated
            {
                get
                {
                    return this.current;
                }
            }

            public override IEnumerator<Assembly> GetFreshEnumerator()
            {
                // A fresh enumerator starts at state 0, so it creates a new native enumeration on
                // its first step.
                return new GacAssemblyEnumerator(null, null, null, null, null, 0, 0, null);
            }
        }
    }
}
