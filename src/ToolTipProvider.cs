/*
 * Shows a hover tip for a WPF text view as a popup at the mouse pointer and closes it as the mouse
 * moves. ShowToolTip replaces any open tip and sets HasPendingTip, which gates both mouse
 * handlers. With DismissOnMouseLeaveText, moving off the text of the span's line closes the tip.
 * Leaving the view closes it unless the style is None.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Adornments;
using Microsoft.VisualStudio.Text.Editor;

namespace PowerShellSE
{
    /// The hover tip of a view: a popup at the mouse, closed when the mouse leaves the text of the span's line (or the view).
    internal partial class ToolTipProvider
    {
        public ToolTipProvider(IWpfTextView view)
        {
            this.@this = new Microsoft.FSharp.Core.FSharpRef<ToolTipProvider>(null);
            this.view = view;
            this.@this.contents = this;
            // Pointer positions are taken relative to the view element, the same space the marker
            // geometry in IsOverSpan uses.
            _getPoint = () => Mouse.GetPosition(view.VisualElement);
            view.VisualElement.MouseMove += (sender, e) => { if (HasPendingTip == 1 && !IsOverSpan()) ClearToolTip(); };
            // With style None the tip stays open even after the mouse leaves the view.
            view.VisualElement.MouseLeave += (sender, e) => { if (HasPendingTip == 1 && _style != ToolTipStyles.None) ClearToolTip(); };
        }

        bool IsOverSpan()
        {
            // Other styles never count as leaving the span, so mouse moves alone never close them.
            if (_style != ToolTipStyles.DismissOnMouseLeaveText) return true;
            // The bounds cover the whole line that holds the span's start, so moving along that
            // line past the span keeps the tip open.
            var line = view.TextSnapshot.GetLineFromPosition(_span.GetSpan(view.TextSnapshot).Start);
            return view.GetMarkerGeometry(line.Extent).Bounds.Contains(_getPoint());
        }

        public void ShowToolTip(ITrackingSpan span, object toolTipContent, ToolTipStyles style)
        {
            // Clearing first means a call with null content just dismisses the current tip.
            ClearToolTip();
            if (toolTipContent == null) return;
            _span = span;
            _style = style;
            // One popup is created lazily and reused; only its content is rebuilt each time.
            if (_popup == null)
                _popup = new Popup { PlacementTarget = view.VisualElement, Placement = PlacementMode.MousePoint, AllowsTransparency = true };
            _popup.Child = new Border
            {
                Background = SystemColors.InfoBrush, BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1), Padding = new Thickness(4),
                Child = new TextBlock { Text = toolTipContent.ToString(), Foreground = SystemColors.InfoTextBrush, MaxWidth = 600, TextWrapping = TextWrapping.Wrap },
            };
            _popup.IsOpen = true;
            HasPendingTip = 1;
        }

        internal void ClearToolTip()
        {
            // The popup is only hidden, not discarded, so ShowToolTip can reuse it.
            if (_popup != null) _popup.IsOpen = false;
            HasPendingTip = 0;
        }
    }
}
