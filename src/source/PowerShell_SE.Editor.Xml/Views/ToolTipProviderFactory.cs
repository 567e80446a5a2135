using System;
using System.ComponentModel.Composition;
using Microsoft.FSharp.Core;
using Microsoft.VisualStudio.AssetSystem;
using Microsoft.VisualStudio.AssetSystem.CommonAttributes;
using Microsoft.VisualStudio.Text.Adornments;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Utilities;
using System.Windows;
using Microsoft.VisualStudio.AssetSystem.ServiceManagement;
using Base;
using System.Windows.Controls;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Tagging;
using System.Management.Automation.Language;
using TraceEventType = Base.TraceEventType;
using Lib;

namespace PowerShellSE
{
    #region This module implements tool tips (IToolTipProvider)

    [ServiceProduction]
    [Serializable]
    [Sealed]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    internal sealed class ToolTipProviderFactory : IToolTipProviderFactory
    { }

    #endregion This module implements tool tips (IToolTipProvider)
}
