/*
 * Wraps WPF events and routed commands so that curried F# callbacks can handle them, and holds a
 * small XML name type. Adder and Remover classes each store a TextBox or Window and attach or
 * detach whatever delegate they are given on one event. Factory classes turn a curried callback
 * (sender, then args) into a standard WPF delegate through an Invoker object. Registrar classes
 * bind a command to a handler on every Button that forwards to DialogWindow.OnExecute or
 * HitCountDialog.OnExecute. HandleDialogExecuted maps the dialog's type and the executed command
 * to a DialogResult, then closes the window.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.FSharp.Core;
using Microsoft.VisualStudio.Text.Editor;
using PowerShellSE;

namespace PowerShellSE {
    internal static partial class Dialogs {
        [Serializable]
        internal partial class DialogCloseAction : FSharpFunc<Unit, Unit> {
            /// <summary>
            /// Dialog captured when the closure is built; the closure's Invoke reads it later.
            /// </summary>
            public DialogWindow Dialog;
            internal DialogCloseAction(DialogWindow dialog) {
                this.Dialog = dialog;
            }
        }
        [Serializable]
        [CompilerGenerated]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        internal sealed class DigitCharPredicate {
            public DigitCharPredicate() {
            }
            /// <summary>
            /// char.IsDigit accepts any Unicode decimal digit, not only ASCII '0' to '9', so this
            /// check lets through digits from other scripts.
            /// </summary>
            internal bool Invoke(char c) {
                return char.IsDigit(c);
            }
        }
        /// <summary>
        /// Event accessor used from F# to subscribe a handler to the stored TextBox's
        /// PreviewTextInput. Detaching later works only with the same delegate instance that was
        /// attached here.
        /// </summary>
        internal class PreviewTextInputAdder : FSharpFunc<TextCompositionEventHandler, Unit> {
            public TextBox TargetTextBox;
            internal PreviewTextInputAdder(TextBox tb) {
                this.TargetTextBox = tb;
            }
            public override Unit Invoke(TextCompositionEventHandler eventDelegate) {
                TargetTextBox.PreviewTextInput += eventDelegate;
                // Compiled F# represents the unit value as null, so returning null is the normal
                // unit result.
                return null;
            }
        }
        /// <summary>
        /// Counterpart of PreviewTextInputAdder. Passing a delegate that is not currently attached
        /// leaves the event unchanged.
        /// </summary>
        internal class PreviewTextInputRemover : FSharpFunc<TextCompositionEventHandler, Unit> {
            public TextBox TargetTextBox;
            internal PreviewTextInputRemover(TextBox tb) {
                this.TargetTextBox = tb;
            }
            public override Unit Invoke(TextCompositionEventHandler eventDelegate) {
                TargetTextBox.PreviewTextInput -= eventDelegate;
                return null;
            }
        }
        [Serializable]
        [CompilerGenerated]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        internal sealed class TextCompositionHandlerInvoker {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<TextCompositionEventArgs, Unit>> callback;
            public TextCompositionHandlerInvoker(FSharpFunc<object, FSharpFunc<TextCompositionEventArgs, Unit>> callback) {
                this.callback = callback;
            }
            internal void Invoke(object sender, TextCompositionEventArgs e) {
                // InvokeFast supplies both arguments in one call when the callback is an optimized
                // two-argument closure; otherwise it applies them one at a time.
                FSharpFunc<object, TextCompositionEventArgs>.InvokeFast<Unit>(callback, sender, e);
            }
        }
        [Serializable]
        internal class TextCompositionHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<TextCompositionEventArgs, Unit>>, TextCompositionEventHandler> {
            internal TextCompositionHandlerFactory() {
            }
            public override TextCompositionEventHandler Invoke(FSharpFunc<object, FSharpFunc<TextCompositionEventArgs, Unit>> callback) {
                // Each call builds a new invoker, so two calls with the same callback yield
                // delegates that compare unequal. A caller must keep the returned delegate if it
                // intends to detach it later.
                return new TextCompositionEventHandler(new Dialogs.TextCompositionHandlerInvoker(callback).Invoke);
            }
        }
        internal partial class TextViewTextBoxClosure : FSharpFunc<TextCompositionEventArgs, Unit> {
            /// <summary>
            /// view and TargetTextBox are captured state for a text-input handler; its Invoke body
            /// is defined elsewhere in the partial class.
            /// </summary>
            public IWpfTextView view;
            public TextBox TargetTextBox;
            internal TextViewTextBoxClosure(IWpfTextView view, TextBox tb) {
                this.view = view;
                this.TargetTextBox = tb;
            }
        }
        [CompilerGenerated]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        internal sealed class TextViewBinding {
            public IWpfTextView view;
            public TextBox TargetTextBox;
            /// <summary>
            /// Plain holder pairing a text view with a TextBox; it carries no behaviour of its own.
            /// </summary>
            public TextViewBinding(IWpfTextView view, TextBox tb) {
                this.view = view;
                this.TargetTextBox = tb;
            }
        }
        internal class LoadedHandlerAdder : FSharpFunc<RoutedEventHandler, Unit> {
            public TextBox TargetTextBox;
            internal LoadedHandlerAdder(TextBox tb) {
                this.TargetTextBox = tb;
            }
            /// <summary>
            /// Subscribes to Loaded on the stored TextBox; Loaded fires each time the element is
            /// loaded into the visual tree, so a handler added here can run more than once.
            /// </summary>
            public override Unit Invoke(RoutedEventHandler eventDelegate) {
                TargetTextBox.Loaded += eventDelegate;
                return null;
            }
        }
        internal class LoadedHandlerRemover : FSharpFunc<RoutedEventHandler, Unit> {
            public TextBox TargetTextBox;
            internal LoadedHandlerRemover(TextBox tb) {
                this.TargetTextBox = tb;
            }
            public override Unit Invoke(RoutedEventHandler eventDelegate) {
                // Removal matches by delegate equality, so the same instance produced by
                // RoutedHandlerFactory must be passed here.
                TargetTextBox.Loaded -= eventDelegate;
                return null;
            }
        }
        [Serializable]
        [CompilerGenerated]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        internal sealed class RoutedHandlerInvoker {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<RoutedEventArgs, Unit>> callback;
            public RoutedHandlerInvoker(FSharpFunc<object, FSharpFunc<RoutedEventArgs, Unit>> callback) {
                this.callback = callback;
            }
            internal void Invoke(object sender, RoutedEventArgs e) {
                // Same two-argument dispatch as TextCompositionHandlerInvoker, for routed events
                // such as Loaded.
                FSharpFunc<object, RoutedEventArgs>.InvokeFast<Unit>(callback, sender, e);
            }
        }
        [Serializable]
        internal class RoutedHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<RoutedEventArgs, Unit>>, RoutedEventHandler> {
            internal RoutedHandlerFactory() {
            }
            public override RoutedEventHandler Invoke(FSharpFunc<object, FSharpFunc<RoutedEventArgs, Unit>> callback) {
                // Returns a fresh RoutedEventHandler bound to a new invoker around the callback.
                return new RoutedEventHandler(new Dialogs.RoutedHandlerInvoker(callback).Invoke);
            }
        }
        internal partial class LoadedTextBoxClosure : FSharpFunc<RoutedEventArgs, Unit> {
            /// <summary>
            /// TextBox captured for a Loaded handler whose Invoke is defined in another part of
            /// this partial class.
            /// </summary>
            public TextBox TargetTextBox;
            internal LoadedTextBoxClosure(TextBox tb) {
                this.TargetTextBox = tb;
            }
        }
    }
}
namespace Assets {
    internal static partial class DialogCommandBindings {
        internal static int StaticInitState;
        /// <summary>
        /// Executed handler shared by the dialog buttons. Marking the event handled stops it from
        /// routing further. The command parameter must be the DialogWindow being answered, because
        /// it is unboxed to that type before anything else is read.
        /// </summary>
        internal static void HandleDialogExecuted(ExecutedRoutedEventArgs e, Unit unitVar) {
            e.Handled = true;
            DialogWindow dialogWindow = LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<DialogWindow>(e.Parameter);
            DialogType type = dialogWindow.Type;
            ICommand command = e.Command;
            // A command counts only if it is valid for the dialog type; any other combination
            // falls to Cancel. Example: a YesNoCancel dialog receiving OKCommand matches no branch
            // and gets Cancel, while an Ok dialog receiving CancelCommand also ends in the final
            // else with Cancel. The integers are the static-initialization stages each command
            // field needs.
            if ((type == DialogType.OkCancel || type == DialogType.Ok) && IsCommand(command, 2, DialogWindow.OKCommand)) {
                dialogWindow.Result = DialogResult.OK;
            } else if (type == DialogType.YesNoCancel && IsCommand(command, 4, DialogWindow.YesCommand)) {
                dialogWindow.Result = DialogResult.Yes;
            } else if ((type == DialogType.OkCancel || type == DialogType.YesNoCancel) && IsCommand(command, 3, DialogWindow.CancelCommand)) {
                dialogWindow.Result = DialogResult.Cancel;
            } else if (type == DialogType.YesNoCancel && IsCommand(command, 5, DialogWindow.NoCommand)) {
                dialogWindow.Result = DialogResult.No;
            } else {
                dialogWindow.Result = DialogResult.Cancel;
            }
            // Result is set before closing, so code that runs once the window has closed reads the
            // chosen value.
            dialogWindow.Window.Close();
        }
        /// <summary>
        /// Raises the F# static-initialization failure if DialogWindow's static init counter has
        /// not reached requiredInitState. Otherwise it compares with F# generic equality, which for
        /// command objects comes down to their Equals.
        /// </summary>
        private static bool IsCommand(ICommand command, int requiredInitState, ICommand expected) {
            if (DialogWindow.staticInitState < requiredInitState) {
                LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
            }
            return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<ICommand>(command, expected);
        }
        /// <summary>
        /// Subscribes a handler to the window's MouseLeftButtonDown; paired with
        /// WindowMouseDownRemover for detaching.
        /// </summary>
        internal class WindowMouseDownAdder : FSharpFunc<MouseButtonEventHandler, Unit> {
            public Window win;
            internal WindowMouseDownAdder(Window win) {
                this.win = win;
            }
            public override Unit Invoke(MouseButtonEventHandler eventDelegate) {
                win.MouseLeftButtonDown += eventDelegate;
                return null;
            }
        }
        internal class WindowMouseDownRemover : FSharpFunc<MouseButtonEventHandler, Unit> {
            public Window win;
            internal WindowMouseDownRemover(Window win) {
                this.win = win;
            }
            public override Unit Invoke(MouseButtonEventHandler eventDelegate) {
                // Removal uses delegate equality, so pass the same delegate instance that was
                // added.
                win.MouseLeftButtonDown -= eventDelegate;
                return null;
            }
        }
        [Serializable]
        [CompilerGenerated]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        internal sealed class DialogMouseDownInvoker {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<MouseButtonEventArgs, Unit>> callback;
            public DialogMouseDownInvoker(FSharpFunc<object, FSharpFunc<MouseButtonEventArgs, Unit>> callback) {
                this.callback = callback;
            }
            internal void Invoke(object sender, MouseButtonEventArgs e) {
                // Calls the curried mouse callback with sender and args in one step through
                // InvokeFast.
                FSharpFunc<object, MouseButtonEventArgs>.InvokeFast<Unit>(callback, sender, e);
            }
        }
        [Serializable]
        internal class DialogMouseDownFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<MouseButtonEventArgs, Unit>>, MouseButtonEventHandler> {
            internal DialogMouseDownFactory() {
            }
            public override MouseButtonEventHandler Invoke(FSharpFunc<object, FSharpFunc<MouseButtonEventArgs, Unit>> callback) {
                // Builds a new delegate per call; keep the result if it will later be passed to
                // WindowMouseDownRemover.
                return new MouseButtonEventHandler(new DialogMouseDownInvoker(callback).Invoke);
            }
        }
        internal partial class DialogMouseDownClosure : FSharpFunc<MouseButtonEventArgs, Unit> {
            /// <summary>
            /// Window captured for a mouse-down handler whose Invoke is defined elsewhere in this
            /// partial class.
            /// </summary>
            public Window win;
            internal DialogMouseDownClosure(Window win) {
                this.win = win;
            }
        }
        [Serializable]
        [CompilerGenerated]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        internal sealed class DialogExecuteHandler {
            public DialogExecuteHandler() {
            }
            internal void Invoke(object sender, ExecutedRoutedEventArgs e) {
                // Stateless forwarder; each registration creating its own instance has no effect
                // on behaviour.
                DialogWindow.OnExecute(sender, e);
            }
        }
        [Serializable]
        internal class DialogCommandRegistrar : FSharpFunc<ICommand, Unit> {
            internal DialogCommandRegistrar() {
            }
            /// <summary>
            /// A class command binding applies to every Button in the process, not only to buttons
            /// inside dialogs. CommandManager has no call to remove class bindings, so each call
            /// here adds a binding that lasts for the process's lifetime.
            /// </summary>
            public override Unit Invoke(ICommand cmd) {
                CommandManager.RegisterClassCommandBinding(typeof(Button), new CommandBinding(cmd, new ExecutedRoutedEventHandler(new DialogCommandBindings.DialogExecuteHandler().Invoke)));
                return null;
            }
        }
        /// <summary>
        /// Same role as WindowMouseDownAdder, kept as a separate type for the hit-count dialog's
        /// window.
        /// </summary>
        internal class HitCountMouseDownAttacher : FSharpFunc<MouseButtonEventHandler, Unit> {
            public Window win;
            internal HitCountMouseDownAttacher(Window win) {
                this.win = win;
            }
            public override Unit Invoke(MouseButtonEventHandler eventDelegate) {
                win.MouseLeftButtonDown += eventDelegate;
                return null;
            }
        }
        internal class HitCountMouseDownDetacher : FSharpFunc<MouseButtonEventHandler, Unit> {
            public Window win;
            internal HitCountMouseDownDetacher(Window win) {
                this.win = win;
            }
            public override Unit Invoke(MouseButtonEventHandler eventDelegate) {
                // Detaches only a delegate equal to one previously attached through
                // HitCountMouseDownAttacher.
                win.MouseLeftButtonDown -= eventDelegate;
                return null;
            }
        }
        [Serializable]
        [CompilerGenerated]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        internal sealed class HitCountMouseDownInvoker {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<MouseButtonEventArgs, Unit>> callback;
            public HitCountMouseDownInvoker(FSharpFunc<object, FSharpFunc<MouseButtonEventArgs, Unit>> callback) {
                this.callback = callback;
            }
            internal void Invoke(object sender, MouseButtonEventArgs e) {
                // Two-argument dispatch to the hit-count dialog's curried mouse callback.
                FSharpFunc<object, MouseButtonEventArgs>.InvokeFast<Unit>(callback, sender, e);
            }
        }
        [Serializable]
        internal class HitCountMouseDownFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<MouseButtonEventArgs, Unit>>, MouseButtonEventHandler> {
            internal HitCountMouseDownFactory() {
            }
            public override MouseButtonEventHandler Invoke(FSharpFunc<object, FSharpFunc<MouseButtonEventArgs, Unit>> callback) {
                // Returns a new delegate per call, wrapping the callback in a
                // HitCountMouseDownInvoker.
                return new MouseButtonEventHandler(new HitCountMouseDownInvoker(callback).Invoke);
            }
        }
        internal partial class HitCountMouseDownClosure : FSharpFunc<MouseButtonEventArgs, Unit> {
            /// <summary>
            /// Window captured for the hit-count dialog's mouse-down handler, whose Invoke is
            /// defined in another part of this partial class.
            /// </summary>
            public Window win;
            internal HitCountMouseDownClosure(Window win) {
                this.win = win;
            }
        }
        [Serializable]
        [CompilerGenerated]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        internal sealed class HitCountExecuteHandler {
            public HitCountExecuteHandler() {
            }
            internal void Invoke(object sender, ExecutedRoutedEventArgs e) {
                // Forwards execution to HitCountDialog.OnExecute rather than
                // DialogWindow.OnExecute.
                HitCountDialog.OnExecute(sender, e);
            }
        }
        [Serializable]
        internal class HitCountCommandRegistrar : FSharpFunc<ICommand, Unit> {
            internal HitCountCommandRegistrar() {
            }
            public override Unit Invoke(ICommand cmd) {
                // Also registered on the Button class, so these bindings stack with those from
                // DialogCommandRegistrar on every Button.
                CommandManager.RegisterClassCommandBinding(typeof(Button), new CommandBinding(cmd, new ExecutedRoutedEventHandler(new DialogCommandBindings.HitCountExecuteHandler().Invoke)));
                return null;
            }
        }
    }
}
namespace PowerShellSE {
    internal static class XmlLib {
        /// <summary>
        /// Name, namespace and prefix triple that never holds null parts. Example: new
        /// QualifiedName("item") gives Name "item", Namespace "" and Prefix "".
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        internal class QualifiedName {
            /// <summary>
            /// Reference cell that points back at this instance once the constructor has filled it
            /// in.
            /// </summary>
            internal FSharpRef<QualifiedName> @this;
            internal string _name;
            internal string _ns;
            internal string _prefix;
            /// <summary>
            /// Stays 0 until a constructor finishes assigning the fields; the getters raise the F#
            /// init failure if they are read while it is below 1.
            /// </summary>
            internal int InitState;
            public QualifiedName(string name, string ns, string prefix) {
                @this = new FSharpRef<QualifiedName>(null);
                @this.contents = this;
                // Null and empty input both become string.Empty, so callers can compare parts
                // without null checks.
                _name = string.IsNullOrEmpty(name) ? string.Empty : name;
                _ns = string.IsNullOrEmpty(ns) ? string.Empty : ns;
                _prefix = string.IsNullOrEmpty(prefix) ? string.Empty : prefix;
                // Set after every field is assigned, so a read during construction fails instead
                // of returning an unassigned field.
                InitState = 1;
            }
            /// <summary>
            /// Delegates to the three-argument constructor with an empty prefix.
            /// </summary>
            public QualifiedName(string name, string ns) : this(name, ns, string.Empty) {
                InitState = 1;
            }
            /// <summary>
            /// Delegates with an empty namespace and prefix.
            /// </summary>
            public QualifiedName(string name) : this(name, string.Empty, string.Empty) {
                InitState = 1;
            }
            internal string Name {
                // Guarded read; the same init check appears in all three getters.
                get {
                    if (InitState < 1) {
                        LanguagePrimitives.IntrinsicFunctions.FailInit();
                    }
                    return _name;
                }
            }
            internal string Namespace {
                get {
                    if (InitState < 1) {
                        LanguagePrimitives.IntrinsicFunctions.FailInit();
                    }
                    return _ns;
                }
            }
            internal string Prefix {
                get {
                    if (InitState < 1) {
                        LanguagePrimitives.IntrinsicFunctions.FailInit();
                    }
                    return _prefix;
                }
            }
        }
    }
}
