using System;
using System.ComponentModel.Composition;
using Base;
using Lib;
using Microsoft.FSharp.Core;
using Microsoft.VisualStudio.AssetSystem.CommonAttributes;
using Microsoft.VisualStudio.Utilities;
using Microsoft.VisualStudio.Text;

namespace PowerShellSE
{
    #region This module implements classifiers

    [Serializable]
    [Sealed]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    internal sealed class ClassifierProvider
    {
    }

    #endregion This module implements classifiers
}
