/*
 * Shows a tooltip for the PowerShell token under the mouse in a WPF text view after the pointer
 * rests there. ToolTipState.Invoke creates a 500 ms DispatcherTimer and exposes its Tick as an F#
 * event, built from the subscriber, unsubscriber and handler-factory function objects, with
 * ToolTipTimerState as the observer. On a tick the observer stops the timer and maps the mouse
 * point to a buffer offset with GetPositionAt. If the buffer holds an IPs1Classifier,
 * ShowToolTipAt looks up the token at that offset and asks the provider to show its text.
 */
using System;
using System.Diagnostics;
using System.Windows.Threading;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Adornments;
using Microsoft.VisualStudio.Text.Classification;
using Microsoft.VisualStudio.Text.Editor;
using System.Management.Automation;
using Microsoft.FSharp.Core;

namespace Assets {
    static class ToolTipHandlers {
        /// <summary>
        /// Attaches the handler to the timer's Tick event; TickUnsubscriber undoes the same
        /// attachment. Returning null is how the F# unit value is represented.
        /// </summary>
        internal class TickSubscriber : FSharpFunc<EventHandler, Unit> { public DispatcherTimer Timer; internal TickSubscriber(DispatcherTimer timer) { this.Timer = timer; }
            public override Unit Invoke(EventHandler eventDelegate) {
                Timer.Tick += eventDelegate;
                return null;
            }
        }
        internal class TickUnsubscriber : FSharpFunc<EventHandler, Unit> { public DispatcherTimer Timer; internal TickUnsubscriber(DispatcherTimer timer) { this.Timer = timer; }
            public override Unit Invoke(EventHandler eventDelegate) {
                Timer.Tick -= eventDelegate;
                return null;
            }
        }
        [Serializable]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class CallbackEventHandler {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback;
            public CallbackEventHandler(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) { this.callback = callback; }
            /// <summary>
            /// InvokeFast applies the curried callback to sender and then to e in a single call.
            /// </summary>
            internal void Invoke(object sender, EventArgs e) { FSharpFunc<object, EventArgs>.InvokeFast(callback, sender, e); }
        }
        [Serializable]
        internal class EventHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<EventArgs, Unit>>, EventHandler> {
            internal EventHandlerFactory() { }
            public override EventHandler Invoke(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) {
                // Each call wraps the callback in a new closure object, so every subscription gets
                // its own delegate.
                return new EventHandler(new CallbackEventHandler(callback).Invoke);
            }
        }
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class ToolTipState {
            public IWpfTextView textView;
            public IToolTipProvider toolTipProvider;
            public ToolTipState(IWpfTextView textView, IToolTipProvider toolTipProvider) { this.textView = textView; this.toolTipProvider = toolTipProvider; }
            /// The hover timer: each tick shows the tip for the token under the mouse.
            internal object Invoke() {
                // A new DispatcherTimer is not enabled, so the first tick comes 500 ms after Start
                // is called on the returned timer.
                var timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(500) };
                Microsoft.FSharp.Control.CommonExtensions.AddToObservable(
                    Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<EventHandler, EventArgs>(new TickSubscriber(timer), new TickUnsubscriber(timer), new EventHandlerFactory()),
                    new ToolTipTimerState(textView, toolTipProvider, timer));
                return timer;
            }
        }
        internal class ToolTipTimerState : FSharpFunc<EventArgs, Unit> { public IWpfTextView textView; public IToolTipProvider toolTipProvider; public DispatcherTimer Timer; internal ToolTipTimerState(IWpfTextView textView, IToolTipProvider toolTipProvider, DispatcherTimer timer) { this.textView = textView; this.toolTipProvider = toolTipProvider; this.Timer = timer; }
            public override Unit Invoke(EventArgs e) {
                // Stopping first makes each Start yield at most one tick, so a tooltip is
                // attempted once per start and not every 500 ms.
                Timer.Stop();
                IClassifier classifier;
                int? position = GetPositionAt(textView, System.Windows.Input.Mouse.GetPosition(textView.VisualElement));
                // Both checks must pass. A position past the text or a buffer without the expected
                // classifier shows nothing.
                if (position.HasValue && textView.TextBuffer.Properties.TryGetProperty(PowerShellSE.Lib.ClassifierPropertyName, out classifier)
                    && classifier is PowerShellSE.Lib.IPs1Classifier)
                    ShowToolTipAt(toolTipProvider, textView, classifier, position, null);
                return null;
            }
        }
        /// The buffer position of the character at the point of the view, or null past the text.
        internal static int? GetPositionAt(IWpfTextView textView, System.Windows.Point point) {
            var snapshot = textView.TextSnapshot;
            foreach (var line in textView.TextViewLines) {
                // Top is inclusive and the bottom edge is exclusive, so a point exactly on a
                // boundary belongs to the lower line.
                if (point.Y < line.Top || point.Y >= line.Top + line.Height) continue;
                var textLine = snapshot.GetLineFromPosition(line.Start);
                for (int k = textLine.Start; k < textLine.End; k++) {
                    var bounds = textView.GetMarkerGeometry(new SnapshotSpan(snapshot, k, 1)).Bounds;
                    // Returns the first character on the row whose right edge lies past X. For
                    // example, with right edges 7, 14 and 21 and X = 10, it returns the second
                    // character. An empty line, or a point beyond the last character, falls
                    // through to null.
                    if (point.Y >= bounds.Top && point.Y < bounds.Bottom && point.X < bounds.Right) return k;
                }
            }
            return null;
        }
        internal static void ShowToolTipAt(IToolTipProvider toolTipProvider,
		IWpfTextView textView,
		IClassifier classifier,
		int? position,
		Unit unitVar) {
	// position.Value throws if it is null. The tick handler only calls this after checking
	// HasValue.
	PSToken token = PowerShellSE.Lib.GetTokenAt(position.Value, (PowerShellSE.Lib.IPs1Classifier)classifier);
	bool isSupported = token != null
		&& (token.Type == PSTokenType.Command
			|| token.Type == PSTokenType.CommandParameter
			|| token.Type == PSTokenType.Variable
			|| token.Type == PSTokenType.Member
			|| token.Type == PSTokenType.Attribute
			|| token.Type == PSTokenType.Type
			|| token.Type == PSTokenType.Operator
			|| token.Type == PSTokenType.Keyword);
	// A parameter token with fewer than two characters, such as a lone "-", gets no tooltip.
	bool isBareParameter = isSupported
		&& token.Type == PSTokenType.CommandParameter
		&& token.Content.Length < 2;
	if (isSupported && !isBareParameter) {
		// A zero-length span at the token start anchors the tip. It is dismissed when the mouse
		// leaves the text.
		toolTipProvider.ShowToolTip(textView.TextSnapshot.CreateTrackingSpan(token.Start, 0, SpanTrackingMode.EdgeExclusive), PowerShellSE.ToolTip.GetToolTipString(token, textView.TextBuffer, (PowerShellSE.Lib.IPs1Classifier)classifier), ToolTipStyles.DismissOnMouseLeaveText);
	}
}

    }
}
