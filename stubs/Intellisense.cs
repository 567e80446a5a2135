// Stand-in for the early Visual Studio editor platform's IntelliSense contracts
// (Microsoft.VisualStudio.Language.Intellisense): completion and signature-help data, sessions,
// presenters and the broker maps. Contracts only; the brokers that drive sessions are not part of it.
using System;
using System.Collections.ObjectModel;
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
    }

    public interface ICompletionSession
    {
    }

    public interface ISignatureHelpProvider
    {
    }

    public interface ISignatureHelpSession
    {
        ReadOnlyObservableCollection<ISignature> Signatures { get; }
        ISignature SelectedSignature { get; }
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
        event EventHandler SurfaceElementChanged;
    }

    public interface ICompletionBrokerMap
    {
    }

    public interface ISignatureHelpBrokerMap
    {
    }

    // Names a completion icon; equal descriptions are equal keys.
    public readonly record struct IconDescription(string Group, string Item);

    internal sealed class CompletionBrokerMap : ICompletionBrokerMap
    {
    }

    internal sealed class SignatureHelpBrokerMap : ISignatureHelpBrokerMap
    {
    }
}
