/*
 * Builds the popup IntelliSense pieces of a PowerShell script editor and the input handling that
 * drives them. IntellisensePresenterProvider picks a presenter for each session: a lazily built
 * ListBox for completion, or a signature view loaded from XAML whose presenter hooks the editor's
 * keys from the moment it is created until ReleaseKeyboard. EditorKeyProcessor, created per view
 * by its provider, reads the shared static broker maps to start, move, filter, commit and dismiss
 * sessions. It runs its typed-text logic through the dispatcher, after the text is in the buffer.
 * A mouse binding starts a tooltip timer on mouse move, and several WPF converters turn values
 * into visibility, cached icons and display strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Assets;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.VisualStudio.Language.Intellisense;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Adornments;
using Microsoft.VisualStudio.AssetSystem.CommonAttributes;
using System.Windows.Threading;
using Microsoft.FSharp.Core.CompilerServices;

namespace PowerShellSE {
  [System.Serializable]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  public partial class FindReplaceToolbar : System.Windows.Controls.Border
  {
    internal Microsoft.FSharp.Core.FSharpRef<PowerShellSE.FindReplaceToolbar> @this;
    /// <summary>
    /// Static, so every toolbar instance shares one model; Model only reads it.
    /// </summary>
    internal static PowerShellSE.FindReplaceModel DataModel;
    internal System.Windows.Controls.Primitives.Popup _findMessage;
    public static PowerShellSE.FindReplaceModel Model { get { return DataModel; } }
    
  }
  
}
namespace PowerShellSE {
  /// <summary>
  /// Holds one completion session and builds its visible list on demand. _current tracks the
  /// insertion text of the selection as of the last ShowSelection.
  /// </summary>
  [System.Serializable]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  internal class CompletionIntellisenseView
  {
    /// <summary>
    /// Must be set before Surface is first read, since building the list reads session.Completions;
    /// the presenter sets it in its object initializer.
    /// </summary>
    internal Microsoft.VisualStudio.Language.Intellisense.ICompletionSession session;
    internal System.Windows.Controls.Primitives.Selector _selector;
    /// <summary>
    /// Null until ShowSelection runs, and null whenever the session has no selected completion.
    /// </summary>
    internal System.String _current;
    internal System.Windows.Controls.Primitives.Selector Selector { get { return _selector; } }
    /// The list of the session's completions, made on first use; it follows the session's selection.
    internal System.Windows.UIElement Surface {
      get {
        // The list is built only on the first read; later reads return the same ListBox, so its
        // event handlers are attached once.
        if (_selector == null) {
          // Each item shows its DisplayText property, and the list grows to at most 200 units
          // high. Its source is the session's Completions, and its first selection is the
          // session's SelectedCompletion.
          var list = new System.Windows.Controls.ListBox { DisplayMemberPath = "DisplayText", MaxHeight = 200, MinWidth = 150, ItemsSource = session.Completions, SelectedItem = session.SelectedCompletion };
          // Setting the field here is what makes the null check above true only once.
          _selector = list;
          // Routes the list's PreviewMouseDown to a handler object built with this view.
          Microsoft.FSharp.Control.CommonExtensions.AddToObservable<MouseButtonEventArgs>(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<MouseButtonEventHandler, MouseButtonEventArgs>(new Assets.EventBindings.PreviewMouseDownAdder(list), new Assets.EventBindings.PreviewMouseDownRemover(list), new Assets.EventBindings.PreviewMouseHandlerFactory()), new Assets.EventBindings.CompletionMouseDownClosure(this));
          // Routes the list's MouseDoubleClick to a handler object built with this view.
          Microsoft.FSharp.Control.CommonExtensions.AddToObservable<MouseButtonEventArgs>(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<MouseButtonEventHandler, MouseButtonEventArgs>(new Assets.EventBindings.MouseDoubleClickAdder(list), new Assets.EventBindings.MouseDoubleClickRemover(list), new Assets.EventBindings.MouseHandlerFactory()), new Assets.EventBindings.CompletionDoubleClickClosure(this));
          // Routes PreviewKeyDown on the list itself to a handler object built with this view.
          // Keys typed in the editor reach EditorKeyProcessor instead.
          Microsoft.FSharp.Control.CommonExtensions.AddToObservable<KeyEventArgs>(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<KeyEventHandler, KeyEventArgs>(new Assets.EventBindings.PreviewKeyDownAdder(list), new Assets.EventBindings.PreviewKeyDownRemover(list), new Assets.EventBindings.KeyEventHandlerFactory()), new Assets.EventBindings.CompletionKeyDownClosure(this));
        }
        return _selector;
      }
    }
    /// Shows the session's selection after it changed from the keyboard or a filter.
    internal void ShowSelection() {
      // Before Surface has run there is no list to update. When Surface does run, it reads the
      // session's current selection anyway.
      if (_selector == null) return;
      _selector.SelectedItem = session.SelectedCompletion;
      // The cast holds because Surface is the only place in this class that sets _selector, and it
      // always sets a ListBox. Scrolling is skipped when nothing is selected.
      if (session.SelectedCompletion != null) ((System.Windows.Controls.ListBox)_selector).ScrollIntoView(session.SelectedCompletion);
      // For example, selecting a completion whose InsertionText is "Get-Item" sets _current to
      // "Get-Item"; clearing the selection sets it back to null.
      _current = session.SelectedCompletion == null ? null : session.SelectedCompletion.InsertionText;
    }
  }
  
}
namespace PowerShellSE {
  /// <summary>
  /// Popup presenter for completion sessions; its surface is the view's ListBox. It takes no
  /// keyboard hook, because EditorKeyProcessor handles the editor's keys.
  /// </summary>
  [System.Serializable]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  internal class CompletionIntellisensePresenter : Microsoft.VisualStudio.Language.Intellisense.IPopupIntellisensePresenter, Microsoft.VisualStudio.Language.Intellisense.IIntellisensePresenter
  {
    internal Microsoft.VisualStudio.Language.Intellisense.ICompletionSession session;
    /// <summary>
    /// Reference cell that points back at this presenter. The constructor fills it, so
    /// OnSurfaceElementChanged passes the presenter as sender.
    /// </summary>
    internal Microsoft.FSharp.Core.FSharpRef<PowerShellSE.CompletionIntellisensePresenter> @this;
    internal PowerShellSE.CompletionIntellisenseView _view;
    /// <summary>
    /// Handler list behind the SurfaceElementChanged event.
    /// </summary>
    internal Base.FastEventHandler _surfaceElementChanged;
    public CompletionIntellisensePresenter(Microsoft.VisualStudio.Language.Intellisense.ICompletionSession session) {
      {
        // The cell starts empty and is pointed at this instance a few steps later, once the
        // session is stored.
        this.@this = new Microsoft.FSharp.Core.FSharpRef<PowerShellSE.CompletionIntellisensePresenter>(null);
        {
          this.session = session;
          this.@this.contents = this;
          // The view shares the presenter's session; its list is not built until SurfaceElement is
          // read.
          _view = new PowerShellSE.CompletionIntellisenseView { session = this.session };
          _surfaceElementChanged = new Base.FastEventHandler();
        };
      };
    }
    /// <summary>
    /// Nothing to release, since this presenter never hooks the keyboard.
    /// </summary>
    void IIntellisensePresenter.ReleaseKeyboard() {
    }
    /// <summary>
    /// The first read here builds the ListBox and wires its events.
    /// </summary>
    System.Windows.UIElement IPopupIntellisensePresenter.SurfaceElement { get { return _view.Surface; } }
    internal void OnSurfaceElementChanged() {
      // Raises SurfaceElementChanged with the presenter taken from the cell as sender and empty
      // arguments.
      _surfaceElementChanged.Trigger<PowerShellSE.CompletionIntellisensePresenter>(this.@this.contents, System.EventArgs.Empty);
    }
    /// <summary>
    /// Explicit interface event whose add and remove go straight to the handler list above.
    /// </summary>
    event System.EventHandler IPopupIntellisensePresenter.SurfaceElementChanged { add { { ((Microsoft.FSharp.Control.IDelegateEvent<System.EventHandler>)_surfaceElementChanged).AddHandler(value); } } remove { { ((Microsoft.FSharp.Control.IDelegateEvent<System.EventHandler>)_surfaceElementChanged).RemoveHandler(value); } } }
  }
  
}
namespace PowerShellSE {
  /// <summary>
  /// Loads the signature help surface from XAML and connects its list and its previous and next
  /// buttons to the session's signatures.
  /// </summary>
  [System.Serializable]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  internal class Ps1SignatureIntellisenseView
  {
    internal System.Windows.Controls.UserControl _surface;
    internal System.Windows.Controls.Primitives.Selector _selector;
    internal System.Windows.Controls.Primitives.Selector Selector { get { return _selector; } }
    internal System.Windows.Controls.UserControl Surface { get { return _surface; } }
    internal Microsoft.VisualStudio.Language.Intellisense.ISignatureHelpSession session;
    public Ps1SignatureIntellisenseView(Microsoft.VisualStudio.Language.Intellisense.ISignatureHelpSession session) {
      {
        this.session = session;
        // The XAML must define elements named signList, prev and next. FindName gives null for a
        // missing name, and the wiring below would then receive null.
        _surface = PowerShellSE.Lib.LoadItem<System.Windows.Controls.UserControl>("Xaml/SignatureHelpView.xaml");
        _selector = (System.Windows.Controls.Primitives.Selector)_surface.FindName("signList");
        {
          var prev = (RepeatButton)_surface.FindName("prev");
          {
            var next = (RepeatButton)_surface.FindName("next");
            {
              var signList = _selector;
              {
                // Connects a click on the prev button to a handler object built with this view.
                Microsoft.FSharp.Control.CommonExtensions.AddToObservable<RoutedEventArgs>(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<RoutedEventHandler, RoutedEventArgs>(new Assets.EventBindings.PrevButtonClickAdder(prev), new Assets.EventBindings.PrevButtonClickRemover(prev), new Assets.EventBindings.RoutedEventHandlerFactory()), new Assets.EventBindings.PrevButtonClickClosure(this));
                // Connects a click on the next button to a handler object built with this view.
                Microsoft.FSharp.Control.CommonExtensions.AddToObservable<RoutedEventArgs>(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<RoutedEventHandler, RoutedEventArgs>(new Assets.EventBindings.NextButtonClickAdder(next), new Assets.EventBindings.NextButtonClickRemover(next), new Assets.EventBindings.RoutedEventBridgeFactory()), new Assets.EventBindings.NextButtonClickClosure(this));
                // The selection handler is given both buttons as well as this view.
                Microsoft.FSharp.Control.CommonExtensions.AddToObservable<SelectionChangedEventArgs>(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<SelectionChangedEventHandler, SelectionChangedEventArgs>(new Assets.EventBindings.SelectionChangedAdder(signList), new Assets.EventBindings.SelectionChangedRemover(signList), new Assets.EventBindings.SelectionChangedHandlerFactory()), new Assets.EventBindings.SignListSelectionClosure(this, prev, next));
                // Items and selection are set after the handlers are attached. So when
                // SelectedSignature is not null, the SelectionChanged it causes already reaches
                // the handler above.
                signList.ItemsSource = session.Signatures;
                signList.SelectedItem = session.SelectedSignature;
              };
            };
          };
        };
      };
    }
  }
  
}
namespace PowerShellSE {
  /// <summary>
  /// Popup presenter for signature help. It hooks the editor's PreviewKeyDown through
  /// CaptureKeyboard, and ReleaseKeyboard removes that hook.
  /// </summary>
  [System.Serializable]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  internal class Ps1SignatureIntellisensePresenter : Microsoft.VisualStudio.Language.Intellisense.IPopupIntellisensePresenter, Microsoft.VisualStudio.Language.Intellisense.IIntellisensePresenter
  {
    internal Microsoft.VisualStudio.Language.Intellisense.ISignatureHelpSession session;
    internal Microsoft.FSharp.Core.FSharpRef<PowerShellSE.Ps1SignatureIntellisensePresenter> @this;
    internal PowerShellSE.Ps1SignatureIntellisenseView _view;
    internal Base.FastEventHandler _surfaceElementChanged;
    internal Microsoft.VisualStudio.Text.ITrackingSpan _presentationSpan;
    /// <summary>
    /// One delegate is kept for the life of the presenter, so ReleaseKeyboard removes the very
    /// instance CaptureKeyboard added. A delegate over a new closure object would not match and
    /// would stay attached.
    /// </summary>
    internal System.Windows.Input.KeyEventHandler handler;
    public Ps1SignatureIntellisensePresenter(Microsoft.VisualStudio.Language.Intellisense.ISignatureHelpSession session) {
      {
        this.@this = new Microsoft.FSharp.Core.FSharpRef<PowerShellSE.Ps1SignatureIntellisensePresenter>(null);
        {
          this.session = session;
          this.@this.contents = this;
          _view = new PowerShellSE.Ps1SignatureIntellisenseView(this.session);
          _surfaceElementChanged = new Base.FastEventHandler();
          _presentationSpan = null;
          // The closure receives this presenter, and its Invoke becomes the key handler.
          handler = new System.Windows.Input.KeyEventHandler(new Assets.EventBindings.KeyDownHandlerClosure(this).Invoke);
        };
      };
    }
    event System.EventHandler IPopupIntellisensePresenter.SurfaceElementChanged { add { { ((Microsoft.FSharp.Control.IDelegateEvent<System.EventHandler>)_surfaceElementChanged).AddHandler(value); } } remove { { ((Microsoft.FSharp.Control.IDelegateEvent<System.EventHandler>)_surfaceElementChanged).RemoveHandler(value); } } }
    internal void OnSurfaceElementChanged() {
      _surfaceElementChanged.Trigger<PowerShellSE.Ps1SignatureIntellisensePresenter>(this.@this.contents, System.EventArgs.Empty);
    }
    /// <summary>
    /// Already built by the view's constructor, so reading it does no work.
    /// </summary>
    System.Windows.UIElement IPopupIntellisensePresenter.SurfaceElement { get { return _view.Surface; } }
    /// The editor's keys go to the signature list while the presenter is shown.
    internal void CaptureKeyboard() {
      ((IWpfTextView)session.TextView).VisualElement.PreviewKeyDown += handler;
    }
    /// <summary>
    /// Assumes the session's TextView is an IWpfTextView, as CaptureKeyboard does. WPF ignores
    /// removing a handler that is not attached.
    /// </summary>
    void IIntellisensePresenter.ReleaseKeyboard() {
      ((IWpfTextView)session.TextView).VisualElement.PreviewKeyDown -= handler;
    }
  }
  
}
namespace PowerShellSE {
  [System.Serializable]
  [global::Microsoft.FSharp.Core.Sealed]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  [global::Microsoft.VisualStudio.AssetSystem.ExtensionProductionAttribute(typeof(Microsoft.VisualStudio.Language.Intellisense.IIntellisensePresenterProvider))]
  internal sealed class IntellisensePresenterProvider : Microsoft.VisualStudio.Language.Intellisense.IIntellisensePresenterProvider
  {
    /// <summary>
    /// Returns a presenter only for completion and signature help sessions; for any other session
    /// type it returns null.
    /// </summary>
    public IIntellisensePresenter GetPresenter(IIntellisenseSession session) {
      if (session is ICompletionSession) return new PowerShellSE.CompletionIntellisensePresenter((ICompletionSession)session);
      if (!(session is ISignatureHelpSession)) return null;
      var presenter = new PowerShellSE.Ps1SignatureIntellisensePresenter((ISignatureHelpSession)session);
      // The keyboard is hooked before the presenter is returned, so keys go to the signature list
      // from the start. Completion presenters get no such hook.
      presenter.CaptureKeyboard();
      return presenter;
    }
  }
  
}
namespace PowerShellSE {
  /// <summary>
  /// Plain record of a snippet: header, body, content type and tooltip, all set once by the
  /// constructor.
  /// </summary>
  [System.Serializable]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  internal class SnippetInfo
  {
    internal System.String tooltip;
    internal Base.ContentType snippetType;
    internal System.String header;
    internal System.String body;
    /// <summary>
    /// The parameter order (header, body, snippetType, tooltip) differs from the field order, and
    /// callers must follow the parameters.
    /// </summary>
    public SnippetInfo(System.String header, System.String body, Base.ContentType snippetType, System.String tooltip) {
      this.header = header;
      this.body = body;
      this.snippetType = snippetType;
      this.tooltip = tooltip;
    }
  }
  
}
namespace PowerShellSE {
  /// <summary>
  /// Its Order attribute places it before DefaultKeyProcessor, so EditorKeyProcessor's KeyDown sees
  /// keys first and can mark them handled.
  /// </summary>
  [System.Serializable]
  [global::Microsoft.VisualStudio.AssetSystem.CommonAttributes.NameAttribute("EditorKeyProcessorProvider")]
  [global::Microsoft.VisualStudio.AssetSystem.CommonAttributes.OrderAttribute(Before = "DefaultKeyProcessor")]
  [global::Microsoft.VisualStudio.AssetSystem.ExtensionProductionAttribute(typeof(Microsoft.VisualStudio.Text.Editor.IKeyProcessorFactoryExtension))]
  [global::Microsoft.FSharp.Core.Sealed]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  internal sealed class EditorKeyProcessorProvider : Microsoft.VisualStudio.Text.Editor.KeyProcessorFactory
  {
    [global::Microsoft.VisualStudio.AssetSystem.ServiceConsumptionAttribute]
    internal Microsoft.VisualStudio.Text.Adornments.IToolTipProviderFactory ToolTipProviderFactory;
    /// <summary>
    /// Static, so every EditorKeyProcessor looks up brokers through this same map. It must be set
    /// before any processor handles a key.
    /// </summary>
    [global::Microsoft.VisualStudio.AssetSystem.ServiceConsumptionAttribute]
    internal static Microsoft.VisualStudio.Language.Intellisense.ICompletionBrokerMap CompletionBrokerMap;
    /// <summary>
    /// Static like the completion map, and read on each access by the SignatureHelp property.
    /// </summary>
    [global::Microsoft.VisualStudio.AssetSystem.ServiceConsumptionAttribute]
    internal static Microsoft.VisualStudio.Language.Intellisense.ISignatureHelpBrokerMap SignatureHelpBrokerMap;
    internal static int InitState;
    public EditorKeyProcessorProvider() {
      {
        ToolTipProviderFactory = null;
      };
    }
    public override KeyProcessor GetAssociatedProcessor(IWpfTextView textView) {
      // A new processor for each text view; it keeps only that view.
      return new PowerShellSE.EditorKeyProcessor(textView);
    }
  }

  /// Ctrl+Space and the typing of ". $ - [ : \ / <" start completion, "(" and "," signature help; while completion
  /// is open, Up and Down select, Enter and Tab commit, Escape dismisses and typing filters.
  internal sealed class EditorKeyProcessor : KeyProcessor
  {
    /// <summary>
    /// Used to look up the brokers for this view and to reach its dispatcher.
    /// </summary>
    internal readonly IWpfTextView textView;
    internal EditorKeyProcessor(IWpfTextView textView) { this.textView = textView; }

    /// <summary>
    /// Looked up again on each access rather than stored.
    /// </summary>
    ICompletionBroker Completion { get { return EditorKeyProcessorProvider.CompletionBrokerMap.GetBrokerForTextView(textView); } }
    ISignatureHelpBroker SignatureHelp { get { return EditorKeyProcessorProvider.SignatureHelpBrokerMap.GetBrokerForTextView(textView); } }

    /// Commits the selected completion and lets its provider finish the text.
    internal static void Commit(ICompletionSession session) {
      // The completion is read before Commit, so AfterCommit receives the one that was committed
      // whatever the commit does to the session.
      var completion = session.SelectedCompletion;
      session.Commit();
      // Only a completion whose Source implements ICompletionProviderEx gets AfterCommit; a null
      // selection skips it.
      if (completion != null && completion.Source is Lib.ICompletionProviderEx) ((Lib.ICompletionProviderEx)completion.Source).AfterCommit(session.TextView, completion);
    }

    /// <summary>
    /// Marks handled only the keys it acts on; all other keys go on to later processors.
    /// </summary>
    public override void KeyDown(KeyEventArgs args) {
      // The active session is read once, before any branch.
      var session = Completion.ActiveSession;
      // Modifiers must equal Control exactly, so Ctrl+Shift+Space does not trigger. This branch
      // comes first and triggers even while a session is open.
      if (args.Key == Key.Space && Keyboard.Modifiers == ModifierKeys.Control) {
        Completion.TriggerCompletion();
        args.Handled = true;
      }
      else if (session != null && (args.Key == Key.Up || args.Key == Key.Down)) {
        // The new index is the old one plus or minus one. At index 0, Up gives -1, which is out of
        // range, so the selection stays. With no selection, IndexOf gives -1: Down gives 0 and
        // selects the first item, while Up gives -2 and changes nothing.
        int i = session.Completions.IndexOf(session.SelectedCompletion) + (args.Key == Key.Up ? -1 : 1);
        if (i >= 0 && i < session.Completions.Count) session.SelectedCompletion = session.Completions[i];
        // Runs even when the index was out of range, so the list resyncs with the session.
        ShowSelection(session);
        args.Handled = true;
      }
      else if (session != null && (args.Key == Key.Enter || args.Key == Key.Tab)) { Commit(session); args.Handled = true; }
      else if (session != null && args.Key == Key.Escape) { session.Dismiss(); args.Handled = true; }
    }

    /// <summary>
    /// Acts only when the session's presenter is this file's completion presenter; the list itself
    /// is updated through its view.
    /// </summary>
    static void ShowSelection(ICompletionSession session) {
      if (session.Presenter is CompletionIntellisensePresenter) ((CompletionIntellisensePresenter)session.Presenter)._view.ShowSelection();
    }

    /// Acts once the view has put the typed text in.
    public override void TextInput(TextCompositionEventArgs args) {
      // The text is copied into a local before the deferred call that uses it.
      string text = args.Text;
      // BeginInvoke returns at once. AfterTyping runs later at Input priority on the view's
      // dispatcher.
      textView.VisualElement.Dispatcher.BeginInvoke(DispatcherPriority.Input, new System.Action(() => AfterTyping(text)));
    }

    void AfterTyping(string text) {
      // The completion session is read before the signature help work below.
      var session = Completion.ActiveSession;
      // Typing "(" or "," triggers signature help, and ")" dismisses an active signature help
      // session. Both happen whether or not completion is open.
      if (text == "(" || text == ",") SignatureHelp.TriggerSignatureHelp();
      else if (text == ")" && SignatureHelp.ActiveSession != null) SignatureHelp.ActiveSession.Dismiss();
      // With completion open, typing only filters the list, even for a trigger character. A filter
      // that leaves no completions dismisses the session. With no session, completion starts only
      // when exactly one character among the eight in ".$-[:\\/<" is typed, so a pasted ".x"
      // starts none.
      if (session != null) {
        session.Filter();
        if (session.Completions.Count == 0) session.Dismiss(); else ShowSelection(session);
      }
      else if (text.Length == 1 && ".$-[:\\/<".IndexOf(text[0]) >= 0) Completion.TriggerCompletion();
    }
  }
  
}
namespace PowerShellSE {
  /// <summary>
  /// Only PostprocessMouseMove does anything here: it starts the tooltip timer built in the
  /// constructor. Every other mouse hook is empty.
  /// </summary>
  [System.Serializable]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  internal class EditorMouseBinding : Microsoft.VisualStudio.Text.Editor.IMouseBinding
  {
    internal System.Windows.Threading.DispatcherTimer _timer;
    public EditorMouseBinding(Microsoft.VisualStudio.Text.Editor.IWpfTextView textView, Microsoft.VisualStudio.Text.Adornments.IToolTipProvider toolTipProvider) {
      // ToolTipState is built from the view and the tooltip provider, and its Invoke result is
      // used as the timer.
      _timer = ((System.Windows.Threading.DispatcherTimer)(new Assets.ToolTipHandlers.ToolTipState(textView, toolTipProvider).Invoke()));
    }
    void IMouseBinding.PreprocessMouseEnter(MouseEventArgs e) {
    }
    void IMouseBinding.PostprocessMouseEnter(MouseEventArgs e) {
    }
    void IMouseBinding.PreprocessMouseLeave(MouseEventArgs e) {
    }
    void IMouseBinding.PostprocessMouseLeave(MouseEventArgs e) {
    }
    void IMouseBinding.PreprocessMouseWheel(System.Windows.Input.MouseWheelEventArgs e) {
    }
    void IMouseBinding.PostprocessMouseWheel(System.Windows.Input.MouseWheelEventArgs e) {
    }
    void IMouseBinding.PreprocessMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e) {
    }
    void IMouseBinding.PostprocessMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e) {
    }
    void IMouseBinding.PreprocessMouseLeftButtonUp(System.Windows.Input.MouseButtonEventArgs e) {
    }
    void IMouseBinding.PostprocessMouseLeftButtonUp(System.Windows.Input.MouseButtonEventArgs e) {
    }
    void IMouseBinding.PreprocessMouseRightButtonDown(System.Windows.Input.MouseButtonEventArgs e) {
    }
    void IMouseBinding.PostprocessMouseRightButtonDown(System.Windows.Input.MouseButtonEventArgs e) {
    }
    void IMouseBinding.PreprocessMouseRightButtonUp(System.Windows.Input.MouseButtonEventArgs e) {
    }
    void IMouseBinding.PostprocessMouseRightButtonUp(System.Windows.Input.MouseButtonEventArgs e) {
    }
    void IMouseBinding.PreprocessMouseMove(System.Windows.Input.MouseEventArgs e) {
    }
    void IMouseBinding.PostprocessMouseMove(System.Windows.Input.MouseEventArgs e) {
      {
        // Start is called on every mouse move over the view.
        _timer.Start();
      };
    }
  }
  
}
namespace PowerShellSE {
  /// <summary>
  /// Creates one mouse binding per view, with a tooltip provider for that view.
  /// </summary>
  [System.Serializable]
  [global::Microsoft.VisualStudio.AssetSystem.ExtensionProductionAttribute(typeof(Microsoft.VisualStudio.Text.Editor.IMouseBindingFactoryExtension))]
  [global::Microsoft.FSharp.Core.Sealed]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  internal sealed class EditorMouseBindingFactory : Microsoft.VisualStudio.Text.Editor.MouseBindingFactory
  {
    [global::Microsoft.VisualStudio.AssetSystem.ServiceConsumptionAttribute]
    internal Microsoft.VisualStudio.Text.Adornments.IToolTipProviderFactory ToolTipProviderFactory;
    public EditorMouseBindingFactory() {
      {
        ToolTipProviderFactory = null;
      };
    }
    public override IMouseBinding GetAssociatedMouseBinding(IWpfTextView textView) {
      // ToolTipProviderFactory is null after the constructor and must be set before this is
      // called.
      return new PowerShellSE.EditorMouseBinding(textView, ToolTipProviderFactory.GetToolTipProvider(textView));
    }
  }
  
}
namespace PowerShellSE {
  [System.Serializable]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  public class MultiVisibilityConverter : System.Windows.Data.IMultiValueConverter
  {
    object IMultiValueConverter.Convert(System.Object[] values, System.Type targetType, System.Object parameter, System.Globalization.CultureInfo culture) {
      // The work is done by MultiVisibilityConvert, on a new instance for each call.
      return new Assets.ConverterClosures.MultiVisibilityConvert(values).Invoke();
    }
    object[] IMultiValueConverter.ConvertBack(System.Object values, System.Type[] targetTypes, System.Object parameter, System.Globalization.CultureInfo culture) {
      // Returns null: this converter is one-way.
      return new Assets.ConverterClosures.MultiVisibilityConvertBack().Invoke();
    }
  }
  
}
namespace PowerShellSE {
  [System.Serializable]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  public class ItemMetadataToImageSourceConverter : System.Windows.Data.IValueConverter
  {
    /// <summary>
    /// Static, so all converter instances share one cache. It is created on first use and only
    /// grows, by one entry per distinct IconDescription.
    /// </summary>
    internal static System.Collections.Generic.Dictionary<Microsoft.VisualStudio.Language.Intellisense.IconDescription, System.Object> IconsCache;
    /// <summary>
    /// While this is null, Convert returns null and caches nothing.
    /// </summary>
    internal static System.Func<Microsoft.VisualStudio.Language.Intellisense.IconDescription, System.Windows.Media.ImageSource> MapIconDescriptionMethod;
    object IValueConverter.Convert(System.Object value, System.Type targetType, System.Object parameter, System.Globalization.CultureInfo culture) {
      // The work is done by ItemMetadataImageConvert, on a new instance for each call.
      return new Assets.ConverterClosures.ItemMetadataImageConvert(value).Invoke();
    }
    object IValueConverter.ConvertBack(System.Object value, System.Type targetTypes, System.Object parameter, System.Globalization.CultureInfo culture) {
      return new Assets.ConverterClosures.ItemMetadataImageConvertBack().Invoke();
    }
  }
  
}
namespace PowerShellSE {
  [System.Serializable]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  public class LocalValueToStringConverter : System.Windows.Data.IValueConverter
  {
    object IValueConverter.Convert(System.Object value, System.Type targetType, System.Object parameter, System.Globalization.CultureInfo culture) {
      // The work is done by LocalValueStringConvert, on a new instance for each call.
      return new Assets.ConverterClosures.LocalValueStringConvert(value).Invoke();
    }
    object IValueConverter.ConvertBack(System.Object value, System.Type targetType, System.Object parameter, System.Globalization.CultureInfo culture) {
      // Binding.DoNothing leaves the source value unchanged.
      return System.Windows.Data.Binding.DoNothing;
    }
  }
  
}
namespace PowerShellSE {
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]
  internal static class Entry
  {
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static System.IDisposable SharedDisposable { get { return Assets.EntryStatics.SharedDisposable; } }
  }
  
}
namespace Assets {
  internal static class EntryStatics
  {
    internal static System.IDisposable SharedDisposable;
  }

  /// <summary>
  /// Holds the conversion logic of the converters; each is built with its input for one call.
  /// </summary>
  internal static class ConverterClosures
  {
    /// Visible when every value is true or Visible, else Collapsed.
    internal sealed class MultiVisibilityConvert {
      public object[] values;
      internal MultiVisibilityConvert(object[] values) { this.values = values; }
      internal object Invoke() {
        // For example, {true, Visibility.Visible} gives Visible, while {true, "x"}, {false} or
        // {Visibility.Hidden} give Collapsed. An empty array gives Visible.
        foreach (var v in values) if (!(v is bool && (bool)v) && !(v is Visibility && (Visibility)v == Visibility.Visible)) return Visibility.Collapsed;
        return Visibility.Visible;
      }
    }

    /// One-way: the visibility is not taken back.
    internal sealed class MultiVisibilityConvertBack {
      internal object[] Invoke() { return null; }
    }

    /// The icon of a completion's IconDescription, through the platform's mapper, cached per description.
    internal sealed class ItemMetadataImageConvert {
      public object value;
      internal ItemMetadataImageConvert(object value) { this.value = value; }
      internal object Invoke() {
        var map = PowerShellSE.ItemMetadataToImageSourceConverter.MapIconDescriptionMethod;
        // Any value that is not an IconDescription, or a missing mapper, gives null.
        if (!(value is IconDescription) || map == null) return null;
        var cache = PowerShellSE.ItemMetadataToImageSourceConverter.IconsCache ?? (PowerShellSE.ItemMetadataToImageSourceConverter.IconsCache = new Dictionary<IconDescription, object>());
        object image;
        // Only a cache miss calls the mapper. Its result is stored even when null, so a
        // description that maps to null is not mapped again.
        if (!cache.TryGetValue((IconDescription)value, out image)) cache[(IconDescription)value] = image = map((IconDescription)value);
        return image;
      }
    }

    internal sealed class ItemMetadataImageConvertBack {
      internal object Invoke() { return Binding.DoNothing; }
    }

    /// A local's value as the Locals window shows it: $null, a string as is, the first items of a collection.
    internal sealed class LocalValueStringConvert {
      public object value;
      internal LocalValueStringConvert(object value) { this.value = value; }
      internal object Invoke() {
        // A PSObject is unwrapped to its BaseObject, so the wrapped value decides which branch
        // below is taken.
        var v = value is System.Management.Automation.PSObject ? ((System.Management.Automation.PSObject)value).BaseObject : value;
        if (v == null) return "$null";
        // Strings are enumerable but are shown whole; any other non-enumerable value uses its
        // ToString.
        if (v is string || !(v is IEnumerable)) return v.ToString();
        var items = new List<string>();
        // At most ten items are shown, then "..." when more remain. For 1..12 the result is "{1,
        // 2, ..., 10, ...}". Exactly ten items give no "...", and an empty collection gives "{}".
        // Null items show as $null.
        foreach (var item in (IEnumerable)v) { if (items.Count == 10) { items.Add("..."); break; } items.Add(item == null ? "$null" : item.ToString()); }
        return "{" + string.Join(", ", items) + "}";
      }
    }
  }
}
