/*
 * Offers name completion in XML-style editors. From the text before the caret it decides whether
 * an element or an attribute name is being typed and which element encloses it. It then gathers
 * candidate names and turns those that start with the typed prefix into completion items over the
 * prefix's span. The three providers share this path and differ only in where names come from:
 * plain XML uses the document's own names, ps1xml adds a fixed schema list, and XAML reflects over
 * types and their properties. Committing an attribute item inserts ="" with the caret inside the
 * quotes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Microsoft.FSharp.Control;
using Microsoft.VisualStudio.Language.Intellisense;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;

namespace PowerShellSE;

internal static partial class XmlCompletion {
  /// Where the caret stands in the markup: the element name typed after "<", or an attribute name typed in a
  /// start tag (Element names the tag), and the enclosing open element (Parent, null at the root).
  internal sealed class XmlContext {
    internal bool IsAttribute;
    internal string Element;
    internal string Prefix;
    internal string Parent;
  }

  /// Null when the caret is not at an element or attribute name.
  internal static XmlContext GetContext(string text, int position) {
    // Only the text before the caret counts, so a tag closed further on does not change the
    // result.
    string before = text.Substring(0, position);
    int lt = before.LastIndexOf('<');
    // With no '<', or with a '>' after the last one, the caret is in content, so "<a>te" gives
    // null.
    if (lt < 0 || before.LastIndexOf('>') > lt) return null;
    string tag = before.Substring(lt + 1);
    // Parent comes from the text before this '<' only, so the tag being typed is never its own
    // parent.
    var ctx = new XmlContext { Parent = OpenElements(before.Substring(0, lt)).LastOrDefault() };
    // The pattern also matches an empty tag, so just after "<" Prefix is "" and every candidate is
    // offered. Input such as "</" or "<?" fails both patterns and gives null.
    var name = Regex.Match(tag, @"^[\w:.-]*$");
    if (name.Success) {
      ctx.Prefix = tag;
      return ctx;
    }
    // The quoted pairs need an even number of quotes before the caret, so the match fails inside
    // an attribute value. For example, Button Width="3" He gives Element "Button" and Prefix "He".
    var attr = Regex.Match(tag, @"^([\w:.-]+)\s(?:[^""]*""[^""]*"")*[^""]*?([\w:.-]*)$");
    if (!attr.Success) return null;
    ctx.IsAttribute = true;
    ctx.Element = attr.Groups[1].Value;
    ctx.Prefix = attr.Groups[2].Value;
    return ctx;
  }

  /// The names of the elements still open at the end of the text, outermost first.
  internal static List<string> OpenElements(string text) {
    var open = new List<string>();
    foreach (Match m in Regex.Matches(text, @"<(/?)([\w:.-]+)[^>]*?(/?)>")) {
      // A closing tag drops the latest open element of that name and every element opened after
      // it, so "<a><b><c></b>" leaves [a]. A closing tag with no open match is ignored, and
      // self-closing tags are never added.
      if (m.Groups[1].Value == "/") { int at = open.LastIndexOf(m.Groups[2].Value); if (at >= 0) open.RemoveRange(at, open.Count - at); }
      else if (m.Groups[3].Value != "/") open.Add(m.Groups[2].Value);
    }
    return open;
  }

  /// The element names used in the document, or the attribute names used on the element's tags.
  internal static IEnumerable<string> DocumentNames(string text, XmlContext ctx) {
    // Closing tags do not match because '/' follows '<'. The name being typed is among the
    // matches, and ToCompletions drops it.
    if (!ctx.IsAttribute)
      return Regex.Matches(text, @"<([\w:.-]+)").Cast<Match>().Select(m => m.Groups[1].Value);
    // The \s after the escaped name stops "<Button" from matching "<ButtonBar". Only names
    // followed by "=" count as attributes.
    return Regex.Matches(text, "<" + Regex.Escape(ctx.Element) + @"\s[^>]*").Cast<Match>()
      .SelectMany(t => Regex.Matches(t.Value, @"([\w:.-]+)\s*=").Cast<Match>().Select(m => m.Groups[1].Value));
  }

  /// The completions for the names that start with the prefix, over the prefix's span.
  internal static ReadOnlyCollection<ICompletion> ToCompletions(ITextBuffer textBuffer, int position, XmlContext ctx, IEnumerable<string> names, ICompletionProvider source) {
    // The span starts at position minus the prefix length and covers the prefix, so a commit
    // replaces what was typed. EdgeInclusive lets the span grow as typing goes on.
    var span = textBuffer.CurrentSnapshot.CreateTrackingSpan(position - ctx.Prefix.Length, ctx.Prefix.Length, SpanTrackingMode.EdgeInclusive);
    string kind = ctx.IsAttribute ? "Attribute" : "Element";
    // Matching ignores case, but the exact prefix is dropped only when its case matches too.
    // Distinct is case-sensitive, so "Name" and "name" both stay. The kind string is the one
    // CommitAttribute compares with "Attribute".
    return names.Where(n => n.StartsWith(ctx.Prefix, StringComparison.OrdinalIgnoreCase) && n != ctx.Prefix)
      .Distinct().OrderBy(n => n, StringComparer.OrdinalIgnoreCase)
      .Select(n => (ICompletion)new CompletionItem(span, null, kind + " " + n, n, n, false, new IconDescription("Xml", kind), source))
      .ToList().AsReadOnly();
  }

  /// A committed attribute name gets its ="" with the caret between the quotes.
  internal static void CommitAttribute(ITextView textView, ICompletion completion) {
    // Element items, and items without this metadata, leave the text as it is.
    if (!(completion.ItemMetadata is IconDescription) || ((IconDescription)completion.ItemMetadata).Item != "Attribute") return;
    int caret = textView.Caret.Position;
    textView.TextBuffer.Insert(caret, "=\"\"");
    // With the caret at 10, the insert fills positions 10 to 12 and the caret moves to 12, between
    // the two quotes.
    textView.Caret.MoveTo(caret + 2);
  }

  internal partial class XmlCompletionProvider {
    ReadOnlyCollection<ICompletion> ICompletionProvider.GetCompletions(ICompletionSession session) => GetCompletions(session.TriggerPosition);

    internal ReadOnlyCollection<ICompletion> GetCompletions(int position) {
      string text = textBuffer.CurrentSnapshot.GetText();
      var ctx = GetContext(text, position);
      return ctx == null ? new List<ICompletion>().AsReadOnly() : ToCompletions(textBuffer, position, ctx, DocumentNames(text, ctx), this);
    }

    public void AfterCommit(ITextView textView, ICompletion completion) => CommitAttribute(textView, completion);
  }

  /// The element names of the Types.ps1xml and Format.ps1xml schemas.
  internal static readonly string[] Ps1XmlElements = {
    "Types", "Type", "Name", "Members", "NoteProperty", "AliasProperty", "ScriptProperty", "CodeProperty", "ScriptMethod",
    "CodeMethod", "PropertySet", "MemberSet", "Value", "GetScriptBlock", "SetScriptBlock", "Script", "ReferencedMemberName",
    "ReferencedProperties", "GetCodeReference", "SetCodeReference", "CodeReference", "TypeName", "MethodName", "IsHidden",
    "InheritMembers", "TypeConverter", "TypeAdapter", "Configuration", "SelectionSets", "SelectionSet", "Types", "Controls",
    "Control", "DefaultSettings", "ViewDefinitions", "View", "ViewSelectedBy", "SelectionSetName", "GroupBy", "PropertyName",
    "ScriptBlock", "Label", "CustomControl", "CustomControlName", "TableControl", "AutoSize", "HideTableHeaders", "TableHeaders",
    "TableColumnHeader", "Width", "Alignment", "TableRowEntries", "TableRowEntry", "Wrap", "EntrySelectedBy", "TableColumnItems",
    "TableColumnItem", "FormatString", "ListControl", "ListEntries", "ListEntry", "ListItems", "ListItem", "ItemSelectionCondition",
    "WideControl", "ColumnNumber", "WideEntries", "WideEntry", "WideItem", "CustomEntries", "CustomEntry", "CustomItem",
    "ExpressionBinding", "EnumerateCollection", "Frame", "LeftIndent", "RightIndent", "FirstLineIndent", "FirstLineHanging",
    "Text", "NewLine", "OutOfBand", "ShowError", "DisplayError", "EnumerableExpansions", "EnumerableExpansion", "Expand",
  };

  internal partial class Ps1XmlCompletionProvider {
    ReadOnlyCollection<ICompletion> ICompletionProvider.GetCompletions(ICompletionSession session) => GetCompletions(session.TriggerPosition);

    internal ReadOnlyCollection<ICompletion> GetCompletions(int position) {
      string text = textBuffer.CurrentSnapshot.GetText();
      var ctx = GetContext(text, position);
      if (ctx == null) return new List<ICompletion>().AsReadOnly();
      // Schema names are merged with the document's names; ToCompletions sorts them and removes
      // repeats, including the repeated "Types".
      var names = ctx.IsAttribute ? DocumentNames(text, ctx) : Ps1XmlElements.Concat(DocumentNames(text, ctx));
      return ToCompletions(textBuffer, position, ctx, names, this);
    }

    public void AfterCommit(ITextView textView, ICompletion completion) => CommitAttribute(textView, completion);
  }

  internal partial class XamlCompletionProvider {
    ReadOnlyCollection<ICompletion> ICompletionProvider.GetCompletions(ICompletionSession session) => GetCompletions(session.TriggerPosition);

    internal ReadOnlyCollection<ICompletion> GetCompletions(int position) {
      // The first request builds the type tree that the PowerShell provider's first request starts, and waits for it.
      if (treeStage == 1) {
        // The stage moves on before the blocking run, so only the first request starts the
        // initializer. RunSynchronously holds this call until the initializer finishes.
        treeStage = 2;
        FSharpAsync.RunSynchronously(new Ps1Completion.LoggedCompletionInitializer().Invoke(null), null, null);
      }
      string text = textBuffer.CurrentSnapshot.GetText();
      var ctx = GetContext(text, position);
      return ctx == null ? new List<ICompletion>().AsReadOnly() : ToCompletions(textBuffer, position, ctx, XamlNames(ctx), this);
    }

    /// Attributes: the properties of the element's type. Elements: "Type.Property" property elements once a "." is typed;
    /// inside a property element, the types its property takes (the item type of a generic collection); else every element type.
    static IEnumerable<string> XamlNames(XmlContext ctx) {
      // These filtered types supply the offered names, while the owner and parent lookups below
      // search all of Lib.TypesDic.Values.
      var types = Lib.TypesDic.Where(new TypeVisibilityFilter().Invoke).ToList();
      if (ctx.IsAttribute) {
        // The first type that the filter accepts for the dotted parts supplies the property names;
        // if no type is accepted, nothing is offered.
        var type = types.Where(new NameMatchFilter(ctx.Element.Split('.')).Invoke).Select(t => t.Value).FirstOrDefault();
        return type == null ? Enumerable.Empty<string>() : type.GetProperties().Select(new PropertyNameSelector().Invoke);
      }
      var typed = ctx.Prefix.Split('.');
      // Exactly one dot, as in "Grid.Ro", offers "Grid." joined to each property of the first
      // matching type, and ToCompletions then keeps those starting with "Grid.Ro". Two or more
      // dots fall through to the cases below.
      if (typed.Length == 2) {
        var owner = Lib.TypesDic.Values.FirstOrDefault(new TypeNameSuffixFilter(typed[0]).Invoke);
        return owner == null ? Enumerable.Empty<string>() : owner.GetProperties().Select(p => typed[0] + "." + new PropertyNameSelector().Invoke(p));
      }
      var parent = ctx.Parent == null ? null : ctx.Parent.Split('.');
      // A dotted parent such as "Grid.RowDefinitions" is treated as a property element. If its
      // type or property is not found, every type is offered.
      if (parent != null && parent.Length == 2) {
        var parentType = Lib.TypesDic.Values.FirstOrDefault(new TypeNamePropertyFilter(parent[0], parent[1]).Invoke);
        var property = parentType == null ? null : parentType.GetProperties().FirstOrDefault(p => p.Name == parent[1]);
        if (property != null) {
          var genericArgs = property.PropertyType.IsGenericType ? property.PropertyType.GetGenericArguments() : Type.EmptyTypes;
          // With one generic argument the filter works on that argument, an object property
          // accepts every type, and otherwise the property itself drives the filter.
          Func<KeyValuePair<string, Type>, bool> takes = genericArgs.Length == 1 ? new GenericArgumentFilter(genericArgs).Invoke
            : property.PropertyType == typeof(object) ? new AcceptAllFilter().Invoke : new PropertyTypeFilter(property).Invoke;
          return types.Where(takes).Select(new TypeShortNameSelector().Invoke);
        }
      }
      return types.Where(new AcceptAllFilter().Invoke).Select(new TypeShortNameSelector().Invoke);
    }

    public void AfterCommit(ITextView textView, ICompletion completion) => CommitAttribute(textView, completion);
  }
}
