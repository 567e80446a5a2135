/*
 * Marks the pair of group tokens next to the caret in a PowerShell buffer and serves those marks
 * as adornments. MatchBraces clears the marks, fetches the buffer's classifier from the buffer
 * properties, and asks FindBracePair to match over its tokens. Each brace of a found pair is
 * stored as a BraceMarkerAdornment wrapping a tracking span. Every MarkBraces and Clear fires
 * AdornmentsChanged through the shared _changed source. GetAdornments answers with the stored
 * marks that overlap the requested span.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using System.Management.Automation.Language;
using Microsoft.VisualStudio.Text.Classification;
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
using static PowerShellSE.Lib;

namespace PowerShellSE
{
    #region PowerShellSE.BraceMarkerAdornment
    [Serializable]
    [AllowNullLiteral]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    internal class BraceMarkerAdornment : IAdornment
    {
        /// <summary>
        /// A tracking span, so the mark follows later edits and is mapped to a concrete snapshot
        /// only when asked.
        /// </summary>
        internal ITrackingSpan span;

        public BraceMarkerAdornment(ITrackingSpan span)
        {
            this.span = span;

            // The check runs after the assignment, so a null span still fails construction with
            // ArgumentNullException.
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
        /// <summary>
        /// Event source behind AdornmentsChanged; MarkBraces and Clear trigger it synchronously.
        /// </summary>
        internal Base.FastEventHandler<AdornmentsChangedEventArgs> _changed;

        /// <summary>
        /// Marks in the order they were added; Clear empties the list.
        /// </summary>
        internal List<IAdornment> _adornments;

        /// <summary>
        /// Self-reference cell that holds this once the constructor has run.
        /// </summary>
        internal Microsoft.FSharp.Core.FSharpRef<Ps1BraceMarkerProvider> @this;

        public Ps1BraceMarkerProvider(ITextView textView)
        {
            this.@this = new Microsoft.FSharp.Core.FSharpRef<Ps1BraceMarkerProvider>(null);
            {
                this.textView = textView;

                this.@this.contents = this;

                this._changed = new Base.FastEventHandler<AdornmentsChangedEventArgs>();

                this._adornments = new System.Collections.Generic.List<IAdornment>();
            }
        }

        internal ITextView textView;

        void IBraceMarkerProvider.MarkBraces(ITrackingSpan span)
        {
            _adornments.Add(new BraceMarkerAdornment(span));
            // The event reports only the new mark's span in the current snapshot.
            _changed.Trigger(this, new AdornmentsChangedEventArgs(span.GetSpan(textView.TextSnapshot)));
        }

        void IBraceMarkerProvider.Clear()
        {
            _adornments.Clear();
            // Clear reports the whole snapshot, from 0 to Length, because the removed marks could
            // have been anywhere.
            _changed.Trigger(this, new AdornmentsChangedEventArgs(new SnapshotSpan(textView.TextSnapshot, 0, textView.TextSnapshot.Length)));
        }

        IList<IAdornment> IAdornmentProvider.GetAdornments(SnapshotSpan span)
        {
            // Each mark is first mapped into the queried span's snapshot, so marks made on an
            // older snapshot are compared in current positions.
            return _adornments.FindAll(a => a.Span.GetSpan(span.Snapshot).IntersectsWith(span.Span));
        }

        event EventHandler<AdornmentsChangedEventArgs> IAdornmentProvider.AdornmentsChanged
        {
            add { ((Microsoft.FSharp.Control.IDelegateEvent<EventHandler<AdornmentsChangedEventArgs>>)_changed).AddHandler(value); }
            remove { ((Microsoft.FSharp.Control.IDelegateEvent<EventHandler<AdornmentsChangedEventArgs>>)_changed).RemoveHandler(value); }
        }

        /// The caret moved: mark the pair of the brace next to it, or clear the marks.
        internal void MatchBraces(int caret)
        {
            // Going through the interface reaches the explicit Clear and MarkBraces
            // implementations.
            IBraceMarkerProvider provider = this;
            // Clearing first means that a caret away from any group token leaves no marks behind.
            provider.Clear();
            // Only a buffer whose stored classifier implements IPs1Classifier gets marks; any
            // other buffer stays cleared.
            if (textView.TextBuffer.Properties.TryGetProperty(ClassifierPropertyName, out IClassifier classifier) && classifier is IPs1Classifier ps1)
            {
                Tuple<PSToken, PSToken> pair = FindBracePair(ps1.Tokens, caret);
                if (pair != null)
                {
                    ITextSnapshot snapshot = textView.TextSnapshot;
                    // A brace whose end lies past the current snapshot is skipped, which covers
                    // tokens that are older than the text. EdgeExclusive keeps a mark from growing
                    // when text is typed at its edges.
                    foreach (PSToken brace in new[] { pair.Item1, pair.Item2 })
                        if (brace.Start + brace.Length <= snapshot.Length)
                            provider.MarkBraces(snapshot.CreateTrackingSpan(brace.Start, brace.Length, SpanTrackingMode.EdgeExclusive));
                }
            }
        }

        /// The opening and closing group tokens of the pair whose brace starts at the caret or ends at it, or null.
        internal static Tuple<PSToken, PSToken> FindBracePair(IList<PSToken> tokens, int caret)
        {
            if (tokens == null) return null;
            // The first pass prefers a group token that starts at the caret; only if none does,
            // the second pass looks for one that ends there. For "{}" with the caret at 1, "}"
            // starts at 1 and wins over "{", which ends at 1.
            int at = -1;
            for (int i = 0; i < tokens.Count && at < 0; i++)
                if (IsGroup(tokens[i]) && tokens[i].Start == caret) at = i;
            for (int i = 0; i < tokens.Count && at < 0; i++)
                if (IsGroup(tokens[i]) && tokens[i].Start + tokens[i].Length == caret) at = i;
            if (at < 0) return null;
            // An opening token is matched by scanning forward, a closing token by scanning
            // backward.
            int step = tokens[at].Type == PSTokenType.GroupStart ? 1 : -1;
            int depth = 0;
            for (int i = at; i >= 0 && i < tokens.Count; i += step)
            {
                if (!IsGroup(tokens[i])) continue;
                // Tokens of the starting kind add one and tokens of the other kind subtract one;
                // the starting token itself gives depth 1. For "{ ( ) }" from "{", the depths are
                // 1, 2, 1, 0, so "}" closes it. Matching goes by nesting only, not by the bracket
                // character.
                depth += tokens[i].Type == tokens[at].Type ? 1 : -1;
                // The tuple is always ordered opening token first, whichever way the scan ran.
                if (depth == 0)
                    return step > 0 ? Tuple.Create(tokens[at], tokens[i]) : Tuple.Create(tokens[i], tokens[at]);
            }
            // Reached when the scan runs off either end before depth returns to zero.
            return null;
        }

        static bool IsGroup(PSToken token) => token.Type == PSTokenType.GroupStart || token.Type == PSTokenType.GroupEnd;
    }
    #endregion PowerShellSE.Ps1BraceMarkerProvider
}
