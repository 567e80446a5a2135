// Stand-in for the early Visual Studio editor platform's IntelliSense contracts
// (Microsoft.VisualStudio.Language.Intellisense): completion and signature-help data, sessions,
// presenters and the broker maps. The brokers and sessions behind the maps are in IntellisenseSessions.cs.
using System;
using System.Collections.ObjectModel;
using System.Windows;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Classification;

namespace Microsoft.VisualStudio.Language.Intellisense
{
    public interface ICompletion
    {
        ITrackingSpan ApplicableTo { get; }
        IClassificationType ClassificationType { get; }
        string Description { get; }
        string DisplayText { get; }
        string InsertionText { get; }
        bool IsCommon { get; }
        object ItemMetadata { get; }
        ICompletionProvider Source { get; }
    }

    public interface ICompletionProvider
    {
        // The completions at the session's trigger position; empty when there are none.
        ReadOnlyCollection<ICompletion> GetCompletions(ICompletionSession session);
    }

    // A session starts at the caret of its view and ends once dismissed (a commit dismisses it too).
    public interface IIntellisenseSession
    {
        ITextView TextView { get; }
        // The buffer position of the caret when the session was triggered.
        int TriggerPosition { get; }
        IIntellisensePresenter Presenter { get; }
        void Dismiss();
        event EventHandler Dismissed;
    }

    public interface ICompletionSession : IIntellisenseSession
    {
        // The completions whose insertion text starts with the text typed over their span.
        ReadOnlyObservableCollection<ICompletion> Completions { get; }
        ICompletion SelectedCompletion { get; set; }
        // Filters the completions again after typing.
        void Filter();
        // Replaces the selected completion's span with its insertion text and dismisses the session.
        void Commit();
    }

    public interface ISignatureHelpProvider
    {
        ReadOnlyCollection<ISignature> GetSignatures(ISignatureHelpSession session);
    }

    public interface ISignatureHelpSession : IIntellisenseSession
    {
        ReadOnlyObservableCollection<ISignature> Signatures { get; }
        ISignature SelectedSignature { get; set; }
    }

    // Made for the buffers of the [ContentType] on the factory class, as extensions of the factory interface.
    public interface ICompletionProviderFactory
    {
        ICompletionProvider GetCompletionProvider(ITextBuffer textBuffer);
    }

    public interface ISignatureHelpProviderFactory
    {
        ISignatureHelpProvider GetSignatureHelpProvider(ITextBuffer textBuffer);
    }

    // Extensions of this interface make the views of sessions; the first non-null presenter is taken.
    public interface IIntellisensePresenterProvider
    {
        IIntellisensePresenter GetPresenter(IIntellisenseSession session);
    }

    public interface ISignature
    {
        ITrackingSpan ApplicableToSpan { get; }
        string Content { get; }
        string Documentation { get; }
        ReadOnlyCollection<IParameter> Parameters { get; }
    }

    public interface IParameter
    {
        string Documentation { get; }
        string Name { get; }
        ISignature Signature { get; }
    }

    public interface IIntellisensePresenter
    {
        void ReleaseKeyboard()
        {
        }
    }

    public interface IPopupIntellisensePresenter : IIntellisensePresenter
    {
        // Shown by the session in a popup under its view while the session lasts.
        UIElement SurfaceElement { get; }
        event EventHandler SurfaceElementChanged;
    }

    public interface ICompletionBroker
    {
        // Starts a session at the caret; null when no provider has completions there.
        ICompletionSession TriggerCompletion();
        // The session that is not yet dismissed, or null.
        ICompletionSession ActiveSession { get; }
    }

    public interface ISignatureHelpBroker
    {
        ISignatureHelpSession TriggerSignatureHelp();
        ISignatureHelpSession ActiveSession { get; }
    }

    public interface ICompletionBrokerMap
    {
        ICompletionBroker GetBrokerForTextView(ITextView textView);
    }

    public interface ISignatureHelpBrokerMap
    {
        ISignatureHelpBroker GetBrokerForTextView(ITextView textView);
    }

    // Names a completion icon; equal descriptions are equal keys.
    public readonly record struct IconDescription(string Group, string Item);

    internal sealed class CompletionBrokerMap : ICompletionBrokerMap
    {
        public ICompletionBroker GetBrokerForTextView(ITextView textView) =>
            SessionBroker<CompletionSession>.For<ICompletionBroker>(textView, view => new CompletionBroker(view));
    }

    internal sealed class SignatureHelpBrokerMap : ISignatureHelpBrokerMap
    {
        public ISignatureHelpBroker GetBrokerForTextView(ITextView textView) =>
            SessionBroker<SignatureHelpSession>.For<ISignatureHelpBroker>(textView, view => new SignatureHelpBroker(view));
    }
}
