/*
 * A 14-unit left margin of a WPF text view that draws glyphs for bookmarks, breakpoints and the
 * current statement, and sets or removes breakpoints on click. UpdateMarks rebuilds the children,
 * one MarkInfoView for each mark of the view's work item that lies on a rendered line, with a
 * context menu on breakpoints. The constructor stores the view's text marker provider on the
 * buffer and attaches TextViewLayoutObserver to layout changes. MarkMarginFactory builds one
 * margin for each view it is asked for, placed before the line-number margin.
 */
using System;
using System.ComponentModel.Composition;
using static PowerShellSE.Base;
using System.Management.Automation.Language;
using Microsoft.VisualStudio.Utilities;
using Microsoft.Win32;
using Microsoft.VisualStudio.AssetSystem;
using Microsoft.VisualStudio.AssetSystem.CommonAttributes;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Adornments;
using Microsoft.FSharp.Core;
using Microsoft.VisualStudio.Text;
using Microsoft.FSharp.Control;
using static PowerShellSE.Lib;
using Microsoft.VisualStudio.AssetSystem.ServiceManagement;
using System.Windows.Controls;
using System.Windows;

namespace PowerShellSE
{
    #region PowerShellSE.MarkInfoView
    [Serializable]
    [AllowNullLiteral]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    internal class MarkInfoView : System.Windows.FrameworkElement
    {
        /// <summary>
        /// The line's top and height at construction; a glyph does not follow later layout until
        /// UpdateMarks builds a new one.
        /// </summary>
        internal double lineTop;

        internal double lineHeight;

        internal TextViewMarkInfo info;

        public MarkInfoView(TextViewMarkInfo info, double lineTop, double lineHeight)
        {
            this.info = info;

            this.lineTop = lineTop;

            this.lineHeight = lineHeight;
        }

        internal TextViewMarkInfo Info
        {
            get { return info; }
        }

        /// The glyph: a bookmark tab, a breakpoint dot (hollow when disabled) or the current-statement arrow.
        protected override void OnRender(System.Windows.Media.DrawingContext dc)
        {
            // The glyph is at most 12 units high and centred on its line; a 16-unit line gives
            // size 12 with top = lineTop + 2.
            double size = Math.Min(lineHeight, 12d);
            double top = lineTop + (lineHeight - size) / 2d;
            switch (info.markType)
            {
                case TextViewMarks.bookmark:
                    dc.DrawRoundedRectangle(System.Windows.Media.Brushes.SteelBlue, null, new Rect(2d, top, size - 2d, size), 2d, 2d);
                    break;
                case TextViewMarks.breakpoint:
                    // A breakpoint draws as enabled unless its Data is a Breakpoint that is
                    // disabled; a disabled one is white inside a Firebrick outline.
                    bool enabled = !(info.Data is System.Management.Automation.Breakpoint bp) || bp.Enabled;
                    // The centre x of 7 is the middle of the 14-unit margin; the radius is size /
                    // 2 - 1, which is 5 for size 12.
                    dc.DrawEllipse(enabled ? System.Windows.Media.Brushes.Firebrick : System.Windows.Media.Brushes.White,
                        new System.Windows.Media.Pen(System.Windows.Media.Brushes.Firebrick, 1d), new Point(7d, top + size / 2d), size / 2d - 1d, size / 2d - 1d);
                    break;
                case TextViewMarks.currentstatement:
                    // A closed, filled triangle from (2, top) through (13, middle) to (2, top +
                    // size). Mark types not handled here draw nothing.
                    var arrow = new System.Windows.Media.StreamGeometry();
                    using (var g = arrow.Open())
                    {
                        g.BeginFigure(new Point(2d, top), true, true);
                        g.LineTo(new Point(13d, top + size / 2d), true, false);
                        g.LineTo(new Point(2d, top + size), true, false);
                    }
                    dc.DrawGeometry(System.Windows.Media.Brushes.Yellow, new System.Windows.Media.Pen(System.Windows.Media.Brushes.Black, 1d), arrow);
                    break;
            }
        }
    }
    #endregion PowerShellSE.MarkInfoView

    #region PowerShellSE.TextViewMarkMargin
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    internal class TextViewMarkMargin : Canvas, ITextViewMarkMargin
    {
        internal IWpfTextView textView;

        internal Microsoft.FSharp.Core.FSharpRef<TextViewMarkMargin> @this;

        internal bool _updateMarks;

        public TextViewMarkMargin(IWpfTextView textView)
        {
            this.@this = new Microsoft.FSharp.Core.FSharpRef<TextViewMarkMargin>(null);
            {
                // The width matches the glyph coordinates, which reach x = 13.
                this.Width = 14d;

                this.Background = SystemColors.ActiveBorderBrush;

                this.textView = textView;

                this.@this.contents = this;

                this._updateMarks = true;

                Microsoft.VisualStudio.Text.Adornments.ITextMarkerProvider markerProvider = Lib.EditorHost.GetTextMarkerProvider(this.textView);

                // The marker provider is kept on the buffer, not the view, under
                // TextMarkerProviderPropertyName.
                this.textView.TextBuffer.Properties.AddProperty(TextMarkerProviderPropertyName, markerProvider);

                // Attaches TextViewLayoutObserver, built with this margin, to the view's
                // layout-changed event.
                Microsoft.FSharp.Control.CommonExtensions.AddToObservable<Microsoft.VisualStudio.Text.Editor.TextViewLayoutChangedEventArgs>(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<System.EventHandler<Microsoft.VisualStudio.Text.Editor.TextViewLayoutChangedEventArgs>, Microsoft.VisualStudio.Text.Editor.TextViewLayoutChangedEventArgs>(new Assets.MarkMarginHandlers.TextViewLayoutSubscriber(this.textView), new Assets.MarkMarginHandlers.TextViewLayoutUnsubscriber(this.textView), new Assets.MarkMarginHandlers.TextViewLayoutHandlerFactory()), new Assets.MarkMarginHandlers.TextViewLayoutObserver(this));
            }
        }

        FrameworkElement IWpfTextViewMargin.VisualElement
        {
            get { return this; }
        }

        /// One glyph per mark of the view's work item, on the visible line that holds the mark, breakpoints with their menu.
        public void UpdateMarks()
        {
            // Every rebuild starts empty, so without a work item the margin shows no glyphs.
            this.Children.Clear();
            WorkItem item = Controls.FindWorkItem(this.textView);
            if (item == null) return;
            var lines = this.textView.TextViewLines;
            // Marks are ordered by the MarkTypeSelector key; later children draw on top, so this
            // order decides which glyph shows when marks share a line.
            foreach (TextViewMarkInfo mark in System.Linq.Enumerable.OrderBy(item.Marks, new Assets.MarkMarginHandlers.MarkTypeSelector().Invoke))
            {
                int start = mark.span.GetSpan(this.textView.TextSnapshot).Start;
                // A mark whose start lies on no rendered line, such as one scrolled out of view,
                // gets no glyph.
                IRenderedTextLine line = System.Linq.Enumerable.FirstOrDefault(lines, new Assets.MarkMarginHandlers.LineContainsPositionFilter(start).Invoke);
                if (line == null) continue;
                var view = new MarkInfoView(mark, line.Top, line.Height);
                // Only breakpoint marks whose Data is a Breakpoint get the menu.
                if (mark.markType == TextViewMarks.breakpoint && mark.Data is System.Management.Automation.Breakpoint bp)
                    view.ContextMenu = BreakpointMenu(view, bp);
                this.Children.Add(view);
            }
            this._updateMarks = false;
        }

        /// Toggle enabled, remove, condition and hit count; the first two run the MarkMarginHandlers states.
        ContextMenu BreakpointMenu(MarkInfoView view, System.Management.Automation.Breakpoint bp)
        {
            // One model is shared by all four menu items: as the DataContext of Condition and Hit
            // Count, and passed to the toggle and remove states.
            var model = new BreakpointModel();
            // The header is fixed when the menu is built; it only changes when UpdateMarks builds
            // a new menu.
            var toggle = new MenuItem { Header = bp.Enabled ? "Disable Breakpoint" : "Enable Breakpoint" };
            var remove = new MenuItem { Header = "Remove Breakpoint" };
            Microsoft.FSharp.Control.CommonExtensions.AddToObservable<RoutedEventArgs>(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<RoutedEventHandler, RoutedEventArgs>(new Assets.MarkMarginHandlers.MenuItemClickSubscriber(toggle), new Assets.MarkMarginHandlers.MenuItemClickUnsubscriber(toggle), new Assets.MarkMarginHandlers.RoutedEventHandlerFactory()), new Assets.MarkMarginHandlers.BreakpointToggleState(view, bp, model));
            Microsoft.FSharp.Control.CommonExtensions.AddToObservable<RoutedEventArgs>(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<RoutedEventHandler, RoutedEventArgs>(new Assets.MarkMarginHandlers.RemoveItemClickSubscriber(remove), new Assets.MarkMarginHandlers.RemoveItemClickUnsubscriber(remove), new Assets.MarkMarginHandlers.RemoveItemClickHandlerFactory()), new Assets.MarkMarginHandlers.BreakpointRemoveState(view, bp, model));
            var menu = new ContextMenu();
            menu.Items.Add(toggle);
            menu.Items.Add(remove);
            var condition = new MenuItem { Header = "Condition...", DataContext = model };
            var hitCount = new MenuItem { Header = "Hit Count...", DataContext = model };
            // Condition and hit count edits go straight to Breakpoints, without the model.
            condition.Click += (sender, e) => Breakpoints.EditCondition(bp);
            hitCount.Click += (sender, e) => Breakpoints.EditHitCount(bp);
            menu.Items.Add(condition);
            menu.Items.Add(hitCount);
            return menu;
        }

        /// A click beside a line of a script sets or removes a breakpoint there (as ToggleBreakpoint).
        protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            double y = e.GetPosition(this).Y;
            // In a buffer that is not a script the work item stays null, so no line matches and a
            // click only does the base handling.
            WorkItem item = Assets.CommandRouter.IsScript(this.textView.TextBuffer) ? Controls.FindWorkItem(this.textView) : null;
            foreach (IRenderedTextLine line in this.textView.TextViewLines)
            {
                // Each line covers Top up to but not including Top + Height; with top 0 and height
                // 16, y = 16 belongs to the next line.
                if (item != null && y >= line.Top && y < line.Top + line.Height)
                {
                    // The breakpoint goes to the start of the clicked line, and the first matching
                    // line ends the search.
                    Controls.ToggleBreakpoint(item, line.Start);
                    e.Handled = true;
                    return;
                }
            }
        }
    }
    #endregion PowerShellSE.TextViewMarkMargin

    #region This module implements the mark margin and its factory
    /// <summary>
    /// Registered as a left margin ordered before the line-number margin; each CreateMargin call
    /// builds a new margin for the given view.
    /// </summary>
    [ExtensionProduction(typeof(IWpfTextViewMarginFactoryExtension))]
    [Name("PSE Mark Margin")]
    [Microsoft.VisualStudio.Text.Editor.WpfTextViewMarginPlacement(Microsoft.VisualStudio.Text.Editor.MarginPlacement.MarginLeft)]
    [Order(Before = "Wpf Line Number Margin")]
    [Serializable]
    [Sealed]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    internal sealed class MarkMarginFactory : Microsoft.VisualStudio.Text.Editor.WpfTextViewMarginFactory
    {
        [Microsoft.VisualStudio.AssetSystem.ServiceConsumption]
        internal static ITextMarkerAdornmentProviderFactory TextMarkerAdornmentProviderFactory;

        internal static int StaticInitState;

        public override IWpfTextViewMargin CreateMargin(IWpfTextView textView)
        {
            return new TextViewMarkMargin(textView);
        }
    }
    #endregion This module implements the mark margin and its factory
}
