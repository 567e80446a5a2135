/*
 * Holds the per-tab work item for the editor UI and the event wiring around it, written as F#
 * module members and closure classes. TabWorkItem exposes a tab's page, header, caret status,
 * marks and text view host, and every accessor checks initStage so nothing is read before
 * initialization is complete. Most other types come in fixed groups for one event source. An
 * attacher and a detacher add or remove a .NET delegate on one fixed target. An adapter holds a
 * curried F# callback and replays sender and args through InvokeFast, and a factory wraps that
 * callback in a fresh adapter and returns the delegate. Smaller closures carry captured state
 * (caret, timer, event args, error record) into dispatcher actions or select marks by type, and a
 * detacher removes a handler only when it is given the exact delegate instance its factory
 * produced.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace PowerShellSE
{
    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Module)]
    internal static partial class Controls
    {
        /// <summary>
        /// HelpView reads Assets.HelpViewBindings.CachedHelp on every access instead of keeping its
        /// own field. Callers therefore always see whatever HelpViewBindings holds at the moment of
        /// the read.
        /// </summary>
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        internal static HelpContent HelpView {
          get { return Assets.HelpViewBindings.CachedHelp; }
        }
        
        /// <summary>
        /// ActiveSubscription forwards to HelpViewBindings.Subscription in the same way. Disposing
        /// the returned object acts on the instance HelpViewBindings exposes, not on a private copy
        /// kept in this module.
        /// </summary>
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        internal static IDisposable ActiveSubscription {
          get { return Assets.HelpViewBindings.Subscription; }
        }
      [Serializable()]
      [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
      internal partial class TabWorkItem : WorkItem
      {
        internal Microsoft.FSharp.Core.FSharpRef<TabWorkItem> @this;
        
        /// <summary>
        /// The WPF TabItem that hosts the tab. View hands out this same object as the work item's
        /// visual, and the tab-level handlers below (right click, selection, close, drag) each
        /// capture a TabItem reference of this type.
        /// </summary>
        internal System.Windows.Controls.TabItem _page;
        
        /// <summary>
        /// Caption element for the tab. Header reads and writes its Text directly, so changing
        /// Header updates what the tab shows with no separate refresh step.
        /// </summary>
        internal System.Windows.Controls.TextBlock _header;
        
        /// <summary>
        /// Live list of text view marks. Marks returns this very instance, so a caller that adds or
        /// removes entries changes the tab's own state, not a snapshot of it.
        /// </summary>
        internal List<TextViewMarkInfo> _marks;
        
        /// <summary>
        /// Debugger info model for this tab. DebuggerInfoUpdater, further down, captures a model of
        /// this same type and is driven by PowerShell invocation state changes.
        /// </summary>
        internal DebuggerInfoModel _debuggerInfo;
        
        /// <summary>
        /// Caret model behind the Status property. Status forwards both reading and writing to this
        /// object's Status, so the tab's status text lives here and not in the work item.
        /// </summary>
        internal CaretModel _caret;
        
        internal Microsoft.VisualStudio.Text.IReadOnlyRegion _region;
        
        /// <summary>
        /// Text view host for the tab's editor. Editor returns it behind the initStage check, but
        /// MarkTrackingMapper reads item._editor directly and so skips that check.
        /// </summary>
        internal Microsoft.VisualStudio.Text.Editor.IWpfTextViewHost _editor;
        
        /// <summary>
        /// Initialization counter. Every accessor raises through FailInit while it is below 1. For
        /// example, reading Header with initStage at 0 throws instead of returning a null caption,
        /// and any value of 1 or more unlocks all accessors at once.
        /// </summary>
        internal int initStage;
        
        /// <summary>
        /// Both halves of Status are guarded. Assigning a status before initialization therefore
        /// throws rather than being quietly lost.
        /// </summary>
        public override string Status {
          get {
            if ((initStage < 1)) {
              // FailInit throws an InvalidOperationException, so control never reaches the return
              // below when the guard fails.
              Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            }
            
            // Reads from the caret model. If _caret were null after the guard passed, the failure
            // would appear here as a NullReferenceException rather than as an initialization
            // error.
            return _caret.Status;
          }
          set {
            if ((initStage < 1)) {
              Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            }
            
            // The new status is stored in the caret model, so any other holder of the same
            // CaretModel, such as CaretStatusRefresher or CaretDispatchHandler, sees the change.
            _caret.Status = value;
          }
        }
        
        /// <summary>
        /// Path has only a getter. Its value comes from the document attached to the text buffer,
        /// not from any field of this class.
        /// </summary>
        public override string Path {
          get {
            if ((initStage < 1)) {
              Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            }
            
            // Steps through the chain in order: CheckThis on the self-reference, its Editor
            // property (which runs the initStage check again), the view's TextBuffer, the
            // ITextBufferDocument stored in the buffer's property bag under
            // Lib.DocumentPropertyName, and finally its FilePath. GetProperty throws when that key
            // is absent, so a buffer with no document attached cannot answer Path.
            return Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis(this.@this.contents).Editor.TextView.TextBuffer.Properties.GetProperty<Microsoft.VisualStudio.Text.ITextBufferDocument>(Lib.DocumentPropertyName).FilePath;
          }
        }
        
        /// <summary>
        /// Exposed as IList so callers can edit it in place. The setter-free property still gives
        /// full write access to the list contents through the shared instance.
        /// </summary>
        public override IList<TextViewMarkInfo> Marks {
          get {
            if ((initStage < 1)) {
              Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            }
            
            return _marks;
          }
        }
        
        /// <summary>
        /// The visual is the TabItem itself, returned typed as object.
        /// </summary>
        public override object View {
          get {
            if ((initStage < 1)) {
              Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            }
            
            return _page;
          }
        }
        
        public override string Header {
          get {
            if ((initStage < 1)) {
              Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            }
            
            // Reads the caption straight from the TextBlock. No cached copy exists, so the
            // returned value is always what the tab currently displays.
            return _header.Text;
          }
          set {
            if ((initStage < 1)) {
              Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            }
            
            // Writes go into a WPF element, and WPF elements may only be touched on the thread
            // that owns them, so this setter belongs on the UI thread.
            _header.Text = value;
          }
        }
        
        /// <summary>
        /// Returns the host that the rest of the tab logic uses to reach TextView, its buffer and
        /// its caret. Path also goes through this property, via the self-reference.
        /// </summary>
        public override Microsoft.VisualStudio.Text.Editor.IWpfTextViewHost Editor {
          get {
            if ((initStage < 1)) {
              Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            }
            
            return _editor;
          }
        }
      }
      
      /// <summary>
      /// Add-handler half of an F# event wrapper for the page's MouseRightButtonDown. It is paired
      /// with TabRightClickDetacher, which removes a handler from the same page.
      /// </summary>
      internal class TabRightClickAttacher : Microsoft.FSharp.Core.FSharpFunc<System.Windows.Input.MouseButtonEventHandler, Microsoft.FSharp.Core.Unit>
      {
        
        public System.Windows.Controls.TabItem page;
        
        internal TabRightClickAttacher(System.Windows.Controls.TabItem page) {
          this.page = page;
        }
        
        /// <summary>
        /// Subscribes the given delegate. The null return is how F# represents unit at runtime, so
        /// it carries no information.
        /// </summary>
        public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.Input.MouseButtonEventHandler eventDelegate) {
          this.page.MouseRightButtonDown += eventDelegate;
          return null;
        }
      }
      
      /// <summary>
      /// Remove-handler half for MouseRightButtonDown on the captured page.
      /// </summary>
      internal class TabRightClickDetacher : Microsoft.FSharp.Core.FSharpFunc<System.Windows.Input.MouseButtonEventHandler, Microsoft.FSharp.Core.Unit>
      {
        
        public System.Windows.Controls.TabItem page;
        
        internal TabRightClickDetacher(System.Windows.Controls.TabItem page) {
          this.page = page;
        }
        
        /// <summary>
        /// Removal succeeds only for the delegate instance the attacher added. Each factory call
        /// builds a new adapter object, so a delegate rebuilt from the same F# callback has a
        /// different target, and the -= then leaves the original handler subscribed.
        /// </summary>
        public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.Input.MouseButtonEventHandler eventDelegate) {
          this.page.MouseRightButtonDown -= eventDelegate;
          return null;
        }
      }
      
      /// <summary>
      /// Closure object that turns a curried F# callback of shape object -&gt; MouseButtonEventArgs
      /// -&gt; unit into the (sender, e) signature WPF expects for mouse button events.
      /// </summary>
      [Serializable()]
      [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
      [System.Runtime.CompilerServices.CompilerGenerated()]
      [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
      internal sealed class MouseButtonEventAdapterA
      {
        
        /// <summary>
        /// The curried F# function invoked for every event. It is hidden from the debugger view,
        /// which is why inspecting the adapter shows no fields.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.Input.MouseButtonEventArgs, Microsoft.FSharp.Core.Unit>> callback;
        
        public MouseButtonEventAdapterA(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.Input.MouseButtonEventArgs, Microsoft.FSharp.Core.Unit>> callback) {
          this.callback = callback;
        }
        
        internal void Invoke(object sender, System.Windows.Input.MouseButtonEventArgs e) {
          // InvokeFast calls the callback's two-argument Invoke directly when the callback is an
          // optimized two-argument closure. Otherwise it applies sender and then e one at a time.
          // The unit result is dropped.
          Microsoft.FSharp.Core.FSharpFunc<object, System.Windows.Input.MouseButtonEventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
        }
      }
      
      /// <summary>
      /// Converts an F# callback into a MouseButtonEventHandler delegate. It carries no state of
      /// its own, so one instance can be reused for any number of conversions.
      /// </summary>
      [Serializable()]
      internal class MouseButtonHandlerFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.Input.MouseButtonEventArgs, Microsoft.FSharp.Core.Unit>>, System.Windows.Input.MouseButtonEventHandler>
      {
        
        internal MouseButtonHandlerFactory() {
        }
        
        public override System.Windows.Input.MouseButtonEventHandler Invoke(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.Input.MouseButtonEventArgs, Microsoft.FSharp.Core.Unit>> callback) {
          // Each call allocates a fresh adapter. Two calls with the same callback therefore give
          // two unequal delegates, and a delegate that must later be detached has to be kept from
          // this call.
          return new System.Windows.Input.MouseButtonEventHandler(new MouseButtonEventAdapterA(callback).Invoke);
        }
      }
      
      /// <summary>
      /// Mouse handler body that ignores its event args entirely. Wired to a mouse event, it makes
      /// its page the selected tab regardless of which button was used or where the pointer was.
      /// </summary>
      internal class TabSelectOnClick : Microsoft.FSharp.Core.FSharpFunc<System.Windows.Input.MouseButtonEventArgs, Microsoft.FSharp.Core.Unit>
      {
        
        public System.Windows.Controls.TabItem page;
        
        internal TabSelectOnClick(System.Windows.Controls.TabItem page) {
          this.page = page;
        }
        
        public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.Input.MouseButtonEventArgs e) {
          // Inside a TabControl, setting IsSelected switches the control to this page. If the page
          // is already selected, nothing changes.
          this.page.IsSelected = true;
          return null;
        }
      }
      
      /// <summary>
      /// Add-handler half for the close button's Click event. Click is a routed event, so the
      /// delegate has the RoutedEventHandler shape produced by RoutedEventHandlerFactory.
      /// </summary>
      internal class CloseButtonClickAttacher : Microsoft.FSharp.Core.FSharpFunc<System.Windows.RoutedEventHandler, Microsoft.FSharp.Core.Unit>
      {
        
        public System.Windows.Controls.Button closeButton;
        
        internal CloseButtonClickAttacher(System.Windows.Controls.Button closeButton) {
          this.closeButton = closeButton;
        }
        
        public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.RoutedEventHandler eventDelegate) {
          this.closeButton.Click += eventDelegate;
          return null;
        }
      }
      
      /// <summary>
      /// Remove-handler half for the same button. It needs the exact delegate instance that was
      /// attached.
      /// </summary>
      internal class CloseButtonClickDetacher : Microsoft.FSharp.Core.FSharpFunc<System.Windows.RoutedEventHandler, Microsoft.FSharp.Core.Unit>
      {
        
        public System.Windows.Controls.Button closeButton;
        
        internal CloseButtonClickDetacher(System.Windows.Controls.Button closeButton) {
          this.closeButton = closeButton;
        }
        
        public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.RoutedEventHandler eventDelegate) {
          this.closeButton.Click -= eventDelegate;
          return null;
        }
      }
      
      /// <summary>
      /// Adapter from a curried F# callback of shape object -&gt; RoutedEventArgs -&gt; unit to the
      /// (sender, e) form of RoutedEventHandler.
      /// </summary>
      [Serializable()]
      [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
      [System.Runtime.CompilerServices.CompilerGenerated()]
      [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
      internal sealed class RoutedEventAdapter
      {
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.RoutedEventArgs, Microsoft.FSharp.Core.Unit>> callback;
        
        public RoutedEventAdapter(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.RoutedEventArgs, Microsoft.FSharp.Core.Unit>> callback) {
          this.callback = callback;
        }
        
        internal void Invoke(object sender, System.Windows.RoutedEventArgs e) {
          // Forwards sender and args to the callback in one InvokeFast call and discards the unit
          // result.
          Microsoft.FSharp.Core.FSharpFunc<object, System.Windows.RoutedEventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
        }
      }
      
      /// <summary>
      /// Builds RoutedEventHandler delegates. A new adapter is created for each callback passed in.
      /// </summary>
      [Serializable()]
      internal class RoutedEventHandlerFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.RoutedEventArgs, Microsoft.FSharp.Core.Unit>>, System.Windows.RoutedEventHandler>
      {
        
        internal RoutedEventHandlerFactory() {
        }
        
        public override System.Windows.RoutedEventHandler Invoke(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.RoutedEventArgs, Microsoft.FSharp.Core.Unit>> callback) {
          return new System.Windows.RoutedEventHandler(new RoutedEventAdapter(callback).Invoke);
        }
      }
      
      internal partial class CloseButtonClickHandler : Microsoft.FSharp.Core.FSharpFunc<System.Windows.RoutedEventArgs, Microsoft.FSharp.Core.Unit>
      {
        
        /// <summary>
        /// The tab page this close handler acts on. It is fixed at construction, so each tab needs
        /// its own handler instance.
        /// </summary>
        public System.Windows.Controls.TabItem page;
        
        internal CloseButtonClickHandler(System.Windows.Controls.TabItem page) {
          this.page = page;
        }
      }
      
      /// <summary>
      /// Add-handler half for PreviewDragOver on a Decorator. Preview events tunnel from the root
      /// down, so a handler here runs before any child element sees DragOver and can set the drag
      /// effects or mark the event handled first.
      /// </summary>
      internal class DecoratorPreviewDragOverAttacher : Microsoft.FSharp.Core.FSharpFunc<System.Windows.DragEventHandler, Microsoft.FSharp.Core.Unit>
      {
        
        public System.Windows.Controls.Decorator host;
        
        internal DecoratorPreviewDragOverAttacher(System.Windows.Controls.Decorator host) {
          this.host = host;
        }
        
        public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.DragEventHandler eventDelegate) {
          this.host.PreviewDragOver += eventDelegate;
          return null;
        }
      }
      
      /// <summary>
      /// Remove-handler half for PreviewDragOver on the same Decorator.
      /// </summary>
      internal class DecoratorPreviewDragOverDetacher : Microsoft.FSharp.Core.FSharpFunc<System.Windows.DragEventHandler, Microsoft.FSharp.Core.Unit>
      {
        
        public System.Windows.Controls.Decorator host;
        
        internal DecoratorPreviewDragOverDetacher(System.Windows.Controls.Decorator host) {
          this.host = host;
        }
        
        public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.DragEventHandler eventDelegate) {
          this.host.PreviewDragOver -= eventDelegate;
          return null;
        }
      }
      
      /// <summary>
      /// Adapter from a curried F# callback over DragEventArgs to the DragEventHandler signature.
      /// </summary>
      [Serializable()]
      [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
      [System.Runtime.CompilerServices.CompilerGenerated()]
      [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
      internal sealed class DragEventAdapter
      {
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.DragEventArgs, Microsoft.FSharp.Core.Unit>> callback;
        
        public DragEventAdapter(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.DragEventArgs, Microsoft.FSharp.Core.Unit>> callback) {
          this.callback = callback;
        }
        
        internal void Invoke(object sender, System.Windows.DragEventArgs e) {
          // Passes sender and the drag args to the callback in one step and ignores the unit
          // result.
          Microsoft.FSharp.Core.FSharpFunc<object, System.Windows.DragEventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
        }
      }
      
      /// <summary>
      /// Produces DragEventHandler delegates for the PreviewDragOver pair above. A new adapter
      /// object is created for each call.
      /// </summary>
      [Serializable()]
      internal class DragEventHandlerFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.DragEventArgs, Microsoft.FSharp.Core.Unit>>, System.Windows.DragEventHandler>
      {
        
        internal DragEventHandlerFactory() {
        }
        
        public override System.Windows.DragEventHandler Invoke(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.DragEventArgs, Microsoft.FSharp.Core.Unit>> callback) {
          return new System.Windows.DragEventHandler(new DragEventAdapter(callback).Invoke);
        }
      }
      
      internal partial class TabDragOverHandler : Microsoft.FSharp.Core.FSharpFunc<System.Windows.DragEventArgs, Microsoft.FSharp.Core.Unit>
      {
        
        /// <summary>
        /// The tab page the drag-over handler is bound to, captured once at construction.
        /// </summary>
        public System.Windows.Controls.TabItem page;
        
        internal TabDragOverHandler(System.Windows.Controls.TabItem page) {
          this.page = page;
        }
      }
      
      /// <summary>
      /// Add-handler half for the Decorator's Drop event, raised when the user releases a dragged
      /// item over it.
      /// </summary>
      internal class DecoratorDropAttacher : Microsoft.FSharp.Core.FSharpFunc<System.Windows.DragEventHandler, Microsoft.FSharp.Core.Unit>
      {
        
        public System.Windows.Controls.Decorator host;
        
        internal DecoratorDropAttacher(System.Windows.Controls.Decorator host) {
          this.host = host;
        }
        
        public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.DragEventHandler eventDelegate) {
          this.host.Drop += eventDelegate;
          return null;
        }
      }
      
      /// <summary>
      /// Remove-handler half for Drop on the same Decorator.
      /// </summary>
      internal class DecoratorDropDetacher : Microsoft.FSharp.Core.FSharpFunc<System.Windows.DragEventHandler, Microsoft.FSharp.Core.Unit>
      {
        
        public System.Windows.Controls.Decorator host;
        
        internal DecoratorDropDetacher(System.Windows.Controls.Decorator host) {
          this.host = host;
        }
        
        public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.DragEventHandler eventDelegate) {
          this.host.Drop -= eventDelegate;
          return null;
        }
      }
      
      /// <summary>
      /// Same shape as DragEventAdapter, wrapping a DragEventArgs callback for the Drop event. The
      /// two adapters behave identically.
      /// </summary>
      [Serializable()]
      [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
      [System.Runtime.CompilerServices.CompilerGenerated()]
      [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
      internal sealed class DropEventAdapter
      {
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.DragEventArgs, Microsoft.FSharp.Core.Unit>> callback;
        
        public DropEventAdapter(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.DragEventArgs, Microsoft.FSharp.Core.Unit>> callback) {
          this.callback = callback;
        }
        
        internal void Invoke(object sender, System.Windows.DragEventArgs e) {
          Microsoft.FSharp.Core.FSharpFunc<object, System.Windows.DragEventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
        }
      }
      
      /// <summary>
      /// Creates DragEventHandler delegates for Drop. The delegates it returns are unequal to those
      /// from DragEventHandlerFactory, even for the same callback.
      /// </summary>
      [Serializable()]
      internal class DropEventHandlerFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.DragEventArgs, Microsoft.FSharp.Core.Unit>>, System.Windows.DragEventHandler>
      {
        
        internal DropEventHandlerFactory() {
        }
        
        public override System.Windows.DragEventHandler Invoke(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.DragEventArgs, Microsoft.FSharp.Core.Unit>> callback) {
          return new System.Windows.DragEventHandler(new DropEventAdapter(callback).Invoke);
        }
      }
      
      /// <summary>
      /// Add-handler half for Provider.Posh.StateChanged. The target is static, so no instance is
      /// captured, and every handler added through it joins one shared event.
      /// </summary>
      [Serializable()]
      internal class AttachStateChanged : Microsoft.FSharp.Core.FSharpFunc<System.EventHandler<System.Management.Automation.PSInvocationStateChangedEventArgs>, Microsoft.FSharp.Core.Unit>
      {
        
        internal AttachStateChanged() {
        }
        
        public override Microsoft.FSharp.Core.Unit Invoke(System.EventHandler<System.Management.Automation.PSInvocationStateChangedEventArgs> eventDelegate) {
          Provider.Posh.StateChanged += eventDelegate;
          return null;
        }
      }
      
      /// <summary>
      /// Remove-handler half for Provider.Posh.StateChanged.
      /// </summary>
      [Serializable()]
      internal class DetachStateChanged : Microsoft.FSharp.Core.FSharpFunc<System.EventHandler<System.Management.Automation.PSInvocationStateChangedEventArgs>, Microsoft.FSharp.Core.Unit>
      {
        
        internal DetachStateChanged() {
        }
        
        public override Microsoft.FSharp.Core.Unit Invoke(System.EventHandler<System.Management.Automation.PSInvocationStateChangedEventArgs> eventDelegate) {
          Provider.Posh.StateChanged -= eventDelegate;
          return null;
        }
      }
      
      /// <summary>
      /// Adapter from a curried F# callback over PSInvocationStateChangedEventArgs to EventHandler
      /// of that type.
      /// </summary>
      [Serializable()]
      [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
      [System.Runtime.CompilerServices.CompilerGenerated()]
      [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
      internal sealed class InvocationStateChangedAdapter
      {
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Management.Automation.PSInvocationStateChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback;
        
        public InvocationStateChangedAdapter(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Management.Automation.PSInvocationStateChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback) {
          this.callback = callback;
        }
        
        internal void Invoke(object sender, System.Management.Automation.PSInvocationStateChangedEventArgs e) {
          Microsoft.FSharp.Core.FSharpFunc<object, System.Management.Automation.PSInvocationStateChangedEventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
        }
      }
      
      /// <summary>
      /// Turns a state-change callback into an EventHandler delegate, allocating a new adapter per
      /// call.
      /// </summary>
      [Serializable()]
      internal class InvocationStateChangedHandlerFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Management.Automation.PSInvocationStateChangedEventArgs, Microsoft.FSharp.Core.Unit>>, System.EventHandler<System.Management.Automation.PSInvocationStateChangedEventArgs>>
      {
        
        internal InvocationStateChangedHandlerFactory() {
        }
        
        public override System.EventHandler<System.Management.Automation.PSInvocationStateChangedEventArgs> Invoke(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Management.Automation.PSInvocationStateChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback) {
          return new System.EventHandler<System.Management.Automation.PSInvocationStateChangedEventArgs>(new InvocationStateChangedAdapter(callback).Invoke);
        }
      }
      
      [Serializable()]
      internal partial class DebuggerInfoUpdater : Microsoft.FSharp.Core.FSharpFunc<System.Management.Automation.PSInvocationStateChangedEventArgs, Microsoft.FSharp.Core.Unit>
      {
        
        /// <summary>
        /// The debugger info model updated by this handler, captured at construction.
        /// </summary>
        public DebuggerInfoModel info;
        
        internal DebuggerInfoUpdater(DebuggerInfoModel info) {
          this.info = info;
        }
      }
      
      /// <summary>
      /// Attaches to the same static Provider.Posh.StateChanged event as AttachStateChanged.
      /// Handlers added through either class are indistinguishable, so a matching delegate can be
      /// detached through any of the StateChanged removers.
      /// </summary>
      [Serializable()]
      internal class SubscribeStateChanged : Microsoft.FSharp.Core.FSharpFunc<System.EventHandler<System.Management.Automation.PSInvocationStateChangedEventArgs>, Microsoft.FSharp.Core.Unit>
      {
        
        internal SubscribeStateChanged() {
        }
        
        public override Microsoft.FSharp.Core.Unit Invoke(System.EventHandler<System.Management.Automation.PSInvocationStateChangedEventArgs> eventDelegate) {
          Provider.Posh.StateChanged += eventDelegate;
          return null;
        }
      }
      
      /// <summary>
      /// Removes a StateChanged handler from Provider.Posh. The -= has no effect if the delegate
      /// was never added.
      /// </summary>
      [Serializable()]
      internal class UnsubscribeStateChanged : Microsoft.FSharp.Core.FSharpFunc<System.EventHandler<System.Management.Automation.PSInvocationStateChangedEventArgs>, Microsoft.FSharp.Core.Unit>
      {
        
        internal UnsubscribeStateChanged() {
        }
        
        public override Microsoft.FSharp.Core.Unit Invoke(System.EventHandler<System.Management.Automation.PSInvocationStateChangedEventArgs> eventDelegate) {
          Provider.Posh.StateChanged -= eventDelegate;
          return null;
        }
      }
      
      /// <summary>
      /// Another adapter for PSInvocationStateChangedEventArgs callbacks. It behaves exactly like
      /// InvocationStateChangedAdapter.
      /// </summary>
      [Serializable()]
      [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
      [System.Runtime.CompilerServices.CompilerGenerated()]
      [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
      internal sealed class InvocationStateChangedRelay
      {
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Management.Automation.PSInvocationStateChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback;
        
        public InvocationStateChangedRelay(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Management.Automation.PSInvocationStateChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback) {
          this.callback = callback;
        }
        
        internal void Invoke(object sender, System.Management.Automation.PSInvocationStateChangedEventArgs e) {
          Microsoft.FSharp.Core.FSharpFunc<object, System.Management.Automation.PSInvocationStateChangedEventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
        }
      }
      
      /// <summary>
      /// Factory pairing with InvocationStateChangedRelay. Each call yields a distinct delegate.
      /// </summary>
      [Serializable()]
      internal class InvocationStateChangedRelayFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Management.Automation.PSInvocationStateChangedEventArgs, Microsoft.FSharp.Core.Unit>>, System.EventHandler<System.Management.Automation.PSInvocationStateChangedEventArgs>>
      {
        
        internal InvocationStateChangedRelayFactory() {
        }
        
        public override System.EventHandler<System.Management.Automation.PSInvocationStateChangedEventArgs> Invoke(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Management.Automation.PSInvocationStateChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback) {
          return new System.EventHandler<System.Management.Automation.PSInvocationStateChangedEventArgs>(new InvocationStateChangedRelay(callback).Invoke);
        }
      }
      
      [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
      [System.Runtime.CompilerServices.CompilerGenerated()]
      [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
      internal sealed partial class CaretStateCapture
      {
        
        /// <summary>
        /// Caret model the dispatched action works on.
        /// </summary>
        public CaretModel caret;
        
        /// <summary>
        /// Args of the one state change that produced this capture.
        /// </summary>
        public System.Management.Automation.PSInvocationStateChangedEventArgs ea;
        
        /// <summary>
        /// Ties one caret and one event's args into a single object. The action posted to the
        /// dispatcher therefore sees the args of the event that created it, even if further state
        /// changes arrive before it runs.
        /// </summary>
        public CaretStateCapture(CaretModel caret, System.Management.Automation.PSInvocationStateChangedEventArgs ea) {
          this.caret = caret;
          this.ea = ea;
        }
      }
      
      /// <summary>
      /// State-change handler that never touches the caret on the calling thread. Instead it posts
      /// work through Lib.DispatcherInvoke.
      /// </summary>
      [Serializable()]
      internal class CaretDispatchHandler : Microsoft.FSharp.Core.FSharpFunc<System.Management.Automation.PSInvocationStateChangedEventArgs, Microsoft.FSharp.Core.Unit>
      {
        
        public CaretModel caret;
        
        internal CaretDispatchHandler(CaretModel caret) {
          this.caret = caret;
        }
        
        public override Microsoft.FSharp.Core.Unit Invoke(System.Management.Automation.PSInvocationStateChangedEventArgs ea) {
          // Builds a new CaretStateCapture for each event and hands its Invoke to
          // Lib.DispatcherInvoke at Normal priority. The false flag is passed to that helper
          // unchanged, and the helper decides how the call is scheduled.
          Lib.DispatcherInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(new CaretStateCapture(this.caret, ea).Invoke), false);
          // Returns unit as soon as the action is handed off. Any work done by the captured action
          // is not reflected in this return.
          return null;
        }
      }
      
      /// <summary>
      /// Add-handler half for PropertyChanged on any INotifyPropertyChanged source, captured as the
      /// interface so models of different types can share it.
      /// </summary>
      internal class PropertyChangedAttacher : Microsoft.FSharp.Core.FSharpFunc<System.ComponentModel.PropertyChangedEventHandler, Microsoft.FSharp.Core.Unit>
      {
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public System.ComponentModel.INotifyPropertyChanged eventTarget;
        
        internal PropertyChangedAttacher(System.ComponentModel.INotifyPropertyChanged eventTarget) {
          this.eventTarget = eventTarget;
        }
        
        public override Microsoft.FSharp.Core.Unit Invoke(System.ComponentModel.PropertyChangedEventHandler eventDelegate) {
          this.eventTarget.PropertyChanged += eventDelegate;
          return null;
        }
      }
      
      /// <summary>
      /// Remove-handler half for PropertyChanged on the captured source.
      /// </summary>
      internal class PropertyChangedDetacher : Microsoft.FSharp.Core.FSharpFunc<System.ComponentModel.PropertyChangedEventHandler, Microsoft.FSharp.Core.Unit>
      {
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public System.ComponentModel.INotifyPropertyChanged eventTarget;
        
        internal PropertyChangedDetacher(System.ComponentModel.INotifyPropertyChanged eventTarget) {
          this.eventTarget = eventTarget;
        }
        
        public override Microsoft.FSharp.Core.Unit Invoke(System.ComponentModel.PropertyChangedEventHandler eventDelegate) {
          this.eventTarget.PropertyChanged -= eventDelegate;
          return null;
        }
      }
      
      /// <summary>
      /// Adapter from a curried F# callback over PropertyChangedEventArgs to
      /// PropertyChangedEventHandler.
      /// </summary>
      [Serializable()]
      [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
      [System.Runtime.CompilerServices.CompilerGenerated()]
      [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
      internal sealed class PropertyChangedAdapter
      {
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.ComponentModel.PropertyChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback;
        
        public PropertyChangedAdapter(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.ComponentModel.PropertyChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback) {
          this.callback = callback;
        }
        
        internal void Invoke(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
          // Forwards the sender and the args, including PropertyName, to the callback unchanged.
          Microsoft.FSharp.Core.FSharpFunc<object, System.ComponentModel.PropertyChangedEventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
        }
      }
      
      /// <summary>
      /// Wraps a property-change callback in a new adapter and returns the resulting delegate.
      /// </summary>
      [Serializable()]
      internal class PropertyChangedHandlerFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.ComponentModel.PropertyChangedEventArgs, Microsoft.FSharp.Core.Unit>>, System.ComponentModel.PropertyChangedEventHandler>
      {
        
        internal PropertyChangedHandlerFactory() {
        }
        
        public override System.ComponentModel.PropertyChangedEventHandler Invoke(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.ComponentModel.PropertyChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback) {
          return new System.ComponentModel.PropertyChangedEventHandler(new PropertyChangedAdapter(callback).Invoke);
        }
      }
      
      [Serializable()]
      internal partial class CaretStatusRefresher : Microsoft.FSharp.Core.FSharpFunc<System.ComponentModel.PropertyChangedEventArgs, Microsoft.FSharp.Core.Unit>
      {
        
        /// <summary>
        /// Caret model whose status this refresher works with, captured once at construction.
        /// </summary>
        public CaretModel caret;
        
        internal CaretStatusRefresher(CaretModel caret) {
          this.caret = caret;
        }
      }
      
      /// <summary>
      /// Re-anchors a text view mark onto the view of the captured tab item. The result keeps the
      /// mark's type and data but tracks the view's current text.
      /// </summary>
      [Serializable()]
      [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
      [System.Runtime.CompilerServices.CompilerGenerated()]
      [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
      internal sealed class MarkTrackingMapper
      {
        
        /// <summary>
        /// Work item whose editor supplies the target snapshot.
        /// </summary>
        public Controls.TabWorkItem item;
        
        public MarkTrackingMapper(Controls.TabWorkItem item) {
          this.item = item;
        }
        
        internal TextViewMarkInfo Invoke(TextViewMarkInfo mark) {
          // Takes the view's snapshot at call time, so each mapped mark is anchored to the text as
          // it is at this moment.
          Microsoft.VisualStudio.Text.ITextSnapshot snapshot = this.item._editor.TextView.TextSnapshot;
          // Resolves the mark's existing tracking span against the current snapshot of the buffer
          // it belongs to. This gives the span's present start and length after every edit made
          // since it was created.
          Microsoft.VisualStudio.Text.SnapshotSpan span = mark.span.GetSpan(mark.span.TextBuffer.CurrentSnapshot);
          // Creates a new tracking span at the same numeric positions on the view snapshot. With
          // EdgeExclusive, text typed exactly at either edge stays outside the mark: a mark at
          // 40..52 maps to 40..52, and inserting 3 characters at 40 later moves it to 43..55. If
          // the positions run past the view snapshot's length, CreateTrackingSpan throws.
          return new TextViewMarkInfo(snapshot.CreateTrackingSpan(span.Span, Microsoft.VisualStudio.Text.SpanTrackingMode.EdgeExclusive), mark.markType, mark._data);
        }
      }
      
      /// <summary>
      /// Parameterless action that gives keyboard focus to a captured element. The bool returned by
      /// Focus, which reports whether focus actually moved, is discarded.
      /// </summary>
      [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
      [System.Runtime.CompilerServices.CompilerGenerated()]
      [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
      internal sealed class FocusInvoker
      {
        
        public System.Windows.FrameworkElement element;
        
        public FocusInvoker(System.Windows.FrameworkElement element) {
          this.element = element;
        }
        
        internal void Invoke() {
          this.element.Focus();
        }
      }
      
      /// <summary>
      /// Add-handler half for PreviewMouseLeftButtonDown on a ToggleButton. The preview event
      /// tunnels, so the handler runs before the button processes the press and can set Handled to
      /// keep the button from toggling.
      /// </summary>
      internal class ToggleMouseDownAttacher : Microsoft.FSharp.Core.FSharpFunc<System.Windows.Input.MouseButtonEventHandler, Microsoft.FSharp.Core.Unit>
      {
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public System.Windows.Controls.Primitives.ToggleButton eventTarget;
        
        internal ToggleMouseDownAttacher(System.Windows.Controls.Primitives.ToggleButton eventTarget) {
          this.eventTarget = eventTarget;
        }
        
        public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.Input.MouseButtonEventHandler eventDelegate) {
          this.eventTarget.PreviewMouseLeftButtonDown += eventDelegate;
          return null;
        }
      }
      
      /// <summary>
      /// Remove-handler half for PreviewMouseLeftButtonDown on the same ToggleButton.
      /// </summary>
      internal class ToggleMouseDownDetacher : Microsoft.FSharp.Core.FSharpFunc<System.Windows.Input.MouseButtonEventHandler, Microsoft.FSharp.Core.Unit>
      {
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public System.Windows.Controls.Primitives.ToggleButton eventTarget;
        
        internal ToggleMouseDownDetacher(System.Windows.Controls.Primitives.ToggleButton eventTarget) {
          this.eventTarget = eventTarget;
        }
        
        public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.Input.MouseButtonEventHandler eventDelegate) {
          this.eventTarget.PreviewMouseLeftButtonDown -= eventDelegate;
          return null;
        }
      }
      
      /// <summary>
      /// Mouse button adapter with the same behavior as MouseButtonEventAdapterA. It applies sender
      /// and args to a curried callback.
      /// </summary>
      [Serializable()]
      [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
      [System.Runtime.CompilerServices.CompilerGenerated()]
      [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
      internal sealed class MouseButtonEventAdapter
      {
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.Input.MouseButtonEventArgs, Microsoft.FSharp.Core.Unit>> callback;
        
        public MouseButtonEventAdapter(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.Input.MouseButtonEventArgs, Microsoft.FSharp.Core.Unit>> callback) {
          this.callback = callback;
        }
        
        internal void Invoke(object sender, System.Windows.Input.MouseButtonEventArgs e) {
          Microsoft.FSharp.Core.FSharpFunc<object, System.Windows.Input.MouseButtonEventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
        }
      }
      
      /// <summary>
      /// Delegate factory for the ToggleButton pair. Delegates from here and from
      /// MouseButtonHandlerFactory are never equal, even when built from the same callback.
      /// </summary>
      [Serializable()]
      internal class MouseButtonEventHandlerFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.Input.MouseButtonEventArgs, Microsoft.FSharp.Core.Unit>>, System.Windows.Input.MouseButtonEventHandler>
      {
        
        internal MouseButtonEventHandlerFactory() {
        }
        
        public override System.Windows.Input.MouseButtonEventHandler Invoke(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.Input.MouseButtonEventArgs, Microsoft.FSharp.Core.Unit>> callback) {
          return new System.Windows.Input.MouseButtonEventHandler(new MouseButtonEventAdapter(callback).Invoke);
        }
      }
      
      /// <summary>
      /// Add-handler half for RequestBringIntoView on a FrameworkElement. That routed event is
      /// raised when the element or a descendant asks to be scrolled into view.
      /// </summary>
      internal class BringIntoViewAttacher : Microsoft.FSharp.Core.FSharpFunc<System.Windows.RequestBringIntoViewEventHandler, Microsoft.FSharp.Core.Unit>
      {
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public System.Windows.FrameworkElement eventTarget;
        
        internal BringIntoViewAttacher(System.Windows.FrameworkElement eventTarget) {
          this.eventTarget = eventTarget;
        }
        
        public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.RequestBringIntoViewEventHandler eventDelegate) {
          this.eventTarget.RequestBringIntoView += eventDelegate;
          return null;
        }
      }
      
      /// <summary>
      /// Remove-handler half for RequestBringIntoView on the captured element.
      /// </summary>
      internal class BringIntoViewDetacher : Microsoft.FSharp.Core.FSharpFunc<System.Windows.RequestBringIntoViewEventHandler, Microsoft.FSharp.Core.Unit>
      {
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public System.Windows.FrameworkElement eventTarget;
        
        internal BringIntoViewDetacher(System.Windows.FrameworkElement eventTarget) {
          this.eventTarget = eventTarget;
        }
        
        public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.RequestBringIntoViewEventHandler eventDelegate) {
          this.eventTarget.RequestBringIntoView -= eventDelegate;
          return null;
        }
      }
      
      /// <summary>
      /// Adapter from a curried callback over RequestBringIntoViewEventArgs to the matching WPF
      /// delegate type.
      /// </summary>
      [Serializable()]
      [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
      [System.Runtime.CompilerServices.CompilerGenerated()]
      [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
      internal sealed class BringIntoViewEventAdapter
      {
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.RequestBringIntoViewEventArgs, Microsoft.FSharp.Core.Unit>> callback;
        
        public BringIntoViewEventAdapter(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.RequestBringIntoViewEventArgs, Microsoft.FSharp.Core.Unit>> callback) {
          this.callback = callback;
        }
        
        internal void Invoke(object sender, System.Windows.RequestBringIntoViewEventArgs e) {
          Microsoft.FSharp.Core.FSharpFunc<object, System.Windows.RequestBringIntoViewEventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
        }
      }
      
      /// <summary>
      /// Builds RequestBringIntoViewEventHandler delegates, one fresh adapter per callback.
      /// </summary>
      [Serializable()]
      internal class BringIntoViewHandlerFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.RequestBringIntoViewEventArgs, Microsoft.FSharp.Core.Unit>>, System.Windows.RequestBringIntoViewEventHandler>
      {
        
        internal BringIntoViewHandlerFactory() {
        }
        
        public override System.Windows.RequestBringIntoViewEventHandler Invoke(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.RequestBringIntoViewEventArgs, Microsoft.FSharp.Core.Unit>> callback) {
          return new System.Windows.RequestBringIntoViewEventHandler(new BringIntoViewEventAdapter(callback).Invoke);
        }
      }
      
      /// <summary>
      /// Bring-into-view callback that ignores its args and refreshes the output pane instead.
      /// </summary>
      [Serializable()]
      internal class OutputUpdateHandler : Microsoft.FSharp.Core.FSharpFunc<System.Windows.RequestBringIntoViewEventArgs, Microsoft.FSharp.Core.Unit>
      {
        
        internal OutputUpdateHandler() {
        }
        
        public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.RequestBringIntoViewEventArgs ea) {
          // Calls EditorShell.UpdateOutput on every request. Handled is not set, so the routed
          // event continues with its usual behavior after this runs.
          EditorShell.UpdateOutput();
          return null;
        }
      }
      
      /// <summary>
      /// Add-handler half for the editor caret's PositionChanged event, which carries the old and
      /// new caret positions.
      /// </summary>
      internal class CaretPositionAttacher : Microsoft.FSharp.Core.FSharpFunc<System.EventHandler<Microsoft.VisualStudio.Text.Editor.CaretPositionChangedEventArgs>, Microsoft.FSharp.Core.Unit>
      {
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public Microsoft.VisualStudio.Text.Editor.IWpfTextCaret eventTarget;
        
        internal CaretPositionAttacher(Microsoft.VisualStudio.Text.Editor.IWpfTextCaret eventTarget) {
          this.eventTarget = eventTarget;
        }
        
        public override Microsoft.FSharp.Core.Unit Invoke(System.EventHandler<Microsoft.VisualStudio.Text.Editor.CaretPositionChangedEventArgs> eventDelegate) {
          this.eventTarget.PositionChanged += eventDelegate;
          return null;
        }
      }
      
      /// <summary>
      /// Remove-handler half for PositionChanged on the same caret.
      /// </summary>
      internal class CaretPositionDetacher : Microsoft.FSharp.Core.FSharpFunc<System.EventHandler<Microsoft.VisualStudio.Text.Editor.CaretPositionChangedEventArgs>, Microsoft.FSharp.Core.Unit>
      {
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public Microsoft.VisualStudio.Text.Editor.IWpfTextCaret eventTarget;
        
        internal CaretPositionDetacher(Microsoft.VisualStudio.Text.Editor.IWpfTextCaret eventTarget) {
          this.eventTarget = eventTarget;
        }
        
        public override Microsoft.FSharp.Core.Unit Invoke(System.EventHandler<Microsoft.VisualStudio.Text.Editor.CaretPositionChangedEventArgs> eventDelegate) {
          this.eventTarget.PositionChanged -= eventDelegate;
          return null;
        }
      }
      
      /// <summary>
      /// Adapter from a curried callback over CaretPositionChangedEventArgs to EventHandler of that
      /// type.
      /// </summary>
      [Serializable()]
      [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
      [System.Runtime.CompilerServices.CompilerGenerated()]
      [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
      internal sealed class CaretPositionEventAdapter
      {
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<Microsoft.VisualStudio.Text.Editor.CaretPositionChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback;
        
        public CaretPositionEventAdapter(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<Microsoft.VisualStudio.Text.Editor.CaretPositionChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback) {
          this.callback = callback;
        }
        
        internal void Invoke(object sender, Microsoft.VisualStudio.Text.Editor.CaretPositionChangedEventArgs e) {
          Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.VisualStudio.Text.Editor.CaretPositionChangedEventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
        }
      }
      
      /// <summary>
      /// Produces caret-position delegates, one new adapter each time.
      /// </summary>
      [Serializable()]
      internal class CaretPositionHandlerFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<Microsoft.VisualStudio.Text.Editor.CaretPositionChangedEventArgs, Microsoft.FSharp.Core.Unit>>, System.EventHandler<Microsoft.VisualStudio.Text.Editor.CaretPositionChangedEventArgs>>
      {
        
        internal CaretPositionHandlerFactory() {
        }
        
        public override System.EventHandler<Microsoft.VisualStudio.Text.Editor.CaretPositionChangedEventArgs> Invoke(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<Microsoft.VisualStudio.Text.Editor.CaretPositionChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback) {
          return new System.EventHandler<Microsoft.VisualStudio.Text.Editor.CaretPositionChangedEventArgs>(new CaretPositionEventAdapter(callback).Invoke);
        }
      }
      
      /// <summary>
      /// Add-handler half for the text view's LayoutChanged event. The editor raises it whenever
      /// formatted lines change, including on scrolling, so handlers attached here run often.
      /// </summary>
      internal class LayoutChangedAttacher : Microsoft.FSharp.Core.FSharpFunc<System.EventHandler<Microsoft.VisualStudio.Text.Editor.TextViewLayoutChangedEventArgs>, Microsoft.FSharp.Core.Unit>
      {
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public Microsoft.VisualStudio.Text.Editor.IWpfTextView eventTarget;
        
        internal LayoutChangedAttacher(Microsoft.VisualStudio.Text.Editor.IWpfTextView eventTarget) {
          this.eventTarget = eventTarget;
        }
        
        public override Microsoft.FSharp.Core.Unit Invoke(System.EventHandler<Microsoft.VisualStudio.Text.Editor.TextViewLayoutChangedEventArgs> eventDelegate) {
          this.eventTarget.LayoutChanged += eventDelegate;
          return null;
        }
      }
      
      /// <summary>
      /// Remove-handler half for LayoutChanged on the same view.
      /// </summary>
      internal class LayoutChangedDetacher : Microsoft.FSharp.Core.FSharpFunc<System.EventHandler<Microsoft.VisualStudio.Text.Editor.TextViewLayoutChangedEventArgs>, Microsoft.FSharp.Core.Unit>
      {
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public Microsoft.VisualStudio.Text.Editor.IWpfTextView eventTarget;
        
        internal LayoutChangedDetacher(Microsoft.VisualStudio.Text.Editor.IWpfTextView eventTarget) {
          this.eventTarget = eventTarget;
        }
        
        public override Microsoft.FSharp.Core.Unit Invoke(System.EventHandler<Microsoft.VisualStudio.Text.Editor.TextViewLayoutChangedEventArgs> eventDelegate) {
          this.eventTarget.LayoutChanged -= eventDelegate;
          return null;
        }
      }
      
      /// <summary>
      /// Adapter from a curried callback over TextViewLayoutChangedEventArgs to the matching
      /// EventHandler.
      /// </summary>
      [Serializable()]
      [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
      [System.Runtime.CompilerServices.CompilerGenerated()]
      [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
      internal sealed class LayoutChangedEventAdapter
      {
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<Microsoft.VisualStudio.Text.Editor.TextViewLayoutChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback;
        
        public LayoutChangedEventAdapter(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<Microsoft.VisualStudio.Text.Editor.TextViewLayoutChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback) {
          this.callback = callback;
        }
        
        internal void Invoke(object sender, Microsoft.VisualStudio.Text.Editor.TextViewLayoutChangedEventArgs e) {
          Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.VisualStudio.Text.Editor.TextViewLayoutChangedEventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
        }
      }
      
      /// <summary>
      /// Builds LayoutChanged delegates from F# callbacks.
      /// </summary>
      [Serializable()]
      internal class LayoutChangedHandlerFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<Microsoft.VisualStudio.Text.Editor.TextViewLayoutChangedEventArgs, Microsoft.FSharp.Core.Unit>>, System.EventHandler<Microsoft.VisualStudio.Text.Editor.TextViewLayoutChangedEventArgs>>
      {
        
        internal LayoutChangedHandlerFactory() {
        }
        
        public override System.EventHandler<Microsoft.VisualStudio.Text.Editor.TextViewLayoutChangedEventArgs> Invoke(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<Microsoft.VisualStudio.Text.Editor.TextViewLayoutChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback) {
          return new System.EventHandler<Microsoft.VisualStudio.Text.Editor.TextViewLayoutChangedEventArgs>(new LayoutChangedEventAdapter(callback).Invoke);
        }
      }
      
      /// <summary>
      /// Add-handler half for the document's DirtyStateChanged. That event uses the plain
      /// EventHandler shape and fires when the document flips between saved and modified.
      /// </summary>
      internal class DirtyStateAttacher : Microsoft.FSharp.Core.FSharpFunc<System.EventHandler, Microsoft.FSharp.Core.Unit>
      {
        
        public Microsoft.VisualStudio.Text.ITextBufferDocument doc;
        
        internal DirtyStateAttacher(Microsoft.VisualStudio.Text.ITextBufferDocument doc) {
          this.doc = doc;
        }
        
        public override Microsoft.FSharp.Core.Unit Invoke(System.EventHandler eventDelegate) {
          this.doc.DirtyStateChanged += eventDelegate;
          return null;
        }
      }
      
      /// <summary>
      /// Remove-handler half for DirtyStateChanged on the captured document.
      /// </summary>
      internal class DirtyStateDetacher : Microsoft.FSharp.Core.FSharpFunc<System.EventHandler, Microsoft.FSharp.Core.Unit>
      {
        
        public Microsoft.VisualStudio.Text.ITextBufferDocument doc;
        
        internal DirtyStateDetacher(Microsoft.VisualStudio.Text.ITextBufferDocument doc) {
          this.doc = doc;
        }
        
        public override Microsoft.FSharp.Core.Unit Invoke(System.EventHandler eventDelegate) {
          this.doc.DirtyStateChanged -= eventDelegate;
          return null;
        }
      }
      
      /// <summary>
      /// Adapter for callbacks over plain EventArgs, used with the non-generic EventHandler events
      /// in this file.
      /// </summary>
      [Serializable()]
      [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
      [System.Runtime.CompilerServices.CompilerGenerated()]
      [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
      internal sealed class GenericEventAdapter
      {
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>> callback;
        
        public GenericEventAdapter(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>> callback) {
          this.callback = callback;
        }
        
        internal void Invoke(object sender, System.EventArgs e) {
          Microsoft.FSharp.Core.FSharpFunc<object, System.EventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
        }
      }
      
      /// <summary>
      /// Wraps an EventArgs callback into an EventHandler delegate, one new adapter per call.
      /// </summary>
      [Serializable()]
      internal class GenericEventHandlerFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>>, System.EventHandler>
      {
        
        internal GenericEventHandlerFactory() {
        }
        
        public override System.EventHandler Invoke(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>> callback) {
          return new System.EventHandler(new GenericEventAdapter(callback).Invoke);
        }
      }
      
      /// <summary>
      /// Stateless filter that keeps only breakpoint marks, for use over a tab's mark list.
      /// </summary>
      [Serializable()]
      [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
      [System.Runtime.CompilerServices.CompilerGenerated()]
      [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
      internal sealed class BreakpointMarkPredicate
      {
        
        public BreakpointMarkPredicate() {
        }
        
        internal bool Invoke(TextViewMarkInfo mark) {
          // True only when the mark's type equals TextViewMarks.breakpoint. Marks of every other
          // type, including the current-statement mark, are rejected.
          return mark.markType == TextViewMarks.breakpoint;
        }
      }
      
      /// <summary>
      /// Add-handler half for the text buffer's Changed event. It is raised after each edit, with
      /// snapshots from before and after the change.
      /// </summary>
      internal class TextChangedAttacher : Microsoft.FSharp.Core.FSharpFunc<System.EventHandler<Microsoft.VisualStudio.Text.TextContentChangedEventArgs>, Microsoft.FSharp.Core.Unit>
      {
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public Microsoft.VisualStudio.Text.ITextBuffer eventTarget;
        
        internal TextChangedAttacher(Microsoft.VisualStudio.Text.ITextBuffer eventTarget) {
          this.eventTarget = eventTarget;
        }
        
        public override Microsoft.FSharp.Core.Unit Invoke(System.EventHandler<Microsoft.VisualStudio.Text.TextContentChangedEventArgs> eventDelegate) {
          this.eventTarget.Changed += eventDelegate;
          return null;
        }
      }
      
      /// <summary>
      /// Remove-handler half for Changed on the same buffer.
      /// </summary>
      internal class TextChangedDetacher : Microsoft.FSharp.Core.FSharpFunc<System.EventHandler<Microsoft.VisualStudio.Text.TextContentChangedEventArgs>, Microsoft.FSharp.Core.Unit>
      {
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public Microsoft.VisualStudio.Text.ITextBuffer eventTarget;
        
        internal TextChangedDetacher(Microsoft.VisualStudio.Text.ITextBuffer eventTarget) {
          this.eventTarget = eventTarget;
        }
        
        public override Microsoft.FSharp.Core.Unit Invoke(System.EventHandler<Microsoft.VisualStudio.Text.TextContentChangedEventArgs> eventDelegate) {
          this.eventTarget.Changed -= eventDelegate;
          return null;
        }
      }
      
      /// <summary>
      /// Adapter from a curried callback over TextContentChangedEventArgs to EventHandler of that
      /// type.
      /// </summary>
      [Serializable()]
      [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
      [System.Runtime.CompilerServices.CompilerGenerated()]
      [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
      internal sealed class TextChangedEventAdapter
      {
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<Microsoft.VisualStudio.Text.TextContentChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback;
        
        public TextChangedEventAdapter(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<Microsoft.VisualStudio.Text.TextContentChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback) {
          this.callback = callback;
        }
        
        internal void Invoke(object sender, Microsoft.VisualStudio.Text.TextContentChangedEventArgs e) {
          Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.VisualStudio.Text.TextContentChangedEventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
        }
      }
      
      /// <summary>
      /// Produces text-changed delegates, each wrapping its own adapter.
      /// </summary>
      [Serializable()]
      internal class TextChangedHandlerFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<Microsoft.VisualStudio.Text.TextContentChangedEventArgs, Microsoft.FSharp.Core.Unit>>, System.EventHandler<Microsoft.VisualStudio.Text.TextContentChangedEventArgs>>
      {
        
        internal TextChangedHandlerFactory() {
        }
        
        public override System.EventHandler<Microsoft.VisualStudio.Text.TextContentChangedEventArgs> Invoke(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<Microsoft.VisualStudio.Text.TextContentChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback) {
          return new System.EventHandler<Microsoft.VisualStudio.Text.TextContentChangedEventArgs>(new TextChangedEventAdapter(callback).Invoke);
        }
      }
      
      /// <summary>
      /// Second stateless breakpoint filter with the same test as BreakpointMarkPredicate. Either
      /// one selects the same marks.
      /// </summary>
      [Serializable()]
      [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
      [System.Runtime.CompilerServices.CompilerGenerated()]
      [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
      internal sealed class BreakpointMarkFilter
      {
        
        public BreakpointMarkFilter() {
        }
        
        internal bool Invoke(TextViewMarkInfo mark) {
          return mark.markType == TextViewMarks.breakpoint;
        }
      }
      
      [Serializable()]
      [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
      [System.Runtime.CompilerServices.CompilerGenerated()]
      [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
      internal sealed partial class ExceptionReporter
      {
        
        /// <summary>
        /// Exception carried into the closure so it can be reported after the point where it was
        /// caught.
        /// </summary>
        public System.Exception ex;
        
        public ExceptionReporter(System.Exception ex) {
          this.ex = ex;
        }
      }
      
      /// <summary>
      /// Stateless filter that keeps only marks of type TextViewMarks.currentstatement.
      /// </summary>
      [Serializable()]
      [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
      [System.Runtime.CompilerServices.CompilerGenerated()]
      [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
      internal sealed class CurrentStatementMarkPredicate
      {
        
        public CurrentStatementMarkPredicate() {
        }
        
        internal bool Invoke(TextViewMarkInfo mark) {
          return mark.markType == TextViewMarks.currentstatement;
        }
      }
      
      [Serializable()]
      [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
      [System.Runtime.CompilerServices.CompilerGenerated()]
      [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
      internal sealed partial class ActiveTabMarksUpdater
      {
        
        /// <summary>
        /// Closure with no captured fields, so any marks it updates are found through module-level
        /// state rather than through this object.
        /// </summary>
        public ActiveTabMarksUpdater() {
        }
      }
      
      /// <summary>
      /// Add-handler half for a DispatcherTimer's Tick. A DispatcherTimer raises Tick on its
      /// dispatcher's thread, so handlers added here may touch UI elements owned by that thread.
      /// </summary>
      internal class TimerTickAttacher : Microsoft.FSharp.Core.FSharpFunc<System.EventHandler, Microsoft.FSharp.Core.Unit>
      {
        
        public DispatcherTimer timer;
        
        internal TimerTickAttacher(DispatcherTimer timer) {
          this.timer = timer;
        }
        
        public override Microsoft.FSharp.Core.Unit Invoke(System.EventHandler eventDelegate) {
          this.timer.Tick += eventDelegate;
          return null;
        }
      }
      
      /// <summary>
      /// Remove-handler half for Tick on the same timer.
      /// </summary>
      internal class TimerTickDetacher : Microsoft.FSharp.Core.FSharpFunc<System.EventHandler, Microsoft.FSharp.Core.Unit>
      {
        
        public DispatcherTimer timer;
        
        internal TimerTickDetacher(DispatcherTimer timer) {
          this.timer = timer;
        }
        
        public override Microsoft.FSharp.Core.Unit Invoke(System.EventHandler eventDelegate) {
          this.timer.Tick -= eventDelegate;
          return null;
        }
      }
      
      /// <summary>
      /// Adapter for EventArgs callbacks, paired with EventHandlerFactory for the timer's Tick.
      /// </summary>
      [Serializable()]
      [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
      [System.Runtime.CompilerServices.CompilerGenerated()]
      [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
      internal sealed class EventArgsAdapter
      {
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>> callback;
        
        public EventArgsAdapter(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>> callback) {
          this.callback = callback;
        }
        
        internal void Invoke(object sender, System.EventArgs e) {
          Microsoft.FSharp.Core.FSharpFunc<object, System.EventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
        }
      }
      
      /// <summary>
      /// Converts an EventArgs callback into an EventHandler through a new EventArgsAdapter.
      /// </summary>
      [Serializable()]
      internal class EventHandlerFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>>, System.EventHandler>
      {
        
        internal EventHandlerFactory() {
        }
        
        public override System.EventHandler Invoke(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>> callback) {
          return new System.EventHandler(new EventArgsAdapter(callback).Invoke);
        }
      }
      
      [Serializable()]
      internal partial class OutputTimerTickHandler : Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>
      {
        
        /// <summary>
        /// Tick handler with no captured state. It works only through module-level members.
        /// </summary>
        internal OutputTimerTickHandler() {
        }
      }
      
      [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
      [System.Runtime.CompilerServices.CompilerGenerated()]
      [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
      internal sealed partial class TrackingSpanCapture
      {
        
        /// <summary>
        /// Text view captured for the dispatched action.
        /// </summary>
        public Microsoft.VisualStudio.Text.Editor.IWpfTextView view;
        
        /// <summary>
        /// Snapshot captured together with the span, so the action can resolve the span against
        /// this specific version of the text.
        /// </summary>
        public Microsoft.VisualStudio.Text.ITextSnapshot snapshot;
        
        /// <summary>
        /// Tracking span to be resolved and shown once the action runs.
        /// </summary>
        public Microsoft.VisualStudio.Text.ITrackingSpan span;
        
        /// <summary>
        /// Bundles view, snapshot and span so a later action works with the values from the moment
        /// of capture, even if the buffer changes in between.
        /// </summary>
        public TrackingSpanCapture(Microsoft.VisualStudio.Text.Editor.IWpfTextView view, Microsoft.VisualStudio.Text.ITextSnapshot snapshot, Microsoft.VisualStudio.Text.ITrackingSpan span) {
          this.view = view;
          this.snapshot = snapshot;
          this.span = span;
        }
      }
      
      [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
      [System.Runtime.CompilerServices.CompilerGenerated()]
      [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
      internal sealed partial class DebuggerStopCapture
      {
        
        /// <summary>
        /// Debugger stop args carried into an action that runs after the stop event handler has
        /// returned.
        /// </summary>
        public System.Management.Automation.DebuggerStopEventArgs ea;
        
        public DebuggerStopCapture(System.Management.Automation.DebuggerStopEventArgs ea) {
          this.ea = ea;
        }
      }
      
      [Serializable()]
      internal partial class DebuggerStopHandler : Microsoft.FSharp.Core.FSharpFunc<System.Management.Automation.DebuggerStopEventArgs, Microsoft.FSharp.Core.Unit>
      {
        
        /// <summary>
        /// Stateless handler for DebuggerStopEventArgs.
        /// </summary>
        internal DebuggerStopHandler() {
        }
      }
      
      /// <summary>
      /// Add-handler half for the static Provider.Posh.Initialized event, using the plain
      /// EventHandler shape.
      /// </summary>
      [Serializable()]
      internal class PoshInitializedAttacher : Microsoft.FSharp.Core.FSharpFunc<System.EventHandler, Microsoft.FSharp.Core.Unit>
      {
        
        internal PoshInitializedAttacher() {
        }
        
        public override Microsoft.FSharp.Core.Unit Invoke(System.EventHandler eventDelegate) {
          Provider.Posh.Initialized += eventDelegate;
          return null;
        }
      }
      
      /// <summary>
      /// Remove-handler half for Provider.Posh.Initialized.
      /// </summary>
      [Serializable()]
      internal class PoshInitializedDetacher : Microsoft.FSharp.Core.FSharpFunc<System.EventHandler, Microsoft.FSharp.Core.Unit>
      {
        
        internal PoshInitializedDetacher() {
        }
        
        public override Microsoft.FSharp.Core.Unit Invoke(System.EventHandler eventDelegate) {
          Provider.Posh.Initialized -= eventDelegate;
          return null;
        }
      }
      
      /// <summary>
      /// Adapter for the Initialized event's EventArgs callback.
      /// </summary>
      [Serializable()]
      [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
      [System.Runtime.CompilerServices.CompilerGenerated()]
      [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
      internal sealed class InitializedEventAdapter
      {
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>> callback;
        
        public InitializedEventAdapter(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>> callback) {
          this.callback = callback;
        }
        
        internal void Invoke(object sender, System.EventArgs e) {
          Microsoft.FSharp.Core.FSharpFunc<object, System.EventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
        }
      }
      
      /// <summary>
      /// Turns an Initialized callback into an EventHandler, one adapter per call.
      /// </summary>
      [Serializable()]
      internal class InitializedHandlerFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>>, System.EventHandler>
      {
        
        internal InitializedHandlerFactory() {
        }
        
        public override System.EventHandler Invoke(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>> callback) {
          return new System.EventHandler(new InitializedEventAdapter(callback).Invoke);
        }
      }
      
      /// <summary>
      /// Second current-statement filter, with the same test as CurrentStatementMarkPredicate.
      /// </summary>
      [Serializable()]
      [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
      [System.Runtime.CompilerServices.CompilerGenerated()]
      [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
      internal sealed class CurrentStatementMarkFilter
      {
        
        public CurrentStatementMarkFilter() {
        }
        
        internal bool Invoke(TextViewMarkInfo mark) {
          return mark.markType == TextViewMarks.currentstatement;
        }
      }
      
      [Serializable()]
      [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
      [System.Runtime.CompilerServices.CompilerGenerated()]
      [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
      internal sealed partial class CurrentStatementClearer
      {
        
        /// <summary>
        /// Closure with no captured fields, named for clearing the current statement.
        /// </summary>
        public CurrentStatementClearer() {
        }
      }
      
      /// <summary>
      /// Add-handler half for DebuggerStop on one Provider.PSDebugger instance. Unlike the Posh
      /// attachers it is bound to a specific object, so a handler added here hears only that
      /// debugger's stops.
      /// </summary>
      [Serializable()]
      internal class DebuggerStopAttacher : Microsoft.FSharp.Core.FSharpFunc<System.EventHandler<System.Management.Automation.DebuggerStopEventArgs>, Microsoft.FSharp.Core.Unit>
      {
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public Provider.PSDebugger eventTarget;
        
        internal DebuggerStopAttacher(Provider.PSDebugger eventTarget) {
          this.eventTarget = eventTarget;
        }
        
        public override Microsoft.FSharp.Core.Unit Invoke(System.EventHandler<System.Management.Automation.DebuggerStopEventArgs> eventDelegate) {
          this.eventTarget.DebuggerStop += eventDelegate;
          return null;
        }
      }
      
      /// <summary>
      /// Remove-handler half for DebuggerStop on the captured debugger.
      /// </summary>
      [Serializable()]
      internal class DebuggerStopDetacher : Microsoft.FSharp.Core.FSharpFunc<System.EventHandler<System.Management.Automation.DebuggerStopEventArgs>, Microsoft.FSharp.Core.Unit>
      {
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public Provider.PSDebugger eventTarget;
        
        internal DebuggerStopDetacher(Provider.PSDebugger eventTarget) {
          this.eventTarget = eventTarget;
        }
        
        public override Microsoft.FSharp.Core.Unit Invoke(System.EventHandler<System.Management.Automation.DebuggerStopEventArgs> eventDelegate) {
          this.eventTarget.DebuggerStop -= eventDelegate;
          return null;
        }
      }
      
      /// <summary>
      /// Adapter from a curried callback over DebuggerStopEventArgs to EventHandler of that type.
      /// </summary>
      [Serializable()]
      [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
      [System.Runtime.CompilerServices.CompilerGenerated()]
      [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
      internal sealed class DebuggerStopEventAdapter
      {
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Management.Automation.DebuggerStopEventArgs, Microsoft.FSharp.Core.Unit>> callback;
        
        public DebuggerStopEventAdapter(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Management.Automation.DebuggerStopEventArgs, Microsoft.FSharp.Core.Unit>> callback) {
          this.callback = callback;
        }
        
        internal void Invoke(object sender, System.Management.Automation.DebuggerStopEventArgs e) {
          Microsoft.FSharp.Core.FSharpFunc<object, System.Management.Automation.DebuggerStopEventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
        }
      }
      
      /// <summary>
      /// Produces DebuggerStop delegates, one fresh adapter each.
      /// </summary>
      [Serializable()]
      internal class DebuggerStopHandlerFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Management.Automation.DebuggerStopEventArgs, Microsoft.FSharp.Core.Unit>>, System.EventHandler<System.Management.Automation.DebuggerStopEventArgs>>
      {
        
        internal DebuggerStopHandlerFactory() {
        }
        
        public override System.EventHandler<System.Management.Automation.DebuggerStopEventArgs> Invoke(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Management.Automation.DebuggerStopEventArgs, Microsoft.FSharp.Core.Unit>> callback) {
          return new System.EventHandler<System.Management.Automation.DebuggerStopEventArgs>(new DebuggerStopEventAdapter(callback).Invoke);
        }
      }
      
      [Serializable()]
      internal partial class PoshInitializedHandler : Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>
      {
        
        /// <summary>
        /// Debugger-stop callback carried into the Initialized handler, stored as an F# function of
        /// DebuggerStopEventArgs.
        /// </summary>
        public Microsoft.FSharp.Core.FSharpFunc<System.Management.Automation.DebuggerStopEventArgs, Microsoft.FSharp.Core.Unit> dbgStop;
        
        internal PoshInitializedHandler(Microsoft.FSharp.Core.FSharpFunc<System.Management.Automation.DebuggerStopEventArgs, Microsoft.FSharp.Core.Unit> dbgStop) {
          this.dbgStop = dbgStop;
        }
      }
      
      /// <summary>
      /// Same attach behavior as DebuggerStopAttacher, adding to DebuggerStop on its own captured
      /// debugger.
      /// </summary>
      [Serializable()]
      internal class DebuggerStopSubscriber : Microsoft.FSharp.Core.FSharpFunc<System.EventHandler<System.Management.Automation.DebuggerStopEventArgs>, Microsoft.FSharp.Core.Unit>
      {
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public Provider.PSDebugger eventTarget;
        
        internal DebuggerStopSubscriber(Provider.PSDebugger eventTarget) {
          this.eventTarget = eventTarget;
        }
        
        public override Microsoft.FSharp.Core.Unit Invoke(System.EventHandler<System.Management.Automation.DebuggerStopEventArgs> eventDelegate) {
          this.eventTarget.DebuggerStop += eventDelegate;
          return null;
        }
      }
      
      /// <summary>
      /// Removes a DebuggerStop handler from its captured debugger. Only the identical delegate is
      /// removed.
      /// </summary>
      [Serializable()]
      internal class DebuggerStopUnsubscriber : Microsoft.FSharp.Core.FSharpFunc<System.EventHandler<System.Management.Automation.DebuggerStopEventArgs>, Microsoft.FSharp.Core.Unit>
      {
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public Provider.PSDebugger eventTarget;
        
        internal DebuggerStopUnsubscriber(Provider.PSDebugger eventTarget) {
          this.eventTarget = eventTarget;
        }
        
        public override Microsoft.FSharp.Core.Unit Invoke(System.EventHandler<System.Management.Automation.DebuggerStopEventArgs> eventDelegate) {
          this.eventTarget.DebuggerStop -= eventDelegate;
          return null;
        }
      }
      
      /// <summary>
      /// Another DebuggerStopEventArgs adapter, with the same forwarding as
      /// DebuggerStopEventAdapter.
      /// </summary>
      [Serializable()]
      [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
      [System.Runtime.CompilerServices.CompilerGenerated()]
      [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
      internal sealed class DebuggerStopRelayAdapter
      {
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Management.Automation.DebuggerStopEventArgs, Microsoft.FSharp.Core.Unit>> callback;
        
        public DebuggerStopRelayAdapter(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Management.Automation.DebuggerStopEventArgs, Microsoft.FSharp.Core.Unit>> callback) {
          this.callback = callback;
        }
        
        internal void Invoke(object sender, System.Management.Automation.DebuggerStopEventArgs e) {
          Microsoft.FSharp.Core.FSharpFunc<object, System.Management.Automation.DebuggerStopEventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
        }
      }
      
      /// <summary>
      /// Factory pairing with DebuggerStopRelayAdapter.
      /// </summary>
      [Serializable()]
      internal class DebuggerStopRelayFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Management.Automation.DebuggerStopEventArgs, Microsoft.FSharp.Core.Unit>>, System.EventHandler<System.Management.Automation.DebuggerStopEventArgs>>
      {
        
        internal DebuggerStopRelayFactory() {
        }
        
        public override System.EventHandler<System.Management.Automation.DebuggerStopEventArgs> Invoke(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Management.Automation.DebuggerStopEventArgs, Microsoft.FSharp.Core.Unit>> callback) {
          return new System.EventHandler<System.Management.Automation.DebuggerStopEventArgs>(new DebuggerStopRelayAdapter(callback).Invoke);
        }
      }
      
      /// <summary>
      /// Add-handler half for Provider.Posh.DataReady, whose args are PSDataReadyEventArgs over
      /// object.
      /// </summary>
      [Serializable()]
      internal class DataReadyAttacher : Microsoft.FSharp.Core.FSharpFunc<System.EventHandler<Provider.PSDataReadyEventArgs<object>>, Microsoft.FSharp.Core.Unit>
      {
        
        internal DataReadyAttacher() {
        }
        
        public override Microsoft.FSharp.Core.Unit Invoke(System.EventHandler<Provider.PSDataReadyEventArgs<object>> eventDelegate) {
          Provider.Posh.DataReady += eventDelegate;
          return null;
        }
      }
      
      /// <summary>
      /// Remove-handler half for Provider.Posh.DataReady.
      /// </summary>
      [Serializable()]
      internal class DataReadyDetacher : Microsoft.FSharp.Core.FSharpFunc<System.EventHandler<Provider.PSDataReadyEventArgs<object>>, Microsoft.FSharp.Core.Unit>
      {
        
        internal DataReadyDetacher() {
        }
        
        public override Microsoft.FSharp.Core.Unit Invoke(System.EventHandler<Provider.PSDataReadyEventArgs<object>> eventDelegate) {
          Provider.Posh.DataReady -= eventDelegate;
          return null;
        }
      }
      
      /// <summary>
      /// Adapter from a curried callback over PSDataReadyEventArgs of object to the matching
      /// EventHandler.
      /// </summary>
      [Serializable()]
      [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
      [System.Runtime.CompilerServices.CompilerGenerated()]
      [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
      internal sealed class DataReadyEventAdapter
      {
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<Provider.PSDataReadyEventArgs<object>, Microsoft.FSharp.Core.Unit>> callback;
        
        public DataReadyEventAdapter(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<Provider.PSDataReadyEventArgs<object>, Microsoft.FSharp.Core.Unit>> callback) {
          this.callback = callback;
        }
        
        internal void Invoke(object sender, Provider.PSDataReadyEventArgs<object> e) {
          Microsoft.FSharp.Core.FSharpFunc<object, Provider.PSDataReadyEventArgs<object>>.InvokeFast<Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
        }
      }
      
      /// <summary>
      /// Builds DataReady delegates, each wrapping its own adapter.
      /// </summary>
      [Serializable()]
      internal class DataReadyHandlerFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<Provider.PSDataReadyEventArgs<object>, Microsoft.FSharp.Core.Unit>>, System.EventHandler<Provider.PSDataReadyEventArgs<object>>>
      {
        
        internal DataReadyHandlerFactory() {
        }
        
        public override System.EventHandler<Provider.PSDataReadyEventArgs<object>> Invoke(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<Provider.PSDataReadyEventArgs<object>, Microsoft.FSharp.Core.Unit>> callback) {
          return new System.EventHandler<Provider.PSDataReadyEventArgs<object>>(new DataReadyEventAdapter(callback).Invoke);
        }
      }
      
      [Serializable()]
      internal partial class DataReadyHandler : Microsoft.FSharp.Core.FSharpFunc<Provider.PSDataReadyEventArgs<object>, Microsoft.FSharp.Core.Unit>
      {
        
        /// <summary>
        /// Stateless DataReady handler.
        /// </summary>
        internal DataReadyHandler() {
        }
      }
      
      /// <summary>
      /// Add-handler half for Provider.Posh.Error, whose args wrap ErrorRecord values.
      /// </summary>
      [Serializable()]
      internal class ErrorAttacher : Microsoft.FSharp.Core.FSharpFunc<System.EventHandler<Provider.PSDataReadyEventArgs<System.Management.Automation.ErrorRecord>>, Microsoft.FSharp.Core.Unit>
      {
        
        internal ErrorAttacher() {
        }
        
        public override Microsoft.FSharp.Core.Unit Invoke(System.EventHandler<Provider.PSDataReadyEventArgs<System.Management.Automation.ErrorRecord>> eventDelegate) {
          Provider.Posh.Error += eventDelegate;
          return null;
        }
      }
      
      /// <summary>
      /// Remove-handler half for Provider.Posh.Error.
      /// </summary>
      [Serializable()]
      internal class ErrorDetacher : Microsoft.FSharp.Core.FSharpFunc<System.EventHandler<Provider.PSDataReadyEventArgs<System.Management.Automation.ErrorRecord>>, Microsoft.FSharp.Core.Unit>
      {
        
        internal ErrorDetacher() {
        }
        
        public override Microsoft.FSharp.Core.Unit Invoke(System.EventHandler<Provider.PSDataReadyEventArgs<System.Management.Automation.ErrorRecord>> eventDelegate) {
          Provider.Posh.Error -= eventDelegate;
          return null;
        }
      }
      
      /// <summary>
      /// Adapter from a curried callback over error DataReady args to the matching EventHandler.
      /// </summary>
      [Serializable()]
      [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
      [System.Runtime.CompilerServices.CompilerGenerated()]
      [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
      internal sealed class ErrorEventAdapter
      {
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<Provider.PSDataReadyEventArgs<System.Management.Automation.ErrorRecord>, Microsoft.FSharp.Core.Unit>> callback;
        
        public ErrorEventAdapter(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<Provider.PSDataReadyEventArgs<System.Management.Automation.ErrorRecord>, Microsoft.FSharp.Core.Unit>> callback) {
          this.callback = callback;
        }
        
        internal void Invoke(object sender, Provider.PSDataReadyEventArgs<System.Management.Automation.ErrorRecord> e) {
          Microsoft.FSharp.Core.FSharpFunc<object, Provider.PSDataReadyEventArgs<System.Management.Automation.ErrorRecord>>.InvokeFast<Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
        }
      }
      
      /// <summary>
      /// Builds Error delegates from F# callbacks.
      /// </summary>
      [Serializable()]
      internal class ErrorHandlerFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<Provider.PSDataReadyEventArgs<System.Management.Automation.ErrorRecord>, Microsoft.FSharp.Core.Unit>>, System.EventHandler<Provider.PSDataReadyEventArgs<System.Management.Automation.ErrorRecord>>>
      {
        
        internal ErrorHandlerFactory() {
        }
        
        public override System.EventHandler<Provider.PSDataReadyEventArgs<System.Management.Automation.ErrorRecord>> Invoke(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<Provider.PSDataReadyEventArgs<System.Management.Automation.ErrorRecord>, Microsoft.FSharp.Core.Unit>> callback) {
          return new System.EventHandler<Provider.PSDataReadyEventArgs<System.Management.Automation.ErrorRecord>>(new ErrorEventAdapter(callback).Invoke);
        }
      }
      
      /// <summary>
      /// Action that flushes pending host output.
      /// </summary>
      [Serializable()]
      [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
      [System.Runtime.CompilerServices.CompilerGenerated()]
      [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
      internal sealed class OutputFlusher
      {
        
        public OutputFlusher() {
        }
        
        internal void Invoke() {
          // Resolves Host.Current when the action runs, not when it is built, so whichever host is
          // current at that moment is flushed.
          Host.Current.PseUI.FlushOutput();
        }
      }
      
      /// <summary>
      /// Action that adds an error squiggle for one captured ErrorRecord.
      /// </summary>
      [Serializable()]
      [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
      [System.Runtime.CompilerServices.CompilerGenerated()]
      [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
      internal sealed class SquiggleAdder
      {
        
        /// <summary>
        /// Error record captured at construction, so each queued action refers to its own error.
        /// </summary>
        public System.Management.Automation.ErrorRecord item;
        
        public SquiggleAdder(System.Management.Automation.ErrorRecord item) {
          this.item = item;
        }
        
        internal void Invoke() {
          // Provider.Posh.Offset is read when Invoke runs, not when the adder was created. A
          // squiggle queued earlier is therefore placed using the offset in effect at the time it
          // executes.
          OutputProvider.AddSquiggle(this.item, Provider.Posh.Offset);
        }
      }
      
      [Serializable()]
      internal partial class ErrorRecordHandler : Microsoft.FSharp.Core.FSharpFunc<Provider.PSDataReadyEventArgs<System.Management.Automation.ErrorRecord>, Microsoft.FSharp.Core.Unit>
      {
        
        /// <summary>
        /// Stateless handler for error records.
        /// </summary>
        internal ErrorRecordHandler() {
        }
      }
      
      /// <summary>
      /// A third attacher for the static Provider.Posh.StateChanged, identical in effect to
      /// AttachStateChanged and SubscribeStateChanged.
      /// </summary>
      [Serializable()]
      internal class StateChangedAttacher : Microsoft.FSharp.Core.FSharpFunc<System.EventHandler<System.Management.Automation.PSInvocationStateChangedEventArgs>, Microsoft.FSharp.Core.Unit>
      {
        
        internal StateChangedAttacher() {
        }
        
        public override Microsoft.FSharp.Core.Unit Invoke(System.EventHandler<System.Management.Automation.PSInvocationStateChangedEventArgs> eventDelegate) {
          Provider.Posh.StateChanged += eventDelegate;
          return null;
        }
      }
      
      /// <summary>
      /// Removes a StateChanged handler from Provider.Posh. It can detach delegates added through
      /// any of the StateChanged attachers.
      /// </summary>
      [Serializable()]
      internal class StateChangedDetacher : Microsoft.FSharp.Core.FSharpFunc<System.EventHandler<System.Management.Automation.PSInvocationStateChangedEventArgs>, Microsoft.FSharp.Core.Unit>
      {
        
        internal StateChangedDetacher() {
        }
        
        public override Microsoft.FSharp.Core.Unit Invoke(System.EventHandler<System.Management.Automation.PSInvocationStateChangedEventArgs> eventDelegate) {
          Provider.Posh.StateChanged -= eventDelegate;
          return null;
        }
      }
      
      /// <summary>
      /// Adapter for state-change callbacks, with the same forwarding as the other
      /// PSInvocationStateChangedEventArgs adapters.
      /// </summary>
      [Serializable()]
      [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
      [System.Runtime.CompilerServices.CompilerGenerated()]
      [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
      internal sealed class StateChangedRelayAdapter
      {
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Management.Automation.PSInvocationStateChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback;
        
        public StateChangedRelayAdapter(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Management.Automation.PSInvocationStateChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback) {
          this.callback = callback;
        }
        
        internal void Invoke(object sender, System.Management.Automation.PSInvocationStateChangedEventArgs e) {
          Microsoft.FSharp.Core.FSharpFunc<object, System.Management.Automation.PSInvocationStateChangedEventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
        }
      }
      
      /// <summary>
      /// Factory pairing with StateChangedRelayAdapter. Each call creates a new adapter.
      /// </summary>
      [Serializable()]
      internal class StateChangedRelayFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Management.Automation.PSInvocationStateChangedEventArgs, Microsoft.FSharp.Core.Unit>>, System.EventHandler<System.Management.Automation.PSInvocationStateChangedEventArgs>>
      {
        
        internal StateChangedRelayFactory() {
        }
        
        public override System.EventHandler<System.Management.Automation.PSInvocationStateChangedEventArgs> Invoke(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Management.Automation.PSInvocationStateChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback) {
          return new System.EventHandler<System.Management.Automation.PSInvocationStateChangedEventArgs>(new StateChangedRelayAdapter(callback).Invoke);
        }
      }
      
      [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
      [System.Runtime.CompilerServices.CompilerGenerated()]
      [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
      internal sealed partial class StateChangedCapture
      {
        
        /// <summary>
        /// Args of the state change this closure was created for.
        /// </summary>
        public System.Management.Automation.PSInvocationStateChangedEventArgs ea;
        
        public StateChangedCapture(System.Management.Automation.PSInvocationStateChangedEventArgs ea) {
          this.ea = ea;
        }
      }
      
      /// <summary>
      /// Holds a timer together with one state change's args, so work scheduled later can act on
      /// that timer for that specific state.
      /// </summary>
      [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
      [System.Runtime.CompilerServices.CompilerGenerated()]
      [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
      internal sealed class TimerStateCapture
      {
        
        /// <summary>
        /// Timer captured at construction, shared with the handler that created the capture.
        /// </summary>
        public System.Windows.Threading.DispatcherTimer timer;
        
        public System.Management.Automation.PSInvocationStateChangedEventArgs ea;
        
        public TimerStateCapture(System.Windows.Threading.DispatcherTimer timer, System.Management.Automation.PSInvocationStateChangedEventArgs ea) {
          this.timer = timer;
          this.ea = ea;
        }
      }
      
      /// <summary>
      /// Parameterless action that calls Controls.UpdateHelpindex, so rebuilding the help index can
      /// be handed off as a queued unit of work.
      /// </summary>
      [Serializable()]
      [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
      [System.Runtime.CompilerServices.CompilerGenerated()]
      [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
      internal sealed class HelpIndexUpdater
      {
        
        public HelpIndexUpdater() {
        }
        
        internal void Invoke() {
          // No state is captured, so the call always works on module-level data as it stands when
          // the action runs.
          PowerShellSE.Controls.UpdateHelpindex();
        }
      }
      
      [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
      [System.Runtime.CompilerServices.CompilerGenerated()]
      [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
      internal sealed partial class OutputTimerStopper
      {
        
        /// <summary>
        /// Timer captured for the stop action.
        /// </summary>
        public System.Windows.Threading.DispatcherTimer timer;
        
        public OutputTimerStopper(System.Windows.Threading.DispatcherTimer timer) {
          this.timer = timer;
        }
      }
      
      /// <summary>
      /// Same shape as TimerStateCapture, pairing a timer with one state change's args.
      /// </summary>
      [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
      [System.Runtime.CompilerServices.CompilerGenerated()]
      [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
      internal sealed class TimerStateSnapshot
      {
        
        public System.Windows.Threading.DispatcherTimer timer;
        
        public System.Management.Automation.PSInvocationStateChangedEventArgs ea;
        
        public TimerStateSnapshot(System.Windows.Threading.DispatcherTimer timer, System.Management.Automation.PSInvocationStateChangedEventArgs ea) {
          this.timer = timer;
          this.ea = ea;
        }
      }
      
      [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
      [System.Runtime.CompilerServices.CompilerGenerated()]
      [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
      internal sealed partial class OutputTimerStarter
      {
        
        /// <summary>
        /// Timer captured for the start action.
        /// </summary>
        public System.Windows.Threading.DispatcherTimer timer;
        
        public OutputTimerStarter(System.Windows.Threading.DispatcherTimer timer) {
          this.timer = timer;
        }
      }
      
      internal partial class TimerStateChangedHandler : Microsoft.FSharp.Core.FSharpFunc<System.Management.Automation.PSInvocationStateChangedEventArgs, Microsoft.FSharp.Core.Unit>
      {
        
        /// <summary>
        /// Timer captured by the state-change handler, so its start and stop actions all refer to
        /// this same timer.
        /// </summary>
        public System.Windows.Threading.DispatcherTimer timer;
        
        internal TimerStateChangedHandler(System.Windows.Threading.DispatcherTimer timer) {
          this.timer = timer;
        }
      }
      
      /// <summary>
      /// Maps a character to the one 11 code units lower. For example, code 100 becomes 89.
      /// </summary>
      [Serializable()]
      [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
      [System.Runtime.CompilerServices.CompilerGenerated()]
      [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
      internal sealed class CharShiftByEleven
      {
        
        public CharShiftByEleven() {
        }
        
        internal char Invoke(char arg) {
          // Arithmetic is unchecked, so a character below 11 gives a negative int that wraps when
          // cast back to char. For example, code 5 becomes 65530.
          return ((char)(((int)(arg) - 11)));
        }
      }
      
      /// <summary>
      /// Maps a character to the one 5 code units lower. For example, code 100 becomes 95.
      /// </summary>
      [Serializable()]
      [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
      [System.Runtime.CompilerServices.CompilerGenerated()]
      [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
      internal sealed class CharShiftByFive
      {
        
        public CharShiftByFive() {
        }
        
        internal char Invoke(char arg) {
          // Inputs below 5 wrap around on the cast. For example, code 3 becomes 65534.
          return ((char)(((int)(arg) - 5)));
        }
      }
      
      /// <summary>
      /// Predicate matching a loaded assembly against a captured full name.
      /// </summary>
      [Serializable()]
      [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
      [System.Runtime.CompilerServices.CompilerGenerated()]
      [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
      internal sealed class AssemblyNameMatcher
      {
        
        /// <summary>
        /// Full assembly name to compare against, captured once.
        /// </summary>
        public string ename;
        
        public AssemblyNameMatcher(string ename) {
          this.ename = ename;
        }
        
        internal bool Invoke(System.Reflection.Assembly arg) {
          string a = arg.FullName;
          // Compares the whole FullName ordinally, ignoring case. Every part of the display name
          // has to match, so a bare simple name never equals a FullName that also carries version
          // or culture parts.
          return string.Compare(a, this.ename, System.StringComparison.OrdinalIgnoreCase) == 0;
        }
      }
      
      /// <summary>
      /// Predicate that tests whether an AssemblyName's full name starts with a captured prefix.
      /// </summary>
      [Serializable()]
      [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
      [System.Runtime.CompilerServices.CompilerGenerated()]
      [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
      internal sealed class AssemblyNamePrefixMatcher
      {
        
        public string pse;
        
        public AssemblyNamePrefixMatcher(string pse) {
          this.pse = pse;
        }
        
        internal bool Invoke(System.Reflection.AssemblyName arg) {
          // Prefix match ignoring case, so any name that merely begins with the prefix passes. For
          // example, a prefix "Abc" accepts both "abc, ..." and "AbcDef, ...".
          return arg.FullName.StartsWith(this.pse, System.StringComparison.OrdinalIgnoreCase);
        }
      }
      
      /// <summary>
      /// Add-handler half for Tick on a captured DispatcherTimer, with the same effect as
      /// TimerTickAttacher.
      /// </summary>
      internal class TimerTickSubscriber : Microsoft.FSharp.Core.FSharpFunc<System.EventHandler, Microsoft.FSharp.Core.Unit>
      {
        
        public System.Windows.Threading.DispatcherTimer timer;
        
        internal TimerTickSubscriber(System.Windows.Threading.DispatcherTimer timer) {
          this.timer = timer;
        }
        
        public override Microsoft.FSharp.Core.Unit Invoke(System.EventHandler eventDelegate) {
          this.timer.Tick += eventDelegate;
          return null;
        }
      }
      
      /// <summary>
      /// Remove-handler half for Tick on the same timer.
      /// </summary>
      internal class TimerTickUnsubscriber : Microsoft.FSharp.Core.FSharpFunc<System.EventHandler, Microsoft.FSharp.Core.Unit>
      {
        
        public System.Windows.Threading.DispatcherTimer timer;
        
        internal TimerTickUnsubscriber(System.Windows.Threading.DispatcherTimer timer) {
          this.timer = timer;
        }
        
        public override Microsoft.FSharp.Core.Unit Invoke(System.EventHandler eventDelegate) {
          this.timer.Tick -= eventDelegate;
          return null;
        }
      }
      
      /// <summary>
      /// Adapter for the timer's EventArgs callbacks, forwarding sender and args in one InvokeFast
      /// call.
      /// </summary>
      [Serializable()]
      [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
      [System.Runtime.CompilerServices.CompilerGenerated()]
      [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
      internal sealed class TimerEventAdapter
      {
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>> callback;
        
        public TimerEventAdapter(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>> callback) {
          this.callback = callback;
        }
        
        internal void Invoke(object sender, System.EventArgs e) {
          Microsoft.FSharp.Core.FSharpFunc<object, System.EventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
        }
      }
      
      /// <summary>
      /// Builds Tick delegates from F# callbacks, one new adapter per call.
      /// </summary>
      [Serializable()]
      internal class TimerEventHandlerFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>>, System.EventHandler>
      {
        
        internal TimerEventHandlerFactory() {
        }
        
        public override System.EventHandler Invoke(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>> callback) {
          return new System.EventHandler(new TimerEventAdapter(callback).Invoke);
        }
      }
      
      /// <summary>
      /// Maps a character to the one 7 code units lower. For example, code 100 becomes 93.
      /// </summary>
      [Serializable()]
      [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
      [System.Runtime.CompilerServices.CompilerGenerated()]
      [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
      internal sealed class CharShiftBySeven
      {
        
        public CharShiftBySeven() {
        }
        
        internal char Invoke(char arg) {
          // Below 7 the result wraps on the cast. For example, code 2 becomes 65531.
          return ((char)(((int)(arg) - 7)));
        }
      }
      
      internal partial class TimerStopper : Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>
      {
        
        /// <summary>
        /// Timer this handler acts on, captured at construction.
        /// </summary>
        public System.Windows.Threading.DispatcherTimer timer;
        
        internal TimerStopper(System.Windows.Threading.DispatcherTimer timer) {
          this.timer = timer;
        }
      }
    }
}
