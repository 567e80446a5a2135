using System;
using System.Collections.Generic;
using System.Management.Automation.Language;
using Microsoft.FSharp.Core;
using Microsoft.VisualStudio.AssetSystem;
using Microsoft.VisualStudio.AssetSystem.ServiceManagement;
using Microsoft.VisualStudio.Text.Adornments;
using Microsoft.VisualStudio.Text.Editor;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.VisualStudio.Text.AdornmentSystem;
using Microsoft.VisualStudio.AssetSystem.CommonAttributes;
using Microsoft.VisualStudio.Utilities;
using Microsoft.VisualStudio.Text;
using System.ComponentModel.Composition;
using Microsoft.Win32;
using Microsoft.VisualStudio.Text.Tagging;
using Lib;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Linq;

namespace PowerShellSE
{
    #region PowerShellSE.BraceMarkerSurface
    [Serializable]
    [AllowNullLiteral]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    internal class BraceMarkerSurface : Canvas, IAdornmentSurface
    {
        internal Microsoft.FSharp.Core.FSharpRef<BraceMarkerSurface> @this;

        internal Dictionary<IAdornment, System.Windows.Media.Geometry[]> _dic;

        internal Brush _brush;

        internal Pen _pen;

        public BraceMarkerSurface(IWpfTextView textView)
        {
            this.@this = new Microsoft.FSharp.Core.FSharpRef<BraceMarkerSurface>(null);
            {
                this.@this.contents = this;

                this._dic = new System.Collections.Generic.Dictionary<IAdornment, System.Windows.Media.Geometry[]>();

                Brush u = global::PowerShellSE.Settings.GetProperty<Brush>(Settings.Property.MatchedGroupBrush);

                this._brush = u;

                Pen v = new Pen(u, 1d);

                this._pen = v;

                Microsoft.FSharp.Control.CommonExtensions.AddToObservable<Microsoft.VisualStudio.Text.Editor.TextViewLayoutChangedEventArgs>(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<System.EventHandler<Microsoft.VisualStudio.Text.Editor.TextViewLayoutChangedEventArgs>, Microsoft.VisualStudio.Text.Editor.TextViewLayoutChangedEventArgs>(new Assets.LayoutEventBridge.LayoutChangedSubscriber(textView), new Assets.LayoutEventBridge.LayoutChangedUnsubscriber(textView), new Assets.LayoutEventBridge.LayoutChangedHandlerFactory()), new Assets.LayoutEventBridge.LayoutChangedObserver(this, textView));
            }
        }

        Geometry IAdornmentSurface.GetAdornmentsGeometry()
        {
            return null;
        }

        IList<SpaceNegotiation> IAdornmentSurface.GetSpaceNegotiations(IFormattedTextLine textLine)
        {
            return null;
        }

        bool IAdornmentSurface.CanNegotiateSurfaceSpace
        {
            get
            {
                return false;
            }
        }

        FrameworkElement IAdornmentSurface.SurfaceFrameworkElement
        {
            get
            {
                return this;
            }
        }

        SurfacePosition IAdornmentSurface.SurfacePosition
        {
            get
            {
                return SurfacePosition.Background;
            }
        }
    }
    #endregion PowerShellSE.BraceMarkerSurface

    #region BraceMarkerAdornment Factory
    [ServiceProduction(ServiceType = typeof(IBraceMarkerProviderFactory))]
    [Serializable]
    [Sealed]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    internal sealed class BraceMarkerAdornmentFactory : IBraceMarkerProviderFactory
    {
    }
    #endregion BraceMarkerAdornment Factory
}
