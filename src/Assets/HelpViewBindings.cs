using System;
using System.Windows.Controls;
using System.Windows;
using System.Media;

namespace Assets
{
    static partial class HelpViewBindings
    {
        internal static readonly PowerShellSE.HelpContent CachedHelp;
        internal static readonly IDisposable Subscription;
        internal static int PendingCount;

        /// <summary>
        /// Answers whether the viewer can move forward by comparing MasterPageNumber with a
        /// cut-off: PageCount - 2 when two pages are shown side by side, PageCount - 1 otherwise.
        /// Below the cut-off the answer is true, above it false, and exactly at it the document
        /// paginator's IsPageCountValid flag decides. The unit argument carries no data and is
        /// never read.
        /// </summary>
        internal static bool IsNextPageAvailable(DependencyObject d, Microsoft.FSharp.Core.Unit unitVar)
        {
            // The cast is unchecked apart from the runtime type test, so passing any
            // DependencyObject that is not this viewer type throws InvalidCastException before any
            // page logic runs.
            PowerShellSE.FlowDocumentTwoPageViewer viewer = (PowerShellSE.FlowDocumentTwoPageViewer)d;

            // Two-page mode shifts every threshold down by one, because the check has to leave
            // room for the page shown beside the master page.
            if (viewer.IsTwoPageViewEnabled)
            {
                // Worked case with PageCount 10 in two-page mode: MasterPageNumber 5 gives 5 < 8,
                // so true; 8 falls to the equality branch below; 9 skips both branches and returns
                // false.
                if (viewer.MasterPageNumber < (viewer.PageCount - 2))
                {
                    return true;
                }
                else if (viewer.MasterPageNumber == (viewer.PageCount - 2)
                && Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<System.Windows.Documents.IDocumentPaginatorSource>(viewer.Document, null) == false
                && Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<System.Windows.Documents.DocumentPaginator>(viewer.Document.DocumentPaginator, null) == false)
                {
                    // The null checks above run left to right and stop at the first null, so a
                    // viewer with no Document, or a Document with no DocumentPaginator, reaches
                    // the false branch instead of throwing. Only when both exist is the
                    // paginator's IsPageCountValid returned as the answer at the cut-off page.
                    return viewer.Document.DocumentPaginator.IsPageCountValid;
                }
                else
                {
                    // Reached when MasterPageNumber is past the two-page cut-off, or when it sits
                    // exactly on it but the document or its paginator is null.
                    return false;
                }
            }
            else
            {
                // Single-page mode uses PageCount - 1: with PageCount 10, MasterPageNumber 4 gives
                // 4 < 9, so true; 9 goes to the equality branch; 10 returns false.
                if (viewer.MasterPageNumber < (viewer.PageCount - 1))
                {
                    return true;
                }
                else if (viewer.MasterPageNumber == (viewer.PageCount - 1)
                && Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<System.Windows.Documents.IDocumentPaginatorSource>(viewer.Document, null) == false
                && Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<System.Windows.Documents.DocumentPaginator>(viewer.Document.DocumentPaginator, null) == false)
                {
                    // Same rule as the two-page branch: at the cut-off, with both document and
                    // paginator present, the result follows IsPageCountValid.
                    return viewer.Document.DocumentPaginator.IsPageCountValid;
                }
                else
                {
                    // Reached when the page is past the single-page cut-off or the document or
                    // paginator is missing at the cut-off.
                    return false;
                }
            }
        }

        /// <summary>
        /// Packages the failure arguments into a NavigationErrorDialog without showing anything;
        /// the dialog appears only when the returned function is invoked. T is whatever argument
        /// type the caller will pass on that call and is ignored by the dialog;
        /// NavigationFailedHandler uses Unit so the function can be run with a null argument.
        /// </summary>
        internal static Microsoft.FSharp.Core.FSharpFunc<T, Microsoft.FSharp.Core.Unit> CreateNavigationErrorDialog<T>(System.Windows.Navigation.NavigationFailedEventArgs errorArgs)
        {
            return new HelpViewBindings.NavigationErrorDialog<T>(errorArgs);
        }

        /// <summary>
        /// Has the shape of a CoerceValueCallback, taking the object and a proposed value and
        /// returning the value to use. It holds no fields, so one instance can serve any number of
        /// viewers; all the deciding is left to the viewer type's static CoerceCanGoToNextPage.
        /// </summary>
        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class NextPageCoercer
        {
            public NextPageCoercer()
            {
            }

            internal object Invoke(System.Windows.DependencyObject d, object baseValue)
            {
                // The element and the proposed value are passed through unchanged, and whatever
                // the viewer returns becomes the coerced value.
                return PowerShellSE.FlowDocumentTwoPageViewer.CoerceCanGoToNextPage(d, baseValue);
            }
        }

        /// <summary>
        /// Gives the viewer's ExecuteHandler the ExecutedRoutedEventHandler shape so it can be
        /// placed in a CommandBinding. The target viewer is fixed when the router is built;
        /// CommandOwnerBinder creates one per command.
        /// </summary>
        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class ExecutedCommandRouter
        {
            public PowerShellSE.FlowDocumentTwoPageViewer Viewer;

            public ExecutedCommandRouter(PowerShellSE.FlowDocumentTwoPageViewer viewer)
            {
                this.Viewer = viewer;
            }

            internal void Invoke(System.Object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
            {
                Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis<PowerShellSE.FlowDocumentTwoPageViewer>(Viewer.@this.contents).ExecuteHandler(sender, e);
            }
        }

        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class QueryEnabledRouter
        {
            /// <summary>
            /// Fixed at construction; CommandOwnerBinder passes the same viewer it gives to the
            /// matching ExecutedRouter, so both halves of a binding reach one instance.
            /// </summary>
            public PowerShellSE.FlowDocumentTwoPageViewer Viewer;

            public QueryEnabledRouter(PowerShellSE.FlowDocumentTwoPageViewer viewer)
            {
                this.Viewer = viewer;
            }

            internal void Invoke(System.Object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
            {
                Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis<PowerShellSE.FlowDocumentTwoPageViewer>(Viewer.@this.contents).QueryEnabledHandler(sender, e);

            }
        }

        /// <summary>
        /// Registers one class-level CommandBinding for each command it is invoked with. The owner
        /// type and viewer are fixed at construction, so a single binder can be applied across a
        /// list of commands. Class bindings are kept by CommandManager for the owner type as a
        /// whole, not for one element, and calling Invoke twice with the same command adds a second
        /// binding rather than replacing the first.
        /// </summary>
        [global::System.Serializable]
        internal class CommandOwnerBinder : Microsoft.FSharp.Core.FSharpFunc<System.Windows.Input.RoutedUICommand, Microsoft.FSharp.Core.Unit>
        {
            public PowerShellSE.FlowDocumentTwoPageViewer Viewer;

            /// <summary>
            /// The type whose instances receive the class binding; the command is routed to these
            /// handlers for any element of this type.
            /// </summary>
            public System.Type ownerType;

            internal CommandOwnerBinder(PowerShellSE.FlowDocumentTwoPageViewer viewer, System.Type ownerType)
            {
                this.Viewer = viewer;
                this.ownerType = ownerType;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.Input.RoutedUICommand command)
            {
                // New router objects are made on each call, both built around the same Viewer, and
                // their Invoke methods become the Executed and CanExecute delegates of the
                // binding.
                System.Windows.Input.CommandManager.RegisterClassCommandBinding(ownerType, new System.Windows.Input.CommandBinding(command, new ExecutedCommandRouter(Viewer).Invoke, new QueryEnabledRouter(Viewer).Invoke));
                // Null is the unit result; every other Invoke in this file that returns Unit ends
                // the same way.
                return null;
            }
        }

        /// <summary>
        /// The add half of an add/remove pair for DataContextChanged on one viewer. With
        /// DataContextChangedUnsubscriber and PropertyChangedHandlerFactory it lets an event source
        /// be built that attaches a handler on subscription and detaches that same handler when the
        /// subscription is disposed.
        /// </summary>
        [global::System.Serializable]
        internal class DataContextChangedSubscriber : Microsoft.FSharp.Core.FSharpFunc<System.Windows.DependencyPropertyChangedEventHandler, Microsoft.FSharp.Core.Unit>
        {
            /// <summary>
            /// The viewer whose DataContextChanged event is changed; fixed for the life of the
            /// object.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public PowerShellSE.FlowDocumentTwoPageViewer eventTarget;

            internal DataContextChangedSubscriber(PowerShellSE.FlowDocumentTwoPageViewer eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.DependencyPropertyChangedEventHandler eventDelegate)
            {
                // Adds the delegate as given; calling this twice with one delegate attaches it
                // twice, so the handler would then run twice per change.
                eventTarget.DataContextChanged += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// The remove half for DataContextChanged. Removal matches by delegate, so it must be
        /// handed the very delegate instance that the subscriber attached, not a fresh one built
        /// from the same callback.
        /// </summary>
        [global::System.Serializable]
        internal class DataContextChangedUnsubscriber : Microsoft.FSharp.Core.FSharpFunc<System.Windows.DependencyPropertyChangedEventHandler, Microsoft.FSharp.Core.Unit>
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public PowerShellSE.FlowDocumentTwoPageViewer eventTarget;

            internal DataContextChangedUnsubscriber(PowerShellSE.FlowDocumentTwoPageViewer eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.DependencyPropertyChangedEventHandler eventDelegate)
            {
                eventTarget.DataContextChanged -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Holds a callback that takes the sender and then the event arguments, and exposes them
        /// through an Invoke method with the DependencyPropertyChangedEventHandler signature, so an
        /// F# function value can sit behind a WPF delegate.
        /// </summary>
        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class PropertyChangedDispatcher
        {
            /// <summary>
            /// The two-step callback; it receives the sender first and the
            /// DependencyPropertyChangedEventArgs second.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.DependencyPropertyChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback;

            public PropertyChangedDispatcher(Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.DependencyPropertyChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(System.Object sender, System.Windows.DependencyPropertyChangedEventArgs e)
            {
                // InvokeFast applies both arguments in one call instead of first building a
                // partial function for the sender and then applying it to the arguments.
                Microsoft.FSharp.Core.FSharpFunc<System.Object, System.Windows.DependencyPropertyChangedEventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
            }
        }

        /// <summary>
        /// Turns a callback into a DependencyPropertyChangedEventHandler by wrapping it in a new
        /// PropertyChangedDispatcher. Each call makes a new dispatcher and delegate, so the remove
        /// side must keep and reuse the delegate this returns.
        /// </summary>
        [global::System.Serializable]
        internal class PropertyChangedHandlerFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.DependencyPropertyChangedEventArgs, Microsoft.FSharp.Core.Unit>>, System.Windows.DependencyPropertyChangedEventHandler>
        {
            internal PropertyChangedHandlerFactory()
            {
            }

            public override System.Windows.DependencyPropertyChangedEventHandler Invoke(Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.DependencyPropertyChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback)
            {
                // The delegate targets the dispatcher's Invoke, so the dispatcher stays alive as
                // long as the delegate is attached to an event.
                return new System.Windows.DependencyPropertyChangedEventHandler(new HelpViewBindings.PropertyChangedDispatcher(callback).Invoke);
            }
        }

        /// <summary>
        /// Handles a change of the viewer's DocumentModel value. It works with
        /// PaginationCompletedHandler through three viewer fields: _pageNumber holds the page to
        /// restore, _current the content it belongs to, and _paginationCompleted the subscription
        /// to the current paginator's completion event.
        /// </summary>
        [global::System.Serializable]
        internal class DocumentModelChangedHandler : Microsoft.FSharp.Core.FSharpFunc<System.Windows.DependencyPropertyChangedEventArgs, Microsoft.FSharp.Core.Unit>
        {
            /// <summary>
            /// The viewer whose document is being switched; every step of Invoke reads or writes
            /// its fields.
            /// </summary>
            public PowerShellSE.FlowDocumentTwoPageViewer Viewer;

            internal DocumentModelChangedHandler(PowerShellSE.FlowDocumentTwoPageViewer viewer)
            {
                this.Viewer = viewer;
            }

            /// Keeps the page of the document left, shows the new one and goes to its page once it is paginated.
            public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.DependencyPropertyChangedEventArgs e)
            {
                // A null old value, or one of another type, gives null, and the saving step is
                // then skipped.
                PowerShellSE.DocumentModel old = e.OldValue as PowerShellSE.DocumentModel;
                // The page is saved only when the viewer still shows the old model's content; if
                // another document was shown in between, the viewer's page belongs to that
                // document and must not overwrite the old model's page.
                if (old != null && Viewer.Document == old.Content)
                {
                    // The old model keeps its page, so switching back later restores it through
                    // model.CurrentPage below.
                    old.CurrentPage = Viewer.MasterPageNumber;
                }
                // A null or non-DocumentModel new value leaves the viewer's Document untouched but
                // still drops the old pagination subscription on the next line.
                PowerShellSE.DocumentModel model = e.NewValue as PowerShellSE.DocumentModel;
                // The previous subscription is disposed first so a late PaginationCompleted from
                // the old document's paginator cannot run PaginationCompletedHandler and move the
                // page of the new one.
                if (Viewer._paginationCompleted != null) Viewer._paginationCompleted.Dispose();
                if (model != null)
                {
                    // The page cannot be set yet because the new content has not been paginated;
                    // it is parked in _pageNumber until PaginationCompletedHandler runs.
                    Viewer._pageNumber = model.CurrentPage;
                    // Recorded before Document is set, so PaginationCompletedHandler can compare
                    // it with the viewer's Document and tell whether this content is still on
                    // screen when pagination finishes.
                    Viewer._current = model.Content;
                    // Assigning Document starts pagination of the new content.
                    Viewer.Document = model.Content;
                    // Both casts throw InvalidCastException if the content is not an
                    // IDocumentPaginatorSource or its paginator is not a DynamicDocumentPaginator;
                    // the dynamic type is needed because it is the one that raises
                    // PaginationCompleted.
                    System.Windows.Documents.DynamicDocumentPaginator paginator = (System.Windows.Documents.DynamicDocumentPaginator)((System.Windows.Documents.IDocumentPaginatorSource)model.Content).DocumentPaginator;
                    // CreateEvent joins the add, remove and delegate-building helpers into an
                    // observable for this paginator's PaginationCompleted, and
                    // SubscribeToObservable attaches PaginationCompletedHandler to it. The
                    // returned IDisposable is stored so that the next model change can detach the
                    // handler at the Dispose call above.
                    Viewer._paginationCompleted = Microsoft.FSharp.Control.CommonExtensions.SubscribeToObservable(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<System.EventHandler, System.EventArgs>(new PaginationCompletedSubscriber(paginator), new PaginationCompletedUnsubscriber(paginator), new GenericEventHandlerFactory()), new PaginationCompletedHandler(Viewer));
                }
                return null;
            }
        }

        /// <summary>
        /// The add half for PaginationCompleted of one DynamicDocumentPaginator;
        /// DocumentModelChangedHandler builds a new pair for each model it shows, so each pair is
        /// tied to a single paginator.
        /// </summary>
        internal class PaginationCompletedSubscriber : Microsoft.FSharp.Core.FSharpFunc<System.EventHandler, Microsoft.FSharp.Core.Unit>
        {
            public System.Windows.Documents.DynamicDocumentPaginator Paginator;

            internal PaginationCompletedSubscriber(System.Windows.Documents.DynamicDocumentPaginator paginator)
            {
                this.Paginator = paginator;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.EventHandler eventDelegate)
            {
                // Attaches to the paginator captured at construction, not to whatever paginator
                // the viewer has later.
                Paginator.PaginationCompleted += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// The remove half for PaginationCompleted; it runs when the subscription stored in
        /// _paginationCompleted is disposed and detaches from the same paginator the subscriber
        /// attached to.
        /// </summary>
        internal class PaginationCompletedUnsubscriber : Microsoft.FSharp.Core.FSharpFunc<System.EventHandler, Microsoft.FSharp.Core.Unit>
        {
            public System.Windows.Documents.DynamicDocumentPaginator Paginator;

            internal PaginationCompletedUnsubscriber(System.Windows.Documents.DynamicDocumentPaginator paginator)
            {
                this.Paginator = paginator;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.EventHandler eventDelegate)
            {
                Paginator.PaginationCompleted -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Adapts a callback taking the sender and then EventArgs to the plain EventHandler
        /// signature; GenericEventHandlerFactory wraps each callback in one of these.
        /// </summary>
        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class GenericEventDispatcher
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>> callback;

            public GenericEventDispatcher(Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(System.Object sender, System.EventArgs e)
            {
                // Both arguments are applied in one InvokeFast call.
                Microsoft.FSharp.Core.FSharpFunc<System.Object, System.EventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
            }
        }

        /// <summary>
        /// Builds the EventHandler for the PaginationCompleted event source made in
        /// DocumentModelChangedHandler. It holds no state, so a new factory per subscription is
        /// interchangeable with a shared one.
        /// </summary>
        [global::System.Serializable]
        internal class GenericEventHandlerFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>>, System.EventHandler>
        {
            internal GenericEventHandlerFactory()
            {
            }

            public override System.EventHandler Invoke(Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>> callback)
            {
                // One new dispatcher and delegate per call; the event source keeps this delegate
                // so that the remove half can detach exactly it.
                return new System.EventHandler(new HelpViewBindings.GenericEventDispatcher(callback).Invoke);
            }
        }

        /// <summary>
        /// Runs when the current paginator finishes, and is the second half of the page restore
        /// that DocumentModelChangedHandler begins. It jumps to the parked page only if that
        /// content is still on screen, then clears the parked page and makes the viewer recompute
        /// whether a next page exists.
        /// </summary>
        [global::System.Serializable]
        internal class PaginationCompletedHandler : Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>
        {
            public PowerShellSE.FlowDocumentTwoPageViewer Viewer;

            internal PaginationCompletedHandler(PowerShellSE.FlowDocumentTwoPageViewer viewer)
            {
                this.Viewer = viewer;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.EventArgs e)
            {
                // The page is restored only when the viewer still shows the content recorded in
                // _current; a page of 0 or 1 needs no move, since pagination leaves the viewer at
                // the start.
                if (Viewer.Document == Viewer._current && Viewer._pageNumber > 1)
                {
                    // The saved page is clamped to the pages that now exist: with _pageNumber 12
                    // and PageCount 9 the viewer goes to page 9; with _pageNumber 4 it goes to
                    // page 4.
                    Viewer.GoToPage(System.Math.Min(Viewer._pageNumber, Viewer.PageCount));
                }
                // Clearing the parked page means a later PaginationCompleted from the same
                // paginator, for example after the content is laid out again, does not jump back
                // to the old page.
                Viewer._pageNumber = 0;
                // CanGoToNextPage is coerced again because the final page count is now known;
                // without this the next-page state could stay as it was computed while pagination
                // was still running.
                Viewer.CoerceValue(System.Windows.Controls.Primitives.DocumentViewerBase.CanGoToNextPageProperty);
                return null;
            }
        }

        /// <summary>
        /// The add half for Loaded on one ContentControl, used with LoadedUnsubscriber and
        /// LoadedEventHandlerFactory to build an event source.
        /// </summary>
        internal class LoadedSubscriber : Microsoft.FSharp.Core.FSharpFunc<System.Windows.RoutedEventHandler, Microsoft.FSharp.Core.Unit>
        {
            public System.Windows.Controls.ContentControl Element;

            internal LoadedSubscriber(System.Windows.Controls.ContentControl element)
            {
                this.Element = element;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.RoutedEventHandler eventDelegate)
            {
                // Loaded is a routed event; the delegate is added to the captured control through
                // its CLR event wrapper.
                Element.Loaded += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// The remove half for Loaded on the same ContentControl; it must get the delegate the
        /// subscriber added.
        /// </summary>
        internal class LoadedUnsubscriber : Microsoft.FSharp.Core.FSharpFunc<System.Windows.RoutedEventHandler, Microsoft.FSharp.Core.Unit>
        {
            public System.Windows.Controls.ContentControl Element;

            internal LoadedUnsubscriber(System.Windows.Controls.ContentControl element)
            {
                this.Element = element;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.RoutedEventHandler eventDelegate)
            {
                Element.Loaded -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Gives a sender-then-RoutedEventArgs callback the RoutedEventHandler signature for the
        /// Loaded event source.
        /// </summary>
        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class LoadedEventDispatcher
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.RoutedEventArgs, Microsoft.FSharp.Core.Unit>> callback;

            public LoadedEventDispatcher(Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.RoutedEventArgs, Microsoft.FSharp.Core.Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(System.Object sender, System.Windows.RoutedEventArgs e)
            {
                // Applies sender and arguments in one call; the callback's unit result is dropped
                // because the delegate returns void.
                Microsoft.FSharp.Core.FSharpFunc<System.Object, System.Windows.RoutedEventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
            }
        }

        /// <summary>
        /// Builds a RoutedEventHandler around a new LoadedEventDispatcher for each callback it
        /// receives.
        /// </summary>
        [global::System.Serializable]
        internal class LoadedEventHandlerFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.RoutedEventArgs, Microsoft.FSharp.Core.Unit>>, System.Windows.RoutedEventHandler>
        {
            internal LoadedEventHandlerFactory()
            {
            }

            public override System.Windows.RoutedEventHandler Invoke(Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.RoutedEventArgs, Microsoft.FSharp.Core.Unit>> callback)
            {
                return new System.Windows.RoutedEventHandler(new HelpViewBindings.LoadedEventDispatcher(callback).Invoke);
            }
        }

        /// <summary>
        /// The add half for Unloaded on one ContentControl, the counterpart of LoadedSubscriber for
        /// the moment the control leaves the element tree.
        /// </summary>
        internal class UnloadedSubscriber : Microsoft.FSharp.Core.FSharpFunc<System.Windows.RoutedEventHandler, Microsoft.FSharp.Core.Unit>
        {
            public System.Windows.Controls.ContentControl Element;

            internal UnloadedSubscriber(System.Windows.Controls.ContentControl element)
            {
                this.Element = element;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.RoutedEventHandler eventDelegate)
            {
                Element.Unloaded += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// The remove half for Unloaded; removal matches by delegate, so it needs the exact
        /// delegate that was added.
        /// </summary>
        internal class UnloadedUnsubscriber : Microsoft.FSharp.Core.FSharpFunc<System.Windows.RoutedEventHandler, Microsoft.FSharp.Core.Unit>
        {
            public System.Windows.Controls.ContentControl Element;

            internal UnloadedUnsubscriber(System.Windows.Controls.ContentControl element)
            {
                this.Element = element;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.RoutedEventHandler eventDelegate)
            {
                Element.Unloaded -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Gives a sender-then-RoutedEventArgs callback the RoutedEventHandler signature for the
        /// Unloaded event source.
        /// </summary>
        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class UnloadedEventDispatcher
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.RoutedEventArgs, Microsoft.FSharp.Core.Unit>> callback;

            public UnloadedEventDispatcher(Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.RoutedEventArgs, Microsoft.FSharp.Core.Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(System.Object sender, System.Windows.RoutedEventArgs e)
            {
                // Both arguments are passed in a single InvokeFast call.
                Microsoft.FSharp.Core.FSharpFunc<System.Object, System.Windows.RoutedEventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
            }
        }

        /// <summary>
        /// Builds the RoutedEventHandler for Unloaded subscriptions, one new dispatcher per
        /// callback.
        /// </summary>
        [global::System.Serializable]
        internal class UnloadedEventHandlerFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.RoutedEventArgs, Microsoft.FSharp.Core.Unit>>, System.Windows.RoutedEventHandler>
        {
            internal UnloadedEventHandlerFactory()
            {
            }

            public override System.Windows.RoutedEventHandler Invoke(Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.RoutedEventArgs, Microsoft.FSharp.Core.Unit>> callback)
            {
                return new System.Windows.RoutedEventHandler(new HelpViewBindings.UnloadedEventDispatcher(callback).Invoke);
            }
        }

        /// <summary>
        /// Detaches the find toolbar from its viewer. Once _viewer is null, FindKeyHandler ignores
        /// Enter, so searches cannot run against a viewer that is no longer shown.
        /// </summary>
        [global::System.Serializable]
        internal class FindToolBarCloser : Microsoft.FSharp.Core.FSharpFunc<System.Windows.RoutedEventArgs, Microsoft.FSharp.Core.Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public PowerShellSE.FindToolBar @this;
            public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.RoutedEventArgs args)
            {
                // FindToolBarOpener sets this field again from the host's content, so the bar can
                // be attached and detached repeatedly.
                this.@this._viewer = null;
                return null;
            }
        }

        /// <summary>
        /// The add half for IsKeyboardFocusedChanged on the find text box; the event reports the
        /// new focus state as a boxed bool in NewValue.
        /// </summary>
        internal class FindTextBoxFocusSubscriber : Microsoft.FSharp.Core.FSharpFunc<System.Windows.DependencyPropertyChangedEventHandler, Microsoft.FSharp.Core.Unit>
        {
            public System.Windows.Controls.TextBox findTextBox;

            internal FindTextBoxFocusSubscriber(System.Windows.Controls.TextBox findTextBox)
            {
                this.findTextBox = findTextBox;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.DependencyPropertyChangedEventHandler eventDelegate)
            {
                // Attached to the text box captured at construction, so only focus changes of that
                // single box reach the handler.
                findTextBox.IsKeyboardFocusedChanged += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// The remove half for IsKeyboardFocusedChanged on the find text box; it takes the same
        /// delegate the subscriber added.
        /// </summary>
        internal class FindTextBoxFocusUnsubscriber : Microsoft.FSharp.Core.FSharpFunc<System.Windows.DependencyPropertyChangedEventHandler, Microsoft.FSharp.Core.Unit>
        {
            public System.Windows.Controls.TextBox findTextBox;

            internal FindTextBoxFocusUnsubscriber(System.Windows.Controls.TextBox findTextBox)
            {
                this.findTextBox = findTextBox;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.DependencyPropertyChangedEventHandler eventDelegate)
            {
                findTextBox.IsKeyboardFocusedChanged -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Gives a sender-then-DependencyPropertyChangedEventArgs callback the
        /// DependencyPropertyChangedEventHandler signature for the find box's focus event.
        /// </summary>
        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class FindFocusChangedDispatcher
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.DependencyPropertyChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback;

            public FindFocusChangedDispatcher(Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.DependencyPropertyChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(System.Object sender, System.Windows.DependencyPropertyChangedEventArgs e)
            {
                // Sender and arguments go to the callback together through InvokeFast.
                Microsoft.FSharp.Core.FSharpFunc<System.Object, System.Windows.DependencyPropertyChangedEventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
            }
        }

        /// <summary>
        /// Builds the focus-change delegate for the find box, wrapping each callback in a new
        /// FindFocusChangedDispatcher.
        /// </summary>
        [global::System.Serializable]
        internal class FindFocusChangedHandlerFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.DependencyPropertyChangedEventArgs, Microsoft.FSharp.Core.Unit>>, System.Windows.DependencyPropertyChangedEventHandler>
        {
            internal FindFocusChangedHandlerFactory()
            {
            }

            public override System.Windows.DependencyPropertyChangedEventHandler Invoke(Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.DependencyPropertyChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback)
            {
                return new System.Windows.DependencyPropertyChangedEventHandler(new HelpViewBindings.FindFocusChangedDispatcher(callback).Invoke);
            }
        }

        /// <summary>
        /// The add half for PreviewKeyDown on the find text box. The preview event tunnels down
        /// before the text box handles the key itself, so a handler here can mark Enter or Escape
        /// handled before the box acts on them.
        /// </summary>
        internal class FindTextBoxKeyDownSubscriber : Microsoft.FSharp.Core.FSharpFunc<System.Windows.Input.KeyEventHandler, Microsoft.FSharp.Core.Unit>
        {
            public System.Windows.Controls.TextBox findTextBox;

            internal FindTextBoxKeyDownSubscriber(System.Windows.Controls.TextBox findTextBox)
            {
                this.findTextBox = findTextBox;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.Input.KeyEventHandler eventDelegate)
            {
                // The delegate is added as given; adding it twice would make the key handler run
                // twice per key press.
                findTextBox.PreviewKeyDown += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// The remove half for PreviewKeyDown on the find text box.
        /// </summary>
        internal class FindTextBoxKeyDownUnsubscriber : Microsoft.FSharp.Core.FSharpFunc<System.Windows.Input.KeyEventHandler, Microsoft.FSharp.Core.Unit>
        {
            public System.Windows.Controls.TextBox findTextBox;

            internal FindTextBoxKeyDownUnsubscriber(System.Windows.Controls.TextBox findTextBox)
            {
                this.findTextBox = findTextBox;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.Input.KeyEventHandler eventDelegate)
            {
                findTextBox.PreviewKeyDown -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Gives a sender-then-KeyEventArgs callback the KeyEventHandler signature.
        /// </summary>
        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class KeyEventDispatcher
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.Input.KeyEventArgs, Microsoft.FSharp.Core.Unit>> callback;

            public KeyEventDispatcher(Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.Input.KeyEventArgs, Microsoft.FSharp.Core.Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(System.Object sender, System.Windows.Input.KeyEventArgs e)
            {
                // InvokeFast passes both arguments in one call; anything the callback sets on e,
                // such as Handled, is seen by WPF afterwards.
                Microsoft.FSharp.Core.FSharpFunc<System.Object, System.Windows.Input.KeyEventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
            }
        }

        /// <summary>
        /// Builds a KeyEventHandler around a new KeyEventDispatcher for each callback.
        /// </summary>
        [global::System.Serializable]
        internal class KeyEventHandlerFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.Input.KeyEventArgs, Microsoft.FSharp.Core.Unit>>, System.Windows.Input.KeyEventHandler>
        {
            internal KeyEventHandlerFactory()
            {
            }

            public override System.Windows.Input.KeyEventHandler Invoke(Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.Input.KeyEventArgs, Microsoft.FSharp.Core.Unit>> callback)
            {
                return new System.Windows.Input.KeyEventHandler(new HelpViewBindings.KeyEventDispatcher(callback).Invoke);
            }
        }

        /// <summary>
        /// The add half for Closed on one Popup; Closed is a plain EventHandler event, so the
        /// delegate type is EventHandler.
        /// </summary>
        internal class PopupClosedSubscriber : Microsoft.FSharp.Core.FSharpFunc<System.EventHandler, Microsoft.FSharp.Core.Unit>
        {
            public System.Windows.Controls.Primitives.Popup popup;

            internal PopupClosedSubscriber(System.Windows.Controls.Primitives.Popup popup)
            {
                this.popup = popup;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.EventHandler eventDelegate)
            {
                // Attaches to the popup captured at construction.
                popup.Closed += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// The remove half for the popup's Closed event.
        /// </summary>
        internal class PopupClosedUnsubscriber : Microsoft.FSharp.Core.FSharpFunc<System.EventHandler, Microsoft.FSharp.Core.Unit>
        {
            public System.Windows.Controls.Primitives.Popup popup;

            internal PopupClosedUnsubscriber(System.Windows.Controls.Primitives.Popup popup)
            {
                this.popup = popup;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.EventHandler eventDelegate)
            {
                popup.Closed -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Gives a sender-then-EventArgs callback the EventHandler signature for a popup's Closed
        /// event.
        /// </summary>
        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class PopupClosedEventDispatcher
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>> callback;

            public PopupClosedEventDispatcher(Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(System.Object sender, System.EventArgs e)
            {
                // Both arguments are applied in one InvokeFast call.
                Microsoft.FSharp.Core.FSharpFunc<System.Object, System.EventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
            }
        }

        /// <summary>
        /// Builds an EventHandler for Closed subscriptions, one dispatcher per callback.
        /// </summary>
        [global::System.Serializable]
        internal class PopupClosedEventHandlerFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>>, System.EventHandler>
        {
            internal PopupClosedEventHandlerFactory()
            {
            }

            public override System.EventHandler Invoke(Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>> callback)
            {
                return new System.EventHandler(new HelpViewBindings.PopupClosedEventDispatcher(callback).Invoke);
            }
        }

        /// <summary>
        /// The add half for Checked on one ToggleButton. Only Checked is wired here, so a handler
        /// built on it runs when the button becomes checked and not when it is unchecked.
        /// </summary>
        internal class ToggleCheckedSubscriber : Microsoft.FSharp.Core.FSharpFunc<System.Windows.RoutedEventHandler, Microsoft.FSharp.Core.Unit>
        {
            public System.Windows.Controls.Primitives.ToggleButton btn;

            internal ToggleCheckedSubscriber(System.Windows.Controls.Primitives.ToggleButton btn)
            {
                this.btn = btn;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.RoutedEventHandler eventDelegate)
            {
                // The routed Checked event is added through the button's CLR event wrapper.
                btn.Checked += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// The remove half for Checked on the same ToggleButton.
        /// </summary>
        internal class ToggleCheckedUnsubscriber : Microsoft.FSharp.Core.FSharpFunc<System.Windows.RoutedEventHandler, Microsoft.FSharp.Core.Unit>
        {
            public System.Windows.Controls.Primitives.ToggleButton btn;

            internal ToggleCheckedUnsubscriber(System.Windows.Controls.Primitives.ToggleButton btn)
            {
                this.btn = btn;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.RoutedEventHandler eventDelegate)
            {
                btn.Checked -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Gives a sender-then-RoutedEventArgs callback the RoutedEventHandler signature for a
        /// toggle button's Checked event.
        /// </summary>
        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class CheckedEventDispatcher
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.RoutedEventArgs, Microsoft.FSharp.Core.Unit>> callback;

            public CheckedEventDispatcher(Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.RoutedEventArgs, Microsoft.FSharp.Core.Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(System.Object sender, System.Windows.RoutedEventArgs e)
            {
                // Sender and arguments reach the callback together.
                Microsoft.FSharp.Core.FSharpFunc<System.Object, System.Windows.RoutedEventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
            }
        }

        /// <summary>
        /// Builds a RoutedEventHandler for Checked, wrapping each callback in a new
        /// CheckedEventDispatcher.
        /// </summary>
        [global::System.Serializable]
        internal class CheckedEventHandlerFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.RoutedEventArgs, Microsoft.FSharp.Core.Unit>>, System.Windows.RoutedEventHandler>
        {
            internal CheckedEventHandlerFactory()
            {
            }

            public override System.Windows.RoutedEventHandler Invoke(Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.RoutedEventArgs, Microsoft.FSharp.Core.Unit>> callback)
            {
                return new System.Windows.RoutedEventHandler(new HelpViewBindings.CheckedEventDispatcher(callback).Invoke);
            }
        }

        /// <summary>
        /// The add half for PropertyChanged on any object that implements INotifyPropertyChanged;
        /// the target is typed by the interface, so any model raising that event can be observed.
        /// </summary>
        internal class NotifyPropertyChangedSubscriber : Microsoft.FSharp.Core.FSharpFunc<System.ComponentModel.PropertyChangedEventHandler, Microsoft.FSharp.Core.Unit>
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public System.ComponentModel.INotifyPropertyChanged eventTarget;

            internal NotifyPropertyChangedSubscriber(System.ComponentModel.INotifyPropertyChanged eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.ComponentModel.PropertyChangedEventHandler eventDelegate)
            {
                // The handler receives every property change of the target; filtering by
                // PropertyName is left to the callback.
                eventTarget.PropertyChanged += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// The remove half for PropertyChanged; it must get the delegate that the subscriber added.
        /// </summary>
        internal class NotifyPropertyChangedUnsubscriber : Microsoft.FSharp.Core.FSharpFunc<System.ComponentModel.PropertyChangedEventHandler, Microsoft.FSharp.Core.Unit>
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public System.ComponentModel.INotifyPropertyChanged eventTarget;

            internal NotifyPropertyChangedUnsubscriber(System.ComponentModel.INotifyPropertyChanged eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.ComponentModel.PropertyChangedEventHandler eventDelegate)
            {
                eventTarget.PropertyChanged -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Gives a sender-then-PropertyChangedEventArgs callback the PropertyChangedEventHandler
        /// signature.
        /// </summary>
        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class NotifyPropertyChangedDispatcher
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.ComponentModel.PropertyChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback;

            public NotifyPropertyChangedDispatcher(Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.ComponentModel.PropertyChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(System.Object sender, System.ComponentModel.PropertyChangedEventArgs e)
            {
                // InvokeFast applies sender and arguments at once.
                Microsoft.FSharp.Core.FSharpFunc<System.Object, System.ComponentModel.PropertyChangedEventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
            }
        }

        /// <summary>
        /// Builds a PropertyChangedEventHandler around a new NotifyPropertyChangedDispatcher per
        /// callback.
        /// </summary>
        [global::System.Serializable]
        internal class NotifyPropertyChangedHandlerFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.ComponentModel.PropertyChangedEventArgs, Microsoft.FSharp.Core.Unit>>, System.ComponentModel.PropertyChangedEventHandler>
        {
            internal NotifyPropertyChangedHandlerFactory()
            {
            }

            public override System.ComponentModel.PropertyChangedEventHandler Invoke(Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.ComponentModel.PropertyChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback)
            {
                return new System.ComponentModel.PropertyChangedEventHandler(new HelpViewBindings.NotifyPropertyChangedDispatcher(callback).Invoke);
            }
        }

        /// <summary>
        /// The add half for Tick on one DispatcherTimer. Tick handlers run on the dispatcher's
        /// thread, the UI thread that owns the timer, so a handler may touch controls directly.
        /// </summary>
        internal class TimerTickSubscriber : Microsoft.FSharp.Core.FSharpFunc<System.EventHandler, Microsoft.FSharp.Core.Unit>
        {
            public System.Windows.Threading.DispatcherTimer timer;

            internal TimerTickSubscriber(System.Windows.Threading.DispatcherTimer timer)
            {
                this.timer = timer;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.EventHandler eventDelegate)
            {
                // The timer is not started here; starting is left to TimerStarter,
                // SearchTimerRestarter or other callers.
                timer.Tick += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// The remove half for the timer's Tick event.
        /// </summary>
        internal class TimerTickUnsubscriber : Microsoft.FSharp.Core.FSharpFunc<System.EventHandler, Microsoft.FSharp.Core.Unit>
        {
            public System.Windows.Threading.DispatcherTimer timer;

            internal TimerTickUnsubscriber(System.Windows.Threading.DispatcherTimer timer)
            {
                this.timer = timer;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.EventHandler eventDelegate)
            {
                timer.Tick -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Gives a sender-then-EventArgs callback the EventHandler signature for Tick.
        /// </summary>
        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class TimerTickDispatcher
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>> callback;

            public TimerTickDispatcher(Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(System.Object sender, System.EventArgs e)
            {
                // Both arguments are passed in one call.
                Microsoft.FSharp.Core.FSharpFunc<System.Object, System.EventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
            }
        }

        /// <summary>
        /// Builds an EventHandler for Tick, one dispatcher per callback.
        /// </summary>
        [global::System.Serializable]
        internal class TimerTickHandlerFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>>, System.EventHandler>
        {
            internal TimerTickHandlerFactory()
            {
            }

            public override System.EventHandler Invoke(Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>> callback)
            {
                return new System.EventHandler(new HelpViewBindings.TimerTickDispatcher(callback).Invoke);
            }
        }

        /// <summary>
        /// The add half for Loaded on one Border, the Border counterpart of LoadedSubscriber.
        /// </summary>
        internal class BorderLoadedSubscriber : Microsoft.FSharp.Core.FSharpFunc<System.Windows.RoutedEventHandler, Microsoft.FSharp.Core.Unit>
        {
            public System.Windows.Controls.Border Border;

            internal BorderLoadedSubscriber(System.Windows.Controls.Border border)
            {
                this.Border = border;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.RoutedEventHandler eventDelegate)
            {
                // The routed Loaded event is added through the Border's CLR event wrapper.
                Border.Loaded += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// The remove half for Loaded on the same Border.
        /// </summary>
        internal class BorderLoadedUnsubscriber : Microsoft.FSharp.Core.FSharpFunc<System.Windows.RoutedEventHandler, Microsoft.FSharp.Core.Unit>
        {
            public System.Windows.Controls.Border Border;

            internal BorderLoadedUnsubscriber(System.Windows.Controls.Border border)
            {
                this.Border = border;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.RoutedEventHandler eventDelegate)
            {
                Border.Loaded -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Gives a sender-then-RoutedEventArgs callback the RoutedEventHandler signature for the
        /// Border's Loaded event.
        /// </summary>
        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class BorderLoadedDispatcher
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.RoutedEventArgs, Microsoft.FSharp.Core.Unit>> callback;

            public BorderLoadedDispatcher(Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.RoutedEventArgs, Microsoft.FSharp.Core.Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(System.Object sender, System.Windows.RoutedEventArgs e)
            {
                // Sender and arguments are applied through one InvokeFast call.
                Microsoft.FSharp.Core.FSharpFunc<System.Object, System.Windows.RoutedEventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
            }
        }

        /// <summary>
        /// Builds a RoutedEventHandler for the Border's Loaded event, one dispatcher per callback.
        /// </summary>
        [global::System.Serializable]
        internal class BorderLoadedHandlerFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.RoutedEventArgs, Microsoft.FSharp.Core.Unit>>, System.Windows.RoutedEventHandler>
        {
            internal BorderLoadedHandlerFactory()
            {
            }

            public override System.Windows.RoutedEventHandler Invoke(Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.RoutedEventArgs, Microsoft.FSharp.Core.Unit>> callback)
            {
                return new System.Windows.RoutedEventHandler(new HelpViewBindings.BorderLoadedDispatcher(callback).Invoke);
            }
        }

        /// <summary>
        /// Starts the captured timer when a routed event arrives, such as Loaded, so the timer runs
        /// once its control is in use. The event arguments are ignored.
        /// </summary>
        internal class TimerStarter : Microsoft.FSharp.Core.FSharpFunc<System.Windows.RoutedEventArgs, Microsoft.FSharp.Core.Unit>
        {
            public System.Windows.Threading.DispatcherTimer _timer;

            internal TimerStarter(System.Windows.Threading.DispatcherTimer _timer)
            {
                this._timer = _timer;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.RoutedEventArgs args)
            {
                // The timer keeps ticking at its interval until something stops it;
                // SearchTimerTick stops it on its first tick.
                _timer.Start();
                return null;
            }
        }

        /// <summary>
        /// The add half for SelectedItemChanged on one TreeView; the event carries the old and new
        /// selected items as objects.
        /// </summary>
        internal class TreeSelectionChangedSubscriber : Microsoft.FSharp.Core.FSharpFunc<System.Windows.RoutedPropertyChangedEventHandler<System.Object>, Microsoft.FSharp.Core.Unit>
        {
            public System.Windows.Controls.TreeView tree;

            internal TreeSelectionChangedSubscriber(System.Windows.Controls.TreeView tree)
            {
                this.tree = tree;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.RoutedPropertyChangedEventHandler<System.Object> eventDelegate)
            {
                // The delegate is added to the tree captured at construction.
                tree.SelectedItemChanged += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// The remove half for the tree's SelectedItemChanged event.
        /// </summary>
        internal class TreeSelectionChangedUnsubscriber : Microsoft.FSharp.Core.FSharpFunc<System.Windows.RoutedPropertyChangedEventHandler<System.Object>, Microsoft.FSharp.Core.Unit>
        {
            public System.Windows.Controls.TreeView tree;

            internal TreeSelectionChangedUnsubscriber(System.Windows.Controls.TreeView tree)
            {
                this.tree = tree;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.RoutedPropertyChangedEventHandler<System.Object> eventDelegate)
            {
                tree.SelectedItemChanged -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Gives a sender-then-RoutedPropertyChangedEventArgs callback the
        /// RoutedPropertyChangedEventHandler signature for tree selection changes.
        /// </summary>
        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class SelectionChangedDispatcher
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.RoutedPropertyChangedEventArgs<System.Object>, Microsoft.FSharp.Core.Unit>> callback;

            public SelectionChangedDispatcher(Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.RoutedPropertyChangedEventArgs<System.Object>, Microsoft.FSharp.Core.Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(System.Object sender, System.Windows.RoutedPropertyChangedEventArgs<System.Object> e)
            {
                // Both arguments are handed to the callback in one call.
                Microsoft.FSharp.Core.FSharpFunc<System.Object, System.Windows.RoutedPropertyChangedEventArgs<System.Object>>.InvokeFast<Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
            }
        }

        /// <summary>
        /// Builds the selection-change delegate, one new SelectionChangedDispatcher per callback.
        /// </summary>
        [global::System.Serializable]
        internal class SelectionChangedHandlerFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.RoutedPropertyChangedEventArgs<System.Object>, Microsoft.FSharp.Core.Unit>>, System.Windows.RoutedPropertyChangedEventHandler<System.Object>>
        {
            internal SelectionChangedHandlerFactory()
            {
            }

            public override System.Windows.RoutedPropertyChangedEventHandler<System.Object> Invoke(Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.RoutedPropertyChangedEventArgs<System.Object>, Microsoft.FSharp.Core.Unit>> callback)
            {
                return new System.Windows.RoutedPropertyChangedEventHandler<System.Object>(new HelpViewBindings.SelectionChangedDispatcher(callback).Invoke);
            }
        }

        /// <summary>
        /// The add half for TextChanged on one TextBox; the event fires for each edit, including
        /// text set from code.
        /// </summary>
        internal class TextBoxTextChangedSubscriber : Microsoft.FSharp.Core.FSharpFunc<System.Windows.Controls.TextChangedEventHandler, Microsoft.FSharp.Core.Unit>
        {
            public System.Windows.Controls.TextBox TextBox;

            internal TextBoxTextChangedSubscriber(System.Windows.Controls.TextBox textBox)
            {
                this.TextBox = textBox;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.Controls.TextChangedEventHandler eventDelegate)
            {
                // Attached to the captured box; every edit from then on reaches the handler.
                TextBox.TextChanged += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// The remove half for the TextBox's TextChanged event.
        /// </summary>
        internal class TextBoxTextChangedUnsubscriber : Microsoft.FSharp.Core.FSharpFunc<System.Windows.Controls.TextChangedEventHandler, Microsoft.FSharp.Core.Unit>
        {
            public System.Windows.Controls.TextBox TextBox;

            internal TextBoxTextChangedUnsubscriber(System.Windows.Controls.TextBox textBox)
            {
                this.TextBox = textBox;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.Controls.TextChangedEventHandler eventDelegate)
            {
                TextBox.TextChanged -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Gives a sender-then-TextChangedEventArgs callback the TextChangedEventHandler signature.
        /// </summary>
        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class TextBoxTextChangedDispatcher
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.Controls.TextChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback;

            public TextBoxTextChangedDispatcher(Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.Controls.TextChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(System.Object sender, System.Windows.Controls.TextChangedEventArgs e)
            {
                // Sender and arguments are applied together.
                Microsoft.FSharp.Core.FSharpFunc<System.Object, System.Windows.Controls.TextChangedEventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
            }
        }

        /// <summary>
        /// Builds a TextChangedEventHandler around a new dispatcher for each callback.
        /// </summary>
        [global::System.Serializable]
        internal class TextBoxTextChangedHandlerFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.Controls.TextChangedEventArgs, Microsoft.FSharp.Core.Unit>>, System.Windows.Controls.TextChangedEventHandler>
        {
            internal TextBoxTextChangedHandlerFactory()
            {
            }

            public override System.Windows.Controls.TextChangedEventHandler Invoke(Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.Controls.TextChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback)
            {
                return new System.Windows.Controls.TextChangedEventHandler(new HelpViewBindings.TextBoxTextChangedDispatcher(callback).Invoke);
            }
        }

        /// <summary>
        /// Restarts the search timer on every text change so the search runs only after typing
        /// pauses for a full interval. With an interval of, say, 500 ms and keys pressed at 0, 200
        /// and 400 ms, the tick comes at 900 ms rather than at 500.
        /// </summary>
        internal class SearchTimerRestarter : Microsoft.FSharp.Core.FSharpFunc<System.Windows.Controls.TextChangedEventArgs, Microsoft.FSharp.Core.Unit>
        {
            public System.Windows.Threading.DispatcherTimer _timer;

            internal SearchTimerRestarter(System.Windows.Threading.DispatcherTimer _timer)
            {
                this._timer = _timer;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.Controls.TextChangedEventArgs e)
            {
                // Stopping first resets the countdown; starting alone would keep a running timer
                // on its old schedule and fire while the user is still typing.
                _timer.Stop();
                _timer.Start();
                return null;
            }
        }

        /// <summary>
        /// The add half for Closed on one Popup, held in the field pop.
        /// </summary>
        internal class PopupCloseSubscriber : Microsoft.FSharp.Core.FSharpFunc<System.EventHandler, Microsoft.FSharp.Core.Unit>
        {
            public System.Windows.Controls.Primitives.Popup pop;

            internal PopupCloseSubscriber(System.Windows.Controls.Primitives.Popup pop)
            {
                this.pop = pop;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.EventHandler eventDelegate)
            {
                // Attaches to the captured popup.
                pop.Closed += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// The remove half for the popup's Closed event.
        /// </summary>
        internal class PopupCloseUnsubscriber : Microsoft.FSharp.Core.FSharpFunc<System.EventHandler, Microsoft.FSharp.Core.Unit>
        {
            public System.Windows.Controls.Primitives.Popup pop;

            internal PopupCloseUnsubscriber(System.Windows.Controls.Primitives.Popup pop)
            {
                this.pop = pop;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.EventHandler eventDelegate)
            {
                pop.Closed -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Gives a sender-then-EventArgs callback the plain EventHandler signature.
        /// </summary>
        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class SimpleEventDispatcher
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>> callback;

            public SimpleEventDispatcher(Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(System.Object sender, System.EventArgs e)
            {
                // Both arguments are passed in one InvokeFast call.
                Microsoft.FSharp.Core.FSharpFunc<System.Object, System.EventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
            }
        }

        /// <summary>
        /// Builds an EventHandler around a new SimpleEventDispatcher per callback.
        /// </summary>
        [global::System.Serializable]
        internal class SimpleEventHandlerFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>>, System.EventHandler>
        {
            internal SimpleEventHandlerFactory()
            {
            }

            public override System.EventHandler Invoke(Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>> callback)
            {
                return new System.EventHandler(new HelpViewBindings.SimpleEventDispatcher(callback).Invoke);
            }
        }

        /// <summary>
        /// The add half for FragmentNavigation on one Frame, raised when a navigation targets a
        /// fragment within content.
        /// </summary>
        internal class FragmentNavigationSubscriber : Microsoft.FSharp.Core.FSharpFunc<System.Windows.Navigation.FragmentNavigationEventHandler, Microsoft.FSharp.Core.Unit>
        {
            public System.Windows.Controls.Frame frame;

            internal FragmentNavigationSubscriber(System.Windows.Controls.Frame frame)
            {
                this.frame = frame;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.Navigation.FragmentNavigationEventHandler eventDelegate)
            {
                // Attached to the captured frame.
                frame.FragmentNavigation += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// The remove half for the frame's FragmentNavigation event.
        /// </summary>
        internal class FragmentNavigationUnsubscriber : Microsoft.FSharp.Core.FSharpFunc<System.Windows.Navigation.FragmentNavigationEventHandler, Microsoft.FSharp.Core.Unit>
        {
            public System.Windows.Controls.Frame frame;

            internal FragmentNavigationUnsubscriber(System.Windows.Controls.Frame frame)
            {
                this.frame = frame;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.Navigation.FragmentNavigationEventHandler eventDelegate)
            {
                frame.FragmentNavigation -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Gives a sender-then-FragmentNavigationEventArgs callback the
        /// FragmentNavigationEventHandler signature.
        /// </summary>
        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class FragmentNavigationDispatcher
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.Navigation.FragmentNavigationEventArgs, Microsoft.FSharp.Core.Unit>> callback;

            public FragmentNavigationDispatcher(Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.Navigation.FragmentNavigationEventArgs, Microsoft.FSharp.Core.Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(System.Object sender, System.Windows.Navigation.FragmentNavigationEventArgs e)
            {
                // Sender and arguments go to the callback together.
                Microsoft.FSharp.Core.FSharpFunc<System.Object, System.Windows.Navigation.FragmentNavigationEventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
            }
        }

        /// <summary>
        /// Builds a FragmentNavigationEventHandler, one dispatcher per callback.
        /// </summary>
        [global::System.Serializable]
        internal class FragmentNavigationHandlerFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.Navigation.FragmentNavigationEventArgs, Microsoft.FSharp.Core.Unit>>, System.Windows.Navigation.FragmentNavigationEventHandler>
        {
            internal FragmentNavigationHandlerFactory()
            {
            }

            public override System.Windows.Navigation.FragmentNavigationEventHandler Invoke(Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.Navigation.FragmentNavigationEventArgs, Microsoft.FSharp.Core.Unit>> callback)
            {
                return new System.Windows.Navigation.FragmentNavigationEventHandler(new HelpViewBindings.FragmentNavigationDispatcher(callback).Invoke);
            }
        }

        /// <summary>
        /// Turns off the frame's own fragment handling. It keeps no state, so one instance can
        /// serve any number of frames.
        /// </summary>
        [global::System.Serializable]
        internal class FragmentNavigationSuppressor : Microsoft.FSharp.Core.FSharpFunc<System.Windows.Navigation.FragmentNavigationEventArgs, Microsoft.FSharp.Core.Unit>
        {
            internal FragmentNavigationSuppressor()
            {
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.Navigation.FragmentNavigationEventArgs e)
            {
                // Marking the event handled tells the frame that the fragment has been dealt with,
                // so it skips its default search for the named element.
                e.Handled = true;
                return null;
            }
        }

        /// <summary>
        /// The add half for Navigating on one Frame; the event is raised before a navigation starts
        /// and can cancel it.
        /// </summary>
        internal class NavigatingSubscriber : Microsoft.FSharp.Core.FSharpFunc<System.Windows.Navigation.NavigatingCancelEventHandler, Microsoft.FSharp.Core.Unit>
        {
            public System.Windows.Controls.Frame frame;

            internal NavigatingSubscriber(System.Windows.Controls.Frame frame)
            {
                this.frame = frame;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.Navigation.NavigatingCancelEventHandler eventDelegate)
            {
                // Attached to the captured frame, so every navigation it begins passes through the
                // handler first.
                frame.Navigating += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// The remove half for the frame's Navigating event.
        /// </summary>
        internal class NavigatingUnsubscriber : Microsoft.FSharp.Core.FSharpFunc<System.Windows.Navigation.NavigatingCancelEventHandler, Microsoft.FSharp.Core.Unit>
        {
            public System.Windows.Controls.Frame frame;

            internal NavigatingUnsubscriber(System.Windows.Controls.Frame frame)
            {
                this.frame = frame;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.Navigation.NavigatingCancelEventHandler eventDelegate)
            {
                frame.Navigating -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Gives a sender-then-NavigatingCancelEventArgs callback the NavigatingCancelEventHandler
        /// signature.
        /// </summary>
        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class NavigatingDispatcher
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.Navigation.NavigatingCancelEventArgs, Microsoft.FSharp.Core.Unit>> callback;

            public NavigatingDispatcher(Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.Navigation.NavigatingCancelEventArgs, Microsoft.FSharp.Core.Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(System.Object sender, System.Windows.Navigation.NavigatingCancelEventArgs e)
            {
                // Both arguments are applied at once; a Cancel set by the callback is seen by the
                // frame when this returns.
                Microsoft.FSharp.Core.FSharpFunc<System.Object, System.Windows.Navigation.NavigatingCancelEventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
            }
        }

        /// <summary>
        /// Builds a NavigatingCancelEventHandler around a new dispatcher for each callback.
        /// </summary>
        [global::System.Serializable]
        internal class NavigatingHandlerFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.Navigation.NavigatingCancelEventArgs, Microsoft.FSharp.Core.Unit>>, System.Windows.Navigation.NavigatingCancelEventHandler>
        {
            internal NavigatingHandlerFactory()
            {
            }

            public override System.Windows.Navigation.NavigatingCancelEventHandler Invoke(Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.Navigation.NavigatingCancelEventArgs, Microsoft.FSharp.Core.Unit>> callback)
            {
                return new System.Windows.Navigation.NavigatingCancelEventHandler(new HelpViewBindings.NavigatingDispatcher(callback).Invoke);
            }
        }

        /// <summary>
        /// The add half for the LinkClick event of one DocumentModel, which is a RoutedEventHandler
        /// event on the model itself rather than on a control.
        /// </summary>
        [global::System.Serializable]
        internal class LinkClickSubscriber : Microsoft.FSharp.Core.FSharpFunc<System.Windows.RoutedEventHandler, Microsoft.FSharp.Core.Unit>
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public PowerShellSE.DocumentModel eventTarget;

            internal LinkClickSubscriber(PowerShellSE.DocumentModel eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.RoutedEventHandler eventDelegate)
            {
                // The delegate is added to the model captured at construction; a handler for a
                // different model needs its own subscriber.
                eventTarget.LinkClick += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// The remove half for the model's LinkClick event; it takes the delegate the subscriber
        /// added.
        /// </summary>
        [global::System.Serializable]
        internal class LinkClickUnsubscriber : Microsoft.FSharp.Core.FSharpFunc<System.Windows.RoutedEventHandler, Microsoft.FSharp.Core.Unit>
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public PowerShellSE.DocumentModel eventTarget;

            internal LinkClickUnsubscriber(PowerShellSE.DocumentModel eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.RoutedEventHandler eventDelegate)
            {
                eventTarget.LinkClick -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Gives a sender-then-RoutedEventArgs callback the RoutedEventHandler signature for
        /// LinkClick.
        /// </summary>
        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class LinkClickDispatcher
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.RoutedEventArgs, Microsoft.FSharp.Core.Unit>> callback;

            public LinkClickDispatcher(Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.RoutedEventArgs, Microsoft.FSharp.Core.Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(System.Object sender, System.Windows.RoutedEventArgs e)
            {
                // Sender and arguments are passed in one call.
                Microsoft.FSharp.Core.FSharpFunc<System.Object, System.Windows.RoutedEventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
            }
        }

        /// <summary>
        /// Builds a RoutedEventHandler for LinkClick, one new LinkClickDispatcher per callback.
        /// </summary>
        [global::System.Serializable]
        internal class LinkClickHandlerFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.RoutedEventArgs, Microsoft.FSharp.Core.Unit>>, System.Windows.RoutedEventHandler>
        {
            internal LinkClickHandlerFactory()
            {
            }

            public override System.Windows.RoutedEventHandler Invoke(Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.RoutedEventArgs, Microsoft.FSharp.Core.Unit>> callback)
            {
                return new System.Windows.RoutedEventHandler(new HelpViewBindings.LinkClickDispatcher(callback).Invoke);
            }
        }

        /// <summary>
        /// The add half for NavigationFailed on one Frame, raised when loading the target of a
        /// navigation throws.
        /// </summary>
        internal class NavigationFailedSubscriber : Microsoft.FSharp.Core.FSharpFunc<System.Windows.Navigation.NavigationFailedEventHandler, Microsoft.FSharp.Core.Unit>
        {
            public System.Windows.Controls.Frame frame;

            internal NavigationFailedSubscriber(System.Windows.Controls.Frame frame)
            {
                this.frame = frame;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.Navigation.NavigationFailedEventHandler eventDelegate)
            {
                // Attached to the captured frame.
                frame.NavigationFailed += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// The remove half for the frame's NavigationFailed event.
        /// </summary>
        internal class NavigationFailedUnsubscriber : Microsoft.FSharp.Core.FSharpFunc<System.Windows.Navigation.NavigationFailedEventHandler, Microsoft.FSharp.Core.Unit>
        {
            public System.Windows.Controls.Frame frame;

            internal NavigationFailedUnsubscriber(System.Windows.Controls.Frame frame)
            {
                this.frame = frame;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.Navigation.NavigationFailedEventHandler eventDelegate)
            {
                frame.NavigationFailed -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Gives a sender-then-NavigationFailedEventArgs callback the NavigationFailedEventHandler
        /// signature.
        /// </summary>
        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class NavigationFailedDispatcher
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.Navigation.NavigationFailedEventArgs, Microsoft.FSharp.Core.Unit>> callback;

            public NavigationFailedDispatcher(Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.Navigation.NavigationFailedEventArgs, Microsoft.FSharp.Core.Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(System.Object sender, System.Windows.Navigation.NavigationFailedEventArgs e)
            {
                // Both arguments reach the callback in one call.
                Microsoft.FSharp.Core.FSharpFunc<System.Object, System.Windows.Navigation.NavigationFailedEventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
            }
        }

        /// <summary>
        /// Builds a NavigationFailedEventHandler around a new dispatcher per callback.
        /// </summary>
        [global::System.Serializable]
        internal class NavigationFailedHandlerFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.Navigation.NavigationFailedEventArgs, Microsoft.FSharp.Core.Unit>>, System.Windows.Navigation.NavigationFailedEventHandler>
        {
            internal NavigationFailedHandlerFactory()
            {
            }

            public override System.Windows.Navigation.NavigationFailedEventHandler Invoke(Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.Navigation.NavigationFailedEventArgs, Microsoft.FSharp.Core.Unit>> callback)
            {
                return new System.Windows.Navigation.NavigationFailedEventHandler(new HelpViewBindings.NavigationFailedDispatcher(callback).Invoke);
            }
        }

        /// <summary>
        /// A function value that, when invoked, shows the failure in an OK dialog. The argument it
        /// is invoked with is ignored; everything it shows comes from the failure arguments
        /// captured at construction, so the same object can be run later than the event that
        /// created it.
        /// </summary>
        internal class NavigationErrorDialog<T> : Microsoft.FSharp.Core.FSharpFunc<T, Microsoft.FSharp.Core.Unit>
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public System.Windows.Navigation.NavigationFailedEventArgs ErrorArgs;

            internal NavigationErrorDialog(System.Windows.Navigation.NavigationFailedEventArgs errorArgs)
            {
                this.ErrorArgs = errorArgs;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(T args)
            {
                // DialogType.Ok is passed to the dialog's constructor, and the rest of the setup
                // happens before Show so the dialog opens with its title and message in place.
                PowerShellSE.DialogWindow dialog = new PowerShellSE.DialogWindow(PowerShellSE.DialogType.Ok);
                dialog.Title = "Error";

                TextBlock message = new TextBlock();

                message.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                message.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                // The text is the exception's Message, so Exception must be non-null when Invoke
                // runs, or this line throws NullReferenceException.
                message.Text = ErrorArgs.Exception.Message;

                // The TextBlock becomes the whole content of the dialog; its centre alignment
                // places the message in the middle of the dialog's area.
                dialog.Content = message;

                // The system's Hand sound plays just before the dialog appears, giving an audible
                // cue as well as the message.
                SystemSounds.Hand.Play();
                dialog.Show();
                return null;

            }

        }

        /// <summary>
        /// Reports a failed navigation without letting the failure escape the event. It holds no
        /// state, so one instance can serve any frame.
        /// </summary>
        [global::System.Serializable]
        internal class NavigationFailedHandler : Microsoft.FSharp.Core.FSharpFunc<System.Windows.Navigation.NavigationFailedEventArgs, Microsoft.FSharp.Core.Unit>
        {
            internal NavigationFailedHandler()
            {
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.Navigation.NavigationFailedEventArgs e)
            {
                // Marked handled first, so the frame treats the failure as dealt with and does not
                // go on to throw the exception.
                e.Handled = true;
                // The dialog is prepared but not shown here; Unit is chosen as T so the function
                // can later be run with a null argument.
                Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> show = CreateNavigationErrorDialog<Microsoft.FSharp.Core.Unit>(e);
                // Showing the dialog is handed to Lib.DispatcherInvoke at Background priority
                // instead of happening inside the event handler; the lambda captures show and
                // calls it with null as the unit argument.
                PowerShellSE.Lib.DispatcherInvoke(System.Windows.Threading.DispatcherPriority.Background, () => show.Invoke(null), true);
                return null;
            }
        }

        /// <summary>
        /// The add half for Closed on one Popup, paired with TextBoxFocusAction so a text box can
        /// take the focus back when the popup goes away.
        /// </summary>
        internal class PopupDismissSubscriber : Microsoft.FSharp.Core.FSharpFunc<System.EventHandler, Microsoft.FSharp.Core.Unit>
        {
            public System.Windows.Controls.Primitives.Popup popup;

            internal PopupDismissSubscriber(System.Windows.Controls.Primitives.Popup popup)
            {
                this.popup = popup;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.EventHandler eventDelegate)
            {
                // Attached to the captured popup.
                popup.Closed += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// The remove half for the popup's Closed event.
        /// </summary>
        internal class PopupDismissUnsubscriber : Microsoft.FSharp.Core.FSharpFunc<System.EventHandler, Microsoft.FSharp.Core.Unit>
        {
            public System.Windows.Controls.Primitives.Popup popup;

            internal PopupDismissUnsubscriber(System.Windows.Controls.Primitives.Popup popup)
            {
                this.popup = popup;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.EventHandler eventDelegate)
            {
                popup.Closed -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Gives a sender-then-EventArgs callback the EventHandler signature for the popup
        /// dismissal event.
        /// </summary>
        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class DismissDispatcher
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>> callback;

            public DismissDispatcher(Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(System.Object sender, System.EventArgs e)
            {
                // Sender and arguments are passed in one InvokeFast call.
                Microsoft.FSharp.Core.FSharpFunc<System.Object, System.EventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
            }
        }

        /// <summary>
        /// Builds an EventHandler around a new DismissDispatcher per callback.
        /// </summary>
        [global::System.Serializable]
        internal class DismissHandlerFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>>, System.EventHandler>
        {
            internal DismissHandlerFactory()
            {
            }

            public override System.EventHandler Invoke(Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>> callback)
            {
                return new System.EventHandler(new HelpViewBindings.DismissDispatcher(callback).Invoke);
            }
        }

        /// <summary>
        /// Gives the keyboard focus to the captured text box whenever it runs; the event arguments
        /// are ignored, so it fits any EventHandler-style event such as a popup's Closed.
        /// </summary>
        internal class TextBoxFocusAction : Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>
        {
            public System.Windows.Controls.TextBox TextBox;

            internal TextBoxFocusAction(System.Windows.Controls.TextBox textBox)
            {
                this.TextBox = textBox;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.EventArgs args)
            {
                // The result of Focus, which tells whether focus was taken, is not used; if the
                // box cannot take focus nothing else happens.
                TextBox.Focus();
                return null;
            }
        }

        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class FindReplaceExecutedRouter
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public PowerShellSE.FindReplaceToolbar @this;

            internal void Invoke(System.Object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
            {
                Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis<PowerShellSE.FindReplaceToolbar>(this.@this.@this.contents).ExecuteHandler(sender, e);
            }
        }

        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class FindReplaceQueryEnabledRouter
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public PowerShellSE.FindReplaceToolbar @this;

            internal void Invoke(System.Object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
            {
                // Deciding e.CanExecute is left to the toolbar's QueryEnabledHandler, reached the
                // same way as ExecuteHandler.
                Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis<PowerShellSE.FindReplaceToolbar>(this.@this.@this.contents).QueryEnabledHandler(sender, e);
            }
        }

        /// <summary>
        /// The add half for IsKeyboardFocusedChanged on a toolbar text box;
        /// FindLabelFocusHighlighter is one handler that uses the focus state this event reports.
        /// </summary>
        internal class ToolbarFocusSubscriber : Microsoft.FSharp.Core.FSharpFunc<System.Windows.DependencyPropertyChangedEventHandler, Microsoft.FSharp.Core.Unit>
        {
            public System.Windows.Controls.TextBox TextBox;

            internal ToolbarFocusSubscriber(System.Windows.Controls.TextBox textBox)
            {
                this.TextBox = textBox;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.DependencyPropertyChangedEventHandler eventDelegate)
            {
                // Attached to the captured text box.
                TextBox.IsKeyboardFocusedChanged += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// The remove half for the toolbar box's IsKeyboardFocusedChanged event.
        /// </summary>
        internal class ToolbarFocusUnsubscriber : Microsoft.FSharp.Core.FSharpFunc<System.Windows.DependencyPropertyChangedEventHandler, Microsoft.FSharp.Core.Unit>
        {
            public System.Windows.Controls.TextBox TextBox;

            internal ToolbarFocusUnsubscriber(System.Windows.Controls.TextBox textBox)
            {
                this.TextBox = textBox;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.DependencyPropertyChangedEventHandler eventDelegate)
            {
                TextBox.IsKeyboardFocusedChanged -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Gives a sender-then-DependencyPropertyChangedEventArgs callback the focus-change
        /// delegate signature for the toolbar box.
        /// </summary>
        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class ToolbarFocusChangedDispatcher
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.DependencyPropertyChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback;

            public ToolbarFocusChangedDispatcher(Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.DependencyPropertyChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(System.Object sender, System.Windows.DependencyPropertyChangedEventArgs e)
            {
                // Both arguments go to the callback in one call.
                Microsoft.FSharp.Core.FSharpFunc<System.Object, System.Windows.DependencyPropertyChangedEventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
            }
        }

        /// <summary>
        /// Builds the focus-change delegate for the toolbar box, one dispatcher per callback.
        /// </summary>
        [global::System.Serializable]
        internal class ToolbarFocusChangedHandlerFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.DependencyPropertyChangedEventArgs, Microsoft.FSharp.Core.Unit>>, System.Windows.DependencyPropertyChangedEventHandler>
        {
            internal ToolbarFocusChangedHandlerFactory()
            {
            }

            public override System.Windows.DependencyPropertyChangedEventHandler Invoke(Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.DependencyPropertyChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback)
            {
                return new System.Windows.DependencyPropertyChangedEventHandler(new HelpViewBindings.ToolbarFocusChangedDispatcher(callback).Invoke);
            }
        }

        /// <summary>
        /// Shows which field is active by setting the find label to bold while its text box has the
        /// keyboard focus and back to normal when it loses it.
        /// </summary>
        internal class FindLabelFocusHighlighter : Microsoft.FSharp.Core.FSharpFunc<System.Windows.DependencyPropertyChangedEventArgs, Microsoft.FSharp.Core.Unit>
        {
            public System.Windows.Controls.Label findLabel;

            internal FindLabelFocusHighlighter(System.Windows.Controls.Label findLabel)
            {
                this.findLabel = findLabel;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.DependencyPropertyChangedEventArgs e)
            {
                // NewValue is unboxed as bool, which fits IsKeyboardFocusedChanged; wired to an
                // event whose new value is not a bool, the cast would throw InvalidCastException.
                // True gives Bold, false gives Normal.
                findLabel.FontWeight = (bool)e.NewValue ? System.Windows.FontWeights.Bold : System.Windows.FontWeights.Normal;
                return null;
            }
        }

        /// <summary>
        /// The add half for TextChanged on a toolbar text box, used with TextChangedLabelUpdater.
        /// </summary>
        internal class ToolbarTextChangedSubscriber : Microsoft.FSharp.Core.FSharpFunc<System.Windows.Controls.TextChangedEventHandler, Microsoft.FSharp.Core.Unit>
        {
            public System.Windows.Controls.TextBox TextBox;

            internal ToolbarTextChangedSubscriber(System.Windows.Controls.TextBox textBox)
            {
                this.TextBox = textBox;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.Controls.TextChangedEventHandler eventDelegate)
            {
                // Attached to the captured text box.
                TextBox.TextChanged += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// The remove half for the toolbar box's TextChanged event.
        /// </summary>
        internal class ToolbarTextChangedUnsubscriber : Microsoft.FSharp.Core.FSharpFunc<System.Windows.Controls.TextChangedEventHandler, Microsoft.FSharp.Core.Unit>
        {
            public System.Windows.Controls.TextBox TextBox;

            internal ToolbarTextChangedUnsubscriber(System.Windows.Controls.TextBox textBox)
            {
                this.TextBox = textBox;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.Controls.TextChangedEventHandler eventDelegate)
            {
                TextBox.TextChanged -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Gives a sender-then-TextChangedEventArgs callback the TextChangedEventHandler signature.
        /// </summary>
        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class ToolbarTextChangedDispatcher
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.Controls.TextChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback;

            public ToolbarTextChangedDispatcher(Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.Controls.TextChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(System.Object sender, System.Windows.Controls.TextChangedEventArgs e)
            {
                // Sender and arguments are applied together.
                Microsoft.FSharp.Core.FSharpFunc<System.Object, System.Windows.Controls.TextChangedEventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
            }
        }

        /// <summary>
        /// Builds the TextChanged delegate for the toolbar box, one dispatcher per callback.
        /// </summary>
        [global::System.Serializable]
        internal class ToolbarTextChangedHandlerFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.Controls.TextChangedEventArgs, Microsoft.FSharp.Core.Unit>>, System.Windows.Controls.TextChangedEventHandler>
        {
            internal ToolbarTextChangedHandlerFactory()
            {
            }

            public override System.Windows.Controls.TextChangedEventHandler Invoke(Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.Controls.TextChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback)
            {
                return new System.Windows.Controls.TextChangedEventHandler(new HelpViewBindings.ToolbarTextChangedDispatcher(callback).Invoke);
            }
        }

        /// <summary>
        /// Shows the label only while the text box is empty, so it reads like a hint that
        /// disappears as soon as there is text.
        /// </summary>
        internal class TextChangedLabelUpdater : Microsoft.FSharp.Core.FSharpFunc<System.Windows.Controls.TextChangedEventArgs, Microsoft.FSharp.Core.Unit>
        {
            public System.Windows.Controls.TextBox TextBox;
            public System.Windows.Controls.Label findLabel;

            internal TextChangedLabelUpdater(System.Windows.Controls.TextBox textBox, System.Windows.Controls.Label findLabel)
            {
                this.TextBox = textBox;
                this.findLabel = findLabel;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.Controls.TextChangedEventArgs e)
            {
                // Null and "" both count as empty and show the label. Hidden, not Collapsed, is
                // used for non-empty text, so the label keeps its layout space and nearby controls
                // do not shift as text comes and goes.
                findLabel.Visibility = string.IsNullOrEmpty(TextBox.Text) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
                return null;
            }
        }

        /// <summary>
        /// The add half for KeyDown on a toolbar text box. Unlike the PreviewKeyDown used by
        /// FindTextBoxKeyDownSubscriber, KeyDown bubbles up after the text box has had the key, so
        /// keys the box handles itself may never reach this handler.
        /// </summary>
        internal class ToolbarKeyDownSubscriber : Microsoft.FSharp.Core.FSharpFunc<System.Windows.Input.KeyEventHandler, Microsoft.FSharp.Core.Unit>
        {
            public System.Windows.Controls.TextBox TextBox;

            internal ToolbarKeyDownSubscriber(System.Windows.Controls.TextBox textBox)
            {
                this.TextBox = textBox;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.Input.KeyEventHandler eventDelegate)
            {
                // Attached to the captured text box.
                TextBox.KeyDown += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// The remove half for the toolbar box's KeyDown event.
        /// </summary>
        internal class ToolbarKeyDownUnsubscriber : Microsoft.FSharp.Core.FSharpFunc<System.Windows.Input.KeyEventHandler, Microsoft.FSharp.Core.Unit>
        {
            public System.Windows.Controls.TextBox TextBox;

            internal ToolbarKeyDownUnsubscriber(System.Windows.Controls.TextBox textBox)
            {
                this.TextBox = textBox;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.Input.KeyEventHandler eventDelegate)
            {
                TextBox.KeyDown -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Gives a sender-then-KeyEventArgs callback the KeyEventHandler signature for the toolbar
        /// box.
        /// </summary>
        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class ToolbarKeyDownDispatcher
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.Input.KeyEventArgs, Microsoft.FSharp.Core.Unit>> callback;

            public ToolbarKeyDownDispatcher(Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.Input.KeyEventArgs, Microsoft.FSharp.Core.Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(System.Object sender, System.Windows.Input.KeyEventArgs e)
            {
                // Both arguments are passed in one InvokeFast call.
                Microsoft.FSharp.Core.FSharpFunc<System.Object, System.Windows.Input.KeyEventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
            }
        }

        /// <summary>
        /// Builds a KeyEventHandler around a new ToolbarKeyDownDispatcher per callback.
        /// </summary>
        [global::System.Serializable]
        internal class ToolbarKeyDownHandlerFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.Input.KeyEventArgs, Microsoft.FSharp.Core.Unit>>, System.Windows.Input.KeyEventHandler>
        {
            internal ToolbarKeyDownHandlerFactory()
            {
            }

            public override System.Windows.Input.KeyEventHandler Invoke(Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.Input.KeyEventArgs, Microsoft.FSharp.Core.Unit>> callback)
            {
                return new System.Windows.Input.KeyEventHandler(new HelpViewBindings.ToolbarKeyDownDispatcher(callback).Invoke);
            }
        }

        /// <summary>
        /// The add half for IsKeyboardFocusedChanged on the replace text box, used with
        /// ReplaceLabelFocusHighlighter.
        /// </summary>
        internal class ReplaceFocusSubscriber : Microsoft.FSharp.Core.FSharpFunc<System.Windows.DependencyPropertyChangedEventHandler, Microsoft.FSharp.Core.Unit>
        {
            public System.Windows.Controls.TextBox ReplaceTextBox;

            internal ReplaceFocusSubscriber(System.Windows.Controls.TextBox replaceTextBox)
            {
                this.ReplaceTextBox = replaceTextBox;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.DependencyPropertyChangedEventHandler eventDelegate)
            {
                // Attached to the captured replace box.
                ReplaceTextBox.IsKeyboardFocusedChanged += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// The remove half for the replace box's focus event.
        /// </summary>
        internal class ReplaceFocusUnsubscriber : Microsoft.FSharp.Core.FSharpFunc<System.Windows.DependencyPropertyChangedEventHandler, Microsoft.FSharp.Core.Unit>
        {
            public System.Windows.Controls.TextBox ReplaceTextBox;

            internal ReplaceFocusUnsubscriber(System.Windows.Controls.TextBox replaceTextBox)
            {
                this.ReplaceTextBox = replaceTextBox;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.DependencyPropertyChangedEventHandler eventDelegate)
            {
                ReplaceTextBox.IsKeyboardFocusedChanged -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Gives a sender-then-DependencyPropertyChangedEventArgs callback the focus-change
        /// delegate signature for the replace box.
        /// </summary>
        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class ReplaceFocusDispatcher
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.DependencyPropertyChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback;

            public ReplaceFocusDispatcher(Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.DependencyPropertyChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(System.Object sender, System.Windows.DependencyPropertyChangedEventArgs e)
            {
                // Sender and arguments reach the callback together.
                Microsoft.FSharp.Core.FSharpFunc<System.Object, System.Windows.DependencyPropertyChangedEventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
            }
        }

        /// <summary>
        /// Builds the replace box's focus-change delegate, one dispatcher per callback.
        /// </summary>
        [global::System.Serializable]
        internal class ReplaceFocusHandlerFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.DependencyPropertyChangedEventArgs, Microsoft.FSharp.Core.Unit>>, System.Windows.DependencyPropertyChangedEventHandler>
        {
            internal ReplaceFocusHandlerFactory()
            {
            }

            public override System.Windows.DependencyPropertyChangedEventHandler Invoke(Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.DependencyPropertyChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback)
            {
                return new System.Windows.DependencyPropertyChangedEventHandler(new HelpViewBindings.ReplaceFocusDispatcher(callback).Invoke);
            }
        }

        /// <summary>
        /// Replace-box counterpart of FindLabelFocusHighlighter: its label is bold while the
        /// replace box has the focus.
        /// </summary>
        internal class ReplaceLabelFocusHighlighter : Microsoft.FSharp.Core.FSharpFunc<System.Windows.DependencyPropertyChangedEventArgs, Microsoft.FSharp.Core.Unit>
        {
            public System.Windows.Controls.Label replaceLabel;

            internal ReplaceLabelFocusHighlighter(System.Windows.Controls.Label replaceLabel)
            {
                this.replaceLabel = replaceLabel;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.DependencyPropertyChangedEventArgs e)
            {
                // As for the find label, NewValue must be a boxed bool; true gives Bold and false
                // gives Normal.
                replaceLabel.FontWeight = (bool)e.NewValue ? System.Windows.FontWeights.Bold : System.Windows.FontWeights.Normal;
                return null;
            }
        }

        /// <summary>
        /// The add half for KeyDown on the replace text box; as a bubbling event it arrives after
        /// the box has seen the key.
        /// </summary>
        internal class ReplaceKeyDownSubscriber : Microsoft.FSharp.Core.FSharpFunc<System.Windows.Input.KeyEventHandler, Microsoft.FSharp.Core.Unit>
        {
            public System.Windows.Controls.TextBox ReplaceTextBox;

            internal ReplaceKeyDownSubscriber(System.Windows.Controls.TextBox replaceTextBox)
            {
                this.ReplaceTextBox = replaceTextBox;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.Input.KeyEventHandler eventDelegate)
            {
                // Attached to the captured replace box.
                ReplaceTextBox.KeyDown += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// The remove half for the replace box's KeyDown event.
        /// </summary>
        internal class ReplaceKeyDownUnsubscriber : Microsoft.FSharp.Core.FSharpFunc<System.Windows.Input.KeyEventHandler, Microsoft.FSharp.Core.Unit>
        {
            public System.Windows.Controls.TextBox ReplaceTextBox;

            internal ReplaceKeyDownUnsubscriber(System.Windows.Controls.TextBox replaceTextBox)
            {
                this.ReplaceTextBox = replaceTextBox;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.Input.KeyEventHandler eventDelegate)
            {
                ReplaceTextBox.KeyDown -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Gives a sender-then-KeyEventArgs callback the KeyEventHandler signature for the replace
        /// box.
        /// </summary>
        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class ReplaceKeyDownDispatcher
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.Input.KeyEventArgs, Microsoft.FSharp.Core.Unit>> callback;

            public ReplaceKeyDownDispatcher(Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.Input.KeyEventArgs, Microsoft.FSharp.Core.Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(System.Object sender, System.Windows.Input.KeyEventArgs e)
            {
                // Both arguments are applied in one call.
                Microsoft.FSharp.Core.FSharpFunc<System.Object, System.Windows.Input.KeyEventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
            }
        }

        /// <summary>
        /// Builds a KeyEventHandler around a new ReplaceKeyDownDispatcher per callback.
        /// </summary>
        [global::System.Serializable]
        internal class ReplaceKeyDownHandlerFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.Input.KeyEventArgs, Microsoft.FSharp.Core.Unit>>, System.Windows.Input.KeyEventHandler>
        {
            internal ReplaceKeyDownHandlerFactory()
            {
            }

            public override System.Windows.Input.KeyEventHandler Invoke(Microsoft.FSharp.Core.FSharpFunc<System.Object, Microsoft.FSharp.Core.FSharpFunc<System.Windows.Input.KeyEventArgs, Microsoft.FSharp.Core.Unit>> callback)
            {
                return new System.Windows.Input.KeyEventHandler(new HelpViewBindings.ReplaceKeyDownDispatcher(callback).Invoke);
            }
        }

        /// FindToolBar: attaches the bar to the viewer its host shows.
        internal class FindToolBarOpener : Microsoft.FSharp.Core.FSharpFunc<System.Windows.RoutedEventArgs, Microsoft.FSharp.Core.Unit>
        {
            /// <summary>
            /// The toolbar whose _viewer is set; FindKeyHandler and FindToolBarCloser read and
            /// clear the same field.
            /// </summary>
            public PowerShellSE.FindToolBar @this;
            /// <summary>
            /// The control whose Content is expected to hold the viewer when the event fires.
            /// </summary>
            public System.Windows.Controls.ContentControl host;

            internal FindToolBarOpener(PowerShellSE.FindToolBar bar, System.Windows.Controls.ContentControl host)
            {
                this.@this = bar;
                this.host = host;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.RoutedEventArgs args)
            {
                // The as-cast gives null when the host shows anything other than this viewer type,
                // and FindKeyHandler then ignores Enter until a later run finds a viewer.
                @this._viewer = host.Content as PowerShellSE.FlowDocumentTwoPageViewer;
                return null;
            }
        }

        /// FindToolBar: Enter finds the next match (Shift+Enter the previous one) and tells when there is none; Esc clears the text.
        internal class FindKeyHandler : Microsoft.FSharp.Core.FSharpFunc<System.Windows.Input.KeyEventArgs, Microsoft.FSharp.Core.Unit>
        {
            /// <summary>
            /// The toolbar supplying _viewer, FindText and the _findMessage popup.
            /// </summary>
            public PowerShellSE.FindToolBar @this;
            /// <summary>
            /// The box whose text becomes the search text and which Escape clears.
            /// </summary>
            public System.Windows.Controls.TextBox findTextBox;

            internal FindKeyHandler(PowerShellSE.FindToolBar bar, System.Windows.Controls.TextBox findTextBox)
            {
                this.@this = bar;
                this.findTextBox = findTextBox;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.Input.KeyEventArgs e)
            {
                // Enter does nothing while no viewer is attached; it then falls through to the end
                // without being marked handled, since it is not Escape either.
                if (e.Key == System.Windows.Input.Key.Enter && @this._viewer != null)
                {
                    // Marking Enter handled stops the text box and other handlers from also acting
                    // on the key.
                    e.Handled = true;
                    // The box's text is copied to FindText before the search, as the search itself
                    // receives only the viewer and the direction.
                    @this.FindText = findTextBox.Text;
                    // The second argument is true when Shift is held, found by masking the current
                    // modifiers, so Shift+Enter goes the other way. Find returns whether a match
                    // was found, and the message popup opens only when it was not; a successful
                    // search closes a message left open by a previous miss.
                    @this._findMessage.IsOpen = !PowerShellSE.DocumentHelper.Find(@this._viewer, (System.Windows.Input.Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Shift) != 0);
                }
                else if (e.Key == System.Windows.Input.Key.Escape)
                {
                    // Escape is marked handled so only the clearing below reacts to it.
                    e.Handled = true;
                    // Clearing raises TextChanged, so a handler such as TextChangedLabelUpdater
                    // sees the empty text and can show its label again.
                    findTextBox.Clear();
                }
                return null;
            }
        }

        /// FindToolBar: the find box selects its text when it gets the focus.
        internal class FindFocusHandler : Microsoft.FSharp.Core.FSharpFunc<System.Windows.DependencyPropertyChangedEventArgs, Microsoft.FSharp.Core.Unit>
        {
            /// <summary>
            /// The find text box whose text is selected.
            /// </summary>
            public System.Windows.Controls.TextBox findTextBox;

            internal FindFocusHandler(System.Windows.Controls.TextBox findTextBox)
            {
                this.findTextBox = findTextBox;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.DependencyPropertyChangedEventArgs e)
            {
                // NewValue is the new focus state as a boxed bool; losing the focus leaves the
                // selection alone.
                if ((bool)e.NewValue)
                {
                    // Selecting everything lets the next typed text replace the previous search
                    // instead of being added to it.
                    findTextBox.SelectAll();
                }
                return null;
            }
        }

        /// FindToolBar: opening the options shows the viewer's current find options.
        internal class FindOptionsOpener : Microsoft.FSharp.Core.FSharpFunc<System.Windows.RoutedEventArgs, Microsoft.FSharp.Core.Unit>
        {
            /// <summary>
            /// The toolbar whose FindTextOptions flags are read.
            /// </summary>
            public PowerShellSE.FindToolBar @this;
            public System.Windows.Controls.CheckBox matchCase;
            public System.Windows.Controls.CheckBox wholeWord;

            internal FindOptionsOpener(PowerShellSE.FindToolBar bar, System.Windows.Controls.CheckBox matchCase, System.Windows.Controls.CheckBox wholeWord)
            {
                this.@this = bar;
                this.matchCase = matchCase;
                this.wholeWord = wholeWord;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.RoutedEventArgs args)
            {
                // Each box is set from one bit of the flags: with only MatchCase set, Match case
                // is checked and Whole word is cleared. Setting IsChecked here may itself raise
                // the boxes' Checked events.
                matchCase.IsChecked = (@this.FindTextOptions & PowerShellSE.FindFlags.MatchCase) != 0;
                // Tested against FindWholeWordsOnly the same way, independently of MatchCase, so
                // both boxes can be checked at once.
                wholeWord.IsChecked = (@this.FindTextOptions & PowerShellSE.FindFlags.FindWholeWordsOnly) != 0;
                return null;
            }
        }

        /// HelpContent: the search pause is over; search for the text, listing the topics by module when so set.
        internal class SearchTimerTick : Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>
        {
            /// <summary>
            /// The help content whose PendingRefresh and _model are updated.
            /// </summary>
            public PowerShellSE.HelpContent @this;
            /// <summary>
            /// The debounce timer that SearchTimerRestarter restarts on each text change; this
            /// handler ends its run.
            /// </summary>
            public System.Windows.Threading.DispatcherTimer _timer;
            public System.Windows.Controls.TextBox search;
            /// <summary>
            /// The tree whose ItemsSource is replaced on each search.
            /// </summary>
            public System.Windows.Controls.TreeView tree;

            internal SearchTimerTick(PowerShellSE.HelpContent help, System.Windows.Threading.DispatcherTimer timer, System.Windows.Controls.TextBox search, System.Windows.Controls.TreeView tree)
            {
                this.@this = help;
                this._timer = timer;
                this.search = search;
                this.tree = tree;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.EventArgs e)
            {
                // The timer would otherwise keep ticking at its interval and repeat the search
                // with unchanged text; stopping it makes one tick per typing pause.
                _timer.Stop();
                // PendingRefresh is reset to 0 before the new search is started.
                @this.PendingRefresh = 0;
                // The GroupByModule setting is read on each tick, so a change of the setting takes
                // effect with the next search: when true the tree shows LoadedExtensions,
                // otherwise the flat Items list. The cast lets both branches share the IEnumerable
                // type.
                tree.ItemsSource = PowerShellSE.Settings.GetProperty<bool>(PowerShellSE.Settings.Property.GroupByModule) ? (System.Collections.IEnumerable)@this._model.LoadedExtensions : @this._model.Items;
                // The request is set after ItemsSource, so the tree is already bound to the chosen
                // collection when the model receives the new search text.
                @this._model.Request = search.Text;
                return null;
            }
        }

        /// HelpContent: shows the page of the chosen topic.
        internal class HelpSelectionHandler : Microsoft.FSharp.Core.FSharpFunc<System.Windows.RoutedPropertyChangedEventArgs<object>, Microsoft.FSharp.Core.Unit>
        {
            /// <summary>
            /// The help content whose model and page display are driven by the tree selection.
            /// </summary>
            public PowerShellSE.HelpContent @this;

            internal HelpSelectionHandler(PowerShellSE.HelpContent help)
            {
                this.@this = help;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.RoutedPropertyChangedEventArgs<object> e)
            {
                // Tree items that are not HelpInfo, such as group nodes when topics are listed by
                // module, give null.
                PowerShellSE.HelpInfo help = e.NewValue as PowerShellSE.HelpInfo;
                // SelectedItem follows the tree even when it becomes null, so the model never
                // keeps a topic the tree no longer selects.
                @this._model.SelectedItem = help;
                if (help != null)
                {
                    // A new HelpDocumentModel is built for every selection, including when the
                    // same topic is selected again, and handed to Show for display.
                    @this.Show(new PowerShellSE.HelpDocumentModel(help));
                }
                return null;
            }
        }

        /// HelpContent: a web link of a page opens in the browser instead of the help window.
        internal class HelpNavigatingHandler : Microsoft.FSharp.Core.FSharpFunc<System.Windows.Navigation.NavigatingCancelEventArgs, Microsoft.FSharp.Core.Unit>
        {
            internal HelpNavigatingHandler()
            {
            }

            /// <summary>
            /// Keeps the help frame from leaving its pages. It holds no state, so one instance can
            /// serve any frame.
            /// </summary>
            public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.Navigation.NavigatingCancelEventArgs e)
            {
                // Uri is null when the navigation is to an object rather than to an address, and
                // relative addresses stay inside the frame; only absolute addresses are
                // redirected.
                if (e.Uri != null && e.Uri.IsAbsoluteUri)
                {
                    // Cancelling keeps the frame on its current page instead of loading the
                    // address itself.
                    e.Cancel = true;
                    // UseShellExecute is set because the address is opened by the shell with its
                    // default handler, not run as an executable; if the shell cannot open it,
                    // Process.Start throws here, after the navigation was already cancelled.
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(e.Uri.AbsoluteUri) { UseShellExecute = true });
                }
                return null;
            }
        }

        /// HelpContent: a link to another topic opens its page (or the "not found" page).
        internal class HelpLinkHandler : Microsoft.FSharp.Core.FSharpFunc<System.Windows.RoutedEventArgs, Microsoft.FSharp.Core.Unit>
        {
            /// <summary>
            /// The help content whose ShowTopic opens the linked topic.
            /// </summary>
            public PowerShellSE.HelpContent @this;

            internal HelpLinkHandler(PowerShellSE.HelpContent help)
            {
                this.@this = help;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.RoutedEventArgs e)
            {
                // OriginalSource is the element that raised the click; clicks from anything other
                // than a Hyperlink give null and are passed over.
                System.Windows.Documents.Hyperlink link = e.OriginalSource as System.Windows.Documents.Hyperlink;
                // Hyperlinks with a NavigateUri are left for normal navigation, where
                // HelpNavigatingHandler may send absolute addresses to the browser; only links
                // without one are treated as topic links.
                if (link != null && link.NavigateUri == null)
                {
                    // Marked handled so the click is not also acted on by other handlers further
                    // along the route.
                    e.Handled = true;
                    // The topic name comes from the link's Tag; a Tag that is not a string makes
                    // the cast throw InvalidCastException, while a null Tag is passed on as null.
                    @this.ShowTopic((string)link.Tag);
                }
                return null;
            }
        }
    }
}
