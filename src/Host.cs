/*
 * The editor's PowerShell host. PSEditorHost supplies the host's identity and cultures and keeps a
 * stack for pushed runspaces. Its user interface sends every stream write through WriteOutput into
 * a text output buffer, and into a transcript file while one runs; it answers prompts with dialogs
 * that Prompts.Ask runs on the UI thread, and a cancelled prompt stops the pipeline. The raw
 * interface reports a size whose width follows the output view and refuses character-buffer work,
 * except the whole-buffer fill that clears the view. GetRunspace builds the default session state,
 * registers the proxy commands and opens the runspace.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Host;
using System.Management.Automation.Runspaces;
using System.Runtime.CompilerServices;
using System.Security;
using System.Threading;
using System.Windows;
using Size = System.Management.Automation.Host.Size;
using System.Windows.Controls;
using System.Windows.Threading;
using Microsoft.FSharp.Core;

namespace PowerShellSE
{
    /// The editor's PowerShell host: its UI writes to the output view and asks through the app's dialogs.
    [CompilationMapping(SourceConstructFlags.Module)]
    internal static class Host
    {
        /// The one host, created by Assets.EditorHostStatics.
        internal static PSEditorHost DefaultHost
        {
            // Both this and Current read their host from Assets.EditorHostStatics.
            get { return Assets.EditorHostStatics.DefaultHost; }
        }

        internal static PSEditorHost Current
        {
            get { return Assets.EditorHostStatics.SharedHost; }
        }

        /// Creates and opens a runspace for the host, with the built-in commands loaded (so that the help index
        /// describes them whole) and the editor's proxy cmdlets in place of the engine's.
        internal static Runspace GetRunspace(PSEditorHost host)
        {
            // The default state carries the built-in commands.
            InitialSessionState state = InitialSessionState.CreateDefault();
            // The policy pwsh ships in its powershell.config.json, which this host has none of
            // (execution policies are Windows's only).
            if (OperatingSystem.IsWindows()) state.ExecutionPolicy = Microsoft.PowerShell.ExecutionPolicy.RemoteSigned;
            // Registered before the runspace is created from the state.
            ProxyCommands.Register(state);
            Runspace runspace = RunspaceFactory.CreateRunspace(host, state);
            // Opened before it is returned.
            runspace.Open();
            return runspace;
        }

        [Serializable]
        internal sealed class PSEditorHost : PSHost, IHostSupportsInteractiveSession
        {
            /// <summary>
            /// Each host instance gets its own id.
            /// </summary>
            internal readonly Guid _instanceId = Guid.NewGuid();
            /// <summary>
            /// The cultures are captured from the constructing thread once, so later changes on
            /// that thread are not reported.
            /// </summary>
            internal readonly CultureInfo _culture = Thread.CurrentThread.CurrentCulture;
            internal readonly CultureInfo _uiCulture = Thread.CurrentThread.CurrentUICulture;
            internal readonly PSEditorHostUserInterface _ui = new PSEditorHostUserInterface();
            /// <summary>
            /// The runspaces replaced by PushRunspace; the top is the one the next PopRunspace
            /// restores.
            /// </summary>
            internal readonly Stack<Runspace> _pushed = new Stack<Runspace>();
            internal Runspace _runspace;

            public override string Name { get { return "PowerShell SE"; } }
            /// <summary>
            /// The version is the assembly's version.
            /// </summary>
            public override Version Version { get { return typeof(PSEditorHost).Assembly.GetName().Version; } }
            public override Guid InstanceId { get { return _instanceId; } }
            public override PSHostUserInterface UI { get { return _ui; } }
            public override CultureInfo CurrentCulture { get { return _culture; } }
            public override CultureInfo CurrentUICulture { get { return _uiCulture; } }

            internal PSEditorHostUserInterface PseUI
            {
                get { return _ui; }
            }

            /// Binds the host to a new runspace; a pushed one is left.
            internal void InitRunspace(Runspace runspace)
            {
                // Earlier pushes are dropped, not popped: the new runspace becomes current with an
                // empty stack.
                _pushed.Clear();
                _runspace = runspace;
            }

            /// The editor stays open: `exit` only leaves a pushed (remote) runspace.
            public override void SetShouldExit(int exitCode)
            {
                // The exit code is not used, and with nothing pushed the call does nothing.
                if (IsRunspacePushed) PopRunspace();
            }

            public override void EnterNestedPrompt()
            {
                throw new NotSupportedException("PowerShell SE has no nested prompt.");
            }

            public override void ExitNestedPrompt()
            {
                throw new NotSupportedException("PowerShell SE has no nested prompt.");
            }

            /// Shows what was written before a native program writes.
            public override void NotifyBeginApplication()
            {
                // Pending output is flushed before a native program starts, so it appears ahead of
                // that program's output.
                _ui.FlushOutput();
            }

            public override void NotifyEndApplication()
            {
                _ui.FlushOutput();
            }

            public void PushRunspace(Runspace runspace)
            {
                // The current runspace is saved before it is replaced. Stack.Pop throws on an
                // empty stack, so PopRunspace relies on IsRunspacePushed being checked first, as
                // SetShouldExit does.
                _pushed.Push(_runspace);
                _runspace = runspace;
            }

            public void PopRunspace()
            {
                _runspace = _pushed.Pop();
            }

            public bool IsRunspacePushed
            {
                get { return _pushed.Count > 0; }
            }

            public Runspace Runspace
            {
                get { return _runspace; }
            }
        }

        [Serializable]
        internal sealed class PSEditorHostUserInterface : PSHostUserInterface
        {
            /// The format of the transcript's time stamps.
            internal static string TimeFormat;
            /// The columns of the output view kept free of text (its margin).
            internal static int MarginColumns;

            /// <summary>
            /// The TextOutput also serves as the lock that guards the transcript writer.
            /// </summary>
            internal readonly OutputProvider.TextOutput _output;
            internal readonly PSEditorHostRawUserInterface _rawUI;
            /// <summary>
            /// Non-null only while a transcript runs; it is read and replaced only under the lock
            /// on _output.
            /// </summary>
            internal StreamWriter _transcript;
            internal string _transcriptPath;

            internal PSEditorHostUserInterface()
            {
                // The output buffer starts empty with the text-output content type.
                _output = new OutputProvider.TextOutput(Lib.EditorHost.TextBufferFactory.CreateTextBuffer(string.Empty,
                    Lib.EditorHost.ContentTypeRegistry.GetContentType(Base.ContentType.TextOutput.ToString())));
                _rawUI = new PSEditorHostRawUserInterface(_output);
                // The view's new size is converted to columns, the margin is taken off, and the
                // result becomes the raw interface's width. Example: 100 columns with a margin of
                // 2 gives a width of 98.
                _output.WidthChanged += (sender, e) => _rawUI.SetWidth(_output.Columns(e.NewSize) - MarginColumns);
            }

            internal OutputProvider.TextOutput Output
            {
                get { return _output; }
            }

            internal bool IsOutputEmpty
            {
                get { return _output.IsEmpty; }
            }

            /// Moves the pending lines into the output view.
            internal void FlushOutput()
            {
                _output.Flush();
            }

            internal void WriteOutput(string text, Base.OutputType type)
            {
                // The text goes to the output first and then to the transcript. The lock keeps
                // StartTranscript and StopTranscript from disposing the writer in the middle of a
                // write.
                _output.Write(text, type);
                lock (_output)
                {
                    if (_transcript != null) _transcript.Write(text);
                }
                // When the TextOutput's inner _output is null, the flush runs at once on the
                // calling thread; otherwise it is posted to the dispatcher.
                if (_output._output == null) FlushOutput(); else PostFlush();
            }

            /// Kept apart so that only a UI with an output view touches WPF's dispatcher.
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal void PostFlush()
            {
                // Background priority lets posted flushes yield to input and rendering.
                Lib.DispatcherInvoke(DispatcherPriority.Background, FlushOutput, true);
            }

            /// Starts copying all that is written to a file; Start-Transcript in this host.
            internal void StartTranscript(string path, bool append)
            {
                lock (_output)
                {
                    // Starting again first ends the running transcript, writing its end banner.
                    // The lock is re-entrant, so the nested lock inside StopTranscript does not
                    // block.
                    StopTranscript();
                    // AutoFlush makes each write reach the file at once. append decides whether an
                    // existing file is extended or overwritten.
                    _transcript = new StreamWriter(path, append) { AutoFlush = true };
                    _transcriptPath = path;
                    _transcript.WriteLine("**********************");
                    _transcript.WriteLine("PowerShell SE transcript start");
                    // The stamp uses TimeFormat with the invariant culture, so it does not depend
                    // on the user's locale.
                    _transcript.WriteLine("Start time: " + DateTime.Now.ToString(TimeFormat, CultureInfo.InvariantCulture));
                    _transcript.WriteLine("**********************");
                }
            }

            /// Ends the transcript; returns its path, or null when none was running.
            internal string StopTranscript()
            {
                lock (_output)
                {
                    if (_transcript == null) return null;
                    _transcript.WriteLine("**********************");
                    _transcript.WriteLine("PowerShell SE transcript end");
                    _transcript.WriteLine("End time: " + DateTime.Now.ToString(TimeFormat, CultureInfo.InvariantCulture));
                    _transcript.WriteLine("**********************");
                    // The writer is disposed and cleared under the lock, so no write can use it
                    // afterwards. Ending twice returns null the second time.
                    _transcript.Dispose();
                    _transcript = null;
                    return _transcriptPath;
                }
            }

            public override PSHostRawUserInterface RawUI { get { return _rawUI; } }

            public override void Write(string value) { WriteOutput(value, Base.OutputType.Output); }

            /// <summary>
            /// The colours are not used: all text goes out with the Output type.
            /// </summary>
            public override void Write(ConsoleColor foregroundColor, ConsoleColor backgroundColor, string value)
            {
                WriteOutput(value, Base.OutputType.Output);
            }

            public override void WriteLine(string value) { WriteOutput(value + Environment.NewLine, Base.OutputType.Output); }

            public override void WriteErrorLine(string value) { WriteOutput(value + Environment.NewLine, Base.OutputType.Error); }

            public override void WriteWarningLine(string message)
            {
                WriteOutput("WARNING: " + message + Environment.NewLine, Base.OutputType.Warning);
            }

            public override void WriteVerboseLine(string message)
            {
                WriteOutput("VERBOSE: " + message + Environment.NewLine, Base.OutputType.Verbose);
            }

            public override void WriteDebugLine(string message)
            {
                // Debug lines share the Verbose output type, told apart only by their prefix.
                WriteOutput("DEBUG: " + message + Environment.NewLine, Base.OutputType.Verbose);
            }

            public override void WriteProgress(long sourceId, ProgressRecord record)
            {
                // Completed records write nothing; every other record writes one line. Example:
                // activity "Copy", status "file 3", 30 percent gives "Copy: file 3 (30%)".
                if (record.RecordType == ProgressRecordType.Completed) return;
                WriteOutput(string.Format("{0}: {1} ({2}%){3}", record.Activity, record.StatusDescription, record.PercentComplete, Environment.NewLine),
                    Base.OutputType.Verbose);
            }

            public override string ReadLine()
            {
                string line = null;
                // Cancel throws PipelineStoppedException, which stops the running pipeline instead
                // of returning empty input.
                if (!Prompts.Ask(string.Empty, () => new TextBox(), box => line = box.Text)) throw new PipelineStoppedException();
                return line;
            }

            public override SecureString ReadLineAsSecureString()
            {
                SecureString line = null;
                if (!Prompts.Ask(string.Empty, () => new PasswordBox(), box => line = box.SecurePassword)) throw new PipelineStoppedException();
                return line;
            }

            /// One box a field: a password box for a SecureString field, a text box for the others.
            public override Dictionary<string, PSObject> Prompt(string caption, string message, Collection<FieldDescription> descriptions)
            {
                var result = new Dictionary<string, PSObject>();
                // Each field adds two elements: a label, then its box. The label is the field's
                // Label with "&" removed, or its Name when the label is empty.
                bool ok = Prompts.Ask(caption, () => Prompts.Panel(message, descriptions.SelectMany(field => new UIElement[] {
                        new TextBlock { Text = string.IsNullOrEmpty(field.Label) ? field.Name : field.Label.Replace("&", "") },
                        field.ParameterTypeFullName == typeof(SecureString).FullName ? (UIElement)new PasswordBox() : new TextBox() }).ToArray()),
                    panel =>
                    {
                        for (int i = 0; i < descriptions.Count; i++)
                        {
                            // The panel's first child is the message, so field i's label is at
                            // 1+2i and its box at 2+2i. Example: the second field (i=1) has its
                            // box at index 4.
                            UIElement box = panel.Children[2 + 2 * i];
                            // Results are keyed by field name; with duplicate names, the later
                            // field's value wins.
                            result[descriptions[i].Name] = box is PasswordBox
                                ? new PSObject(((PasswordBox)box).SecurePassword) : new PSObject(((TextBox)box).Text);
                        }
                    });
                if (!ok) throw new PipelineStoppedException();
                return result;
            }

            public override int PromptForChoice(string caption, string message, Collection<ChoiceDescription> choices, int defaultChoice)
            {
                int choice = defaultChoice;
                bool ok = Prompts.Ask(caption, () =>
                    {
                        // The list shows the choice labels without "&", with the default choice
                        // selected.
                        var list = new ListBox { ItemsSource = choices.Select(c => c.Label.Replace("&", "")).ToList(), SelectedIndex = defaultChoice };
                        return Prompts.Panel(message, list);
                    },
                    panel => choice = ((ListBox)panel.Children[1]).SelectedIndex);
                // Cancel, or OK with nothing selected (index -1), stops the pipeline.
                if (!ok || choice < 0) throw new PipelineStoppedException();
                return choice;
            }

            public override PSCredential PromptForCredential(string caption, string message, string userName, string targetName)
            {
                PSCredential credential = null;
                // Children are the message at 0, the user name box at 1 (prefilled, or empty when
                // userName is null) and the password box at 2.
                bool ok = Prompts.Ask(caption, () => Prompts.Panel(message, new TextBox { Text = userName ?? string.Empty }, new PasswordBox()),
                    panel => credential = new PSCredential(((TextBox)panel.Children[1]).Text, ((PasswordBox)panel.Children[2]).SecurePassword));
                if (!ok) throw new PipelineStoppedException();
                return credential;
            }

            public override PSCredential PromptForCredential(string caption, string message, string userName, string targetName,
                PSCredentialTypes allowedCredentialTypes, PSCredentialUIOptions options)
            {
                // The allowed credential types and UI options do not change the dialog; the call
                // goes to the four-argument overload.
                return PromptForCredential(caption, message, userName, targetName);
            }
        }

        /// The app's dialogs for the host's questions; apart, so that only asking loads WPF.
        internal static class Prompts
        {
            /// Runs a dialog of the app on the UI thread; true when the user chose OK. The content is made there too.
            internal static bool Ask<T>(string title, Func<T> content, Action<T> read) where T : UIElement
            {
                // ok is written by the delegate and returned after the call. read runs only on OK,
                // so a cancelled prompt leaves the caller's values untouched.
                bool ok = false;
                Lib.DispatcherInvoke(DispatcherPriority.Normal, () =>
                {
                    // The content is built inside the UI-thread delegate, because WPF elements
                    // belong to the thread that creates them.
                    T element = content();
                    var dialog = new DialogWindow(DialogType.OkCancel);
                    dialog.Title = title;
                    dialog.Content = element;
                    dialog.Show();
                    ok = dialog.Result == DialogResult.OK;
                    if (ok) read(element);
                }, false);
                return ok;
            }

            internal static StackPanel Panel(string message, params UIElement[] items)
            {
                var panel = new StackPanel();
                // The message is always child 0 and the items follow in order; the callers' fixed
                // indexes depend on this layout.
                panel.Children.Add(new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap });
                foreach (UIElement item in items) panel.Children.Add(item);
                return panel;
            }
        }

        /// The output view has no character buffer: its width follows the view, and Clear-Host clears it.
        [Serializable]
        internal sealed class PSEditorHostRawUserInterface : PSHostRawUserInterface
        {
            internal readonly OutputProvider.TextOutput _output;
            /// <summary>
            /// 120 by 50 until the view reports a width. SetWidth changes only the width, so the
            /// height stays 50.
            /// </summary>
            internal Size _size = new Size(120, 50);
            internal Coordinates _cursor;
            internal string _title = "PowerShell SE";

            internal PSEditorHostRawUserInterface(OutputProvider.TextOutput output)
            {
                _output = output;
            }

            internal void SetWidth(int columns)
            {
                // Clamped to at least one column, so a margin wider than the view cannot give a
                // zero or negative width.
                _size = new Size(Math.Max(columns, 1), _size.Height);
            }

            /// <summary>
            /// The colours are stored and returned, but the writes ignore them.
            /// </summary>
            public override ConsoleColor ForegroundColor { get; set; } = ConsoleColor.Black;
            public override ConsoleColor BackgroundColor { get; set; } = ConsoleColor.White;
            /// <summary>
            /// BufferSize, WindowSize and both maximum sizes all share _size, so setting either
            /// settable size changes all four.
            /// </summary>
            public override Size BufferSize { get { return _size; } set { _size = value; } }
            public override Coordinates CursorPosition { get { return _cursor; } set { _cursor = value; } }
            public override int CursorSize { get; set; } = 25;
            public override bool KeyAvailable { get { return false; } }
            public override Size MaxPhysicalWindowSize { get { return _size; } }
            public override Size MaxWindowSize { get { return _size; } }
            public override Coordinates WindowPosition { get; set; }
            public override Size WindowSize { get { return _size; } set { _size = value; } }

            public override string WindowTitle
            {
                get { return _title; }
                set
                {
                    // The title is stored at once. The main window's title is updated on the UI
                    // thread, only when an application and its main window exist.
                    _title = value;
                    Lib.DispatcherInvoke(DispatcherPriority.Normal, () =>
                    {
                        if (Application.Current != null && Application.Current.MainWindow != null) Application.Current.MainWindow.Title = value;
                    }, true);
                }
            }

            /// Clear-Host fills the whole buffer (the rectangle -1,-1,-1,-1): that clears the output view.
            public override void SetBufferContents(Rectangle rectangle, BufferCell fill)
            {
                // Any rectangle other than all -1 is refused.
                if (rectangle.Left != -1 || rectangle.Top != -1 || rectangle.Right != -1 || rectangle.Bottom != -1)
                    throw new NotSupportedException("The output view has no character buffer.");
                // The clear runs on the UI thread, which owns the output view.
                Lib.DispatcherInvoke(DispatcherPriority.Normal, _output.Clear, false);
            }

            public override void SetBufferContents(Coordinates origin, BufferCell[,] contents)
            {
                throw new NotSupportedException("The output view has no character buffer.");
            }

            public override BufferCell[,] GetBufferContents(Rectangle rectangle)
            {
                throw new NotSupportedException("The output view has no character buffer.");
            }

            public override void ScrollBufferContents(Rectangle source, Coordinates destination, Rectangle clip, BufferCell fill)
            {
                throw new NotSupportedException("The output view has no character buffer.");
            }

            public override KeyInfo ReadKey(ReadKeyOptions options)
            {
                // Key reading is refused; line input goes through the dialogs of ReadLine.
                throw new NotSupportedException("PowerShell SE reads no keys; use Read-Host.");
            }

            public override void FlushInputBuffer()
            {
                throw new NotSupportedException("PowerShell SE has no input buffer.");
            }
        }
    }
}
