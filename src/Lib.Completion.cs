using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Reflection;
using Microsoft.VisualStudio.Text;

namespace PowerShellSE
{
    internal static partial class Lib
    {
        /// The token that starts the member chain ending at token: for "$x.Foo.Le" the variable x.
        /// Null when the chain does not start at a variable, type, string or number.
        internal static PSToken GetOwnerToken(PSToken token, IPs1Classifier classifier)
        {
            var tokens = classifier.Tokens;
            // A token missing from Tokens gives -1 here; the loop then does not run and the check
            // below returns null.
            int i = tokens.IndexOf(token);
            // A member steps back to the "." or "::" before it. Any other token is taken as that
            // operator itself, as right after typing "$x.".
            if (token.Type == PSTokenType.Member) i--;
            // Walks left over operator-member pairs, but only while the token before each operator
            // ends exactly where the operator begins, so "$x .Foo" has no owner. For
            // "[Math]::PI.Co" typed at Co, i goes 3, then 1, and stops at the type.
            while (i > 0 && tokens[i].Type == PSTokenType.Operator && (tokens[i].Content == "." || tokens[i].Content == "::")
                   && tokens[i - 1].Start + tokens[i - 1].Length == tokens[i].Start)
            {
                // A non-member before the operator ends the walk; that token is the owner
                // candidate.
                if (tokens[i - 1].Type != PSTokenType.Member) break;
                i -= 2;
            }
            // i reaches 0 or below when the chain starts at the first token, leaving nothing
            // before the operator.
            if (i <= 0 || tokens[i].Type != PSTokenType.Operator) return null;
            var owner = tokens[i - 1];
            bool isOwner = owner.Type == PSTokenType.Variable || owner.Type == PSTokenType.Type
                || owner.Type == PSTokenType.String || owner.Type == PSTokenType.Number;
            return isOwner && owner.Start + owner.Length == tokens[i].Start ? owner : null;
        }

        /// The owner's text and the member names after it, the last one being the part typed at token:
        /// "$x.Foo.Le" gives ["$x", "Foo", "Le"], "$x." gives ["$x", ""], "[Math]::PI.Co" gives ["[Math]", "PI", "Co"].
        internal static string[] GetOwnerPath(ITextBuffer textBuffer, PSToken ownerToken, PSToken token)
        {
            var snapshot = textBuffer.CurrentSnapshot;
            int ownerEnd = ownerToken.Start + ownerToken.Length;
            string owner = snapshot.GetText(ownerToken.Start, ownerToken.Length);
            // Text from the owner's end to the end of the typed token: ".Foo.Le" for "$x.Foo.Le",
            // which splits into "", "Foo", "Le".
            string members = snapshot.GetText(ownerEnd, token.Start + token.Length - ownerEnd);
            // Skip(1) drops the empty piece before the first separator.
            return new[] { owner }.Concat(members.Split(new[] { ".", "::" }, StringSplitOptions.None).Skip(1)).ToArray();
        }

        /// The names of a live value's members, adapted and extended ones included, without duplicates.
        internal static IEnumerable<string> GetMembersFor(object value)
        {
            // Indexers, adapted as parameterized properties, are left out. Names are compared
            // ignoring case, as PowerShell does, so a name given by both the adapter and an
            // extension is listed once. The sequence is deferred: members are read when the caller
            // enumerates.
            return PSObject.AsPSObject(value).Members
                .Where(m => m.MemberType != PSMemberTypes.ParameterizedProperty)
                .Select(m => m.Name).Distinct(StringComparer.OrdinalIgnoreCase)
                .OrderBy(n => n, StringComparer.OrdinalIgnoreCase);
        }

        /// A type by the name PowerShell knows it under (accelerator, short or full name, brackets allowed).
        internal static Type GetTypeByName(string typeName)
        {
            // typeName must not be null.
            string name = typeName.Trim();
            // Only one outer pair is removed: "[int[]]" becomes "int[]".
            if (name.StartsWith("[") && name.EndsWith("]")) name = name.Substring(1, name.Length - 2);
            Type type;
            // TypesDic can be null; the lookup is skipped then.
            if (TypesDic != null && TypesDic.TryGetValue(name, out type)) return type;
            // Falls back to PowerShell's own string-to-type conversion; a failure yields null, not
            // an exception.
            return System.Management.Automation.LanguagePrimitives.TryConvertTo<Type>(name, out type) ? type : null;
        }

        /// The public static or instance properties, fields, methods and events of the named type.
        /// Accessor and operator methods are left out.
        internal static IEnumerable<MemberInfo> GetMembers(string typeName, bool isStatic)
        {
            var type = GetTypeByName(typeName);
            if (type == null) return Enumerable.Empty<MemberInfo>();
            // FlattenHierarchy adds public static members of base types; inherited public instance
            // members come back without it.
            var flags = BindingFlags.Public | BindingFlags.FlattenHierarchy | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
            // IsSpecialName marks property and event accessors and operator methods. Constructors
            // and nested types fail every test and drop out.
            return type.GetMembers(flags).Where(m =>
                (m.MemberType == MemberTypes.Method && !((MethodInfo)m).IsSpecialName)
                || m.MemberType == MemberTypes.Property || m.MemberType == MemberTypes.Field || m.MemberType == MemberTypes.Event);
        }

        /// The members sorted by name, one per name (overloads fold into the first).
        internal static IEnumerable<MemberInfo> FilterMemberNames(IEnumerable<MemberInfo> members)
        {
            // A copy is sorted, so the caller's sequence is left as it was.
            var sorted = members.ToList();
            sorted.Sort(new Ps1Completion.MemberNameComparer().Invoke);
            var res = new List<MemberInfo>();
            foreach (var mem in sorted)
            {
                // Each member is checked only against the last one kept. It relies on the sort
                // above to put members the filter treats as equal next to each other.
                if (res.Count == 0 || new Ps1Completion.MemberNameInequalityFilter(res[res.Count - 1]).Invoke(mem))
                    res.Add(mem);
            }
            return res;
        }

        /// The name of a provider item as Get-ChildItem gives it: PSChildName, or else Name.
        internal static string GetPsObjectName(PSObject item)
        {
            // Null when neither property exists or its value is null.
            var prop = item.Properties["PSChildName"] ?? item.Properties["Name"];
            return prop == null || prop.Value == null ? null : prop.Value.ToString();
        }
    }
}
