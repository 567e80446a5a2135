/*
 * Classifier for Ps1Xml buffers: all XML classification comes from XmlClassifierBase, and
 * IClassifierEx.Type reports Ps1Xml. It also holds a PowerShell classifier of its own.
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
    #region Base.ContentType = Ps1Xml

    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    internal class Ps1XmlClassifier : XmlClassifierBase, IClassifierEx
    {
        /// <summary>
        /// The attributes on this field register a content type named "Ps1Xml" based on "text";
        /// ClassifierProvider parses that name to choose this class.
        /// </summary>
        [Microsoft.VisualStudio.AssetSystem.ExtensionProduction(typeof(IContentTypeExtension))]
        [ContentType("text")]
        [Name("Ps1Xml")]
        [DisplayName("Ps1Xml")]

        internal static Microsoft.VisualStudio.AssetSystem.DataExtension ContentTypeExtension;
        internal static int StaticInitState;

        internal Ps1Classifier _ps1Classifier;

        public Ps1XmlClassifier(Microsoft.VisualStudio.Text.ITextBuffer textBuffer) : base(textBuffer)
        {
            {
                // This PowerShell classifier is created without a text buffer.
                this._ps1Classifier = new Ps1Classifier();
            }
        }

        Base.ContentType Lib.IClassifierEx.Type
        {
            get
            {
                return Base.ContentType.Ps1Xml;
            }
        }
    }

    #endregion Base.ContentType = Ps1Xml
}
