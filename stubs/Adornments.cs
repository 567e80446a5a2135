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
        void ShowToolTip(ITrackingSpan span, object toolTipContent, ToolTipStyles style)
        {
        }
    }

    public interface IToolTipProviderFactory
    {
    }

    public interface ITextMarkerProvider
    {
    }

    public interface ITextMarkerAdornmentProviderFactory
    {
    }

    internal sealed class TextMarkerAdornmentProviderFactory : ITextMarkerAdornmentProviderFactory
    {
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
    public interface ISquiggleProviderFactory
    {
    }

    internal sealed class SquiggleProviderFactory : ISquiggleProviderFactory
    {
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
