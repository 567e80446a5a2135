using System;
using System.ComponentModel.Composition;
using Base;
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
using Lib;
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
        internal double lineTop;

        internal double lineHeight;

        internal TextViewMarkInfo info;

        public MarkInfoView(TextViewMarkInfo info, double lineTop, double lineHeight)
        {
            this.info = info;

            this.lineTop = lineTop;

            this.lineHeight = lineHeight;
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
                this.Width = 14d;

                this.Background = SystemColors.ActiveBorderBrush;

                this.textView = textView;

                this.@this.contents = this;

                this._updateMarks = true;

                Microsoft.VisualStudio.Text.Adornments.ITextMarkerProvider g = Lib.EditorHost.GetTextMarkerProvider((Microsoft.VisualStudio.Text.Editor.ITextView)((Microsoft.VisualStudio.Text.Editor.ITextView)this.textView));

                ((Microsoft.VisualStudio.Text.IPropertyOwner)((Microsoft.VisualStudio.Text.Editor.ITextView)this.textView).TextBuffer).Properties.AddProperty((object)"TextMarkerProviderProperty", (object)g);

                IWpfTextView t = this.textView;

                Microsoft.FSharp.Control.CommonExtensions.AddToObservable<Microsoft.VisualStudio.Text.Editor.TextViewLayoutChangedEventArgs>(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<System.EventHandler<Microsoft.VisualStudio.Text.Editor.TextViewLayoutChangedEventArgs>, Microsoft.VisualStudio.Text.Editor.TextViewLayoutChangedEventArgs>(new Assets.MarkMarginHandlers.TextViewLayoutSubscriber(t), new Assets.MarkMarginHandlers.TextViewLayoutUnsubscriber(t), new Assets.MarkMarginHandlers.TextViewLayoutHandlerFactory()), new Assets.MarkMarginHandlers.TextViewLayoutObserver(this));
            }
        }
    }
    #endregion PowerShellSE.TextViewMarkMargin

    #region This module implements the mark margin and its factory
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
    }
    #endregion This module implements the mark margin and its factory
}
