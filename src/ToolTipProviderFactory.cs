/*
 * Hands out one ToolTipProvider per WPF text view: created on the first request and cached in the
 * view's property bag under the ToolTipProvider type, so every later request for that view returns
 * the same instance.
 */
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
using static PowerShellSE.Base;
using System.Windows.Controls;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Tagging;
using System.Management.Automation.Language;
using TraceEventType = PowerShellSE.Base.TraceEventType;
using static PowerShellSE.Lib;

namespace PowerShellSE
{
    #region This module implements tool tips (IToolTipProvider)

    [ServiceProduction]
    [Serializable]
    [Sealed]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    internal sealed class ToolTipProviderFactory : IToolTipProviderFactory
    {
        /// One provider per view, kept in the view's properties.
        public IToolTipProvider GetToolTipProvider(IWpfTextView textView)
        {
            ToolTipProvider provider;
            // The assignment inside the argument stores the new provider and keeps it for the
            // return in one step.
            if (!textView.Properties.TryGetProperty(typeof(ToolTipProvider), out provider))
                textView.Properties.AddProperty(typeof(ToolTipProvider), provider = new ToolTipProvider(textView));
            return provider;
        }
    }

    #endregion This module implements tool tips (IToolTipProvider)
}
