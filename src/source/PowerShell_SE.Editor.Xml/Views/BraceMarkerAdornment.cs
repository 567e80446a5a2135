using System;
using System.Collections.Generic;
using System.Management.Automation.Language;
using Microsoft.FSharp.Core;
using Microsoft.VisualStudio.AssetSystem.ServiceManagement;
using Microsoft.VisualStudio.Text.Adornments;
using Microsoft.VisualStudio.Text.Editor;
using System.Windows;
using System.Windows.Controls;
using Microsoft.VisualStudio.Text.AdornmentSystem;
using Microsoft.VisualStudio.AssetSystem.CommonAttributes;
using Microsoft.VisualStudio.Utilities;
using Microsoft.VisualStudio.Text;
using System.ComponentModel.Composition;
using Microsoft.Win32;
using Microsoft.VisualStudio.Text.Tagging;
using Lib;

namespace PowerShellSE
{
    #region PowerShellSE.BraceMarkerAdornment
    [Serializable]
    [AllowNullLiteral]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    internal class BraceMarkerAdornment : IAdornment
    {
        internal ITrackingSpan span;

        public BraceMarkerAdornment(ITrackingSpan span)
        {
            this.span = span;

            if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<ITrackingSpan>(this.span, null))
            {
                throw new ArgumentNullException("span");
            }
        }

        ITrackingSpan IAdornment.Span
        {
            get
            {
                return span;
            }
        }
    }
    #endregion PowerShellSE.BraceMarkerAdornment

    #region PowerShellSE.Ps1BraceMarkerProvider
    [Serializable]
    [AllowNullLiteral]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    internal class Ps1BraceMarkerProvider : IBraceMarkerProvider
    {
        internal Base.FastEventHandler<AdornmentsChangedEventArgs> _changed;

        internal List<IAdornment> _groups;

        internal Microsoft.FSharp.Core.FSharpRef<Ps1BraceMarkerProvider> @this;

        public Ps1BraceMarkerProvider(ITextView textView)
        {
            this.@this = new Microsoft.FSharp.Core.FSharpRef<Ps1BraceMarkerProvider>(null);
            {
                this.textView = textView;

                this.@this.contents = this;

                this._changed = new Base.FastEventHandler<AdornmentsChangedEventArgs>();

                this._groups = new System.Collections.Generic.List<IAdornment>();
            }
        }

        internal ITextView textView;
    }
    #endregion PowerShellSE.Ps1BraceMarkerProvider
}
