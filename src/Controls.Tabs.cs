using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;

namespace PowerShellSE
{
    /// Script tabs and their documents: new, open, save, save as, save all, close.
    internal static partial class Controls
    {
        internal partial class TabWorkItem
        {
            /// A tab for the file, or for a new untitled script when file is null: a header with a close button over
            /// a host for the editor; the page's DataContext is the work item and its Tag the caret model (status bar).
            internal TabWorkItem(string file)
            {
                // The self-reference is filled before anything else: Path reads the document
                // through it, and CheckThis throws while it is still empty.
                this.@this = new FSharpRef<TabWorkItem>(null);
                this.@this.contents = this;
                this._marks = new List<TextViewMarkInfo>();
                this._debuggerInfo = new DebuggerInfoModel();
                this._caret = new CaretModel();
                this._header = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
                // Not focusable, so clicking close leaves keyboard focus where it was, in the
                // editor.
                Button closeButton = new Button { Content = "x", Margin = new Thickness(6, 0, 0, 0), Padding = new Thickness(3, 0, 3, 0), Focusable = false };
                StackPanel header = new StackPanel { Orientation = Orientation.Horizontal };
                header.Children.Add(this._header);
                header.Children.Add(closeButton);
                // AllowDrop lets the host take the Drop handled below; without it no file dropped
                // on the tab would arrive.
                Decorator host = new Border { AllowDrop = true };
                // WorkItems maps a page back to its item through DataContext, so it must stay the
                // work item. Tag carries the caret model for the status bar.
                TabItem page = new TabItem { Header = header, Content = host, DataContext = this, Tag = this._caret };
                this._page = page;
                // Set before any handler is attached and before LoadFile: every property fails
                // while initStage is below 1, and LoadFile already uses Header.
                this.initStage = 1;
                // Each subscription below pairs an add and a remove for one event with a factory
                // that turns the F# handler into the event's delegate type; AddToObservable then
                // subscribes the handler. This one selects the tab on a right-click on it.
                CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<System.Windows.Input.MouseButtonEventHandler, System.Windows.Input.MouseButtonEventArgs>(new TabRightClickAttacher(page), new TabRightClickDetacher(page), new MouseButtonHandlerFactory()), new TabSelectOnClick(page));
                CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<RoutedEventHandler, RoutedEventArgs>(new CloseButtonClickAttacher(closeButton), new CloseButtonClickDetacher(closeButton), new RoutedEventHandlerFactory()), new CloseButtonClickHandler(page));
                // PreviewDragOver tunnels, so the tab sees a drag over its host before the editor
                // inside does.
                CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<DragEventHandler, DragEventArgs>(new DecoratorPreviewDragOverAttacher(host), new DecoratorPreviewDragOverDetacher(host), new DragEventHandlerFactory()), new TabDragOverHandler(page));
                // Only a file list is taken; any other drop returns with Handled still false and
                // goes on to others. Several files open in turn, and one already open is just
                // selected.
                CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<DragEventHandler, DragEventArgs>(new DecoratorDropAttacher(host), new DecoratorDropDetacher(host), new DropEventHandlerFactory()), FuncConvert.ToFSharpFunc<DragEventArgs>(e =>
                {
                    string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
                    if (files == null) return;
                    OpenFiles(files);
                    e.Handled = true;
                }));
                // Each tab adds its own handlers to the shared Provider.Posh.StateChanged: this
                // one feeds its debugger info, the next its caret model through the dispatcher.
                CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<EventHandler<System.Management.Automation.PSInvocationStateChangedEventArgs>, System.Management.Automation.PSInvocationStateChangedEventArgs>(new AttachStateChanged(), new DetachStateChanged(), new InvocationStateChangedHandlerFactory()), new DebuggerInfoUpdater(this._debuggerInfo));
                CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<EventHandler<System.Management.Automation.PSInvocationStateChangedEventArgs>, System.Management.Automation.PSInvocationStateChangedEventArgs>(new SubscribeStateChanged(), new UnsubscribeStateChanged(), new InvocationStateChangedRelayFactory()), new CaretDispatchHandler(this._caret));
                // A change on the debugger info refreshes the caret model, which the status bar
                // shows.
                CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<System.ComponentModel.PropertyChangedEventHandler, System.ComponentModel.PropertyChangedEventArgs>(new PropertyChangedAttacher(this._debuggerInfo), new PropertyChangedDetacher(this._debuggerInfo), new PropertyChangedHandlerFactory()), new CaretStatusRefresher(this._caret));
                // Last, since it needs the page, header, caret and marks made above.
                this.LoadFile(file);
            }

            /// Shows the file (a new untitled script for null) in a new editor; after Save As the marks move to the
            /// new buffer and word wrap stays as it was. The header follows the dirty state, line and column follow
            /// the caret, and an .exe script wrapper is read-only.
            public override void LoadFile(string file)
            {
                ITextBufferDocument doc = OpenDocument(file);
                IWpfTextView view = Lib.EditorHost.TextEditorFactory.CreateTextView(doc.TextBuffer);
                // Read from the old editor before the next line replaces it; the first load has
                // none, so wrap starts off.
                view.WordWrap = this._editor != null && this._editor.TextView.WordWrap;
                this._editor = Lib.EditorHost.TextEditorFactory.CreateTextViewHost(view);
                // The old read-only region belongs to the old buffer; IsReadOnly below makes a new
                // one when needed.
                this._region = null;
                // Called for its effect on the view; the provider it returns is not kept.
                Lib.EditorHost.BraceMarkerProviderFactory.GetBraceMarkerProvider(view);
                WatchEdits(this, doc.TextBuffer);
                // Every view binds to the same zoom source, so one zoom change resizes the text in
                // all tabs.
                view.VisualElement.SetBinding(System.Windows.Documents.TextElement.FontSizeProperty, new System.Windows.Data.Binding("FontSize") { Source = Lib.EditorHost._zoom });
                ((Decorator)this._page.Content).Child = this._editor.HostControl;
                // Must follow the new _editor: the mapper puts each mark's offsets on the new
                // view's snapshot. Example: a mark at 40..52 stays at 40..52, which holds when the
                // text is the same, as after Save As.
                List<TextViewMarkInfo> marks = this._marks.Select(new MarkTrackingMapper(this).Invoke).ToList();
                // Refilled in place rather than replaced, because Marks hands out this very list
                // object.
                this._marks.Clear();
                this._marks.AddRange(marks);
                // Breakpoints are set again under the new path; each mark keeps what SetBreakpoint
                // returned.
                foreach (TextViewMarkInfo mark in this._marks.Where(new BreakpointMarkPredicate().Invoke)) mark.Data = Provider.Posh.Debugger.SetBreakpoint(doc.FilePath, mark.LineNumber);
                this.Header = HeaderOf(doc);
                CaretModel caret = this._caret;
                // DirtyStateChanged redraws the header through the dispatcher, so the * follows
                // the dirty state.
                CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<EventHandler, EventArgs>(new DirtyStateAttacher(doc), new DirtyStateDetacher(doc), new GenericEventHandlerFactory()), FuncConvert.ToFSharpFunc<EventArgs>(e =>
                    Lib.DispatcherInvoke(DispatcherPriority.Normal, new Action(() => this.Header = HeaderOf(doc)), true)));
                CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<EventHandler<CaretPositionChangedEventArgs>, CaretPositionChangedEventArgs>(new CaretPositionAttacher(view.Caret), new CaretPositionDetacher(view.Caret), new CaretPositionHandlerFactory()), FuncConvert.ToFSharpFunc<CaretPositionChangedEventArgs>(e =>
                {
                    ITextSnapshotLine line = view.TextSnapshot.GetLineFromPosition(e.NewPosition);
                    caret.LineNumber = (line.LineNumber + 1).ToString();
                    caret.ColumnNumber = (e.NewPosition - line.Start + 1).ToString();
                }));
                // Only the active tab refreshes the XAML view, and at Background priority, which
                // the dispatcher runs after input, so a reparse does not hold up typing.
                doc.TextBuffer.Changed += (sender, e) =>
                {
                    if (Lib.EditorHost.GetActiveWorkItem() == this) Lib.DispatcherInvoke(DispatcherPriority.Background, new Action(UpdateXamlView), true);
                };
                // The status starts at 1:1; the handler above runs only once the caret moves.
                caret.LineNumber = "1";
                caret.ColumnNumber = "1";
                // After the view holds its text, since the region spans the whole current
                // snapshot.
                this.IsReadOnly = System.IO.Path.GetExtension(doc.FilePath).Equals(".exe", StringComparison.OrdinalIgnoreCase);
                // After the marks are remapped, so the margin draws them on the new view.
                this.UpdateMarks();
                // Deferred to Background priority so focus is given after the new host is in the
                // tree and laid out.
                Lib.DispatcherInvoke(DispatcherPriority.Background, new Action(new FocusInvoker(view.VisualElement).Invoke), true);
            }

            /// Redraws the marks in the editor's mark margin.
            public override void UpdateMarks()
            {
                // Null when the view has no margin by that name; then nothing is redrawn.
                Lib.ITextViewMarkMargin margin = this._editor.GetTextViewMargin("PSE Mark Margin") as Lib.ITextViewMarkMargin;
                if (margin != null) margin.UpdateMarks();
            }

            /// <summary>
            /// Of the current editor only; LoadFile carries the value over to the next one.
            /// </summary>
            public override bool IsWordWrap
            {
                get { return this._editor.TextView.WordWrap; }
                set { this._editor.TextView.WordWrap = value; }
            }

            /// Read-only is a region over the whole text.
            public override bool IsReadOnly
            {
                get { return this._region != null; }
                set
                {
                    ITextBuffer buffer = this._editor.TextView.TextBuffer;
                    // Setting the same value twice changes nothing: at most one region exists,
                    // from 0 to the length at that moment, e.g. 0..120 for a 120-character text.
                    if (value && this._region == null)
                        this._region = buffer.CreateReadOnlyRegion(new Span(0, buffer.CurrentSnapshot.Length));
                    else if (!value && this._region != null)
                    {
                        // Removed with the region object that was created; _region then goes back
                        // to null, which the getter reads as writable.
                        buffer.RemoveReadOnlyRegion(this._region);
                        this._region = null;
                    }
                }
            }
        }

        /// The document of a file, kept under the buffer's DocumentProperty: an .exe script wrapper gives its script,
        /// null gives a new untitled (.tmp) PowerShell document.
        internal static ITextBufferDocument OpenDocument(string file)
        {
            ITextBufferDocument doc;
            // Only a non-null .exe path goes to OpenAsScript; when it gives null, the .exe is
            // loaded like any other file.
            string script = file != null && System.IO.Path.GetExtension(file).Equals(".exe", StringComparison.OrdinalIgnoreCase) ? Lib.OpenAsScript(file) : null;
            var contentType = Lib.EditorHost.ContentTypeRegistry.GetContentType(Lib.GetContentTypeName(file));
            if (file == null || script != null)
            {
                // An .exe keeps its own path; a new script gets a random name in the temp folder
                // with .tmp, which is what IsUntitled tests. GetRandomFileName creates no file.
                string path = file ?? System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.ChangeExtension(System.IO.Path.GetRandomFileName(), ".tmp"));
                // The buffer starts with the script text, or empty for a new script, not with the
                // file's bytes.
                doc = Lib.EditorHost.TextBufferDocumentFactory.CreateTextBufferDocument(Lib.EditorHost.TextBufferFactory.CreateTextBuffer(script ?? string.Empty, contentType), path);
            }
            else
                doc = Lib.EditorHost.TextBufferDocumentFactory.CreateAndLoadTextBufferDocument(file, contentType);
            // DocumentOf and Path read the document back from this property; each call here makes
            // a new buffer, so the key is not there yet.
            doc.TextBuffer.Properties.AddProperty(Lib.DocumentPropertyName, doc);
            return doc;
        }

        internal static bool IsUntitled(ITextBufferDocument doc)
        {
            // Untitled is known only by the .tmp extension, so a .tmp file opened from disk counts
            // as untitled too.
            return System.IO.Path.GetExtension(doc.FilePath).Equals(".tmp", StringComparison.OrdinalIgnoreCase);
        }

        /// The tab header: the file name ("Untitled" for a new script), with * while the document is dirty.
        internal static string HeaderOf(ITextBufferDocument doc)
        {
            // Example: a dirty document at C:\work\a.ps1 gives a.ps1*.
            return (IsUntitled(doc) ? "Untitled" : System.IO.Path.GetFileName(doc.FilePath)) + (doc.IsDirty ? "*" : string.Empty);
        }

        /// Writes the document to its file; false for an untitled one, which is saved through Save As.
        internal static bool SaveDocument(ITextBufferDocument doc)
        {
            if (IsUntitled(doc)) return false;
            Lib.SaveDocument(doc.FilePath, doc);
            return true;
        }

        /// Whether a document may close: a saved one may; for a dirty one ask decides: Yes saves it (it closes
        /// when saved), No drops the changes, Cancel keeps it open.
        internal static bool MayClose(ITextBufferDocument doc, Func<DialogResult> ask, Func<bool> save)
        {
            if (!doc.IsDirty) return true;
            // ask runs only here, for a dirty document.
            DialogResult answer = ask();
            // save runs only on Yes; a failed save keeps the document open, as does Cancel or any
            // other answer.
            return answer == DialogResult.No || (answer == DialogResult.Yes && save());
        }

        internal static ITextBufferDocument DocumentOf(WorkItem item)
        {
            // Every buffer made by OpenDocument carries this property.
            return item.Editor.TextView.TextBuffer.Properties.GetProperty<ITextBufferDocument>(Lib.DocumentPropertyName);
        }

        internal static IEnumerable<WorkItem> WorkItems
        {
            // A copy, so callers may close tabs while they walk it; pages that are not TabItems
            // are skipped.
            get { return Lib.EditorHost.MainHost.Items.OfType<TabItem>().Select(page => (WorkItem)page.DataContext).ToList(); }
        }

        static WorkItem AddTab(TabWorkItem item)
        {
            Lib.EditorHost.MainHost.Items.Add(item.View);
            Lib.EditorHost.MainHost.SelectedItem = item.View;
            return item;
        }

        /// ApplicationCommands.New: an untitled PowerShell tab.
        internal static WorkItem NewTab()
        {
            return AddTab(new TabWorkItem(null));
        }

        /// Selects the tab of the file, or opens the file in a new one; null when it cannot be read.
        internal static WorkItem OpenFile(string file)
        {
            string path = System.IO.Path.GetFullPath(file);
            // Full path and a case-insensitive compare, so the same file reached by another
            // relative path or in other case is selected, not opened twice.
            WorkItem open = WorkItems.FirstOrDefault(item => string.Equals(item.Path, path, StringComparison.OrdinalIgnoreCase));
            if (open != null)
            {
                Lib.EditorHost.MainHost.SelectedItem = open.View;
                return open;
            }
            // Only IO and access errors become a message and null; any other exception goes to the
            // caller.
            try
            {
                return AddTab(new TabWorkItem(path));
            }
            catch (Exception ex) when (ex is System.IO.IOException || ex is UnauthorizedAccessException)
            {
                NativeAPI.ShowError(ex.Message);
                return null;
            }
        }

        internal static void OpenFiles(IEnumerable<string> files)
        {
            foreach (string file in files) OpenFile(file);
        }

        /// ApplicationCommands.Open: the open dialog, then a tab for each chosen file.
        internal static void Open()
        {
            using (var dialog = new System.Windows.Forms.OpenFileDialog { Filter = Resources.OpenFilterString, Multiselect = true })
            {
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) OpenFiles(dialog.FileNames);
            }
        }

        /// ApplicationCommands.SaveAs on the selected tab (SaveUtils asks for the name and re-binds the tab).
        internal static void SaveAsActive()
        {
            // Works on the selected tab only, which is why Save selects the item first. null is
            // the unit argument.
            SaveUtils.CreateSaveAction<Unit>(DocumentOf(Lib.EditorHost.GetActiveWorkItem())).Invoke(null);
        }

        /// Saves the tab's document, an untitled one through Save As; true when it was written.
        internal static bool Save(WorkItem item)
        {
            ITextBufferDocument doc = DocumentOf(item);
            if (SaveDocument(doc)) return true;
            // Save As acts on the selected tab, so this one is selected first.
            Lib.EditorHost.MainHost.SelectedItem = item.View;
            SaveAsActive();
            // A document still untitled after Save As counts as not written.
            return !IsUntitled(doc);
        }

        /// ApplicationCommands.Save.
        internal static void SaveActive()
        {
            Save(Lib.EditorHost.GetActiveWorkItem());
        }

        /// Commands.SaveAll: every dirty document.
        internal static void SaveAll()
        {
            // Each untitled dirty document brings up Save As in turn.
            foreach (WorkItem item in WorkItems.Where(item => DocumentOf(item).IsDirty)) Save(item);
        }

        static DialogResult AskSave(WorkItem item)
        {
            DialogWindow dialog = new DialogWindow(DialogType.YesNoCancel);
            dialog.Title = "PowerShell SE";
            // The header without its dirty marker: a.ps1* gives a.ps1.
            dialog.Content = new TextBlock { Text = "Save the changes to " + item.Header.TrimEnd('*') + "?" };
            dialog.Show();
            return dialog.Result;
        }

        static bool MayClose(WorkItem item)
        {
            return MayClose(DocumentOf(item), () => AskSave(item), () => Save(item));
        }

        /// Commands.CloseTab and the tab's close button: asks for a dirty document; the last tab is followed by a new one.
        internal static bool CloseTab(WorkItem item)
        {
            if (!MayClose(item)) return false;
            // Removing the page drops the item from WorkItems, which is read from MainHost.Items.
            Lib.EditorHost.MainHost.Items.Remove(item.View);
            // At least one tab always stays open; ChangeTab relies on that.
            if (Lib.EditorHost.MainHost.Items.Count == 0) NewTab();
            return true;
        }

        internal static void CloseActiveTab()
        {
            CloseTab(Lib.EditorHost.GetActiveWorkItem());
        }

        /// Commands.CloseAllOther: closes the other tabs, stopping when one is kept open.
        internal static void CloseAllOther()
        {
            WorkItem active = Lib.EditorHost.GetActiveWorkItem();
            // WorkItems is a copy, so closing tabs inside the loop is allowed; tabs before the one
            // kept stay closed.
            foreach (WorkItem item in WorkItems.Where(item => item != active))
            {
                if (!CloseTab(item)) return;
            }
        }

        /// Closing the app: asks for each dirty document; false when one is kept open.
        internal static bool MayCloseAll()
        {
            // All stops at the first false, so no later document is asked; those before it may
            // already have been saved.
            return WorkItems.All(MayClose);
        }

        /// Commands.ChangeTab: the next tab, after the last the first.
        internal static void ChangeTab()
        {
            System.Windows.Controls.Primitives.Selector host = Lib.EditorHost.MainHost;
            // Example: with 3 tabs, index 2 goes to 0, and no selection (-1) also goes to 0. Count
            // is never 0, as CloseTab keeps a tab open.
            host.SelectedIndex = (host.SelectedIndex + 1) % host.Items.Count;
        }

        /// Commands.CopyPath: the file's path to the clipboard.
        internal static void CopyPath()
        {
            // For a new script this is its .tmp path.
            Clipboard.SetText(Lib.EditorHost.GetActiveWorkItem().Path);
        }

        /// Commands.OpenContainingFolder: the file's folder in Explorer, with the file selected.
        internal static void OpenContainingFolder()
        {
            // The path is quoted so one with spaces reaches Explorer whole.
            System.Diagnostics.Process.Start("explorer.exe", "/select,\"" + Lib.EditorHost.GetActiveWorkItem().Path + "\"");
        }

        /// The XAML view shows the active .xaml document rendered, or the error that stops it; other documents hide it.
        internal static void UpdateXamlView()
        {
            ContentToolWindowModel model = EditorShell.Windows.XamlView;
            WorkItem item = Lib.EditorHost.GetActiveWorkItem();
            ITextBufferDocument doc = item == null ? null : DocumentOf(item);
            // Compared by content type name, as a string.
            model.IsVisible = doc != null && Lib.GetContentTypeName(doc.FilePath) == Base.ContentType.Xaml.ToString();
            if (!model.IsVisible) return;
            try
            {
                // The whole text is parsed on every refresh; any failure shows its message in
                // place of the content.
                object root = System.Windows.Markup.XamlReader.Parse(doc.TextBuffer.CurrentSnapshot.GetText());
                // A Window cannot be a child: the view shows what it holds.
                Window window = root as Window;
                // Content is detached before Close, since an element can have only one logical
                // parent; the parsed window is then closed.
                if (window != null) { root = window.Content; window.Content = null; window.Close(); }
                model.Content = root;
                // Empty means no error.
                model.Error = string.Empty;
            }
            catch (Exception ex)
            {
                model.Content = null;
                model.Error = ex.Message;
            }
        }
    }
}
