/*
 * Exposes a case-insensitive index of XML documentation elements through DocumentationTree and
 * provides two case-insensitive name predicates: one compares plain keys, the other compares an
 * element's name attribute. The index is a single static dictionary that every caller shares.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace PowerShellSE
{
    internal static partial class ToolTip
    {
        internal static SortedDictionary<string, XElement> DocumentationTree
        {
            get { return Assets.ToolTipBindings.DocumentationIndex; }
        }

        internal sealed class NameMatcher
        {
            public string name;

            public NameMatcher(string name)
            {
                this.name = name;
            }

            internal bool Invoke(string key)
            {
                // For example, "Get-Help" matches "get-help".
                return string.Compare(key, name, StringComparison.OrdinalIgnoreCase) == 0;
            }
        }

        internal sealed class DocumentNameMatcher
        {
            public string name;

            public DocumentNameMatcher(string name)
            {
                this.name = name;
            }

            internal bool Invoke(XElement element)
            {
                string elementName = element.Attribute(XName.Get("name")).Value;
                return string.Compare(elementName, name, StringComparison.OrdinalIgnoreCase) == 0;
            }
        }
    }
}

namespace Assets
{
    internal static class ToolTipBindings
    {
        /// <summary>
        /// With the OrdinalIgnoreCase comparer, keys that differ only by case are the same key, so
        /// adding both "Foo" and "foo" throws ArgumentException.
        /// </summary>
        internal static readonly SortedDictionary<string, XElement> DocumentationIndex = new SortedDictionary<string, XElement>(StringComparer.OrdinalIgnoreCase);
        internal static int Revision;
    }
}
