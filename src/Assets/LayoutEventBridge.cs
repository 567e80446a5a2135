/*
 * Adapts the editor's LayoutChanged event on an IWpfTextView to F# function values so it can be
 * wired up as an F# event, and answers each layout pass by re-laying out a brace marker surface.
 * The subscriber and unsubscriber add or remove a delegate on one view's event. The handler
 * factory turns a curried F# callback into an EventHandler through LayoutChangedInvoker. The
 * observer is the callback body that calls Relayout for its view. Removal only takes effect when
 * the unsubscriber gets the same delegate instance the subscriber attached.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;
using Microsoft.VisualStudio.Text.Editor;

namespace Assets;

internal static class LayoutEventBridge {

  /// <summary>
  /// Adds the delegate to the captured view's LayoutChanged event; Unit is returned as null, which
  /// is how F# represents its unit value in .NET.
  /// </summary>
  internal class LayoutChangedSubscriber : FSharpFunc<EventHandler<TextViewLayoutChangedEventArgs>,Unit> {

    public IWpfTextView textView;

internal LayoutChangedSubscriber(IWpfTextView textView) {
      this.textView=textView;
     }
        public override Unit Invoke(EventHandler<TextViewLayoutChangedEventArgs> eventDelegate) {
                  textView.LayoutChanged+=eventDelegate;
                  return null;
        }
 }


  /// <summary>
  /// Counterpart of the subscriber: it removes a delegate that was added to the same view's
  /// LayoutChanged event.
  /// </summary>
  internal class LayoutChangedUnsubscriber : FSharpFunc<EventHandler<TextViewLayoutChangedEventArgs>,Unit> {

    public IWpfTextView textView;

internal LayoutChangedUnsubscriber(IWpfTextView textView) {
      this.textView=textView;
     }
        public override Unit Invoke(EventHandler<TextViewLayoutChangedEventArgs> eventDelegate) {
                  textView.LayoutChanged-=eventDelegate;
                  return null;
        }
 }


  [Serializable]
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  [SpecialName]
  [CompilationMapping(SourceConstructFlags.Closure)]
 internal sealed class LayoutChangedInvoker {

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<object,FSharpFunc<TextViewLayoutChangedEventArgs,Unit>> callback;
 
 public LayoutChangedInvoker(FSharpFunc<object,FSharpFunc<TextViewLayoutChangedEventArgs,Unit>> callback) {
      this.callback=callback;
 }
 
    /// <summary>
    /// InvokeFast applies the curried callback to sender and event arguments in one call instead of
    /// building the intermediate partial function first.
    /// </summary>
    internal void Invoke(
                 object sender
                ,
                 TextViewLayoutChangedEventArgs e) =>
                  FSharpFunc<object,TextViewLayoutChangedEventArgs>.InvokeFast<Unit>(callback,sender,e); }

  [Serializable]
 internal class LayoutChangedHandlerFactory : FSharpFunc<FSharpFunc<object,FSharpFunc<TextViewLayoutChangedEventArgs,Unit>>,EventHandler<TextViewLayoutChangedEventArgs>> {

    internal LayoutChangedHandlerFactory() { }
        public override EventHandler<TextViewLayoutChangedEventArgs> Invoke(FSharpFunc<object,FSharpFunc<TextViewLayoutChangedEventArgs,Unit>> callback) => 
                                                                                  new EventHandler<TextViewLayoutChangedEventArgs>(new LayoutChangedInvoker(callback).Invoke);
 }

  [Serializable]
 internal sealed class LayoutChangedObserver : FSharpFunc<TextViewLayoutChangedEventArgs,Unit> {

    public PowerShellSE.BraceMarkerSurface surface;

    public IWpfTextView textView;

internal LayoutChangedObserver(PowerShellSE.BraceMarkerSurface surface, IWpfTextView textView) {
      this.surface=surface;
      this.textView=textView;
     }
        public override Unit Invoke(TextViewLayoutChangedEventArgs e) {
                  surface.Relayout(textView);
                  return null;
        }
 }
}
