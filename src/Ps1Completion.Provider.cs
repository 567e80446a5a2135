/*
 * Supplies completion lists and signature help for PowerShell buffers. A shared completion tree of
 * types, variables and drives is filled in the background. Collect picks one kind of completion
 * from the text before the caret: type names after "[", static members after "::", instance
 * members after ".", variables, parameters, provider paths or commands. It records that choice in
 * CompletionType and CurrentToken, which AfterCommit reads afterwards to decide whether to insert
 * "(" or "]". Signature help finds the open "(" at the caret and lists the overloads of the method
 * before it, or else the parameter sets of the command there. Both features reparse the buffer
 * synchronously first, so their tokens match the current text.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Reflection;
using System.Text.RegularExpressions;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.VisualStudio.Language.Intellisense;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Classification;
using Microsoft.VisualStudio.Text.Editor;

namespace PowerShellSE
{
    internal static partial class Ps1Completion
    {
        /// <summary>
        /// The checks run from specific to general: an enum is also a value type, and a delegate is
        /// also a class, so each must be tested before the broader case that would catch it.
        /// </summary>
        internal static Base.AttributeType GetAttributeTypeFor(Type type)
        {
            if (type.IsEnum) return Base.AttributeType.Enum;
            if (type.IsInterface) return Base.AttributeType.Interface;
            if (typeof(Delegate).IsAssignableFrom(type)) return Base.AttributeType.Delegate;
            if (type.IsValueType) return Base.AttributeType.ValueType;
            return Base.AttributeType.Class;
        }

        internal static IDictionary<string, Base.IItem> GetCompletionTree()
        {
            return InternalImpl.CompletionTree;
        }

        /// The runspace the tree's variables and drives and the provider paths come from, or null before it exists.
        internal static Runspace CompletionRunspace
        {
            // Null before any host exists. Callers treat that like a busy runspace and offer
            // nothing from it.
            get { return Host.Current == null ? null : Host.Current.Runspace; }
        }

        /// Adds the exported types of the loaded assemblies, and replaces the variables and drives with the runspace's.
        internal static void UpdateCompletionTree()
        {
            var tree = GetCompletionTree();
            // Scans every assembly loaded in the app domain. An assembly that fails with a
            // type-load, I/O or not-supported error is skipped, so the rest are still added.
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                try { ExtractTypesFromAssembly(tree, asm, null); }
                catch (Exception e) when (e is ReflectionTypeLoadException || e is System.IO.IOException || e is NotSupportedException) { }
            }
            var rs = CompletionRunspace;
            // Types are added even when the runspace is busy or missing. In that case variables
            // and drives keep their earlier entries.
            if (rs == null || rs.RunspaceAvailability != RunspaceAvailability.Available) return;
            var drives = rs.SessionStateProxy.Drive.GetAll();
            var variables = rs.SessionStateProxy.InvokeProvider.ChildItem.Get("variable:", false);
            lock (tree)
            {
                // The matching keys are copied into a list before removal, because removing
                // entries while enumerating the dictionary would throw. This clears the old
                // variables and drives, so deleted ones disappear.
                foreach (var old in tree.Where(new VariableOrDriveFilter(tree, string.Empty).Invoke).Select(p => p.Key).ToList())
                    tree.Remove(old);
                foreach (var drive in drives)
                    AddItem(tree, drive.Name + ":", drive, Base.AttributeType.Drive);
                foreach (var variable in variables)
                    if (variable.BaseObject is PSVariable v) AddItem(tree, v.Name, v, Base.AttributeType.Variable);
            }
        }

        static void AddItem(IDictionary<string, Base.IItem> tree, string key, object value, Base.AttributeType kind)
        {
            var item = (Base.IItem)new Base.ItemBase(key, value);
            item.Attributes.Add("type", kind);
            // The indexer replaces an item that has the same key, so repeated updates never throw
            // on duplicates.
            tree[key] = item;
        }

        /// Builds the tree in the background: once when the first PowerShell buffer asks, and again after each run.
        internal static void StartCompletionTree()
        {
            FSharpAsync.Start(new LoggedCompletionInitializer().Invoke(null), null);
        }

        internal static KeyValuePair<string, Base.IItem> CreateParameterItem(string name, ParameterMetadata md)
        {
            // Both the key and the display text carry the dash, as in "-Path".
            return new KeyValuePair<string, Base.IItem>("-" + name, new Base.ItemBase("-" + name, md));
        }

        /// The words of the buffer's tokens that satisfy the filter, e.g. the script's variables.
        static IEnumerable<string> ScriptNames(IList<PSToken> tokens, Func<int, bool> filter)
        {
            // Repeated names collapse regardless of case, so $Path and $path yield one entry.
            return Enumerable.Range(0, tokens.Count).Where(filter).Select(i => tokens[i].Content).Distinct(StringComparer.OrdinalIgnoreCase);
        }

        /// The names of the functions or variables that the Ps1Classifier keeps for the buffer, with those of the files it dot-sources.
        static IEnumerable<string> Definitions(ITextBuffer buffer, string propertyName)
        {
            Dictionary<string, PSToken> names;
            // Empty until the classifier has stored definitions for the buffer. The keys are
            // copied so later replacements do not affect the caller.
            return buffer.Properties.TryGetProperty(propertyName, out names) ? names.Keys.ToList() : Enumerable.Empty<string>();
        }

        static KeyValuePair<string, Base.IItem> CommandItem(string name, object value)
        {
            var item = (Base.IItem)new Base.ItemBase(name, value);
            // Commands are tagged Method. AfterCommit still inserts no "(" for them, because it
            // does that only for member and static completions.
            item.Attributes.Add("type", Base.AttributeType.Method);
            return new KeyValuePair<string, Base.IItem>(name, item);
        }

        internal static CommandInfo FindCommand(string name)
        {
            var commands = Provider.Posh.AllCommands;
            // Takes the first command with that name in dictionary order, whatever its module.
            return commands == null ? null
                : commands.Where(c => string.Equals(c.Key.Name, name, StringComparison.OrdinalIgnoreCase)).Select(c => c.Value).FirstOrDefault();
        }

        /// The command whose arguments include the token at index i: the nearest command before it in its statement.
        internal static PSToken FindCommandToken(IList<PSToken> tokens, int i)
        {
            // Walks back from i. The walk stops at a separator, a newline, a group start or a
            // pipe, because a command beyond them belongs to another statement or pipeline stage.
            for (; i >= 0; i--)
            {
                var t = tokens[i];
                if (t.Type == PSTokenType.Command) return t;
                if (t.Type == PSTokenType.StatementSeparator || t.Type == PSTokenType.NewLine || t.Type == PSTokenType.GroupStart
                    || (t.Type == PSTokenType.Operator && t.Content == "|"))
                    return null;
            }
            return null;
        }

        /// The items to offer at a path: the children of its parent container whose names start with its last part.
        static IEnumerable<KeyValuePair<string, Base.IItem>> PathItems(string path, out string leaf)
        {
            // Splits after the last "\", "/" or ":". For "C:\Win", cut is 3, leaf is "Win" and
            // parent is "C:\". For "abc", cut is 0 and the current location "." is listed.
            int cut = path.LastIndexOfAny(new[] { '\\', '/', ':' }) + 1;
            leaf = path.Substring(cut);
            string parent = path.Substring(0, cut);
            var rs = CompletionRunspace;
            if (rs == null || rs.RunspaceAvailability != RunspaceAvailability.Available) return Enumerable.Empty<KeyValuePair<string, Base.IItem>>();
            Collection<PSObject> children;
            // A parent that does not exist raises SessionStateException and yields no items.
            try { children = rs.SessionStateProxy.InvokeProvider.ChildItem.Get(parent.Length == 0 ? "." : parent, false); }
            catch (SessionStateException) { return Enumerable.Empty<KeyValuePair<string, Base.IItem>>(); }
            // ToList reads the children now, while the runspace state checked above still holds.
            return children.Select(new PsObjectNameSelector().Invoke).Where(n => n != null)
                .Where(new StringPrefixFilter(leaf).Invoke).Select(new StringItemPairFactory(parent).Invoke).ToList();
        }

        /// The buffer's classifier with the tokens of its text as it is now: the background parse of the last key may not have run yet.
        static Lib.IPs1Classifier ParsedClassifier(ITextBuffer buffer)
        {
            var classifier = buffer.Properties.GetProperty<IClassifier>(Lib.ClassifierPropertyName) as Ps1Classifier;
            // The errors of this parse are discarded. Only the tokens matter here.
            if (classifier != null) classifier.Parse(buffer.CurrentSnapshot.GetText(), new FSharpRef<Collection<PSParseError>>(null));
            return classifier;
        }

        internal partial class Ps1CompletionProvider
        {
            ReadOnlyCollection<ICompletion> ICompletionProvider.GetCompletions(ICompletionSession session)
            {
                // The stage is advanced before starting, so the first request starts the build
                // once and later requests skip it.
                if (treeStage == 1)
                {
                    treeStage = 2;
                    StartCompletionTree();
                }
                return GetCompletions(session.TriggerPosition);
            }

            /// The completions for the token that ends at position; sets CompletionType and CurrentToken.
            internal ReadOnlyCollection<ICompletion> GetCompletions(int position)
            {
                var snapshot = textBuffer.CurrentSnapshot;
                var res = new List<KeyValuePair<string, Base.IItem>>();
                int start = Collect(position, res);
                // EdgeInclusive lets the replaced span grow as the user keeps typing.
                var applicableTo = snapshot.CreateTrackingSpan(start, position - start, SpanTrackingMode.EdgeInclusive);
                bool isTypeName = CompletionType.IsAll;
                // Type names show only their last segment but insert the full key, so
                // "System.IO.File" is listed as "File".
                return res.Select(p => (ICompletion)new CompletionItem(applicableTo, null, Describe(p.Value.Value),
                        isTypeName ? p.Key.Split('.').Last() : p.Key, p.Key, false, new IconDescription("PowerShell", KindOf(p.Value)), this))
                    .ToList().AsReadOnly();
            }

            static string KindOf(Base.IItem item)
            {
                // An explicit type attribute wins over the member kind of a reflected value.
                if (item.Attributes.ContainsKey("type")) return item.Attributes["type"].ToString();
                if (item.Value is MemberInfo) return ((MemberInfo)item.Value).MemberType.ToString();
                return item.Value is ParameterMetadata ? "Parameter" : "Item";
            }

            static string Describe(object value)
            {
                if (value is Type) return ((Type)value).FullName;
                // A common parameter that the command lacks has no type.
                if (value is ParameterMetadata) return (((ParameterMetadata)value).ParameterType == null ? "" : "[" + ((ParameterMetadata)value).ParameterType.Name + "] ") + ((ParameterMetadata)value).Name;
                // Prefixes the command type to the name.
                if (value is CommandInfo) return ((CommandInfo)value).CommandType + " " + ((CommandInfo)value).Name;
                return value == null ? null : value.ToString();
            }

            /// Fills res with the items for the text before position and returns where the text they replace starts.
            int Collect(int position, List<KeyValuePair<string, Base.IItem>> res)
            {
                var snapshot = textBuffer.CurrentSnapshot;
                var line = snapshot.GetLineFromPosition(position);
                // Only the current line up to the caret is examined.
                string before = snapshot.GetText(line.Start, position - line.Start);
                CompletionType = Types.None;
                CurrentToken = null;
                // Matches "[" followed by word characters and dots at the end, so "[System.Co"
                // gives the name "System.Co".
                var typeName = Regex.Match(before, @"\[([\w.]*)$");
                if (typeName.Success)
                {
                    string name = typeName.Groups[1].Value;
                    CompletionType = Types.All;
                    var tree = GetCompletionTree();
                    lock (tree)
                        res.AddRange(tree.Where(new TypeKindFilter().Invoke).Where(new PrefixDepthFilter(name, name.Split('.')).Invoke)
                            .OrderBy(p => new CaseInsensitiveNameSelector().Invoke(p).Item1, StringComparer.OrdinalIgnoreCase).ToList());
                    // Replaces what follows the "[", and keeps the bracket itself.
                    return position - name.Length;
                }
                var classifier = ParsedClassifier(textBuffer);
                var tokens = classifier == null ? new List<PSToken>() : classifier.Tokens;
                int i = tokens.Count - 1;
                while (i >= 0 && tokens[i].Start >= position) i--;
                // Finds the last token that starts before the caret. If the caret is past its end,
                // as after a space following "Get-Item", nothing is offered and the caret itself
                // is returned.
                if (i < 0 || tokens[i].Start + tokens[i].Length < position) return position;
                var token = tokens[i];
                CurrentToken = token;
                string typed = snapshot.GetText(token.Start, position - token.Start);
                bool isDot = token.Type == PSTokenType.Operator && (token.Content == "." || token.Content == "::");
                // op is the operator when the caret sits right after "." or "::", or the token
                // before a partly typed member, so in "$x.Na" it is the "." before "Na".
                var op = isDot ? token : token.Type == PSTokenType.Member && i > 0 ? tokens[i - 1] : null;
                if (op != null && op.Content == "::" && i > 0)
                {
                    var owner = Lib.GetOwnerToken(token, classifier);
                    // Static members are offered only when the owner is a type token.
                    if (owner == null || owner.Type != PSTokenType.Type) return position;
                    // Right after "::" nothing is typed yet, so all static members are listed and
                    // nothing is replaced.
                    string name = isDot ? string.Empty : typed;
                    CompletionType = Types.Static;
                    res.AddRange(Lib.FilterMemberNames(Lib.GetMembers(owner.Content, true))
                        .Where(new MemberNameFilter(name).Invoke)
                        .OrderBy(m => new MemberNameKeySelector().Invoke(m).Item1, StringComparer.OrdinalIgnoreCase)
                        .Select(new MemberItemPairFactory().Invoke));
                    return position - name.Length;
                }
                if (op != null && op.Content == ".")
                {
                    string name = isDot ? string.Empty : typed;
                    CompletionType = Types.Member;
                    // Instance members come from CollectCompletions.
                    CollectCompletions(token, textBuffer, res, name, null);
                    return position - name.Length;
                }
                if (token.Type == PSTokenType.Variable || typed == "$")
                {
                    // Drops the "$", so "$Pa" gives "Pa".
                    string name = typed.Substring(1);
                    var parts = name.Split(':');
                    // With exactly one colon and a known drive, as in "$env:Pa", the children of
                    // "env:" starting with "Pa" are listed, and only "Pa" is replaced.
                    if (parts.Length == 2 && CompletionRunspace != null && CompletionRunspace.RunspaceAvailability == RunspaceAvailability.Available
                        && CompletionRunspace.SessionStateProxy.Drive.GetAll().Any(d => string.Equals(d.Name, parts[0], StringComparison.OrdinalIgnoreCase)))
                    {
                        CompletionType = Types.Provider;
                        res.AddRange(CompletionRunspace.SessionStateProxy.InvokeProvider.ChildItem.Get(parts[0] + ":", false)
                            .Select(new PsObjectNameSelector().Invoke).Where(new SecondPartPrefixFilter(parts).Invoke)
                            .Select(new StringItemPairFactory(parts[0]).Invoke));
                        return position - parts[1].Length;
                    }
                    CompletionType = Types.Provider;
                    var tree = GetCompletionTree();
                    List<KeyValuePair<string, Base.IItem>> known;
                    lock (tree)
                        known = tree.Where(new VariableOrDriveFilter(tree, name).Invoke).ToList();
                    // Skips the token being typed, and stored names equal to it, so the partial
                    // name is not offered back as a completion.
                    var script = ScriptNames(tokens, k => k != i && tokens[k].Type == PSTokenType.Variable)
                        .Concat(Definitions(textBuffer, Lib.VariablesPropertyName).Where(n => !string.Equals(n, name, StringComparison.OrdinalIgnoreCase)))
                        .Select(new VariableItemPairFactory().Invoke).Where(new KeyNamePrefixFilter(name).Invoke);
                    // Tree items come before script names, so when a name appears in both, the
                    // grouping keeps the tree's item.
                    res.AddRange(known.Concat(script)
                        .GroupBy(p => new CaseInsensitiveKeyTupleSelector().Invoke(p).Item1, StringComparer.OrdinalIgnoreCase).Select(g => g.First())
                        .OrderBy(p => new CaseInsensitiveItemTupleSelector().Invoke(p).Item1, StringComparer.OrdinalIgnoreCase));
                    return position - name.Length;
                }
                bool isParameter = token.Type == PSTokenType.CommandParameter
                    || (token.Type == PSTokenType.CommandArgument && token.Content == "-");
                if (isParameter)
                {
                    var commandToken = FindCommandToken(tokens, i - 1);
                    var command = commandToken == null ? null : FindCommand(commandToken.Content);
                    if (command == null) return position;
                    string name = typed.Substring(1);
                    CompletionType = Types.Parameter;
                    var parameters = command.Parameters;
                    res.AddRange(parameters.Where(new ParameterNameFilter(name).Invoke).Select(new ParameterItemFactory().Invoke));
                    // Common parameters that the command does not declare are added without a
                    // type, which Describe then shows without brackets.
                    res.AddRange(Provider.CommonParameters.Where(p => !parameters.ContainsKey(p))
                        .Select(p => new KeyValuePair<string, ParameterMetadata>(p, new ParameterMetadata(p)))
                        .Where(new ParameterPrefixFilter(name).Invoke).Select(new ParameterItemMapper().Invoke));
                    res.Sort((x, y) => StringComparer.OrdinalIgnoreCase.Compare(
                        new CaseInsensitiveItemKeySelector().Invoke(x).Item1, new CaseInsensitiveItemKeySelector().Invoke(y).Item1));
                    // The typed text includes the dash, and the items are keyed "-Name", so the
                    // whole token is replaced.
                    return position - typed.Length;
                }
                bool isPath = typed.IndexOfAny(new[] { '\\', '/', ':' }) >= 0;
                if (isPath && (token.Type == PSTokenType.Command || token.Type == PSTokenType.CommandArgument))
                {
                    string leaf;
                    CompletionType = Types.Provider;
                    res.AddRange(PathItems(typed, out leaf));
                    // Only the leaf after the last separator is replaced. The parent part stays as
                    // typed.
                    return position - leaf.Length;
                }
                if (token.Type == PSTokenType.Command)
                {
                    CompletionType = Types.Command;
                    var commands = Provider.Posh.AllCommands;
                    // Joins the indexed commands with functions defined in this script and those
                    // stored for the buffer and its dot-sourced files.
                    var all = (commands == null ? Enumerable.Empty<KeyValuePair<string, Base.IItem>>() : commands.Select(c => CommandItem(c.Key.Name, c.Value)))
                        .Concat(ScriptNames(tokens, k => k > 0 && tokens[k - 1].Type == PSTokenType.Keyword
                            && string.Equals(tokens[k - 1].Content, "function", StringComparison.OrdinalIgnoreCase))
                            .Concat(Definitions(textBuffer, Lib.FunctionsPropertyName)).Select(n => CommandItem(n, n)));
                    res.AddRange(all.Where(new MethodKeyPrefixFilter(typed).Invoke)
                        .GroupBy(p => p.Key, StringComparer.OrdinalIgnoreCase).Select(g => g.First())
                        .OrderBy(p => new CaseInsensitiveKeySelector().Invoke(p).Item1, StringComparer.OrdinalIgnoreCase));
                    // The whole command token is replaced from its start.
                    return token.Start;
                }
                return position;
            }

            /// A committed method gets its "(" and a committed type its closing "]".
            public void AfterCommit(ITextView textView, ICompletion completion)
            {
                var kind = completion.ItemMetadata is IconDescription ? ((IconDescription)completion.ItemMetadata).Item : null;
                int caret = textView.Caret.Position;
                var snapshot = textView.TextBuffer.CurrentSnapshot;
                // A "]" already under the caret is not doubled.
                bool atClose = caret < snapshot.Length && snapshot[caret] == ']';
                if (kind == MemberTypes.Method.ToString() && (CompletionType.IsMember || CompletionType.IsStatic))
                    textView.TextBuffer.Insert(caret, "(");
                else if (CompletionType.IsAll && kind != Base.AttributeType.Namespace.ToString() && !atClose)
                    textView.TextBuffer.Insert(caret, "]");
            }
        }

        internal partial class Ps1SignatureHelpProvider
        {
            ReadOnlyCollection<ISignature> ISignatureHelpProvider.GetSignatures(ISignatureHelpSession session)
            {
                return GetSignatures(session.TriggerPosition);
            }

            /// The overloads of the method whose "(" is open at position, or else the parameter sets of the command there.
            internal ReadOnlyCollection<ISignature> GetSignatures(int position)
            {
                var res = new List<ISignature>();
                var classifier = ParsedClassifier(textBuffer);
                if (classifier == null) return res.AsReadOnly();
                var tokens = classifier.Tokens;
                int i = tokens.Count - 1;
                while (i >= 0 && tokens[i].Start >= position) i--;
                int depth = 0, open = -1;
                // Scans back for the "(" that is still open. Each ")" raises the depth and each
                // matching group start lowers it. In "$s.Replace($a.Trim(), " the pair around Trim
                // cancels out, and the "(" after Replace is found. A "@(" or "$(" at depth 0 is
                // passed over.
                for (int k = i; k >= 0 && open < 0; k--)
                {
                    if (tokens[k].Type == PSTokenType.GroupEnd) depth++;
                    else if (depth == 0 && (tokens[k].Content == "@(" || tokens[k].Content == "$(")) continue;
                    else if (tokens[k].Type == PSTokenType.GroupStart && depth-- == 0 && tokens[k].Content == "(") open = k;
                }
                // Requires open > 1 so that the token before the member exists. A member right
                // before "(" means a method call.
                if (open > 1 && tokens[open - 1].Type == PSTokenType.Member)
                {
                    var method = tokens[open - 1];
                    var type = MethodOwnerType(method, classifier);
                    if (type == null) return res.AsReadOnly();
                    // The span starts just after "(" and ends at the caret.
                    var span = textBuffer.CurrentSnapshot.CreateTrackingSpan(tokens[open].Start + 1, position - tokens[open].Start - 1, SpanTrackingMode.EdgeInclusive);
                    bool isStatic = tokens[open - 2].Content == "::";
                    var flags = BindingFlags.Public | BindingFlags.FlattenHierarchy | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
                    // Lists every public overload whose name matches, ignoring case, including
                    // members declared on base types.
                    foreach (var m in type.GetMethods(flags).Where(m => string.Equals(m.Name, method.Content, StringComparison.OrdinalIgnoreCase)))
                    {
                        var ps = m.GetParameters();
                        string content = m.ReturnType.Name + " " + m.Name + "(" + string.Join(", ", ps.Select(p => p.ParameterType.Name + " " + p.Name)) + ")";
                        res.Add(NewSignature(span, content, type.FullName, ps.Select(p => new Lib.PsParameter(p.ParameterType.FullName, p.Name))));
                    }
                    return res.AsReadOnly();
                }
                // Otherwise the parameter sets of the command for the statement are shown, with a
                // span from the command to the caret.
                var commandToken = i < 0 ? null : FindCommandToken(tokens, i);
                var command = commandToken == null ? null : FindCommand(commandToken.Content);
                if (command == null) return res.AsReadOnly();
                var commandSpan = textBuffer.CurrentSnapshot.CreateTrackingSpan(commandToken.Start, position - commandToken.Start, SpanTrackingMode.EdgeInclusive);
                foreach (var set in command.ParameterSets)
                    res.Add(NewSignature(commandSpan, command.Name + " " + set, set.Name,
                        set.Parameters.Select(p => new Lib.PsParameter(p.ParameterType.FullName, p.Name))));
                return res.AsReadOnly();
            }

            /// The type whose method the member token names: the type before "::", or the owner's value or inferred type before ".".
            Type MethodOwnerType(PSToken method, Lib.IPs1Classifier classifier)
            {
                var owner = Lib.GetOwnerToken(method, classifier);
                if (owner == null) return null;
                var path = Lib.GetOwnerPath(textBuffer, owner, method);
                // Drops the method name from the path, so "$x.Items.Add(" gives the owner path
                // ["$x", "Items"].
                var ownerPath = path.Take(path.Length - 1).ToArray();
                var value = Provider.GetOwnerValue(owner, ownerPath);
                // A live value gives the exact runtime type of its base object. Without one, the
                // type is inferred from declarations and member types.
                return value != null ? PSObject.AsPSObject(value).BaseObject.GetType() : Provider.GetTypeByPath(owner, ownerPath, classifier.Tokens);
            }

            static ISignature NewSignature(ITrackingSpan span, string content, string documentation, IEnumerable<Lib.PsParameter> parameters)
            {
                var sig = new Lib.PsSignature(span, content, documentation);
                var list = parameters.ToList();
                // Each parameter is linked back to its signature before the signature's read-only
                // list is set.
                foreach (var p in list) p.SetSignature(sig);
                sig._parameters = list.Cast<IParameter>().ToList().AsReadOnly();
                return sig;
            }
        }

        /// <summary>
        /// Offers signature help for buffers of the "PowerShell" content type.
        /// </summary>
        [Microsoft.VisualStudio.AssetSystem.ExtensionProduction(typeof(ISignatureHelpProviderFactory))]
        [Microsoft.VisualStudio.Utilities.ContentType("PowerShell")]
        internal sealed class Ps1SignatureHelpProviderFactory : ISignatureHelpProviderFactory
        {
            public ISignatureHelpProvider GetSignatureHelpProvider(ITextBuffer textBuffer)
            {
                // Each buffer gets its own provider, built on that buffer.
                return new Ps1SignatureHelpProvider(textBuffer);
            }
        }
    }
}
