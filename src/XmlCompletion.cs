/*
 * Supplies XML-style completion for editor buffers of the Xml, Xaml and Ps1Xml content types. The
 * exported factory picks a provider class from the buffer's content type, creates one provider per
 * buffer and caches it in the buffer's property bag so later requests reuse it. The provider
 * classes here only hold their buffer and a self-reference cell. The remaining types are
 * predicates and selectors over name-to-type maps, properties and types. They match entries by the
 * last segment of a dotted name, by assignability to a property or generic argument type, or by a
 * case-insensitive type-name suffix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;
using Microsoft.VisualStudio.Language.Intellisense;
using Microsoft.VisualStudio.Text;

namespace PowerShellSE;

[CompilationMapping(SourceConstructFlags.Module)]
internal static partial class XmlCompletion {
  [Serializable]
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  internal partial class XmlCompletionProvider : ICompletionProvider, Lib.ICompletionProviderEx {
  
    internal ITextBuffer textBuffer;
    internal FSharpRef<XmlCompletionProvider> @this;
    internal int treeStage;
 
 public XmlCompletionProvider(ITextBuffer textBuffer) {
     // The self-reference cell is created empty and filled with this instance only after
     // textBuffer is set, so code reading @this.contents sees the assigned buffer; treeStage is
     // set to 1 last.
     this.@this=new FSharpRef<XmlCompletionProvider>(null);
      this.textBuffer=textBuffer;
      this.@this.contents=this;
      this.treeStage=1;
 } }


  [Serializable]
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  internal partial class Ps1XmlCompletionProvider : ICompletionProvider, Lib.ICompletionProviderEx {
  
    internal ITextBuffer textBuffer;
    internal FSharpRef<Ps1XmlCompletionProvider> @this;
    internal int treeStage;
 
 public Ps1XmlCompletionProvider(ITextBuffer textBuffer) {
     this.@this=new FSharpRef<Ps1XmlCompletionProvider>(null);
      this.textBuffer=textBuffer;
      this.@this.contents=this;
      this.treeStage=1;
 } }


  [Serializable]
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  internal partial class XamlCompletionProvider : Lib.ICompletionProviderEx, ICompletionProvider {
  
    internal ITextBuffer textBuffer;
    internal FSharpRef<XamlCompletionProvider> @this;
    internal int treeStage;
 
 public XamlCompletionProvider(ITextBuffer textBuffer) {
     this.@this=new FSharpRef<XamlCompletionProvider>(null);
      this.textBuffer=textBuffer;
      this.@this.contents=this;
      this.treeStage=1;
 } }

  [Serializable]
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  [SpecialName]
  [CompilationMapping(SourceConstructFlags.Closure)]
  internal sealed class TypeVisibilityFilter {
  
    public TypeVisibilityFilter() {  }
  
 
    /// <summary>
    /// Keeps name-to-type entries whose type passes Base.IsXamlElementType.
    /// </summary>
    internal bool Invoke(
                 KeyValuePair<string,Type> entry) =>
                 Base.IsXamlElementType(entry.Value); }

  [SpecialName]
  [CompilationMapping(SourceConstructFlags.Closure)]
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
 internal sealed class NameMatchFilter {
  
    public string[] names;
 
 public NameMatchFilter(string[] names) {
      this.names=names;
 }
 
    /// <summary>
    /// Compares only the text after the last dot of the key with the first name, ignoring case. For
    /// example, key System.Windows.Controls.Button matches button, and a key with no dot is
    /// compared whole. An empty names array throws IndexOutOfRangeException.
    /// </summary>
    internal bool Invoke(
                 KeyValuePair<string,Type> entry) =>
                  string.Compare(entry.Key.Split('.').Last(),this.names[0],StringComparison.OrdinalIgnoreCase) == 0; }

  [Serializable]
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  [SpecialName]
  [CompilationMapping(SourceConstructFlags.Closure)]
  internal sealed class PropertyNameSelector {
  
    public PropertyNameSelector() {  }
  
 
    internal string Invoke(
                 PropertyInfo property) =>
                  property.Name; }

  [Serializable]
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  [SpecialName]
  [CompilationMapping(SourceConstructFlags.Closure)]
  internal sealed class TypeShortNameSelector {
  
    public TypeShortNameSelector() {  }
  
 
    /// <summary>
    /// Cuts a dotted key to its last segment, for example System.Windows.Controls.Grid gives Grid.
    /// </summary>
    internal string Invoke(
                 KeyValuePair<string,Type> entry) =>
                  entry.Key.Split('.').Last<string>(); }

  [Serializable]
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  [SpecialName]
  [CompilationMapping(SourceConstructFlags.Closure)]
  internal sealed class PropertyTypeFilter {
  
    public PropertyInfo propertyInfo;
 
 public PropertyTypeFilter(PropertyInfo propertyInfo) {
      this.propertyInfo=propertyInfo;
 }
 
    /// <summary>
    /// Keeps types that can be assigned to the captured property's type. For example, a property
    /// typed UIElement accepts Button because Button derives from UIElement, while a property typed
    /// Button rejects UIElement.
    /// </summary>
    internal bool Invoke(
                 KeyValuePair<string,Type> entry) =>
                  propertyInfo.PropertyType.IsAssignableFrom(entry.Value); }

  [SpecialName]
  [CompilationMapping(SourceConstructFlags.Closure)]
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
 internal sealed class GenericArgumentFilter {
  
    public Type[] genericArgs;
 
 public GenericArgumentFilter(Type[] genericArgs) {
      this.genericArgs=genericArgs;
 }
 
    /// <summary>
    /// Tests against the first generic argument only; an empty array makes First throw
    /// InvalidOperationException.
    /// </summary>
    internal bool Invoke(
                 KeyValuePair<string,Type> entry) =>
                  this.genericArgs.First<Type>().IsAssignableFrom(entry.Value); }

  [Serializable]
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  [SpecialName]
  [CompilationMapping(SourceConstructFlags.Closure)]
 internal sealed class PropertyTypeFilterAlt {
  
    public PropertyInfo propertyInfo;
 
 public PropertyTypeFilterAlt(PropertyInfo propertyInfo) {
      this.propertyInfo=propertyInfo;
 }
 
    internal bool Invoke(
                 KeyValuePair<string,Type> entry) =>
                  propertyInfo.PropertyType.IsAssignableFrom(entry.Value); }

  [Serializable]
  [SpecialName]
  [CompilationMapping(SourceConstructFlags.Closure)]
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
 internal sealed class AcceptAllFilter {
  
    public AcceptAllFilter() {  }
  
 
    /// <summary>
    /// Passes every entry unchanged.
    /// </summary>
    internal bool Invoke(
                 KeyValuePair<string,Type> entry) =>
                  true; }

  [Serializable]
  [SpecialName]
  [CompilationMapping(SourceConstructFlags.Closure)]
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
 internal sealed class TypeNameSuffixFilter {
  
    public string node;
 
 public TypeNameSuffixFilter(string node) {
      this.node=node;
 }
 
    /// <summary>
    /// The leading dot anchors the match at a name boundary. Node grid matches
    /// System.Windows.Controls.Grid but not System.Windows.Controls.DataGrid, whose name ends in
    /// aGrid rather than .Grid.
    /// </summary>
    internal bool Invoke(
                 Type type) =>
                  Base.IsXamlElementType(type)&&type.FullName.EndsWith($".{this.node}",StringComparison.OrdinalIgnoreCase); }

  [Serializable]
  [SpecialName]
  [CompilationMapping(SourceConstructFlags.Closure)]
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
 internal sealed class TypeNamePropertyFilter {
  
    public string node;
    public string property;
 
 public TypeNamePropertyFilter(string node,string property) {
      this.node=node;
      this.property=property;
 }
 
    /// <summary>
    /// Adds a third condition to the suffix test: the type must also have a public property named
    /// property, since GetProperty returns null when there is no such property.
    /// </summary>
    internal bool Invoke(
                 Type type) =>
                  Base.IsXamlElementType(type)&&type.FullName.EndsWith($".{this.node}",StringComparison.OrdinalIgnoreCase)&&!Operators.Equals(type.GetProperty(this.property),null); }

  /// <summary>
  /// Exported as the completion provider factory for the Xml, Xaml and Ps1Xml content types.
  /// </summary>
  [Serializable]
  [Sealed]
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  [Microsoft.VisualStudio.AssetSystem.ExtensionProduction(typeof(ICompletionProviderFactory))]
  [Microsoft.VisualStudio.Utilities.ContentType("Xml")]
  [Microsoft.VisualStudio.Utilities.ContentType("Xaml")]
  [Microsoft.VisualStudio.Utilities.ContentType("Ps1Xml")]
 internal sealed class XmlCompletionProviderFactory : ICompletionProviderFactory {

    public XmlCompletionProviderFactory() {  }

    /// The provider for the buffer's content type, one per buffer.
    public ICompletionProvider GetCompletionProvider(ITextBuffer textBuffer) {
      ICompletionProvider provider;
      // The factory's own type serves as the property key, so each buffer holds at most one cached
      // provider from this factory.
      if (!textBuffer.Properties.TryGetProperty(typeof(XmlCompletionProviderFactory), out provider)) {
        string type = textBuffer.ContentType.TypeName;
        // Content type names are matched exactly against Xaml and Ps1Xml; any other name, Xml
        // included, gets the general XmlCompletionProvider.
        provider = type == Base.ContentType.Xaml.ToString() ? new XamlCompletionProvider(textBuffer)
          : type == Base.ContentType.Ps1Xml.ToString() ? new Ps1XmlCompletionProvider(textBuffer)
          : (ICompletionProvider)new XmlCompletionProvider(textBuffer);
        // Storing the new provider makes the next call for this buffer take the TryGetProperty
        // branch and return this same instance.
        textBuffer.Properties.AddProperty(typeof(XmlCompletionProviderFactory), provider);
      }
      return provider;
    } }
}
