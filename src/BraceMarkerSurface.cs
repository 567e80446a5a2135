/*
 * Draws the brace marks as filled outlines on a background layer of a WPF text view, and gives
 * each view one brace-marker provider. The factory creates the provider on the first request,
 * stores it in the view properties and reruns MatchBraces on every caret move. On a WPF view it
 * also adds a BraceMarkerSurface and, on each AdornmentsChanged, pushes the provider's complete
 * mark list to that surface. The surface keeps one geometry per mark, recomputes the geometries
 * for the current layout in Relayout and paints them in OnRender.
 */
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
using static PowerShellSE.Lib;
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

        /// <summary>
        /// Keyed by mark; each value is the mark's outline for the last layout, or null until
        /// Relayout fills it.
        /// </summary>
        internal Dictionary<IAdornment, System.Windows.Media.Geometry[]> _geometries;

        /// <summary>
        /// Read once from settings at construction, so a later change to MatchedGroupBrush does not
        /// reach an existing surface.
        /// </summary>
        internal Brush _brush;

        /// <summary>
        /// Uses the same brush as the fill, 1 unit wide, so the outline and the inside share one
        /// colour.
        /// </summary>
        internal Pen _pen;

        public BraceMarkerSurface(IWpfTextView textView)
        {
            this.@this = new Microsoft.FSharp.Core.FSharpRef<BraceMarkerSurface>(null);
            {
                this.@this.contents = this;

                this._geometries = new System.Collections.Generic.Dictionary<IAdornment, System.Windows.Media.Geometry[]>();

                this._brush = global::PowerShellSE.Settings.GetProperty<Brush>(Settings.Property.MatchedGroupBrush);

                this._pen = new Pen(this._brush, 1d);

                // Attaches LayoutChangedObserver, built with this surface and the view, to the
                // view's layout-changed event.
                Microsoft.FSharp.Control.CommonExtensions.AddToObservable<Microsoft.VisualStudio.Text.Editor.TextViewLayoutChangedEventArgs>(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<System.EventHandler<Microsoft.VisualStudio.Text.Editor.TextViewLayoutChangedEventArgs>, Microsoft.VisualStudio.Text.Editor.TextViewLayoutChangedEventArgs>(new Assets.LayoutEventBridge.LayoutChangedSubscriber(textView), new Assets.LayoutEventBridge.LayoutChangedUnsubscriber(textView), new Assets.LayoutEventBridge.LayoutChangedHandlerFactory()), new Assets.LayoutEventBridge.LayoutChangedObserver(this, textView));
            }
        }

        /// The provider's marks changed: take the current ones and draw them.
        internal void SetAdornments(IWpfTextView textView, IList<IAdornment> adornments)
        {
            // The incoming list replaces the old set instead of being merged into it. A caret move
            // sends three calls: Clear gives an empty list, and each of the two MarkBraces calls
            // adds one more mark, so the last call carries both marks.
            _geometries.Clear();
            // The null placeholder is replaced by Relayout on the next step, before any render can
            // read it.
            foreach (IAdornment adornment in adornments)
                _geometries[adornment] = null;
            Relayout(textView);
        }

        /// Recomputes each mark's outline for the view's current layout and redraws.
        internal void Relayout(IWpfTextView textView)
        {
            // The keys are copied first because assigning values while enumerating the
            // dictionary's own key collection would invalidate the enumerator.
            foreach (IAdornment adornment in new List<IAdornment>(_geometries.Keys))
                _geometries[adornment] = new[] { textView.GetMarkerGeometry(adornment.Span.GetSpan(textView.TextSnapshot)) };
            // Only schedules a redraw; OnRender does the drawing.
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);
            // Each geometry is filled with the brush and stroked with the pen.
            foreach (Geometry[] geometries in _geometries.Values)
                foreach (Geometry geometry in geometries)
                    dc.DrawGeometry(_brush, _pen, geometry);
        }

        /// <summary>
        /// The surface reports no geometry, offers no space negotiations and takes no line space;
        /// it only paints over the layout.
        /// </summary>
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
                // The marks are drawn behind the text.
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
        /// One provider per view: it follows the caret, and on a WPF view a surface draws its marks.
        public IBraceMarkerProvider GetBraceMarkerProvider(ITextView textView)
        {
            // A second request for the same view returns the stored provider, so the caret handler
            // and the surface are attached only once per view.
            if (textView.Properties.TryGetProperty(typeof(Ps1BraceMarkerProvider), out Ps1BraceMarkerProvider provider))
                return provider;
            provider = new Ps1BraceMarkerProvider(textView);
            textView.Properties.AddProperty(typeof(Ps1BraceMarkerProvider), provider);
            // Every caret move rebuilds the marks from scratch.
            textView.Caret.PositionChanged += (sender, e) => provider.MatchBraces(e.NewPosition);
            if (textView is IWpfTextView wpfView)
            {
                var surface = new BraceMarkerSurface(wpfView);
                // A view that is not a WPF view still gets caret matching, but nothing draws its
                // marks.
                wpfView.AddAdornmentSurface(surface);
                ((IAdornmentProvider)provider).AdornmentsChanged += (sender, e) =>
                    surface.SetAdornments(wpfView, ((IAdornmentProvider)provider).GetAdornments(new SnapshotSpan(wpfView.TextSnapshot, 0, wpfView.TextSnapshot.Length)));
            }
            return provider;
        }
    }
    #endregion BraceMarkerAdornment Factory
}
