/*
 * Adapts WPF events to F# function values. Adder and remover classes are F# functions that attach
 * or detach a given delegate on one fixed Selector or RepeatButton. The factory classes turn a
 * curried callback, taking sender and then event args, into a WPF delegate by wrapping it in a
 * forwarder object whose Invoke has the delegate's signature. The closures at the end hold the
 * signature-help and completion behaviour: stepping through signatures, keeping the navigation
 * buttons' enabled state in step, and selecting and committing completions. A caller builds a
 * delegate with a factory, passes it to the adder, and must later hand that same delegate to the
 * matching remover.
 */
using System;
using Microsoft.FSharp.Core;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;

namespace Assets
{
    internal static class EventBindings
    {
        /// <summary>
        /// Feeds a Backspace key-down into WPF's input pipeline so it reaches the focused element
        /// as if typed; the Unit argument is ignored and only lets F# code call this with ().
        /// </summary>
        internal static void SimulateKeyDown(Unit unitVar0)
        {
            // The routed event is set here because a new KeyEventArgs names none, and ProcessInput
            // raises the event the args name; the timestamp is 0.
            KeyEventArgs e = new KeyEventArgs(Keyboard.PrimaryDevice, Keyboard.PrimaryDevice.ActiveSource, 0, System.Windows.Input.Key.Back) { RoutedEvent = Keyboard.KeyDownEvent };
            InputManager.Current.ProcessInput(e);
        }

        /// <summary>
        /// Subscribes a mouse handler to the captured Selector's PreviewMouseDown, the tunnelling
        /// event that is raised before the bubbling MouseDown.
        /// </summary>
        internal class PreviewMouseDownAdder : FSharpFunc<MouseButtonEventHandler, Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Selector eventTarget;
            internal PreviewMouseDownAdder(Selector eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            /// <summary>
            /// Returns null because that is how the F# unit value is represented at run time; the
            /// same holds for every Invoke here that returns Unit.
            /// </summary>
            public override Unit Invoke(MouseButtonEventHandler eventDelegate)
            {
                eventTarget.PreviewMouseDown += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Detaches a delegate from PreviewMouseDown; removal matches by delegate equality, so it
        /// only takes effect when given the very delegate passed to PreviewMouseDownAdder, since
        /// each factory call builds a new forwarder target.
        /// </summary>
        internal class PreviewMouseDownRemover : FSharpFunc<MouseButtonEventHandler, Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Selector eventTarget;
            internal PreviewMouseDownRemover(Selector eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(MouseButtonEventHandler eventDelegate)
            {
                eventTarget.PreviewMouseDown -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Holds a curried F# callback and exposes Invoke with the (sender, args) shape a
        /// MouseButtonEventHandler needs, so the callback can be bound to a WPF event.
        /// </summary>
        [Serializable]
        internal sealed class PreviewMouseForwarder
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<MouseButtonEventArgs, Unit>> callback;
            public PreviewMouseForwarder(FSharpFunc<object, FSharpFunc<MouseButtonEventArgs, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object sender, MouseButtonEventArgs e)
            {
                // InvokeFast passes both arguments in one call when the callback is an optimized
                // two-argument closure, and otherwise applies sender first and then the args to
                // the function it returns.
                FSharpFunc<object, MouseButtonEventArgs>.InvokeFast<Unit>(this.callback, sender, e);
            }
        }

        /// <summary>
        /// Turns a curried callback into a MouseButtonEventHandler; each call wraps it in a fresh
        /// forwarder, so two calls with the same callback give delegates that do not compare equal.
        /// </summary>
        [Serializable]
        internal class PreviewMouseHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<MouseButtonEventArgs, Unit>>, MouseButtonEventHandler>
        {
            internal PreviewMouseHandlerFactory()
            {
            }

            public override MouseButtonEventHandler Invoke(FSharpFunc<object, FSharpFunc<MouseButtonEventArgs, Unit>> callback)
            {
                return new MouseButtonEventHandler(new EventBindings.PreviewMouseForwarder(callback).Invoke);
            }
        }

        /// <summary>
        /// Attaches a handler to the captured Selector's MouseDoubleClick, which Control raises on
        /// the second press of a double click.
        /// </summary>
        internal class MouseDoubleClickAdder : FSharpFunc<MouseButtonEventHandler, Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Selector eventTarget;
            internal MouseDoubleClickAdder(Selector eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(MouseButtonEventHandler eventDelegate)
            {
                eventTarget.MouseDoubleClick += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Counterpart of MouseDoubleClickAdder; it needs the same delegate instance to detach it.
        /// </summary>
        internal class MouseDoubleClickRemover : FSharpFunc<MouseButtonEventHandler, Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Selector eventTarget;
            internal MouseDoubleClickRemover(Selector eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(MouseButtonEventHandler eventDelegate)
            {
                eventTarget.MouseDoubleClick -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Same adaptation as PreviewMouseForwarder, kept as its own type for the double-click
        /// handlers built by MouseHandlerFactory.
        /// </summary>
        [Serializable]
        internal sealed class MouseForwarder
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<MouseButtonEventArgs, Unit>> callback;
            public MouseForwarder(FSharpFunc<object, FSharpFunc<MouseButtonEventArgs, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object sender, MouseButtonEventArgs e)
            {
                FSharpFunc<object, MouseButtonEventArgs>.InvokeFast<Unit>(this.callback, sender, e);
            }
        }

        /// <summary>
        /// Wraps each callback in a new MouseForwarder; keep the returned delegate if it must be
        /// removed later.
        /// </summary>
        [Serializable]
        internal class MouseHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<MouseButtonEventArgs, Unit>>, MouseButtonEventHandler>
        {
            internal MouseHandlerFactory()
            {
            }

            public override MouseButtonEventHandler Invoke(FSharpFunc<object, FSharpFunc<MouseButtonEventArgs, Unit>> callback)
            {
                return new MouseButtonEventHandler(new EventBindings.MouseForwarder(callback).Invoke);
            }
        }

        /// <summary>
        /// Attaches a key handler to the Selector's PreviewKeyDown, which tunnels down before the
        /// bubbling KeyDown is raised.
        /// </summary>
        internal class PreviewKeyDownAdder : FSharpFunc<KeyEventHandler, Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Selector eventTarget;
            internal PreviewKeyDownAdder(Selector eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(KeyEventHandler eventDelegate)
            {
                eventTarget.PreviewKeyDown += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Detaches from PreviewKeyDown; removing a delegate that was never attached is a no-op
        /// rather than an error.
        /// </summary>
        internal class PreviewKeyDownRemover : FSharpFunc<KeyEventHandler, Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Selector eventTarget;
            internal PreviewKeyDownRemover(Selector eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(KeyEventHandler eventDelegate)
            {
                eventTarget.PreviewKeyDown -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Adapts a curried key callback to the KeyEventHandler shape; setting e.Handled inside the
        /// callback is seen by later handlers because the same args object is passed through.
        /// </summary>
        [Serializable]
        internal sealed class KeyEventForwarder
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<KeyEventArgs, Unit>> callback;
            public KeyEventForwarder(FSharpFunc<object, FSharpFunc<KeyEventArgs, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object sender, KeyEventArgs e)
            {
                FSharpFunc<object, KeyEventArgs>.InvokeFast<Unit>(this.callback, sender, e);
            }
        }

        /// <summary>
        /// Each call yields a distinct KeyEventHandler around a new KeyEventForwarder.
        /// </summary>
        [Serializable]
        internal class KeyEventHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<KeyEventArgs, Unit>>, KeyEventHandler>
        {
            internal KeyEventHandlerFactory()
            {
            }

            public override KeyEventHandler Invoke(FSharpFunc<object, FSharpFunc<KeyEventArgs, Unit>> callback)
            {
                return new KeyEventHandler(new EventBindings.KeyEventForwarder(callback).Invoke);
            }
        }

        /// <summary>
        /// Attaches to Click of the captured RepeatButton, which raises Click repeatedly while
        /// held, so holding the button can run the handler many times.
        /// </summary>
        internal class PrevButtonClickAdder : FSharpFunc<RoutedEventHandler, Unit>
        {
            public RepeatButton _prev;
            internal PrevButtonClickAdder(RepeatButton _prev)
            {
                this._prev = _prev;
            }

            public override Unit Invoke(RoutedEventHandler eventDelegate)
            {
                _prev.Click += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Detaches from the same RepeatButton's Click; it needs the delegate that was attached.
        /// </summary>
        internal class PrevButtonClickRemover : FSharpFunc<RoutedEventHandler, Unit>
        {
            public RepeatButton _prev;
            internal PrevButtonClickRemover(RepeatButton _prev)
            {
                this._prev = _prev;
            }

            public override Unit Invoke(RoutedEventHandler eventDelegate)
            {
                _prev.Click -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Adapts a curried routed-event callback to RoutedEventHandler.
        /// </summary>
        [Serializable]
        internal sealed class RoutedEventForwarder
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<RoutedEventArgs, Unit>> callback;
            public RoutedEventForwarder(FSharpFunc<object, FSharpFunc<RoutedEventArgs, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object sender, RoutedEventArgs e)
            {
                FSharpFunc<object, RoutedEventArgs>.InvokeFast<Unit>(this.callback, sender, e);
            }
        }

        /// <summary>
        /// Builds a RoutedEventHandler over a new RoutedEventForwarder on each call.
        /// </summary>
        [Serializable]
        internal class RoutedEventHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<RoutedEventArgs, Unit>>, RoutedEventHandler>
        {
            internal RoutedEventHandlerFactory()
            {
            }

            public override RoutedEventHandler Invoke(FSharpFunc<object, FSharpFunc<RoutedEventArgs, Unit>> callback)
            {
                return new RoutedEventHandler(new EventBindings.RoutedEventForwarder(callback).Invoke);
            }
        }

        /// <summary>
        /// Same as PrevButtonClickAdder but for the RepeatButton held in _next.
        /// </summary>
        internal class NextButtonClickAdder : FSharpFunc<RoutedEventHandler, Unit>
        {
            public RepeatButton _next;

            internal NextButtonClickAdder(RepeatButton _next)
            {
                this._next = _next;
            }

            public override Unit Invoke(RoutedEventHandler eventDelegate)
            {
                _next.Click += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Detaches from the next button's Click; the delegate must be the one given to
        /// NextButtonClickAdder.
        /// </summary>
        internal class NextButtonClickRemover : FSharpFunc<RoutedEventHandler, Unit>
        {
            public RepeatButton _next;
            internal NextButtonClickRemover(RepeatButton _next)
            {
                this._next = _next;
            }

            public override Unit Invoke(RoutedEventHandler eventDelegate)
            {
                _next.Click -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Same shape and behaviour as RoutedEventForwarder; RoutedEventBridgeFactory builds
        /// delegates over it.
        /// </summary>
        [Serializable]
        internal sealed class RoutedEventBridge
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<RoutedEventArgs, Unit>> callback;
            public RoutedEventBridge(FSharpFunc<object, FSharpFunc<RoutedEventArgs, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object sender, RoutedEventArgs e)
            {
                FSharpFunc<object, RoutedEventArgs>.InvokeFast<Unit>(this.callback, sender, e);
            }
        }

        /// <summary>
        /// A separate factory producing RoutedEventHandler delegates over RoutedEventBridge
        /// instances, one new bridge per call.
        /// </summary>
        [Serializable]
        internal class RoutedEventBridgeFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<RoutedEventArgs, Unit>>, RoutedEventHandler>
        {
            internal RoutedEventBridgeFactory()
            {
            }

            public override RoutedEventHandler Invoke(FSharpFunc<object, FSharpFunc<RoutedEventArgs, Unit>> callback)
            {
                return new RoutedEventHandler(new EventBindings.RoutedEventBridge(callback).Invoke);
            }
        }

        /// <summary>
        /// Attaches to the Selector's SelectionChanged, which is raised whenever the selection
        /// changes, including changes made in code such as by the closures below.
        /// </summary>
        internal class SelectionChangedAdder : FSharpFunc<SelectionChangedEventHandler, Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Selector eventTarget;
            internal SelectionChangedAdder(Selector eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(SelectionChangedEventHandler eventDelegate)
            {
                this.eventTarget.SelectionChanged += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Detaches a SelectionChanged delegate previously attached with SelectionChangedAdder.
        /// </summary>
        internal class SelectionChangedRemover : FSharpFunc<SelectionChangedEventHandler, Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Selector eventTarget;
            internal SelectionChangedRemover(Selector eventTarget)
            {
                this.eventTarget = eventTarget;
            }
            public override Unit Invoke(SelectionChangedEventHandler eventDelegate)
            {
                this.eventTarget.SelectionChanged -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Adapts a curried selection callback to SelectionChangedEventHandler.
        /// </summary>
        [Serializable]
        internal sealed class SelectionChangedForwarder
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<SelectionChangedEventArgs, Unit>> callback;
            public SelectionChangedForwarder(FSharpFunc<object, FSharpFunc<SelectionChangedEventArgs, Unit>> callback)
            {
                this.callback = callback;
            }
            internal void Invoke(object sender, SelectionChangedEventArgs e)
            {
                FSharpFunc<object, SelectionChangedEventArgs>.InvokeFast<Unit>(this.callback, sender, e);
            }
        }

        /// <summary>
        /// Wraps each callback in a new SelectionChangedForwarder.
        /// </summary>
        [Serializable]
        internal class SelectionChangedHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<SelectionChangedEventArgs, Unit>>, SelectionChangedEventHandler>
        {
            internal SelectionChangedHandlerFactory()
            {
            }

            public override SelectionChangedEventHandler Invoke(FSharpFunc<object, FSharpFunc<SelectionChangedEventArgs, Unit>> callback)
            {
                return new SelectionChangedEventHandler(new EventBindings.SelectionChangedForwarder(callback).Invoke);
            }
        }

        /// Signature help's previous button: selects the signature before the selected one.
        internal class PrevButtonClickClosure : FSharpFunc<RoutedEventArgs, Unit>
        {
            public PowerShellSE.Ps1SignatureIntellisenseView view;
            internal PrevButtonClickClosure(PowerShellSE.Ps1SignatureIntellisenseView view) { this.view = view; }

            public override Unit Invoke(RoutedEventArgs e)
            {
                // The guard stops at the first item: from index 2 this selects 1, and at 0, or at
                // -1 with nothing selected, it does nothing.
                if (view.Selector.SelectedIndex > 0) view.Selector.SelectedIndex--;
                return null;
            }
        }

        /// Signature help's next button: selects the signature after the selected one.
        internal class NextButtonClickClosure : FSharpFunc<RoutedEventArgs, Unit>
        {
            public PowerShellSE.Ps1SignatureIntellisenseView view;
            internal NextButtonClickClosure(PowerShellSE.Ps1SignatureIntellisenseView view) { this.view = view; }

            public override Unit Invoke(RoutedEventArgs e)
            {
                // With 3 items the last index is 2, so from 1 this selects 2 and from 2 nothing
                // changes; an empty list gives a bound of -1, so nothing happens.
                if (view.Selector.SelectedIndex < view.Selector.Items.Count - 1) view.Selector.SelectedIndex++;
                return null;
            }
        }

        /// The selected signature becomes the session's; the buttons are enabled while there is one before or after it.
        internal class SignListSelectionClosure : FSharpFunc<SelectionChangedEventArgs, Unit>
        {
            public PowerShellSE.Ps1SignatureIntellisenseView view;
            public RepeatButton prev;
            public RepeatButton next;
            internal SignListSelectionClosure(PowerShellSE.Ps1SignatureIntellisenseView view, RepeatButton prev, RepeatButton next) { this.view = view; this.prev = prev; this.next = next; }

            /// <summary>
            /// Button and key navigation only change SelectedIndex; when this is attached to
            /// SelectionChanged, it is what carries that change on to the session.
            /// </summary>
            public override Unit Invoke(SelectionChangedEventArgs e)
            {
                var s = view.Selector;
                // The type test skips null and non-signature items, so clearing the selection
                // leaves the session's signature as it was.
                if (s.SelectedItem is Microsoft.VisualStudio.Language.Intellisense.ISignature) view.session.SelectedSignature = (Microsoft.VisualStudio.Language.Intellisense.ISignature)s.SelectedItem;
                // With 3 items, index 0 disables previous and enables next, and index 2 does the
                // reverse; an empty list (index -1, bound -1) disables both.
                prev.IsEnabled = s.SelectedIndex > 0;
                next.IsEnabled = s.SelectedIndex < s.Items.Count - 1;
                return null;
            }
        }

        /// Keys of the editor while signature help is open: Up and Down change the signature, Escape closes it.
        internal sealed class KeyDownHandlerClosure
        {
            /// <summary>
            /// Not an FSharpFunc: its Invoke already has the KeyEventHandler signature, so it can
            /// be bound directly as a delegate.
            /// </summary>
            public PowerShellSE.Ps1SignatureIntellisensePresenter presenter;
            internal KeyDownHandlerClosure(PowerShellSE.Ps1SignatureIntellisensePresenter presenter) { this.presenter = presenter; }

            internal void Invoke(object sender, KeyEventArgs e)
            {
                // Reads the list through the presenter's _view, so that must be set before any key
                // arrives.
                var s = presenter._view.Selector;
                // Up at the first signature or Down at the last is left unhandled and passes on to
                // the editor; Escape always ends the session and is consumed.
                if (e.Key == Key.Up && s.SelectedIndex > 0) { s.SelectedIndex--; e.Handled = true; }
                else if (e.Key == Key.Down && s.SelectedIndex < s.Items.Count - 1) { s.SelectedIndex++; e.Handled = true; }
                else if (e.Key == Key.Escape) { presenter.session.Dismiss(); e.Handled = true; }
            }
        }

        /// A click in the completion list selects the item under the mouse.
        internal class CompletionMouseDownClosure : FSharpFunc<MouseButtonEventArgs, Unit>
        {
            public PowerShellSE.CompletionIntellisenseView view;
            internal CompletionMouseDownClosure(PowerShellSE.CompletionIntellisenseView view) { this.view = view; }

            public override Unit Invoke(MouseButtonEventArgs e)
            {
                // ContainerFromElement walks up from the clicked element to the Selector's item
                // container, giving null for clicks outside any item, such as on a scrollbar; then
                // the selection is unchanged.
                var item = ItemsControl.ContainerFromElement(view.Selector, (DependencyObject)e.OriginalSource) as FrameworkElement;
                // An item whose DataContext is not an ICompletion sets the session's selection to
                // null rather than leaving it as it was.
                if (item != null) view.session.SelectedCompletion = item.DataContext as Microsoft.VisualStudio.Language.Intellisense.ICompletion;
                return null;
            }
        }

        /// A double click in the completion list commits the selected item.
        internal class CompletionDoubleClickClosure : FSharpFunc<MouseButtonEventArgs, Unit>
        {
            public PowerShellSE.CompletionIntellisenseView view;
            internal CompletionDoubleClickClosure(PowerShellSE.CompletionIntellisenseView view) { this.view = view; }

            public override Unit Invoke(MouseButtonEventArgs e)
            {
                // Commits whatever the session has selected; on a double click that is the item
                // chosen by the preceding mouse-down, when CompletionMouseDownClosure is attached.
                PowerShellSE.EditorKeyProcessor.Commit(view.session);
                return null;
            }
        }

        /// Keys in the completion list: Enter and Tab commit, Escape dismisses.
        internal class CompletionKeyDownClosure : FSharpFunc<KeyEventArgs, Unit>
        {
            public PowerShellSE.CompletionIntellisenseView view;
            internal CompletionKeyDownClosure(PowerShellSE.CompletionIntellisenseView view) { this.view = view; }

            public override Unit Invoke(KeyEventArgs e)
            {
                // Marking Enter and Tab handled keeps later handlers from acting on them after the
                // commit; other keys are left unhandled and pass through.
                if (e.Key == Key.Enter || e.Key == Key.Tab) { PowerShellSE.EditorKeyProcessor.Commit(view.session); e.Handled = true; }
                else if (e.Key == Key.Escape) { view.session.Dismiss(); e.Handled = true; }
                return null;
            }
        }
    }
}
