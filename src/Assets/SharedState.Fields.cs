using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Effects;
using Microsoft.FSharp.Control;
using PowerShellSE;

namespace Assets
{
    internal static partial class SharedState
    {
        /// <summary>
        /// The field has no initializer among these fields or in the static constructor.
        /// </summary>
        internal static readonly byte[] ClientKeyData;

        /// <summary>
        /// The static constructor sets this to space, tab, carriage return and line feed.
        /// </summary>
        internal static readonly char[] TrimChars;

        /// <summary>
        /// Filled by the static constructor from the engine's TypeAccelerators.Get property, read
        /// by reflection.
        /// </summary>
        internal static readonly Dictionary<string, Type> BuiltInTypeAccelerators;

        /// <summary>
        /// Keys match without regard to case, as type names do in PowerShell.
        /// </summary>
        internal static readonly Dictionary<string, Type> UserTypeAccelerators;

        /// <summary>
        /// Case-insensitive like the accelerators, and kept in key order.
        /// </summary>
        internal static readonly SortedDictionary<string, Type> TypesDic;

        internal static readonly SolidColorBrush LineNumberMarginFontBrush;

        internal static readonly IDisposable ClassifierDisposable;

        internal static string CurrentCompletionToken;

        /// <summary>
        /// Readonly, yet SetPanelBlur writes it by reflection; it stays null when WPF cannot load.
        /// </summary>
        internal static readonly BlurEffect PanelBlur;

        internal static readonly IDisposable MarginDisposable;

        internal static readonly IDisposable ThemeDisposable;

        internal static int Counter;

        /// <summary>
        /// Adapts Hyperlink.ClickEvent on the document's content to an F# event; B and C below do
        /// the same.
        /// </summary>
        internal sealed class HyperlinkClickSubscriptionA : IDelegateEvent<RoutedEventHandler>
        {
            public DocumentModel document;

            public HyperlinkClickSubscriptionA(DocumentModel document)
            {
                this.document = document;
            }

            /// <summary>
            /// The content is read on each call, and the cast throws if it is not a ContentElement;
            /// clicks on hyperlinks inside it bubble to this handler.
            /// </summary>
            public void AddHandler(RoutedEventHandler handler)
            {
                ((ContentElement)document.@this.contents.Content).AddHandler(Hyperlink.ClickEvent, handler);
            }

            public void RemoveHandler(RoutedEventHandler handler)
            {
                ((ContentElement)document.@this.contents.Content).RemoveHandler(Hyperlink.ClickEvent, handler);
            }
        }

        internal sealed class HyperlinkClickSubscriptionB : IDelegateEvent<RoutedEventHandler>
        {
            public DocumentModel document;

            public HyperlinkClickSubscriptionB(DocumentModel document)
            {
                this.document = document;
            }

            public void AddHandler(RoutedEventHandler handler)
            {
                ((ContentElement)document.@this.contents.Content).AddHandler(Hyperlink.ClickEvent, handler);
            }

            public void RemoveHandler(RoutedEventHandler handler)
            {
                ((ContentElement)document.@this.contents.Content).RemoveHandler(Hyperlink.ClickEvent, handler);
            }
        }

        internal sealed class HyperlinkClickSubscriptionC : IDelegateEvent<RoutedEventHandler>
        {
            public DocumentModel document;

            public HyperlinkClickSubscriptionC(DocumentModel document)
            {
                this.document = document;
            }

            public void AddHandler(RoutedEventHandler handler)
            {
                ((ContentElement)document.@this.contents.Content).AddHandler(Hyperlink.ClickEvent, handler);
            }

            public void RemoveHandler(RoutedEventHandler handler)
            {
                ((ContentElement)document.@this.contents.Content).RemoveHandler(Hyperlink.ClickEvent, handler);
            }
        }
    }
}
