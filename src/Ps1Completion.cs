/*
 * Maintains a shared completion tree for PowerShell script editing and answers member-completion
 * queries from it. ExtractTypesFromAssembly fills the tree with one entry per namespace and per
 * exported type. Each entry is tagged with a "type" attribute, and each new type is also recorded
 * in Lib.TypesDic. CompletionInitializer refreshes the tree on every run, and on its first run
 * subscribes to AppDomain.AssemblyLoad so that types from later-loaded assemblies are added as
 * well. CollectCompletions finds the owner of the token being typed and appends matching members,
 * taken from a live value when one is found and otherwise from a type inferred from tokens. The
 * current completion kind, current token, tree and first-run flag all live in
 * Assets.CompletionState. Many small function objects supply the prefix filters and item mappers
 * used by LINQ pipelines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Management.Automation;
using System.Management.Automation.Language;
using System.Windows.Controls;
using System.Collections;
using System.Diagnostics;
using Microsoft.VisualStudio.Text.Classification;
using Microsoft.VisualStudio.Language.Intellisense;
using Microsoft.VisualStudio.Text;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core.CompilerServices;

namespace PowerShellSE
{
    using Microsoft.FSharp.Core;

    internal static partial class Ps1Completion
    {
        /// <summary>
        /// Reads and writes pass straight through to Assets.CompletionState, so every caller of
        /// this property sees and changes the same completion kind; nothing is cached in this
        /// class.
        /// </summary>
        internal static Ps1Completion.Types CompletionType
        {
            get { return Assets.CompletionState.CompletionType; }
            set { Assets.CompletionState.CompletionType = value; }
        }
        /// <summary>
        /// Like CompletionType, this forwards to Assets.CompletionState, so setting it here
        /// replaces the token seen by every other reader of that state.
        /// </summary>
        internal static PSToken CurrentToken
        {
            get { return Assets.CompletionState.CurrentToken; }
            set { Assets.CompletionState.CurrentToken = value; }
        }
        /// <summary>
        /// Adds a namespace entry and a type entry to root for each exported type of asm, and
        /// registers each newly added type in Lib.TypesDic. Entries already in root are left as
        /// they are. For example, "System.Collections.Generic.List`1" yields a Namespace entry
        /// "System.Collections.Generic" whose value is null, plus a type entry keyed by the full
        /// name that holds the Type itself. The Unit parameter only fits the function shape and is
        /// not read.
        /// </summary>
        internal static void ExtractTypesFromAssembly (
            IDictionary<string, Base.IItem> root, 
            Assembly asm, 
            Unit unitVar)
        {
            // GetExportedTypes throws NotSupportedException on a dynamic assembly, so such
            // assemblies contribute an empty list and add nothing.
            var types = asm.IsDynamic ? Type.EmptyTypes : asm.GetExportedTypes();
            // The lock covers the whole loop, including the Lib.TypesDic.Add calls. This
            // serialises assembly-load callbacks that may arrive on different threads, but only
            // against other code that also locks this same dictionary instance.
            lock (root)
            foreach (var curType in types)
            {
                // Types whose full name starts with this prefix, compared without regard to case,
                // are skipped before any namespace or type entry is made for them.
                if (curType.FullName.StartsWith("XamlGeneratedNamespace", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                // The namespace is everything before the last dot. For "A.B.C" that gives "A.B". A
                // type name with no dot leaves curNs null, so no namespace entry is created for
                // it.
                string curNs = null;
                var curNsPos = curType.FullName.LastIndexOf('.');
                if (curNsPos != -1)
                    curNs = curType.FullName.Remove(curNsPos);

                // The ContainsKey guard stops Add from throwing on a duplicate key when many types
                // share one namespace. Only the first type seen creates the namespace entry.
                if ((!String.IsNullOrEmpty(curNs)) && (!root.ContainsKey(curNs)))
                {
                    var item = (Base.IItem)new Base.ItemBase(curNs, null);
                    item.Attributes.Add("type", Base.AttributeType.Namespace);
                    root.Add(curNs, item);
                }
                // When two assemblies export the same full name, the first one processed wins.
                // Because the Lib.TypesDic.Add call sits inside this guard, a type reaches both
                // dictionaries from here or neither.
                if (!root.ContainsKey(curType.FullName))
                {
                    var item = (Base.IItem)new Base.ItemBase(curType.FullName, curType);
                    // The "type" attribute is what filters such as TypeKindFilter and
                    // MethodKeyPrefixFilter read back. Every type entry made here carries it.
                    item.Attributes.Add("type", GetAttributeTypeFor(curType));
                    root.Add(curType.FullName, item);
                    Lib.TypesDic.Add(curType.FullName, curType);
                }
            }
        }
        /// <summary>
        /// Appends to res the members of the owner of token whose names start with name, ignoring
        /// case. res is never cleared, so callers can merge results from several sources. Nothing
        /// is added if the classifier is not an IPs1Classifier, if no owner token or owner path is
        /// found, or if neither a value nor a type resolves. An empty name matches every member.
        /// </summary>
        internal static void CollectCompletions (
            PSToken token, 
            ITextBuffer textBuffer, 
            List<KeyValuePair<string, Base.IItem>> res, 
            string name, 
            Unit unitVar) 
        {
            // The classifier is looked up in the buffer's property bag under
            // Lib.ClassifierPropertyName. Only the PowerShell classifier exposes the token list
            // needed below.
            var classifier = textBuffer.Properties.GetProperty<IClassifier>(Lib.ClassifierPropertyName);
            if (classifier is Lib.IPs1Classifier) {
                var ownerToken = Lib.GetOwnerToken(token, (Lib.IPs1Classifier)classifier);
                // This F# generic equality call against null works as a null test: the branch runs
                // only when an owner token exists.
                if (!Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<PSToken>(ownerToken, null)) {
                    var ownerPath = Lib.GetOwnerPath(textBuffer, ownerToken, token);
                    // The last path segment is the part being typed, so an owner needs at least
                    // one segment before it. For a three-segment path, the first two segments
                    // become parentPath.
                    if (ownerPath.Length > 1) {
                        var parentPath = ownerPath
                            .Take(ownerPath.Length - 1)
                            .ToArray();
                        // A live value is tried first. When it is found, completions come from the
                        // runtime object, and every produced item holds that owner value rather
                        // than the individual member.
                        var ownerValue = Provider.GetOwnerValue(ownerToken, parentPath);
                        if (!Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<object>(ownerValue, null)) {
                            res.AddRange(Lib.GetMembersFor(ownerValue)
                                .Where(new StringPrefixMatcher(name).Invoke)
                                .Select(new ValueItemPairFactory(ownerValue).Invoke));
                        }
                        else {
                            // The fallback infers a static type from the path and the classifier's
                            // tokens, so completion still works when no live value exists.
                            var ownerType = Provider.GetTypeByPath(ownerToken, parentPath, ((Lib.IPs1Classifier)classifier).Tokens);
                            if (!Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<Type>(ownerType, null)) {
                                // The type's string form is passed to Lib.GetMembers, and the raw
                                // member list goes through Lib.FilterMemberNames before the prefix
                                // filter. Each resulting item wraps its MemberInfo.
                                var members = Lib.FilterMemberNames(Lib.GetMembers(ownerType.ToString(), false));
                                res.AddRange(members
                                    .Where(new MemberNamePrefixFilter(name).Invoke)
                                    .Select(new MemberItemPairMapper().Invoke));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A tagged value with seven cases numbered from 0 to 6: None, All, Command, Member,
        /// Static, Parameter and Provider. Equality, hashing and ordering all use only the tag, so
        /// two instances with the same tag are interchangeable. Ordering follows tag order, so None
        /// sorts first and Provider last.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [CompilationMapping(SourceConstructFlags.SumType | SourceConstructFlags.NonPublicRepresentation)]
        internal class Types : IEquatable<Ps1Completion.Types>, IStructuralEquatable, IComparable<Ps1Completion.Types>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// The case number from 0 to 6. Every comparison, hash and Is* test reads this field.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int _tag;

            /// <summary>
            /// One shared instance per case. The static properties return these, so values obtained
            /// through them are also reference-equal within each case.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly Ps1Completion.Types _unique_None = new Ps1Completion.Types(0);

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly Ps1Completion.Types _unique_All = new Ps1Completion.Types(1);

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly Ps1Completion.Types _unique_Command = new Ps1Completion.Types(2);

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly Ps1Completion.Types _unique_Member = new Ps1Completion.Types(3);

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly Ps1Completion.Types _unique_Static = new Ps1Completion.Types(4);

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly Ps1Completion.Types _unique_Parameter = new Ps1Completion.Types(5);

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly Ps1Completion.Types _unique_Provider = new Ps1Completion.Types(6);

            /// <summary>
            /// Takes the raw tag. Any instance made here with the same tag compares equal to the
            /// matching shared instance.
            /// </summary>
            [DebuggerNonUserCode]
            internal Types(int _tag)
            {
                this._tag = _tag;
            }

            /// <summary>
            /// Returns the shared instance for tag 6. The other case properties below follow the
            /// same pattern for their own tags.
            /// </summary>
            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static Ps1Completion.Types Provider
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 6)]
                get
                {
                    return _unique_Provider;
                }
            }

            /// <summary>
            /// True only for tag 6. Each Is* property below tests Tag against its own case number
            /// in the same way.
            /// </summary>
            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal bool IsProvider
            {
                [DebuggerNonUserCode]
                get
                {
                    return Tag == 6;
                }
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static Ps1Completion.Types Parameter
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 5)]
                get
                {
                    return _unique_Parameter;
                }
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal bool IsParameter
            {
                [DebuggerNonUserCode]
                get
                {
                    return Tag == 5;
                }
            }


            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            internal static Ps1Completion.Types Static
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
                get
                {
                    return _unique_Static;
                }
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal bool IsStatic
            {
                [DebuggerNonUserCode]
                get
                {
                    return Tag == 4;
                }
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static Ps1Completion.Types Member
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
                get
                {
                    return _unique_Member;
                }
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal bool IsMember
            {
                [DebuggerNonUserCode]
                get
                {
                    return Tag == 3;
                }
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static Ps1Completion.Types Command
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
                get
                {
                    return _unique_Command;
                }
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal bool IsCommand
            {
                [DebuggerNonUserCode]
                get
                {
                    return Tag == 2;
                }
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static Ps1Completion.Types All
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
                get
                {
                    return _unique_All;
                }
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal bool IsAll
            {
                [DebuggerNonUserCode]
                get
                {
                    return Tag == 1;
                }
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static Ps1Completion.Types None
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
                get
                {
                    return _unique_None;
                }
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal bool IsNone
            {
                [DebuggerNonUserCode]
                get
                {
                    return Tag == 0;
                }
            }

            /// <summary>
            /// Exposes _tag for the Is* tests and GetHashCode.
            /// </summary>
            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal int Tag
            {
                [DebuggerNonUserCode]
                get
                {
                    return _tag;
                }
            }

            /// <summary>
            /// Used by the DebuggerDisplay attribute on the class. It formats this value with F#
            /// structured printing, so the debugger shows the case name.
            /// </summary>
            [DebuggerNonUserCode]
            [System.Runtime.CompilerServices.SpecialName]
            internal object __DebugDisplay()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Ps1Completion.Types, string>>(new PrintfFormat<FSharpFunc<Ps1Completion.Types, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
            }

            /// <summary>
            /// Orders by tag, and a null argument sorts after this instance. The result is the tag
            /// difference rather than -1 or 1. For example, Member (3) compared with All (1) gives
            /// 2, and All compared with Member gives -2.
            /// </summary>
            public int CompareTo(Ps1Completion.Types obj)
            {
                int result;
                if (this == null)
                {
                    if (obj == null)
                    {
                        result = 0;
                    }
                    else
                    {
                        result = -1;
                    }
                }
                else if (obj == null)
                {
                    result = 1;
                }
                else if (_tag == obj._tag)
                {
                    result = 0;
                }
                else
                {
                    result = _tag - obj._tag;
                }
                return result;
            }



            /// <summary>
            /// Casts the argument and reuses the typed comparison. Any non-null argument that is
            /// not a Types instance makes the cast throw InvalidCastException.
            /// </summary>
            public int CompareTo(object obj)
            {
                return CompareTo((Ps1Completion.Types)obj);
            }

            /// <summary>
            /// Gives the same ordering as CompareTo(Types): null sorts after this instance, and
            /// otherwise the tag difference is returned.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                int result;
                if (this == null)
                {
                    if ((Ps1Completion.Types)obj == null)
                    {
                        result = 0;
                    }
                    else
                    {
                        result = -1;
                    }
                }
                else if ((Ps1Completion.Types)obj == null)
                {
                    result = 1;
                }
                else if (_tag == ((Ps1Completion.Types)obj)._tag)
                {
                    result = 0;
                }
                else
                {
                    result = _tag - ((Ps1Completion.Types)obj)._tag;
                }
                return result;
            }

            /// <summary>
            /// The hash equals the tag. For example, Static hashes to 4. This stays consistent with
            /// Equals, which also compares only tags.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                int result;
                if (this == null)
                {
                    result = 0;
                }
                else
                {
                    int num = 0;
                    switch (Tag)
                    {
                        case 0:
                            num = 0;
                            break;

                        case 1:
                            num = 1;
                            break;

                        case 2:
                            num = 2;
                            break;

                        case 3:
                            num = 3;
                            break;

                        case 4:
                            num = 4;
                            break;

                        case 5:
                            num = 5;
                            break;

                        case 6:
                            num = 6;
                            break;
                    }
                    result = num;
                }
                return result;
            }

            /// <summary>
            /// Delegates to the comparer-taking overload, so the result is again the tag number.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return GetHashCode((IEqualityComparer)LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Returns true only when obj is a Types instance with the same tag. Any other object
            /// type, or null, gives false.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                bool result;
                if (this != null)
                {
                    var other = obj as Ps1Completion.Types;
                    if (other != null)
                    {
                        result = (_tag == other._tag);
                    }
                    else
                    {
                        result = false;
                    }
                }
                else
                {
                    result = (obj == null);
                }
                return result;
            }

            /// <summary>
            /// A typed tag comparison. A null argument gives false.
            /// </summary>
            public bool Equals(Ps1Completion.Types obj)
            {
                bool result;
                if (this != null)
                {
                    if (obj != null)
                    {
                        result = (_tag == obj._tag);
                    }
                    else
                    {
                        result = false;
                    }
                }
                else
                {
                    result = (obj == null);
                }
                return result;
            }
            /// <summary>
            /// An argument that is not a Types instance, including null, gives false before the
            /// typed Equals is reached.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                Ps1Completion.Types types = obj as Ps1Completion.Types;
                bool result;
                if (types != null)
                {
                    result = Equals(types);
                }
                else
                {
                    result = false;
                }
                return result;
            }
        }

        /// <summary>
        /// An F# function that attaches a handler to eventTarget.AssemblyLoad. F# event
        /// construction uses it as the add half of an event, paired with
        /// AssemblyLoadHandlerRemover. It returns null because the F# unit value is represented as
        /// null.
        /// </summary>
        internal class AssemblyLoadHandlerAdder : FSharpFunc<AssemblyLoadEventHandler, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public AppDomain eventTarget;

            internal AssemblyLoadHandlerAdder(AppDomain eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(AssemblyLoadEventHandler eventDelegate)
            {
                // The AppDomain is captured in the constructor, so the handler attaches to that
                // domain's event even if a different domain is current at call time.
                eventTarget.AssemblyLoad += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// The remove half that pairs with AssemblyLoadHandlerAdder. It must target the same
        /// AppDomain for unsubscribing to find the handler that was added.
        /// </summary>
        internal class AssemblyLoadHandlerRemover : FSharpFunc<AssemblyLoadEventHandler, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public AppDomain eventTarget;

            internal AssemblyLoadHandlerRemover(AppDomain eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(AssemblyLoadEventHandler eventDelegate)
            {
                eventTarget.AssemblyLoad -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Adapts a curried F# callback (sender, then args) to the two-argument
        /// AssemblyLoadEventHandler signature.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Closure)]
        [Serializable]
        internal sealed class AssemblyLoadCallbackAdapter
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<AssemblyLoadEventArgs, Unit>> callback;

            public AssemblyLoadCallbackAdapter(FSharpFunc<object, FSharpFunc<AssemblyLoadEventArgs, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object sender, AssemblyLoadEventArgs args)
            {
                // InvokeFast applies both curried arguments in one call instead of building the
                // intermediate partial function.
                FSharpFunc<object, AssemblyLoadEventArgs>.InvokeFast<Unit>(callback, sender, args);
            }
        }

        /// <summary>
        /// Turns an F# callback into a real AssemblyLoadEventHandler delegate. Event construction
        /// needs this so the adder and remover receive .NET delegates.
        /// </summary>
        [Serializable]
        internal class AssemblyLoadHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<AssemblyLoadEventArgs, Unit>>, AssemblyLoadEventHandler>
        {
            internal AssemblyLoadHandlerFactory()
            {
            }

            public override AssemblyLoadEventHandler Invoke(FSharpFunc<object, FSharpFunc<AssemblyLoadEventArgs, Unit>> callback)
            {
                return new AssemblyLoadEventHandler(new AssemblyLoadCallbackAdapter(callback).Invoke);
            }
        }

        /// <summary>
        /// The observer run for each AssemblyLoad event. It merges the new assembly's exported
        /// types into the current completion tree.
        /// </summary>
        [Serializable]
        internal class AssemblyLoadedTypeExtractor : FSharpFunc<AssemblyLoadEventArgs, Unit>
        {
            internal AssemblyLoadedTypeExtractor()
            {
            }

            public override Unit Invoke(AssemblyLoadEventArgs eventArgs)
            {
                // Uses the tree returned by GetCompletionTree at event time, so assemblies loaded
                // after a tree replacement go into the new tree. The lock inside
                // ExtractTypesFromAssembly serialises loads that arrive on different threads.
                Ps1Completion.ExtractTypesFromAssembly(Ps1Completion.GetCompletionTree(), eventArgs.LoadedAssembly, null);
                return null;
            }
        }

        /// <summary>
        /// The body of the logged initialisation. It refreshes the tree on every run, but hooks
        /// assembly loading only on the first run. Both branches return an empty async computation.
        /// logScope is the resource that the surrounding async Using disposes when this computation
        /// finishes.
        /// </summary>
        [Serializable]
        internal class CompletionInitializer : FSharpFunc<IDisposable, FSharpAsync<Unit>>
        {
            internal CompletionInitializer()
            {
            }

            public override FSharpAsync<Unit> Invoke(IDisposable logScope)
            {
                Ps1Completion.UpdateCompletionTree();
                // The flag is cleared before subscribing. Without it, every run would attach
                // another AssemblyLoad observer, and each load would then be processed once per
                // run.
                if (Ps1Completion.InternalImpl.IsFirstTime)
                {
                    Ps1Completion.InternalImpl.IsFirstTime = false;
                    var appDomain = AppDomain.CurrentDomain;
                    // Builds an F# event from the add, remove and delegate-factory functions, then
                    // subscribes the type extractor to it.
                    CommonExtensions.AddToObservable(
                        RuntimeHelpers.CreateEvent<AssemblyLoadEventHandler, AssemblyLoadEventArgs>(
                            new AssemblyLoadHandlerAdder(appDomain),
                            new AssemblyLoadHandlerRemover(appDomain),
                            new AssemblyLoadHandlerFactory()),
                        new AssemblyLoadedTypeExtractor());
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                else
                {
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
            }
        }

        [Serializable]
        internal class LoggedCompletionInitializer : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal LoggedCompletionInitializer()
            {
            }

            /// <summary>
            /// Wraps CompletionInitializer in a logging scope. LogScope() runs when Invoke is
            /// called, before the async computation starts, and the scope is disposed when the
            /// computation ends.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Using<IDisposable, Unit>(Logging.Logger.Instance.LogScope(), new CompletionInitializer());
            }
        }

        [CompilationMapping(SourceConstructFlags.Closure)]
        [Serializable]
        internal sealed class MethodKeyPrefixFilter
        {
            public string token;

            public MethodKeyPrefixFilter(string token)
            {
                this.token = token;
            }

            /// <summary>
            /// Matches a key prefix without regard to case and requires a "type" attribute equal to
            /// Method. The ContainsKey test comes first so that entries without the attribute are
            /// rejected instead of throwing KeyNotFoundException.
            /// </summary>
            internal bool Invoke(KeyValuePair<string, Base.IItem> entry)
            {
                return entry.Key.StartsWith(token, StringComparison.OrdinalIgnoreCase)
                    && entry.Value.Attributes.ContainsKey("type")
                    && (Base.AttributeType)entry.Value.Attributes["type"] == Base.AttributeType.Method;
            }
        }

        [CompilationMapping(SourceConstructFlags.Closure)]
        [Serializable]
        internal sealed class KeyPrefixFilter
        {
            public string token;

            public KeyPrefixFilter(string token)
            {
                this.token = token;
            }

            /// <summary>
            /// Matches on the key prefix only, ignoring case. The token must not be null, because
            /// StartsWith throws on a null argument; an empty token matches every entry.
            /// </summary>
            internal bool Invoke(KeyValuePair<string, Base.IItem> entry)
            {
                return entry.Key.StartsWith(token, StringComparison.OrdinalIgnoreCase);
            }
        }

        [CompilationMapping(SourceConstructFlags.Closure)]
        [Serializable]
        internal sealed class CaseInsensitiveKeySelector
        {
            public CaseInsensitiveKeySelector()
            {
            }

            /// <summary>
            /// Pairs each key with an OrdinalIgnoreCase comparer, so any consumer of the tuple
            /// compares keys without regard to case.
            /// </summary>
            internal Tuple<string, StringComparer> Invoke(KeyValuePair<string, Base.IItem> entry)
            {
                return new Tuple<string, StringComparer>(entry.Key, StringComparer.OrdinalIgnoreCase);
            }
        }

        [CompilationMapping(SourceConstructFlags.Closure)]
        [Serializable]
        internal sealed class TypeKindFilter
        {
            public TypeKindFilter()
            {
            }

            /// <summary>
            /// Keeps only namespace and type-like entries: Namespace, Delegate, Class, Enum,
            /// Interface and ValueType. A null item or one without a "type" attribute is rejected.
            /// A Method or Variable entry also fails, for example.
            /// </summary>
            internal bool Invoke(KeyValuePair<string, Base.IItem> entry)
            {
                var item = entry.Value;
                if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<Base.IItem>(item, null)
                    || !item.Attributes.ContainsKey("type"))
                {
                    return false;
                }
                var kind = (Base.AttributeType)item.Attributes["type"];
                return kind == Base.AttributeType.Namespace
                    || kind == Base.AttributeType.Delegate
                    || kind == Base.AttributeType.Class
                    || kind == Base.AttributeType.Enum
                    || kind == Base.AttributeType.Interface
                    || kind == Base.AttributeType.ValueType;
            }
        }

        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class PrefixDepthFilter
        {
            public string token;
            public string[] names;

            public PrefixDepthFilter(string token, string[] names)
            {
                this.token = token;
                this.names = names;
            }

            /// <summary>
            /// Requires both the prefix and the same number of dot segments as names. With token
            /// "System.Co" and names of length 2, "System.Collections" passes, while
            /// "System.Collections.Generic" has 3 segments and fails.
            /// </summary>
            internal bool Invoke(KeyValuePair<string, Base.IItem> entry)
            {
                return entry.Key.StartsWith(token, StringComparison.OrdinalIgnoreCase)
                    && entry.Key.Split('.').Length == names.Length;
            }
        }

        [CompilationMapping(SourceConstructFlags.Closure)]
        [Serializable]
        internal sealed class CaseInsensitiveNameSelector
        {
            public CaseInsensitiveNameSelector()
            {
            }

            internal Tuple<string, StringComparer> Invoke(KeyValuePair<string, Base.IItem> entry)
            {
                return new Tuple<string, StringComparer>(entry.Key, StringComparer.OrdinalIgnoreCase);
            }
        }

        [CompilationMapping(SourceConstructFlags.Closure)]
        [Serializable]
        internal sealed class ParameterNameFilter
        {
            public string name;

            public ParameterNameFilter(string name)
            {
                this.name = name;
            }

            internal bool Invoke(KeyValuePair<string, ParameterMetadata> entry)
            {
                // A null or empty name accepts every parameter. Otherwise the key must start with
                // name, ignoring case, so "Pa" keeps "Path".
                return string.IsNullOrEmpty(name) || entry.Key.StartsWith(name, StringComparison.OrdinalIgnoreCase);
            }
        }

        [CompilationMapping(SourceConstructFlags.Closure)]
        [Serializable]
        internal sealed class ParameterItemFactory
        {
            public ParameterItemFactory()
            {
            }

            internal KeyValuePair<string, Base.IItem> Invoke(KeyValuePair<string, ParameterMetadata> entry)
            {
                // CreateParameterItem decides how each parameter becomes a completion item. This
                // object only forwards the key and metadata.
                return Ps1Completion.CreateParameterItem(entry.Key, entry.Value);
            }
        }

        [CompilationMapping(SourceConstructFlags.Closure)]
        [Serializable]
        internal sealed class ParameterPrefixFilter
        {
            public string name;

            public ParameterPrefixFilter(string name)
            {
                this.name = name;
            }

            internal bool Invoke(KeyValuePair<string, ParameterMetadata> entry)
            {
                // Same rule as ParameterNameFilter: a null or empty name lets every parameter
                // through.
                return string.IsNullOrEmpty(name) || entry.Key.StartsWith(name, StringComparison.OrdinalIgnoreCase);
            }
        }

        [CompilationMapping(SourceConstructFlags.Closure)]
        [Serializable]
        internal sealed class ParameterItemMapper
        {
            public ParameterItemMapper()
            {
            }

            internal KeyValuePair<string, Base.IItem> Invoke(KeyValuePair<string, ParameterMetadata> entry)
            {
                return Ps1Completion.CreateParameterItem(entry.Key, entry.Value);
            }
        }

        [CompilationMapping(SourceConstructFlags.Closure)]
        [Serializable]
        internal sealed class CaseInsensitiveItemKeySelector
        {
            public CaseInsensitiveItemKeySelector()
            {
            }

            internal Tuple<string, StringComparer> Invoke(KeyValuePair<string, Base.IItem> entry)
            {
                return new Tuple<string, StringComparer>(entry.Key, StringComparer.OrdinalIgnoreCase);
            }
        }

        [CompilationMapping(SourceConstructFlags.Closure)]
        [Serializable]
        internal sealed class MemberNameFilter
        {
            public string name;

            public MemberNameFilter(string name)
            {
                this.name = name;
            }

            internal bool Invoke(MemberInfo member)
            {
                // Unlike the parameter filters, a null name makes StartsWith throw here, so
                // callers must pass a non-null prefix. An empty prefix keeps every member.
                return member.Name.StartsWith(name, StringComparison.OrdinalIgnoreCase);
            }
        }

        [CompilationMapping(SourceConstructFlags.Closure)]
        [Serializable]
        internal sealed class MemberNameKeySelector
        {
            public MemberNameKeySelector()
            {
            }

            /// <summary>
            /// Pairs the member name with an ignore-case comparer. Overloads that share a name then
            /// produce equal keys under that comparer.
            /// </summary>
            internal Tuple<string, StringComparer> Invoke(MemberInfo member)
            {
                return new Tuple<string, StringComparer>(member.Name, StringComparer.OrdinalIgnoreCase);
            }
        }

        [CompilationMapping(SourceConstructFlags.Closure)]
        [Serializable]
        internal sealed class MemberItemPairFactory
        {
            public MemberItemPairFactory()
            {
            }

            internal KeyValuePair<string, Base.IItem> Invoke(MemberInfo member)
            {
                // The item's value is the MemberInfo itself, which is what later code can inspect
                // for signatures.
                return new KeyValuePair<string, Base.IItem>(member.Name, new Base.ItemBase(member.Name, member));
            }
        }

        [CompilationMapping(SourceConstructFlags.Closure)]
        [Serializable]
        internal sealed class StringPrefixFilter
        {
            public string name;

            public StringPrefixFilter(string name)
            {
                this.name = name;
            }

            internal bool Invoke(string candidate)
            {
                // Prefix test on plain strings, ignoring case. candidate must be non-null.
                return candidate.StartsWith(name, StringComparison.OrdinalIgnoreCase);
            }
        }

        [CompilationMapping(SourceConstructFlags.Closure)]
        [Serializable]
        internal sealed class StringItemPairFactory
        {
            public object value;

            public StringItemPairFactory(object value)
            {
                this.value = value;
            }

            /// <summary>
            /// Every item made by one factory holds the same captured value, usually the owner
            /// object, rather than anything specific to the name.
            /// </summary>
            internal KeyValuePair<string, Base.IItem> Invoke(string name)
            {
                return new KeyValuePair<string, Base.IItem>(name, new Base.ItemBase(name, value));
            }
        }

        [CompilationMapping(SourceConstructFlags.Closure)]
        [Serializable]
        internal sealed class MemberPrefixFilter
        {
            public string name;

            public MemberPrefixFilter(string name)
            {
                this.name = name;
            }

            internal bool Invoke(MemberInfo member)
            {
                // Same prefix rule as MemberNameFilter; name must be non-null.
                return member.Name.StartsWith(name, StringComparison.OrdinalIgnoreCase);
            }
        }

        [CompilationMapping(SourceConstructFlags.Closure)]
        [Serializable]
        internal sealed class MemberItemMapper
        {
            public MemberItemMapper()
            {
            }

            internal KeyValuePair<string, Base.IItem> Invoke(MemberInfo member)
            {
                return new KeyValuePair<string, Base.IItem>(member.Name, new Base.ItemBase(member.Name, member));
            }
        }

        [CompilationMapping(SourceConstructFlags.Closure)]
        [Serializable]
        internal sealed class StringPrefixMatcher
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string name;

            public StringPrefixMatcher(string name)
            {
                this.name = name;
            }

            /// <summary>
            /// Used by CollectCompletions to filter member names of a live value by the typed
            /// prefix.
            /// </summary>
            internal bool Invoke(string candidate)
            {
                return candidate.StartsWith(name, StringComparison.OrdinalIgnoreCase);
            }
        }

        [CompilationMapping(SourceConstructFlags.Closure)]
        [Serializable]
        internal sealed class ValueItemPairFactory
        {
            public object value;

            public ValueItemPairFactory(object value)
            {
                this.value = value;
            }

            /// <summary>
            /// Used by CollectCompletions. Each completion item stores the owner value, not the
            /// member, so later lookups start again from that object.
            /// </summary>
            internal KeyValuePair<string, Base.IItem> Invoke(string name)
            {
                return new KeyValuePair<string, Base.IItem>(name, new Base.ItemBase(name, value));
            }
        }

        [CompilationMapping(SourceConstructFlags.Closure)]
        [Serializable]
        internal sealed class MemberNamePrefixFilter
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string name;

            public MemberNamePrefixFilter(string name)
            {
                this.name = name;
            }

            /// <summary>
            /// Used by CollectCompletions on members of an inferred type. A null name would make
            /// StartsWith throw.
            /// </summary>
            internal bool Invoke(MemberInfo member)
            {
                return member.Name.StartsWith(name, StringComparison.OrdinalIgnoreCase);
            }
        }

        [CompilationMapping(SourceConstructFlags.Closure)]
        [Serializable]
        internal sealed class MemberItemPairMapper
        {
            public MemberItemPairMapper()
            {
            }

            /// <summary>
            /// Used by CollectCompletions for the static-type path. The item keeps the MemberInfo
            /// so later code can inspect the member.
            /// </summary>
            internal KeyValuePair<string, Base.IItem> Invoke(MemberInfo member)
            {
                return new KeyValuePair<string, Base.IItem>(member.Name, new Base.ItemBase(member.Name, member));
            }
        }

        [CompilationMapping(SourceConstructFlags.Closure)]
        [Serializable]
        internal sealed class PsObjectNameSelector
        {
            public PsObjectNameSelector()
            {
            }

            /// <summary>
            /// Delegates naming of PowerShell objects to Lib.GetPsObjectName.
            /// </summary>
            internal string Invoke(PSObject item)
            {
                return Lib.GetPsObjectName(item);
            }
        }

        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class SecondPartPrefixFilter
        {
            public string[] parts;

            public SecondPartPrefixFilter(string[] parts)
            {
                this.parts = parts;
            }

            /// <summary>
            /// Reads parts[1], so parts needs at least two elements or the indexer throws
            /// IndexOutOfRangeException. Null or empty candidates are rejected first. With parts
            /// {"a", "Pa"}, "Path" passes and "Name" does not.
            /// </summary>
            internal bool Invoke(string candidate)
            {
                return !string.IsNullOrEmpty(candidate) && candidate.StartsWith(parts[1], StringComparison.OrdinalIgnoreCase);
            }
        }

        [CompilationMapping(SourceConstructFlags.Closure)]
        [Serializable]
        internal sealed class VariableItemPairFactory
        {
            public VariableItemPairFactory()
            {
            }

            /// <summary>
            /// The name serves as both key and value, and the item is tagged Variable so that
            /// VariableOrDriveFilter accepts it.
            /// </summary>
            internal KeyValuePair<string, Base.IItem> Invoke(string name)
            {
                var item = (Base.IItem)new Base.ItemBase(name, name);
                item.Attributes.Add("type", Base.AttributeType.Variable);
                return new KeyValuePair<string, Base.IItem>(name, item);
            }
        }

        [CompilationMapping(SourceConstructFlags.Closure)]
        [Serializable]
        internal sealed class CaseInsensitiveKeyTupleSelector
        {
            public CaseInsensitiveKeyTupleSelector()
            {
            }

            /// <summary>
            /// Key plus an ignore-case comparer, as in the other tuple selectors.
            /// </summary>
            internal Tuple<string, StringComparer> Invoke(KeyValuePair<string, Base.IItem> entry)
            {
                return new Tuple<string, StringComparer>(entry.Key, StringComparer.OrdinalIgnoreCase);
            }
        }

        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class VariableOrDriveFilter
        {
            public IDictionary<string, Base.IItem> tree;
            public string name;

            public VariableOrDriveFilter(IDictionary<string, Base.IItem> tree, string name)
            {
                this.tree = tree;
                this.name = name;
            }

            /// <summary>
            /// Checks the prefix first, which avoids the lookup for non-matching keys. It then
            /// reads the kind from tree[entry.Key] rather than entry.Value, so each key must exist
            /// in tree with a "type" attribute, or the lookup throws. Only Variable and Drive kinds
            /// pass.
            /// </summary>
            internal bool Invoke(KeyValuePair<string, Base.IItem> entry)
            {
                if (!entry.Key.StartsWith(name, StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
                var kind = (Base.AttributeType)tree[entry.Key].Attributes["type"];
                return kind == Base.AttributeType.Variable || kind == Base.AttributeType.Drive;
            }
        }

        [CompilationMapping(SourceConstructFlags.Closure)]
        [Serializable]
        internal sealed class KeyNamePrefixFilter
        {
            public string name;

            public KeyNamePrefixFilter(string name)
            {
                this.name = name;
            }

            /// <summary>
            /// Ignore-case prefix test on the key; name must be non-null.
            /// </summary>
            internal bool Invoke(KeyValuePair<string, Base.IItem> entry)
            {
                return entry.Key.StartsWith(name, StringComparison.OrdinalIgnoreCase);
            }
        }

        [CompilationMapping(SourceConstructFlags.Closure)]
        [Serializable]
        internal sealed class CaseInsensitiveItemTupleSelector
        {
            public CaseInsensitiveItemTupleSelector()
            {
            }

            /// <summary>
            /// Key plus an ignore-case comparer.
            /// </summary>
            internal Tuple<string, StringComparer> Invoke(KeyValuePair<string, Base.IItem> entry)
            {
                return new Tuple<string, StringComparer>(entry.Key, StringComparer.OrdinalIgnoreCase);
            }
        }

        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        internal partial class Ps1CompletionProvider : ICompletionProvider, Lib.ICompletionProviderEx
        {
            /// <summary>
            /// The buffer this provider serves. The factory creates one provider per buffer, so
            /// this field never needs to change.
            /// </summary>
            internal ITextBuffer textBuffer;
            /// <summary>
            /// A mutable reference to this provider. It is created holding null and points to the
            /// instance only after the constructor's last assignments, so anything reading it
            /// earlier sees null.
            /// </summary>
            internal FSharpRef<Ps1Completion.Ps1CompletionProvider> @this;
            /// <summary>
            /// Starts at 1 for each new provider. Because the factory reuses one provider per
            /// buffer, the value carries over between completion sessions on that buffer.
            /// </summary>
            internal int treeStage;
            public Ps1CompletionProvider(ITextBuffer textBuffer)
            {
                this.@this = new FSharpRef<Ps1Completion.Ps1CompletionProvider>(null);
                this.textBuffer = textBuffer;
                this.@this.contents = this;
                this.treeStage = 1;
            }
        }

        [CompilationMapping(SourceConstructFlags.Closure)]
        [Serializable]
        internal sealed class SingleSegmentKeyFilter
        {
            internal SingleSegmentKeyFilter()
            {
            }

            internal bool Invoke(KeyValuePair<string, Base.IItem> entry)
            {
                // Keeps keys without a dot. "System" splits into 1 part and passes, while
                // "System.IO" splits into 2 and fails. An empty key also splits into 1 part and
                // passes. A new Regex is built for each entry tested.
                return new Regex("\\.").Split(entry.Key).Length == 1;
            }
        }

        [CompilationMapping(SourceConstructFlags.Closure)]
        [Serializable]
        internal sealed class KeySelector
        {
            internal KeySelector()
            {
            }

            /// <summary>
            /// Projects an entry to its key, for example to turn tree entries into a list of names.
            /// </summary>
            internal string Invoke(KeyValuePair<string, Base.IItem> entry)
            {
                return entry.Key;
            }
        }

        [CompilationMapping(SourceConstructFlags.Closure)]
        [Serializable]
        internal sealed class KeyExtractor
        {
            internal KeyExtractor()
            {
            }

            /// <summary>
            /// Same projection as KeySelector: returns the key unchanged.
            /// </summary>
            internal string Invoke(KeyValuePair<string, Base.IItem> entry)
            {
                return entry.Key;
            }
        }

        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class PrefixSegmentCountFilter
        {
            public string left;
            public string[] parts;

            public PrefixSegmentCountFilter(string left, string[] parts)
            {
                this.left = left;
                this.parts = parts;
            }

            /// <summary>
            /// Same rule as PrefixDepthFilter: the key must start with left, ignoring case, and
            /// have exactly as many dot segments as parts has elements.
            /// </summary>
            internal bool Invoke(KeyValuePair<string, Base.IItem> entry)
            {
                return entry.Key.StartsWith(left, StringComparison.OrdinalIgnoreCase)
                    && entry.Key.Split('.').Length == parts.Length;
            }
        }

        [CompilationMapping(SourceConstructFlags.Closure)]
        [Serializable]
        internal sealed class MemberNameInequalityFilter
        {
            public MemberInfo member;

            public MemberNameInequalityFilter(MemberInfo member)
            {
                this.member = member;
            }

            /// <summary>
            /// Keeps members whose names differ from the captured member's name, ignoring case.
            /// Filtering with one "ToString" member therefore removes every "tostring" overload.
            /// </summary>
            internal bool Invoke(MemberInfo other)
            {
                return string.Compare(other.Name, member.Name, StringComparison.OrdinalIgnoreCase) != 0;
            }
        }

        [CompilationMapping(SourceConstructFlags.Closure)]
        [Serializable]
        internal sealed class MemberNameComparer
        {
            public MemberNameComparer()
            {
            }

            /// <summary>
            /// Ordinal comparison that ignores case. For example, "abc" against "ABD" is negative,
            /// and "Foo" against "foo" is 0.
            /// </summary>
            internal int Invoke(MemberInfo x, MemberInfo y)
            {
                return string.Compare(x.Name, y.Name, StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Exported as an ICompletionProviderFactory for the "PowerShell" content type, so the
        /// editor asks it for providers only for buffers of that type.
        /// </summary>
        [Serializable]
        [Sealed]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        [Microsoft.VisualStudio.AssetSystem.ExtensionProduction(typeof(ICompletionProviderFactory))]
        [Microsoft.VisualStudio.Utilities.ContentType("PowerShell")]
        internal sealed class Ps1CompletionProviderFactory : ICompletionProviderFactory
        {
            public Ps1CompletionProviderFactory()
            {
            }

            /// One provider per buffer, kept in the buffer's properties.
            public ICompletionProvider GetCompletionProvider(ITextBuffer textBuffer)
            {
                Ps1CompletionProvider provider;
                // The provider type serves as the property key. The first request for a buffer
                // creates and stores the provider, and every later request returns that same
                // instance along with its state.
                if (!textBuffer.Properties.TryGetProperty(typeof(Ps1CompletionProvider), out provider))
                    textBuffer.Properties.AddProperty(typeof(Ps1CompletionProvider), provider = new Ps1CompletionProvider(textBuffer));
                return provider;
            }
        }

        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        internal partial class Ps1SignatureHelpProvider : ISignatureHelpProvider
        {
            /// <summary>
            /// Kept so that signature-help members can read the buffer they were created for.
            /// </summary>
            internal ITextBuffer textBuffer;
            public Ps1SignatureHelpProvider(ITextBuffer textBuffer)
            {
                this.textBuffer = textBuffer;
            }
        }

        /// <summary>
        /// Forwards the completion tree and the first-run flag to Assets.CompletionState. Replacing
        /// CompletionTree here changes the tree that every reader of that state sees.
        /// </summary>
        internal static class InternalImpl
        {
            internal static SortedDictionary<string, Base.IItem> CompletionTree
            {
                get { return Assets.CompletionState.CompletionTree; }
                set { Assets.CompletionState.CompletionTree = value; }
            }
            /// <summary>
            /// Read and then cleared by CompletionInitializer, so only the first initialisation
            /// subscribes to assembly loads.
            /// </summary>
            internal static bool IsFirstTime
            {
                get { return Assets.CompletionState.IsFirstTime; }
                set { Assets.CompletionState.IsFirstTime = value; }
            }
        }
    }
}
