/*
 * Builds the hover text for a PowerShell token, picking the source by token type. Commands and
 * parameters use the help index in Provider.Posh and fall back to command metadata from
 * Ps1Completion. Variables and members are resolved to a .NET type, from a live value when there
 * is one and otherwise from the surrounding tokens. Keywords and operators are looked up in an XML
 * file, which LoadDocumentation reads into DocumentationTree the first time one is hovered.
 */
using System;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Reflection;
using System.Xml.Linq;
using Microsoft.VisualStudio.Text;

namespace PowerShellSE
{
    internal static partial class ToolTip
    {
        /// The file of keyword and operator texts, shipped next to the program.
        internal static string DocumentationFile
        {
            // The path is resolved against the application's base directory, not the current
            // directory, so the Data folder must be deployed beside the binaries.
            get { return Path.Combine(AppContext.BaseDirectory, "Data", "ToolTips.xml"); }
        }

        /// Fills DocumentationTree from the file once; Revision counts the loads.
        internal static void LoadDocumentation()
        {
            // Locking the tree itself makes a second concurrent caller wait, then see Revision
            // above zero and return.
            lock (DocumentationTree)
            {
                // If XDocument.Load throws, Revision stays at zero, so the next hover tries the
                // load again.
                if (Assets.ToolTipBindings.Revision > 0) return;
                // Only direct children of the root that carry a name attribute are kept; a later
                // duplicate name overwrites the earlier element.
                foreach (var e in XDocument.Load(DocumentationFile).Root.Elements().Where(e => e.Attribute("name") != null))
                    DocumentationTree[e.Attribute("name").Value] = e;
                Assets.ToolTipBindings.Revision++;
            }
        }

        /// The text shown over a token: the help synopsis of a command or parameter, the type of a variable,
        /// member or type, the description of a keyword or operator. Null when there is nothing to say.
        internal static string GetToolTipString(PSToken token, ITextBuffer buffer, Lib.IPs1Classifier classifier)
        {
            // Token types with no case here fall through to the final null.
            switch (token.Type)
            {
                case PSTokenType.Command:
                {
                    var help = FindHelp(token.Content);
                    var command = Ps1Completion.FindCommand(token.Content);
                    // Help wins when present, giving the name and synopsis on two lines; otherwise
                    // the command type and name are joined by a space.
                    return help != null ? help.Name + "\n" + help.Synopsis : command != null ? command.CommandType + " " + command.Name : null;
                }
                case PSTokenType.CommandParameter:
                {
                    var commandToken = Ps1Completion.FindCommandToken(classifier.Tokens, classifier.Tokens.IndexOf(token) - 1);
                    if (commandToken == null) return null;
                    // Strips the dash and any trailing colon, so "-Path:" becomes "Path".
                    string name = token.Content.TrimStart('-').TrimEnd(':');
                    var help = FindHelp(commandToken.Content);
                    var param = help == null || help.Params == null ? null
                        : help.Params.Where(p => string.Equals(p.Key, name, StringComparison.OrdinalIgnoreCase)).Select(p => p.Value).FirstOrDefault();
                    if (param != null) return "-" + param.Name + "\n" + param.Description;
                    var command = Ps1Completion.FindCommand(commandToken.Content);
                    // Metadata falls back to a prefix match, so an abbreviated "-Pa" takes the
                    // first parameter whose name starts with "Pa", shown as e.g. "-Path
                    // [System.String]".
                    var md = command == null ? null : command.Parameters.Where(p => p.Key.StartsWith(name, StringComparison.OrdinalIgnoreCase)).Select(p => p.Value).FirstOrDefault();
                    return md == null ? null : "-" + md.Name + " [" + md.ParameterType.FullName + "]";
                }
                case PSTokenType.Variable:
                {
                    // A live value is unwrapped to its base object before taking its type; static
                    // inference from the tokens is tried only when no value exists.
                    var value = Provider.GetOwnerValue(token, new[] { "$" + token.Content });
                    var type = value != null ? PSObject.AsPSObject(value).BaseObject.GetType() : Provider.GetTypeByPath(token, new[] { "$" + token.Content }, classifier.Tokens);
                    // A variable whose type is unknown still gets a tip with just its name.
                    return type == null ? "$" + token.Content : "[" + type.FullName + "] $" + token.Content;
                }
                case PSTokenType.Member:
                {
                    var owner = Lib.GetOwnerToken(token, classifier);
                    if (owner == null) return null;
                    var path = Lib.GetOwnerPath(buffer, owner, token);
                    // A member is static when the token before it is "::", as in [Math]::Pow; the
                    // > 0 test also covers a token missing from the list.
                    bool isStatic = classifier.Tokens.IndexOf(token) > 0 && classifier.Tokens[classifier.Tokens.IndexOf(token) - 1].Content == "::";
                    // Drops the last path element, the member itself, leaving the path to its
                    // owner.
                    var ownerPath = path.Take(path.Length - 1).ToArray();
                    Type type;
                    if (isStatic) type = Lib.GetTypeByName(owner.Content);
                    else
                    {
                        var value = Provider.GetOwnerValue(owner, ownerPath);
                        type = value != null ? PSObject.AsPSObject(value).BaseObject.GetType() : Provider.GetTypeByPath(owner, ownerPath, classifier.Tokens);
                    }
                    // Every member with the matching name, ignoring case, is listed one per line,
                    // so each overload appears.
                    var members = type == null ? new MemberInfo[0] : Lib.GetMembers(type.FullName, isStatic).Where(m => string.Equals(m.Name, token.Content, StringComparison.OrdinalIgnoreCase)).ToArray();
                    return members.Length == 0 ? null : string.Join("\n", members.Select(m => m.ToString()));
                }
                case PSTokenType.Type:
                case PSTokenType.Attribute:
                {
                    var type = Lib.GetTypeByName(token.Content);
                    return type == null ? null : type.FullName;
                }
                case PSTokenType.Keyword:
                case PSTokenType.Operator:
                {
                    LoadDocumentation();
                    // The key is found first, then the element whose name attribute matches it.
                    string key = DocumentationTree.Keys.FirstOrDefault(new NameMatcher(token.Content).Invoke);
                    var doc = key == null ? null : DocumentationTree.Values.FirstOrDefault(new DocumentNameMatcher(key).Invoke);
                    return doc == null ? null : token.Content + "\n" + doc.Value.Trim();
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null while the help index is not yet built; names match ignoring case.
        /// </summary>
        static HelpInfo FindHelp(string name)
        {
            var index = Provider.Posh.AllHelpIndex;
            return index == null ? null
                : index.Where(h => string.Equals(h.Key.Name, name, StringComparison.OrdinalIgnoreCase)).Select(h => h.Value).FirstOrDefault();
        }
    }
}
