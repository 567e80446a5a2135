/*
 * Hands each text buffer one classifier chosen by its content type and caches it in the buffer
 * properties under ClassifierPropertyName. PowerShell, Xaml and Ps1Xml buffers get their own
 * classifiers; any other parsed type gets the XML classifier.
 */
using System;
using System.ComponentModel.Composition;
using static PowerShellSE.Base;
using static PowerShellSE.Lib;
using Microsoft.FSharp.Core;
using Microsoft.VisualStudio.AssetSystem.CommonAttributes;
using Microsoft.VisualStudio.Utilities;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Classification;
using Microsoft.VisualStudio.AssetSystem;

namespace PowerShellSE
{
    #region This module implements classifiers

    [Serializable]
    [Sealed]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    [ExtensionProduction(typeof(IClassifierProviderExtension))]
    [ContentType("PowerShell")]
    [ContentType("Xml")]
    [ContentType("Xaml")]
    [ContentType("Ps1Xml")]
    internal sealed class ClassifierProvider : IClassifierProvider
    {
        /// The buffer's classifier for its content type, created on the first call and kept in the buffer's properties.
        public IClassifier GetClassifier(ITextBuffer textBuffer)
        {
            IClassifier classifier;
            // Only the first call creates the classifier; later calls return the cached one, and
            // other code, such as brace matching, reads it from the same property.
            if (!textBuffer.Properties.TryGetProperty(ClassifierPropertyName, out classifier))
            {
                // Enum.Parse is case-sensitive here and throws ArgumentException when the content
                // type name is not a ContentType member.
                switch ((ContentType)Enum.Parse(typeof(ContentType), textBuffer.ContentType.TypeName))
                {
                    case ContentType.PowerShell:
                        classifier = new Ps1Classifier(textBuffer);
                        break;
                    case ContentType.Xaml:
                        classifier = new XamlClassifier(textBuffer);
                        break;
                    case ContentType.Ps1Xml:
                        classifier = new Ps1XmlClassifier(textBuffer);
                        break;
                    // Xml and any other ContentType member fall through to the XML classifier.
                    default:
                        classifier = new XmlClassifier(textBuffer);
                        break;
                }
                textBuffer.Properties.AddProperty(ClassifierPropertyName, classifier);
            }
            return classifier;
        }
    }

    #endregion This module implements classifiers
}
