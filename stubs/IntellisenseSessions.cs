// Stand-in for the early Visual Studio editor platform's IntelliSense brokers and sessions
// (Microsoft.VisualStudio.Language.Intellisense). A broker asks the providers that the application exports
// for its view's content type; a session holds their items, filters them by the text typed over their
// span and commits by replacing that span. Only SessionPopup touches WPF, and only when a presenter has a surface.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls.Primitives;
using Microsoft.VisualStudio.AssetSystem;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Utilities;

namespace Microsoft.VisualStudio.Language.Intellisense
{
    internal abstract class IntellisenseSession : IIntellisenseSession
    {
        SessionPopup popup;

        protected IntellisenseSession(ITextView textView)
        {
            TextView = textView;
            TriggerPosition = textView.Caret.Position;
        }

        public ITextView TextView { get; }
        public int TriggerPosition { get; }
        public IIntellisensePresenter Presenter { get; private set; }
        public bool IsDismissed { get; private set; }

        public event EventHandler Dismissed;

        // False when no provider has items here.
        internal abstract bool Start();

        // The factories exported for the buffer's content type, in their export order.
        internal static IEnumerable<T> ProvidersFor<T>(ITextBuffer buffer) where T : class =>
            AssetHost.GetExtensions(typeof(T)).OfType<T>().Where(factory =>
                factory.GetType().GetCustomAttributes<ContentTypeAttribute>().Any(c => buffer.ContentType.IsOfType(c.ContentTypeName)));

        // Asks the presenter providers for a presenter and shows its surface, if it has one.
        internal void Present()
        {
            Presenter = AssetHost.GetExtensions(typeof(IIntellisensePresenterProvider)).OfType<IIntellisensePresenterProvider>()
                .Select(provider => provider.GetPresenter(this)).FirstOrDefault(presenter => presenter != null);
            if (Presenter is IPopupIntellisensePresenter popupPresenter && TextView is IWpfTextView wpfView)
                popup = new SessionPopup(wpfView, popupPresenter);
        }

        public void Dismiss()
        {
            if (IsDismissed) return;
            IsDismissed = true;
            popup?.Close();
            Presenter?.ReleaseKeyboard();
            Dismissed?.Invoke(this, EventArgs.Empty);
        }
    }

    internal sealed class CompletionSession : IntellisenseSession, ICompletionSession
    {
        readonly List<ICompletion> all = new List<ICompletion>();
        readonly ObservableCollection<ICompletion> shown = new ObservableCollection<ICompletion>();

        internal CompletionSession(ITextView textView) : base(textView)
        {
            Completions = new ReadOnlyObservableCollection<ICompletion>(shown);
        }

        public ReadOnlyObservableCollection<ICompletion> Completions { get; }
        public ICompletion SelectedCompletion { get; set; }

        // False when no provider has completions here.
        internal override bool Start()
        {
            foreach (ICompletionProviderFactory factory in ProvidersFor<ICompletionProviderFactory>(TextView.TextBuffer))
                all.AddRange(factory.GetCompletionProvider(TextView.TextBuffer)?.GetCompletions(this) ?? (IList<ICompletion>)new ICompletion[0]);
            if (all.Count == 0) return false;
            Filter();
            Present();
            return true;
        }

        public void Filter()
        {
            ITextSnapshot snapshot = TextView.TextBuffer.CurrentSnapshot;
            shown.Clear();
            foreach (ICompletion completion in all)
            {
                string typed = completion.ApplicableTo.GetText(snapshot);
                if ((completion.InsertionText ?? string.Empty).StartsWith(typed, StringComparison.OrdinalIgnoreCase)
                    || (completion.DisplayText ?? string.Empty).StartsWith(typed, StringComparison.OrdinalIgnoreCase))
                    shown.Add(completion);
            }
            SelectedCompletion = shown.FirstOrDefault();
        }

        public void Commit()
        {
            ICompletion completion = SelectedCompletion;
            if (completion != null)
            {
                ITextBuffer buffer = TextView.TextBuffer;
                buffer.Replace(completion.ApplicableTo.GetSpan(buffer.CurrentSnapshot).Span, completion.InsertionText);
            }
            Dismiss();
        }
    }

    internal sealed class SignatureHelpSession : IntellisenseSession, ISignatureHelpSession
    {
        readonly ObservableCollection<ISignature> signatures = new ObservableCollection<ISignature>();

        internal SignatureHelpSession(ITextView textView) : base(textView)
        {
            Signatures = new ReadOnlyObservableCollection<ISignature>(signatures);
        }

        public ReadOnlyObservableCollection<ISignature> Signatures { get; }
        public ISignature SelectedSignature { get; set; }

        internal override bool Start()
        {
            foreach (ISignatureHelpProviderFactory factory in ProvidersFor<ISignatureHelpProviderFactory>(TextView.TextBuffer))
                foreach (ISignature signature in factory.GetSignatureHelpProvider(TextView.TextBuffer)?.GetSignatures(this) ?? (IList<ISignature>)new ISignature[0])
                    signatures.Add(signature);
            if (signatures.Count == 0) return false;
            SelectedSignature = signatures[0];
            Present();
            return true;
        }
    }

    // One broker per view, kept in the view's properties; a new trigger dismisses the session before it.
    internal abstract class SessionBroker<TSession> where TSession : IntellisenseSession
    {
        protected readonly ITextView textView;

        protected SessionBroker(ITextView textView)
        {
            this.textView = textView;
        }

        protected TSession Active { get; private set; }

        internal static TBroker For<TBroker>(ITextView textView, Func<ITextView, TBroker> create)
        {
            lock (textView.Properties)
            {
                if (!textView.Properties.TryGetProperty(typeof(TBroker), out TBroker broker))
                    textView.Properties.AddProperty(typeof(TBroker), broker = create(textView));
                return broker;
            }
        }

        protected TSession Trigger(TSession session)
        {
            Active?.Dismiss();
            session.Dismissed += (sender, e) => { if (Active == sender) Active = null; };
            Active = session;
            if (!session.Start()) session.Dismiss();
            return Active;
        }
    }

    internal sealed class CompletionBroker : SessionBroker<CompletionSession>, ICompletionBroker
    {
        internal CompletionBroker(ITextView textView) : base(textView) { }

        public ICompletionSession ActiveSession => Active;

        public ICompletionSession TriggerCompletion() => Trigger(new CompletionSession(textView));
    }

    internal sealed class SignatureHelpBroker : SessionBroker<SignatureHelpSession>, ISignatureHelpBroker
    {
        internal SignatureHelpBroker(ITextView textView) : base(textView) { }

        public ISignatureHelpSession ActiveSession => Active;

        public ISignatureHelpSession TriggerSignatureHelp() => Trigger(new SignatureHelpSession(textView));
    }

    // Shows a presenter's surface under the caret; it follows the presenter's surface changes.
    internal sealed class SessionPopup
    {
        readonly Popup popup;
        readonly IPopupIntellisensePresenter presenter;

        internal SessionPopup(IWpfTextView view, IPopupIntellisensePresenter presenter)
        {
            this.presenter = presenter;
            Rect caret = view.GetMarkerGeometry(new SnapshotSpan(view.TextSnapshot, view.Caret.Position, 0)).Bounds;
            popup = new Popup
            {
                PlacementTarget = view.VisualElement, Placement = PlacementMode.Relative, HorizontalOffset = caret.Left,
                VerticalOffset = caret.Bottom, StaysOpen = true, Child = presenter.SurfaceElement, IsOpen = true,
            };
            presenter.SurfaceElementChanged += OnSurfaceElementChanged;
        }

        void OnSurfaceElementChanged(object sender, EventArgs e) => popup.Child = presenter.SurfaceElement;

        internal void Close()
        {
            presenter.SurfaceElementChanged -= OnSurfaceElementChanged;
            popup.IsOpen = false;
            popup.Child = null;
        }
    }
}
