/*
 * Classifier for Xaml buffers; all classification comes from XmlClassifierBase, and
 * IClassifierEx.Type reports Xaml. The attributes on the static field register a content type
 * named "Xaml" based on "text", which ClassifierProvider maps to this class.
 */
using System;
using System.ComponentModel.Composition;
using Microsoft.FSharp.Core;
using Microsoft.VisualStudio.AssetSystem.CommonAttributes;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Utilities;
using static PowerShellSE.Lib;

namespace PowerShellSE
{
    #region Base.ContentType = Xaml

    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    internal class XamlClassifier : XmlClassifierBase, IClassifierEx
    {
        [Microsoft.VisualStudio.AssetSystem.ExtensionProduction(typeof(IContentTypeExtension))]
        [ContentType("text")]
        [Name("Xaml")]
        [DisplayName("Xaml")]

        internal static Microsoft.VisualStudio.AssetSystem.DataExtension ContentTypeExtension;
        internal static int StaticInitState;

        public XamlClassifier(Microsoft.VisualStudio.Text.ITextBuffer textBuffer) : base(textBuffer)
        { }

        Base.ContentType Lib.IClassifierEx.Type
        {
            get
            {
                return Base.ContentType.Xaml;
            }
        }
    }

    #endregion Base.ContentType = Xaml
}
