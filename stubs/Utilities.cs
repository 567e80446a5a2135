// Stand-in for the early Visual Studio editor platform's content types (Microsoft.VisualStudio.Utilities):
// the registry the composition host fills from the application's content-type exports. No WPF here.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.VisualStudio.Utilities
{
    public interface IContentType
    {
        string TypeName { get; }
        string DisplayName { get; }
        // True for this type and every type it derives from.
        bool IsOfType(string type);
    }

    public interface IContentTypeRegistry
    {
        // Null when no such type is registered.
        IContentType GetContentType(string typeName);
        // Returns the existing type when the name is taken.
        IContentType AddContentType(string typeName, string displayName, string baseTypeName);
        void AddFileExtension(string extension, string typeName);
        // The type mapped to the extension ("ps1" or ".ps1"), or "text" for an unmapped one.
        IContentType GetContentTypeForExtension(string extension);
    }

    public interface IContentTypeExtension
    {
    }

    public interface IExtensionToContentTypeExtension
    {
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Field, AllowMultiple = true)]
    public sealed class ContentTypeAttribute : Attribute
    {
        public ContentTypeAttribute(string contentTypeName)
        {
            ContentTypeName = contentTypeName;
        }

        public string ContentTypeName { get; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Field)]
    public sealed class DisplayNameAttribute : Attribute
    {
        public DisplayNameAttribute(string displayName)
        {
            DisplayName = displayName;
        }

        public string DisplayName { get; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Field)]
    public sealed class ExtensionToContentTypeAttribute : Attribute
    {
        public string Extension { get; set; }
        public string ContentType { get; set; }
    }

    internal sealed class TextContentType : IContentType
    {
        readonly IContentType[] baseTypes;

        internal TextContentType(string typeName, string displayName, IContentType[] baseTypes)
        {
            TypeName = typeName;
            DisplayName = displayName ?? typeName;
            this.baseTypes = baseTypes;
        }

        public string TypeName { get; }
        public string DisplayName { get; }

        public bool IsOfType(string type) =>
            string.Equals(TypeName, type, StringComparison.OrdinalIgnoreCase) || baseTypes.Any(b => b.IsOfType(type));

        public override string ToString() => TypeName;
    }

    internal sealed class ContentTypeRegistry : IContentTypeRegistry
    {
        const string Text = "text";
        readonly Dictionary<string, IContentType> types = new Dictionary<string, IContentType>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, IContentType> extensions = new Dictionary<string, IContentType>(StringComparer.OrdinalIgnoreCase);

        internal ContentTypeRegistry()
        {
            types.Add(Text, new TextContentType(Text, Text, new IContentType[0]));
        }

        public IContentType GetContentType(string typeName)
        {
            lock (types) return types.TryGetValue(typeName, out IContentType type) ? type : null;
        }

        public IContentType AddContentType(string typeName, string displayName, string baseTypeName)
        {
            lock (types)
            {
                if (types.TryGetValue(typeName, out IContentType existing)) return existing;
                IContentType baseType = GetContentType(baseTypeName ?? Text)
                    ?? throw new ArgumentException("Unknown base content type " + baseTypeName, nameof(baseTypeName));
                var type = new TextContentType(typeName, displayName, new[] { baseType });
                types.Add(typeName, type);
                return type;
            }
        }

        public void AddFileExtension(string extension, string typeName)
        {
            IContentType type = GetContentType(typeName)
                ?? throw new ArgumentException("Unknown content type " + typeName, nameof(typeName));
            lock (types) extensions[Dotted(extension)] = type;
        }

        public IContentType GetContentTypeForExtension(string extension)
        {
            lock (types) return extensions.TryGetValue(Dotted(extension ?? string.Empty), out IContentType type) ? type : types[Text];
        }

        static string Dotted(string extension) => extension.StartsWith(".") ? extension : "." + extension;
    }
}
