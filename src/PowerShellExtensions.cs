using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Management.Automation;
using System.Management.Automation.Internal;
using System.Management.Automation.Runspaces;
using System.Reflection;
using Microsoft.PowerShell.Commands;

namespace PowerShellSE
{
    /// Runs the wrapped cmdlet T with the caller's parameters (bound onto it as this cmdlet's dynamic
    /// parameters) inside this cmdlet's pipeline slot, then refreshes the editor's command list and help index.
    [Serializable]
    public abstract class CommandProxy<T> : PSCmdlet, IDynamicParameters where T : PSCmdlet, new()
    {
        /// <summary>
        /// Non-public instance members of the engine's cmdlet classes.
        /// </summary>
        private const BindingFlags Internal = BindingFlags.Instance | BindingFlags.NonPublic;
        private T _command;
        [NonSerialized]
        private Action _processRecord;
        private PropertyInfo _context;
        private FieldInfo _commandRuntime;
        // The command's CommandInfo, which T's members read through MyInvocation
        private FieldInfo _commandInfo;
        private FieldInfo _parameterSetName;

        protected CommandProxy()
        {
            _command = new T();
            _processRecord = Step("ProcessRecord");
            _context = CommandUtils.ContextProperty;
            // These private engine field names are looked up by string. If one is not found,
            // GetField gives null and BeginProcessing throws.
            _commandRuntime = typeof(InternalCommand).GetField("commandRuntime", Internal);
            _commandInfo = typeof(InternalCommand).GetField("_commandInfo", Internal);
            _parameterSetName = typeof(Cmdlet).GetField("_parameterSetName", Internal);
        }

        internal T Command { get { return _command; } }

        /// <summary>
        /// Binds T's non-public, parameterless method of that name to _command.
        /// </summary>
        private Action Step(string name)
        {
            return (Action)Delegate.CreateDelegate(typeof(Action), _command, typeof(T).GetMethod(name, Internal));
        }

        /// <summary>
        /// Returning the T instance makes the engine bind T's parameters onto it, so the caller's
        /// arguments land in _command.
        /// </summary>
        public object GetDynamicParameters()
        {
            return _command;
        }

        protected override void BeginProcessing()
        {
            // Context, runtime, invocation info and parameter set must be copied before T's
            // BeginProcessing, which reads them. T's output and errors then go through this
            // cmdlet's runtime.
            _context.SetValue(_command, _context.GetValue(this));
            _commandRuntime.SetValue(_command, _commandRuntime.GetValue(this));
            _commandInfo.SetValue(_command, _commandInfo.GetValue(this));
            _parameterSetName.SetValue(_command, ParameterSetName);
            Step("BeginProcessing")();
        }

        protected override void ProcessRecord()
        {
            _processRecord();
        }

        protected override void EndProcessing()
        {
            // Runs once per invocation, after T has ended, on a nested PowerShell in the current
            // runspace.
            Step("EndProcessing")();
            using (PowerShell ps = PowerShell.Create(RunspaceMode.CurrentRunspace))
            {
                Provider.Posh.UpdateIndex(ps);
            }
        }
    }

    [Serializable]
    [Cmdlet(VerbsData.Import, "Module", DefaultParameterSetName = "Name")]
    public sealed class ImportModuleProxy : CommandProxy<ImportModuleCommand>
    {
        public ImportModuleProxy()
        { }
    }

    [Serializable]
    [Cmdlet(VerbsCommon.Remove, "Module", SupportsShouldProcess = true, ConfirmImpact = ConfirmImpact.Medium)]
    public sealed class RemoveModuleProxy : CommandProxy<RemoveModuleCommand>
    {
        public RemoveModuleProxy()
        { }
    }

    [Serializable]
    [Cmdlet(VerbsCommon.Add, "PSSnapin")]
    public sealed class AddPSSnapinProxy : CommandProxy<AddPSSnapinCommand>
    {
        public AddPSSnapinProxy()
        { }
    }

    [Serializable]
    [Cmdlet(VerbsCommon.Remove, "PSSnapin")]
    public sealed class RemovePSSnapinProxy : CommandProxy<RemovePSSnapinCommand>
    {
        public RemovePSSnapinProxy()
        { }
    }


    /// Start-Transcript in this host: the host UI copies all it writes to the file.
    [Serializable]
    [Cmdlet(VerbsLifecycle.Start, "Transcript")]
    public sealed class StartTranscriptProxy : PSCmdlet
    {
        private SwitchParameter _append;
        private SwitchParameter _force;
        private SwitchParameter _noClobber;
        private string _path;

        public StartTranscriptProxy()
        {
            _append = new SwitchParameter();
            _force = new SwitchParameter();
            _noClobber = new SwitchParameter();
            _path = null;
        }

        [Parameter(Position = 0)]
        public string Path { get { return _path; } set { _path = value; } }

        [Parameter]
        public SwitchParameter Append { get { return _append; } set { _append = value; } }

        /// Writes over a read-only file.
        [Parameter]
        public SwitchParameter Force { get { return _force; } set { _force = value; } }

        /// Keeps an existing file.
        [Parameter]
        public SwitchParameter NoClobber { get { return _noClobber; } set { _noClobber = value; } }

        protected override void EndProcessing()
        {
            // The default file goes in Documents, named by the local time down to the second. Two
            // starts within one second share a file.
            string path = GetUnresolvedProviderPathFromPSPath(_path ?? System.IO.Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
                "PowerShell_transcript." + DateTime.Now.ToString("yyyyMMddHHmmss") + ".txt"));
            if (File.Exists(path))
            {
                // Append does not overwrite, so NoClobber refuses an existing file only without
                // it.
                if (_noClobber && !_append)
                {
                    ThrowTerminatingError(new ErrorRecord(new IOException("The file " + path + " already exists (NoClobber)."),
                        "NoClobber", ErrorCategory.ResourceExists, path));
                }
                // Only the ReadOnly attribute is cleared; all other attributes stay.
                if (_force) File.SetAttributes(path, File.GetAttributes(path) & ~FileAttributes.ReadOnly);
            }
            // The host UI gets the resolved file-system path and the append flag.
            PowerShellSE.Host.Current.PseUI.StartTranscript(path, _append);
            WriteObject("Transcript started, output file is " + path);
        }
    }

    [Serializable]
    [Cmdlet(VerbsLifecycle.Stop, "Transcript")]
    public sealed class StopTranscriptProxy : PSCmdlet
    {
        public StopTranscriptProxy()
        { }

        protected override void EndProcessing()
        {
            string path = PowerShellSE.Host.Current.PseUI.StopTranscript();
            // Null means no transcript was running. This is reported as a non-terminating error.
            if (path == null)
            {
                WriteError(new ErrorRecord(new InvalidOperationException("No transcript is running."),
                    "NotTranscribing", ErrorCategory.InvalidOperation, null));
                return;
            }
            WriteObject("Transcript stopped, output file is " + path);
        }
    }
}
