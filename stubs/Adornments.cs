// Stand-in for the early Visual Studio editor platform's adornment contracts: tooltips and text markers
// (Microsoft.VisualStudio.Text.Adornments), adornment surfaces (Microsoft.VisualStudio.Text.AdornmentSystem),
// squiggles (Microsoft.VisualStudio.UI.Text.AdornmentLibrary.Squiggles) and undo (Microsoft.VisualStudio.UI.Undo).
// Plain contracts; the platform services behind them do nothing yet.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Microsoft.VisualStudio.Text.Editor;

namespace Microsoft.VisualStudio.Text.Adornments
{
    public enum ToolTipStyles
    {
        None,
        DismissOnMouseLeaveText,
        DismissOnMouseLeaveTextOrContent,
    }

    public interface IToolTipProvider
    {
        void ShowToolTip(ITrackingSpan span, object toolTipContent, ToolTipStyles style);
    }

    public interface IToolTipProviderFactory
    {
        IToolTipProvider GetToolTipProvider(IWpfTextView textView);
    }

    public interface ITextMarkerProvider
    {
    }

    public interface ITextMarkerAdornmentProviderFactory
    {
        ITextMarkerProvider GetTextMarkerProvider(ITextView textView);
    }

    internal sealed class TextMarkerAdornmentProviderFactory : ITextMarkerAdornmentProviderFactory
    {
        public ITextMarkerProvider GetTextMarkerProvider(ITextView textView)
        {
            return new TextMarkerProvider();
        }

        private sealed class TextMarkerProvider : ITextMarkerProvider
        {
        }
    }
}

namespace Microsoft.VisualStudio.Text.AdornmentSystem
{
    public interface IAdornment
    {
        ITrackingSpan Span { get; }
    }

    public interface IAdornmentProvider
    {
        IList<IAdornment> GetAdornments(SnapshotSpan span);
        event EventHandler<AdornmentsChangedEventArgs> AdornmentsChanged;
    }

    public enum SurfacePosition
    {
        Background,
        Foreground,
    }

    public class SpaceNegotiation
    {
    }

    public class AdornmentsChangedEventArgs : EventArgs
    {
        public AdornmentsChangedEventArgs(SnapshotSpan changeSpan)
        {
            ChangeSpan = changeSpan;
        }

        public SnapshotSpan ChangeSpan { get; }
    }

    public interface IAdornmentSurface
    {
        Geometry GetAdornmentsGeometry();
        IList<SpaceNegotiation> GetSpaceNegotiations(IFormattedTextLine textLine);
        bool CanNegotiateSurfaceSpace { get; }
        FrameworkElement SurfaceFrameworkElement { get; }
        SurfacePosition SurfacePosition { get; }
    }
}

namespace Microsoft.VisualStudio.UI.Text.AdornmentLibrary.Squiggles
{
    using ITrackingSpan = global::Microsoft.VisualStudio.Text.ITrackingSpan;

    public interface ISquiggleProvider
    {
        // Underlines the span; the tooltip content shows over it.
        void AddSquiggle(ITrackingSpan span, object toolTipContent);
    }

    public interface ISquiggleProviderFactory
    {
        ISquiggleProvider GetSquiggleProvider(ITextView textView);
    }

    internal sealed class SquiggleProvider : ISquiggleProvider
    {
        internal readonly List<KeyValuePair<ITrackingSpan, object>> Squiggles = new List<KeyValuePair<ITrackingSpan, object>>();

        /// <summary>
        /// Only records the span and tooltip content in Squiggles; nothing is underlined and no
        /// tooltip is shown.
        /// </summary>
        public void AddSquiggle(ITrackingSpan span, object toolTipContent) =>
            Squiggles.Add(new KeyValuePair<ITrackingSpan, object>(span, toolTipContent));
    }

    internal sealed class SquiggleProviderFactory : ISquiggleProviderFactory
    {
        /// <summary>
        /// Each call makes a new provider with an empty list, so squiggles added through one
        /// provider are not seen through a later one for the same view.
        /// </summary>
        public ISquiggleProvider GetSquiggleProvider(ITextView textView) => new SquiggleProvider();
    }
}

namespace Microsoft.VisualStudio.UI.Undo
{
    public interface IUndoHistoryRegistry
    {
    }

    internal sealed class UndoHistoryRegistry : IUndoHistoryRegistry
    {
    }
}
