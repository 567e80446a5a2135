/*
 * Declares the "Xml" content type based on "text" and an XML classifier that takes all its
 * classification behaviour from XmlClassifierBase. It adds only the IClassifierEx tag marking it
 * as XML.
 */
namespace PowerShellSE
{
    using static PowerShellSE.Base;
    using static PowerShellSE.Lib;
    using Microsoft.FSharp.Core;
    using Microsoft.VisualStudio.AssetSystem;
    using Microsoft.VisualStudio.AssetSystem.CommonAttributes;
    using Microsoft.VisualStudio.Text;
    using Microsoft.VisualStudio.Utilities;
    using System;

    [Serializable, CompilationMapping(SourceConstructFlags.ObjectType)]
    internal class XmlClassifier : XmlClassifierBase, IClassifierEx
    {
        /// <summary>
        /// The Name "Xml" declares the content type this classifier belongs to.
        /// </summary>
        [ExtensionProduction(typeof(IContentTypeExtension)), DisplayName("Xml"), Name("Xml"), ContentType("text")]
        internal static DataExtension ContentTypeExtension;
        internal static int StaticInitState;
        
        public XmlClassifier(ITextBuffer textBuffer) : base(textBuffer)
        {
        }

        /// <summary>
        /// Reports the Xml kind, as Ps1Classifier reports PowerShell.
        /// </summary>
        ContentType IClassifierEx.Type
        {
            get { return 
            ContentType.Xml; }
        }
    }
}
