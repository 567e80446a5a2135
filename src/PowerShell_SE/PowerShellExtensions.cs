using System;
using System.Diagnostics.CodeAnalysis;
using System.Management.Automation;
using System.Reflection;
using Microsoft.PowerShell.Commands;

namespace PowerShellSE
{
    [Serializable]
    public abstract class CommandProxy<T> : PSCmdlet where T : PSCmdlet, new()
    {
        private T _command;
        [NonSerialized]
        private Action _processRecord;
        private PropertyInfo _context;
        private FieldInfo _commandRuntime;
        private FieldInfo _runtime;

        internal T Command { get { return _command; } }
    }

    [Serializable]
    public sealed class IMCProxy : CommandProxy<ImportModuleCommand>
    {
        public IMCProxy()
        { }
    }

    [Serializable]
    public sealed class RMCProxy : CommandProxy<RemoveModuleCommand>
    {
        public RMCProxy()
        { }
    }

    [Serializable]
    public sealed class APSCProxy : CommandProxy<AddPSSnapinCommand>
    {
        public APSCProxy()
        { }
    }

    [Serializable]
    public sealed class RPSCProxy : CommandProxy<RemovePSSnapinCommand>
    {
        public RPSCProxy()
        { }
    }


    [Serializable]
    public sealed class STTCProxy : PSCmdlet
    {
        private SwitchParameter _append;
        private SwitchParameter _force;
        private SwitchParameter _noClobber;
        private string _path;

        public STTCProxy()
        {
            _append = new SwitchParameter();
            _force = new SwitchParameter();
            _noClobber = new SwitchParameter();
            _path = null;
        }
    }

    [Serializable]
    public sealed class SPTCProxy : PSCmdlet
    {
        public SPTCProxy()
        { }
    }
}
