/*
 * Resets the static fields of TextOutputClassifier in a static constructor. The format map and the
 * type registry become null, and each format and type-extension field for content, output, error,
 * warning and verbose text becomes DataExtension.Default. After each assignment, staticInitState
 * is bumped, from 2 up to 12, so its value shows how far the reset got.
 */
namespace Assets
{
    using Microsoft.VisualStudio.AssetSystem;
    using PowerShellSE;

    internal static class ClassifierStatics
    {
        internal static int LoadCount;

        /// <summary>
        /// As an explicit static constructor, this runs once, before the first access to LoadCount,
        /// which is the class's only static member; the reset happens only when that field is first
        /// touched.
        /// </summary>
        static ClassifierStatics()
        {
            PowerShellSE.TextOutputClassifier.ClassificationFormatMap = null;
            PowerShellSE.TextOutputClassifier.staticInitState = 2;
            PowerShellSE.TextOutputClassifier.ClassificationTypeRegistry = null;
            PowerShellSE.TextOutputClassifier.staticInitState = 3;
            PowerShellSE.TextOutputClassifier.ContentTypeExtension = DataExtension.Default;
            PowerShellSE.TextOutputClassifier.staticInitState = 4;
            PowerShellSE.TextOutputClassifier.OutputFormat = DataExtension.Default;
            PowerShellSE.TextOutputClassifier.staticInitState = 5;
            PowerShellSE.TextOutputClassifier.OutputTypeExtension = DataExtension.Default;
            PowerShellSE.TextOutputClassifier.staticInitState = 6;
            PowerShellSE.TextOutputClassifier.ErrorFormat = DataExtension.Default;
            PowerShellSE.TextOutputClassifier.staticInitState = 7;
            PowerShellSE.TextOutputClassifier.ErrorTypeExtension = DataExtension.Default;
            PowerShellSE.TextOutputClassifier.staticInitState = 8;
            PowerShellSE.TextOutputClassifier.WarningFormat = DataExtension.Default;
            PowerShellSE.TextOutputClassifier.staticInitState = 9;
            PowerShellSE.TextOutputClassifier.WarningTypeExtension = DataExtension.Default;
            PowerShellSE.TextOutputClassifier.staticInitState = 10;
            PowerShellSE.TextOutputClassifier.VerboseFormat = DataExtension.Default;
            PowerShellSE.TextOutputClassifier.staticInitState = 11;
            PowerShellSE.TextOutputClassifier.VerboseTypeExtension = DataExtension.Default;
            PowerShellSE.TextOutputClassifier.staticInitState = 12;
        }
    }
}
