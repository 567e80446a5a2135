/*
 * Gathers the small function objects that a text view's mark margin uses. Event adapters attach
 * and detach LayoutChanged and MenuItem.Click delegates built from F# callbacks. Predicates and
 * key selectors work over marks, rendered lines and margin children. Two context-menu actions act
 * on a breakpoint glyph. On each layout change the observer asks its margin to rebuild its marks;
 * the toggle action flips a breakpoint's enabled state, the remove action deletes it from the
 * debugger and the work item's mark list, and both end by refreshing the margin.
 */
using System;
using System.Diagnostics;
using System.Management.Automation;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using Microsoft.FSharp.Core;
using Microsoft.VisualStudio.Text.Editor;
using PowerShellSE;

namespace Assets;

internal static class MarkMarginHandlers {
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static int initState;
  /// <summary>
  /// Runs once before the class is first used and resets two static fields of MarkMarginFactory:
  /// its adornment provider factory is cleared to null and its init state is set to 1.
  /// </summary>
  static MarkMarginHandlers() {
    MarkMarginFactory.TextMarkerAdornmentProviderFactory = null;
    MarkMarginFactory.StaticInitState = 1;
  }

  /// <summary>
  /// Attaches a delegate to LayoutChanged of the view given at construction and returns null as the
  /// F# unit value; the matching unsubscriber needs the same delegate to detach it.
  /// </summary>
  internal class TextViewLayoutSubscriber : FSharpFunc<EventHandler<TextViewLayoutChangedEventArgs>,Unit> {

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public IWpfTextView eventTarget;

internal TextViewLayoutSubscriber(IWpfTextView eventTarget) {
      this.eventTarget=eventTarget;
     }
        public override Unit Invoke(EventHandler<TextViewLayoutChangedEventArgs> eventDelegate) {
                  eventTarget.LayoutChanged+=eventDelegate;
                  return null;
        }
 }


  internal class TextViewLayoutUnsubscriber : FSharpFunc<EventHandler<TextViewLayoutChangedEventArgs>,Unit> {

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public IWpfTextView eventTarget;

internal TextViewLayoutUnsubscriber(IWpfTextView eventTarget) {
      this.eventTarget=eventTarget;
     }
        public override Unit Invoke(EventHandler<TextViewLayoutChangedEventArgs> eventDelegate) {
                  eventTarget.LayoutChanged-=eventDelegate;
                  return null;
        }
 }


  [Serializable]
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  [SpecialName]
  [CompilationMapping(SourceConstructFlags.Closure)]
  internal sealed class TextViewLayoutInvoker {

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<object,FSharpFunc<TextViewLayoutChangedEventArgs,Unit>> callback;
 
 public TextViewLayoutInvoker(FSharpFunc<object,FSharpFunc<TextViewLayoutChangedEventArgs,Unit>> callback) {
      this.callback=callback;
 }
 
    /// <summary>
    /// Forwards sender and arguments to the curried callback in a single InvokeFast call.
    /// </summary>
    internal void Invoke(
                 object sender
                ,
                 TextViewLayoutChangedEventArgs e) =>
                  FSharpFunc<object,TextViewLayoutChangedEventArgs>.InvokeFast<Unit>(callback,sender,e); }

  [Serializable]
 internal class TextViewLayoutHandlerFactory : FSharpFunc<FSharpFunc<object,FSharpFunc<TextViewLayoutChangedEventArgs,Unit>>,EventHandler<TextViewLayoutChangedEventArgs>> {

    internal TextViewLayoutHandlerFactory() { }
        public override EventHandler<TextViewLayoutChangedEventArgs> Invoke(FSharpFunc<object,FSharpFunc<TextViewLayoutChangedEventArgs,Unit>> callback) => 
                                                                                  new EventHandler<TextViewLayoutChangedEventArgs>(new TextViewLayoutInvoker(callback).Invoke);
 }

  [Serializable]
 internal sealed class TextViewLayoutObserver : FSharpFunc<TextViewLayoutChangedEventArgs,Unit> {

    public TextViewMarkMargin margin;

internal TextViewLayoutObserver(TextViewMarkMargin margin) {
      this.margin=margin;
     }
        /// <summary>
        /// The event arguments are ignored, so any layout change at all triggers a full UpdateMarks
        /// on the margin.
        /// </summary>
        public override Unit Invoke(TextViewLayoutChangedEventArgs e) {
                  margin.UpdateMarks();
                  return null;
        }
 }

  [Serializable]
 [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
 [SpecialName]
 [CompilationMapping(SourceConstructFlags.Closure)]
 internal sealed class MarkTypeSelector {
  
    public MarkTypeSelector() {  }
  
 
    /// <summary>
    /// Projects a mark to the integer value of its markType, giving an int key that orders or
    /// groups marks by type.
    /// </summary>
    internal int Invoke(
                 TextViewMarkInfo mark) =>
                  (int) mark.markType; }

  [Serializable]
 [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
 [SpecialName]
 [CompilationMapping(SourceConstructFlags.Closure)]
 internal sealed class LineContainsPositionFilter {
  
    public int start;
 
 public LineContainsPositionFilter(int start) {
      this.start=start;
 }
 
    /// <summary>
    /// True when the rendered line contains the buffer position captured as start, which picks out
    /// the one formatted line that holds that position.
    /// </summary>
    internal bool Invoke(
                 IRenderedTextLine line) =>
                  line.ContainsPosition(start); }

  [Serializable]
 [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
 [SpecialName]
 [CompilationMapping(SourceConstructFlags.Closure)]
 internal sealed class BreakpointLineFilter {
  
    public int lineNumber;
 
 public BreakpointLineFilter(int lineNumber) {
      this.lineNumber=lineNumber;
 }
 
    /// <summary>
    /// Only MarkInfoView children can match; any other UIElement in the margin fails the type
    /// pattern and is rejected. A MarkInfoView passes when its mark is a breakpoint on exactly
    /// lineNumber, so a current-statement mark on that same line is not matched.
    /// </summary>
    internal bool Invoke(
                 UIElement element) =>
                 element is MarkInfoView mv&&mv.Info.markType == TextViewMarks.breakpoint&&mv.Info.LineNumber == lineNumber; }

  /// <summary>
  /// Adds a Click delegate to the captured menu item; MenuItemClickUnsubscriber must receive the
  /// same delegate to detach it.
  /// </summary>
  internal class MenuItemClickSubscriber : FSharpFunc<RoutedEventHandler,Unit> {

    public MenuItem menuItem;

internal MenuItemClickSubscriber(MenuItem menuItem) {
      this.menuItem=menuItem;
     }
        public override Unit Invoke(RoutedEventHandler eventDelegate) {
                  menuItem.Click+=eventDelegate;
                  return null;
        }
 }


  internal class MenuItemClickUnsubscriber : FSharpFunc<RoutedEventHandler,Unit> {

    public MenuItem menuItem;

internal MenuItemClickUnsubscriber(MenuItem menuItem) {
      this.menuItem=menuItem;
     }
        public override Unit Invoke(RoutedEventHandler eventDelegate) {
                  menuItem.Click-=eventDelegate;
                  return null;
        }
 }


  [Serializable]
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  [SpecialName]
  [CompilationMapping(SourceConstructFlags.Closure)]
  internal sealed class RoutedEventInvoker {

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<object,FSharpFunc<RoutedEventArgs,Unit>> callback;
 
 public RoutedEventInvoker(FSharpFunc<object,FSharpFunc<RoutedEventArgs,Unit>> callback) {
      this.callback=callback;
 }
 
    /// <summary>
    /// Routes a WPF routed event to the curried F# callback in one InvokeFast call.
    /// </summary>
    internal void Invoke(
                 object sender
                ,
                 RoutedEventArgs e) =>
                  FSharpFunc<object,RoutedEventArgs>.InvokeFast<Unit>(callback,sender,e); }

  [Serializable]
 internal class RoutedEventHandlerFactory : FSharpFunc<FSharpFunc<object,FSharpFunc<RoutedEventArgs,Unit>>,RoutedEventHandler> {

    internal RoutedEventHandlerFactory() { }
        public override RoutedEventHandler Invoke(FSharpFunc<object,FSharpFunc<RoutedEventArgs,Unit>> callback) => 
                                                                                  new RoutedEventHandler(new RoutedEventInvoker(callback).Invoke);
 }

  internal partial class BreakpointToggleState : FSharpFunc<RoutedEventArgs,Unit> {

    public UIElement markView;

    public Breakpoint breakpoint;

    public BreakpointModel breakpointModel;

internal BreakpointToggleState(UIElement markView,Breakpoint breakpoint,BreakpointModel breakpointModel) {
      this.markView=markView;
      this.breakpoint=breakpoint;
      this.breakpointModel=breakpointModel;
     }
        /// Enables a disabled breakpoint or disables an enabled one; the margin redraws its glyph and menu.
        public override Unit Invoke(RoutedEventArgs e) {
                  // Passing the negation of the current Enabled flag turns the call into a toggle.
                  // The margin is then reached through the mark view's parent, so the view must be
                  // hosted directly in a TextViewMarkMargin or the cast throws
                  // InvalidCastException.
                  Provider.Posh.Debugger.EnableBreakpoint(breakpoint, !breakpoint.Enabled);
                  ((TextViewMarkMargin)((FrameworkElement)markView).Parent).UpdateMarks();
                  return null;
        }
 }

  /// <summary>
  /// Attaches a delegate to the Click event of the remove menu item captured at construction.
  /// </summary>
  internal class RemoveItemClickSubscriber : FSharpFunc<RoutedEventHandler,Unit> {

    public MenuItem removeItem;

internal RemoveItemClickSubscriber(MenuItem removeItem) {
      this.removeItem=removeItem;
     }
        public override Unit Invoke(RoutedEventHandler eventDelegate) {
                  removeItem.Click+=eventDelegate;
                  return null;
        }
 }


  internal class RemoveItemClickUnsubscriber : FSharpFunc<RoutedEventHandler,Unit> {

    public MenuItem removeItem;

internal RemoveItemClickUnsubscriber(MenuItem removeItem) {
      this.removeItem=removeItem;
     }
        public override Unit Invoke(RoutedEventHandler eventDelegate) {
                  removeItem.Click-=eventDelegate;
                  return null;
        }
 }


  [Serializable]
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  [SpecialName]
  [CompilationMapping(SourceConstructFlags.Closure)]
  internal sealed class RemoveItemClickInvoker {

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<object,FSharpFunc<RoutedEventArgs,Unit>> callback;
 
 public RemoveItemClickInvoker(FSharpFunc<object,FSharpFunc<RoutedEventArgs,Unit>> callback) {
      this.callback=callback;
 }
 
    internal void Invoke(
                 object sender
                ,
                 RoutedEventArgs e) =>
                  FSharpFunc<object,RoutedEventArgs>.InvokeFast<Unit>(callback,sender,e); }

  [Serializable]
 internal class RemoveItemClickHandlerFactory : FSharpFunc<FSharpFunc<object,FSharpFunc<RoutedEventArgs,Unit>>,RoutedEventHandler> {

    internal RemoveItemClickHandlerFactory() { }
        public override RoutedEventHandler Invoke(FSharpFunc<object,FSharpFunc<RoutedEventArgs,Unit>> callback) => 
                                                                                  new RoutedEventHandler(new RemoveItemClickInvoker(callback).Invoke);
 }

  internal partial class BreakpointRemoveState : FSharpFunc<RoutedEventArgs,Unit> {

    public UIElement markView;

    public Breakpoint breakpoint;

    public BreakpointModel breakpointModel;

internal BreakpointRemoveState(UIElement markView,Breakpoint breakpoint,BreakpointModel breakpointModel) {
      this.markView=markView;
      this.breakpoint=breakpoint;
      this.breakpointModel=breakpointModel;
     }
        /// Removes the breakpoint from the debugger (and its data), its mark from the work item, its glyph from the margin.
        public override Unit Invoke(RoutedEventArgs e) {
                  // The margin is taken from the mark view's parent before anything is removed.
                  // The view must sit directly in a TextViewMarkMargin and, for the mark lookup
                  // below, be a MarkInfoView, or these casts throw InvalidCastException.
                  TextViewMarkMargin margin = (TextViewMarkMargin)((FrameworkElement)markView).Parent;
                  Provider.Posh.Debugger.RemoveBreakpoint(breakpoint);
                  // The work item is looked up by the margin's text view; when none is found only
                  // the mark-list step is skipped, and the debugger removal and margin refresh
                  // still happen.
                  WorkItem item = Controls.FindWorkItem(margin.textView);
                  if (item != null) item.Marks.Remove(((MarkInfoView)markView).Info);
                  // Refreshing last lets the margin redraw from the state left after both
                  // removals.
                  margin.UpdateMarks();
                  return null;
        }
 }

  [Serializable]
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  [SpecialName]
  [CompilationMapping(SourceConstructFlags.Closure)]
  internal sealed class CurrentStatementMarkFilter {
  
    public CurrentStatementMarkFilter() {  }
  
 
    /// <summary>
    /// Keeps only marks whose type is currentstatement.
    /// </summary>
    internal bool Invoke(
                 TextViewMarkInfo mark) =>
                 mark.markType == TextViewMarks.currentstatement; }

  [Serializable]
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  [SpecialName]
  [CompilationMapping(SourceConstructFlags.Closure)]
  internal sealed class MarkInfoHolder {
  
    /// <summary>
    /// Carries a single TextViewMarkInfo and has no behaviour of its own.
    /// </summary>
    public TextViewMarkInfo markInfo;
 
 public MarkInfoHolder(TextViewMarkInfo markInfo) {
      this.markInfo=markInfo;
 } }

  [Serializable]
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  [SpecialName]
  [CompilationMapping(SourceConstructFlags.Closure)]
 internal sealed class MarkTypeSelectorAlt {
  
    public MarkTypeSelectorAlt() {  }
  
 
    /// <summary>
    /// Same projection as MarkTypeSelector: the mark's markType as an int.
    /// </summary>
    internal int Invoke(
                 TextViewMarkInfo mark) =>
                  (int) mark.markType; }
}
