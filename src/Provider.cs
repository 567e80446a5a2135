/*
 * Serves help label strings and common parameter names from Assets.HelpResources, formats error
 * category details into a StringBuilder, and turns Get-Help output into HelpParam sequences.
 * RSProvider holds runspace-related state: a debugger, command and help indexes keyed by
 * CommandKey, a host and a pipeline handle. It raises Initialized, StateChanged, DataReady and
 * Error through FastEventHandler fields, and its Offset getter and event accessors fail through
 * FailInit while initState is below 1. PSDataReadyEventArgs carries a batch of items plus flags
 * that tell handlers whether to hide output or errors. PSDebugger holds a runspace, wait handles,
 * invocation fields and a breakpoint table.
 */
using System;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Dynamic;
using System.Collections;
using System.Collections.Generic;
using System.Security.Principal;
using System.Security.AccessControl;
using System.Management.Automation;
using System.Management.Automation.Host;
using System.Management.Automation.Runspaces;
using System.Management.Automation.Provider;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;
using Microsoft.PowerShell;

namespace PowerShellSE
{
  [CompilationMappingAttribute(SourceConstructFlags.Module)]
  internal static partial class Provider
  {
    /// <summary>
    /// Each of these help label getters returns whatever Assets.HelpResources currently holds for
    /// that label; nothing is stored or changed in this module.
    /// </summary>
    [CompilationMappingAttribute(SourceConstructFlags.Value)]
    internal static string RelatedLinks
    {
      get
      {
        return Assets.HelpResources.RelatedLinksText;
      }
    }
    
    [CompilationMappingAttribute(SourceConstructFlags.Value)]
    internal static string Parameters
    {
      get
      {
        return Assets.HelpResources.ParametersText;
      }
    }
    
    [CompilationMappingAttribute(SourceConstructFlags.Value)]
    internal static string Syntax
    {
      get
      {
        return Assets.HelpResources.SyntaxText;
      }
    }
    
    [CompilationMappingAttribute(SourceConstructFlags.Value)]
    internal static string DynamicParameters
    {
      get
      {
        return Assets.HelpResources.DynamicParametersText;
      }
    }
    
    [CompilationMappingAttribute(SourceConstructFlags.Value)]
    internal static string ParameterRequired
    {
      get
      {
        return Assets.HelpResources.ParameterRequiredText;
      }
    }
    
    [CompilationMappingAttribute(SourceConstructFlags.Value)]
    internal static string ParameterPosition
    {
      get
      {
        return Assets.HelpResources.ParameterPositionText;
      }
    }
    
    [CompilationMappingAttribute(SourceConstructFlags.Value)]
    internal static string ParameterDefaultValue
    {
      get
      {
        return Assets.HelpResources.ParameterDefaultValueText;
      }
    }
    
    [CompilationMappingAttribute(SourceConstructFlags.Value)]
    internal static string AcceptsPipelineInput
    {
      get
      {
        return Assets.HelpResources.AcceptsPipelineInputText;
      }
    }
    
    [CompilationMappingAttribute(SourceConstructFlags.Value)]
    internal static string AcceptsWildCardCharacters
    {
      get
      {
        return Assets.HelpResources.AcceptsWildCardCharactersText;
      }
    }
    
    /// Appends error record category information to the specified string
    internal static void WriteErrorDetails (ErrorRecord record, StringBuilder builder)
    {
      // Both parts are required, so a record with no category info or an empty
      // FullyQualifiedErrorId leaves the builder untouched.
      if (record.CategoryInfo != null && !string.IsNullOrEmpty (record.FullyQualifiedErrorId))
      {
        // The placeholder exception name is swapped for the real id: a category string ending in
        // ParentContainsErrorRecordException with id Foo ends in Foo instead. Two indented lines
        // prefixed with "+" are appended.
        builder.AppendLine ("    + CategoryInfo          : " + record.CategoryInfo.ToString().Replace("ParentContainsErrorRecordException", record.FullyQualifiedErrorId))
         .AppendLine ("    + FullyQualifiedErrorId : " + record.FullyQualifiedErrorId);
      }
    }
    
    /// <summary>
    /// Get-Help objects usually nest their list as Parameters.Parameter, so the code first descends
    /// one level and then accepts one of several value shapes. A missing property or null value
    /// yields an empty sequence rather than an error.
    /// </summary>
    internal static IEnumerable<HelpParam> ParametersFromHelpItem (PSObject item, Unit unitVar)
    {
      var parameters = item.Properties["Parameters"];
      
      // The code only descends when Parameters holds a PSObject. If that object has no Parameter
      // property, parameters becomes null and the method returns the empty sequence.
      if (parameters != null && (parameters.Value is PSObject)
      && (parameters.Value != null))
      {
        parameters = ((PSObject)(parameters.Value)).Properties["Parameter"];
      }
      
      if (parameters != null && (parameters.Value != null))
      {
        var value = parameters.Value;
        
        // An object array is filtered to its PSObject elements, so other element types are dropped
        // silently. Other values are tried as an IEnumerable of PSObject.
        var items = value is object[] ? ((object[])value).OfType<PSObject>() : value as IEnumerable<PSObject>;
        
        if (items != null)
        {
          return items.Select(p => new HelpParam (p));
        }
        
        // A ParameterMetadata dictionary gives only names, so each HelpParam gets the metadata
        // name and an empty string.
        var dict = value as IDictionary<string, ParameterMetadata>;
        
        if (dict != null)
        {
          return dict.Values.Select(p => new HelpParam (p.Name, string.Empty));
        }
        
        // A single parameter may come back as one PSObject rather than a collection, so it is
        // wrapped in a one-element array.
        var singleParam = value as PSObject;
        
        if (singleParam != null)
        {
          return new[] { new HelpParam (singleParam) };
        }
        
        // Any other non-null value shape is rejected with a message-less
        // InvalidOperationException.
        throw new InvalidOperationException();
      }
      
      // Otherwise, return the empty list
      return Enumerable.Empty<HelpParam>();
    }
    
    /// Enumerates the set of PowerShell common parameters
    [CompilationMappingAttribute(SourceConstructFlags.Value)]
    internal static string[] CommonParameters
    {
      // Returns the array held by HelpResources, so changes callers make to its elements are
      // visible through this property.
      get
      {
        return Assets.HelpResources.CommonParameterNames;
      }
    }
    
    [CompilationMappingAttribute(SourceConstructFlags.Value)]
    internal static RSProvider Posh
    {
      // Every access returns the RSProvider currently held by HelpResources.
      get
      {
        return Assets.HelpResources.Provider;
      }
    }
    
    [Serializable]
    [CompilationMappingAttribute(SourceConstructFlags.ObjectType)]
    internal class PSDataReadyEventArgs<T>:System.EventArgs
    {
      /// <summary>
      /// These two flags travel with the data so handlers can decide whether to display output or
      /// errors for this batch.
      /// </summary>
      internal bool suppressOutput;
      internal bool suppressError;
      internal System.Collections.Generic.IEnumerable<T> data;
      /// <summary>
      /// The data sequence is stored by reference, so a lazy sequence is only enumerated when a
      /// handler reads it.
      /// </summary>
      public PSDataReadyEventArgs (System.Collections.Generic.IEnumerable<T> data, bool suppressOutput, bool suppressError)
      {
        this.data = data;
        this.suppressOutput = suppressOutput;
        this.suppressError = suppressError;
      }
    }
    
    [AllowNullLiteral]
    [Serializable]
    [Sealed]
    [CompilationMappingAttribute(SourceConstructFlags.ObjectType)]
    internal sealed partial class RSProvider:IDisposable
    {
      /// <summary>
      /// Self reference used as the sender when events are raised; CheckThis in the On* methods
      /// verifies it has been set.
      /// </summary>
      internal FSharpRef<RSProvider> @this;
      internal PSDebugger _debugger;
      internal object _syncIndex;
      /// <summary>
      /// Help and command lookups are keyed by CommandKey; two keys that compare equal share a
      /// single entry.
      /// </summary>
      internal System.Collections.Generic.IDictionary<CommandKey,HelpInfo> _allHelpIndex;
      internal System.Collections.Generic.IDictionary<CommandKey,CommandInfo> _allCommands;
      internal int _offset;
      internal IHostSupportsInteractiveSession _host;
      internal Base.FastEventHandler _initialized;
      internal Base.FastEventHandler<PSInvocationStateChangedEventArgs> _stateChanged;
      internal Base.FastEventHandler<PSDataReadyEventArgs<Object>> _dataReady;
      internal Base.FastEventHandler<PSDataReadyEventArgs<ErrorRecord>> _error;
      internal System.IDisposable _pipelineRun;
      internal System.Collections.Generic.IList<CommandInfo> _defaultCommands;
      /// <summary>
      /// Must be raised to 1 or more once construction completes. Until then, Offset and every
      /// event add or remove accessor calls FailInit.
      /// </summary>
      internal int initState;
      
      /// Gets an offset value
      internal int Offset
      {
        get
        {
          // Guards against reading the offset from a partly built instance.
          if (this.initState < 1)
          {
            Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
          }
          return this._offset;
        }
      }
      
      /// Occurs when the RSProvider initialization process has completed.
      internal event System.EventHandler Initialized
      {
        // The FastEventHandler field is cast to IDelegateEvent to register the handler, so the
        // field must support that interface or the cast throws.
        add
        {
          if (this.initState < 1)
          {
            Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
          }
          ((Microsoft.FSharp.Control.IDelegateEvent<System.EventHandler>)this._initialized).AddHandler(value);
        }
        remove
        {
          if (this.initState < 1)
          {
            Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
          }
          ((Microsoft.FSharp.Control.IDelegateEvent<System.EventHandler>)this._initialized).RemoveHandler(value);
        }
      }
      
      /// <summary>
      /// Raised by OnStateChanged with the invocation state arguments passed straight through.
      /// </summary>
      internal event System.EventHandler<PSInvocationStateChangedEventArgs> StateChanged
      {
        add
        {
          if (this.initState < 1)
          {
            Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
          }
          ((Microsoft.FSharp.Control.IDelegateEvent<System.EventHandler<PSInvocationStateChangedEventArgs>>)this._stateChanged).AddHandler(value);
        }
        remove
        {
          if (this.initState < 1)
          {
            Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
          }
          ((Microsoft.FSharp.Control.IDelegateEvent<System.EventHandler<PSInvocationStateChangedEventArgs>>)this._stateChanged).RemoveHandler(value);
        }
      }
      
      /// Occurs when object data is ready for display.
      internal event System.EventHandler<PSDataReadyEventArgs<System.Object>> DataReady
      {
        add
        {
          if (this.initState < 1)
          {
            Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
          }
          ((Microsoft.FSharp.Control.IDelegateEvent<System.EventHandler<PSDataReadyEventArgs<System.Object>>>)this._dataReady).AddHandler(value);
        }
        remove
        {
          if (this.initState < 1)
          {
            Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
          }
          ((Microsoft.FSharp.Control.IDelegateEvent<System.EventHandler<PSDataReadyEventArgs<System.Object>>>)this._dataReady).RemoveHandler(value);
        }
      }
      
      /// Occurs when error data is ready for display.
      internal event System.EventHandler<PSDataReadyEventArgs<ErrorRecord>> Error
      {
        add
        {
          if (this.initState < 1)
          {
            Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
          }
          ((Microsoft.FSharp.Control.IDelegateEvent<System.EventHandler<PSDataReadyEventArgs<ErrorRecord>>>)this._error).AddHandler(value);
        }
        remove
        {
          if (this.initState < 1)
          {
            Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
          }
          ((Microsoft.FSharp.Control.IDelegateEvent<System.EventHandler<PSDataReadyEventArgs<ErrorRecord>>>)this._error).RemoveHandler(value);
        }
      }
      
      /// Triggers the RSProvider.Initialized event.
      internal void OnInitialized ()
      {
        // Handlers receive the instance from the self reference as sender and EventArgs.Empty as
        // arguments.
        this._initialized.Trigger<RSProvider>(Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis(this.@this.contents), EventArgs.Empty);
      }

      internal void OnStateChanged(PSInvocationStateChangedEventArgs ea)
      {
        // The state change arguments are forwarded unchanged, so handlers see the same object the
        // caller built.
        this._stateChanged.Trigger<RSProvider>(Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis(this.@this.contents), ea);
      }

      /// Triggers the RSProvider.DataReady event.
      internal void OnDataReady(PSDataReadyEventArgs<object> data)
      {
        // Handlers should honour suppressOutput and suppressError in the arguments before
        // displaying the data.
        this._dataReady.Trigger<RSProvider>(Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis(this.@this.contents), data);
      }

      /// Triggers the RSProvider.Error event.
      internal void OnError(PSDataReadyEventArgs<ErrorRecord> data)
      {
        this._error.Trigger<RSProvider>(Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis(this.@this.contents), data);
      }

      /// Extracts and enumerates the set of parameters from the given Get-Help item.
      internal IEnumerable<HelpParam> ExtractParameters (PSObject item)
      {
        // Builds a HelpParamSequence seeded only with the item; every other constructor argument
        // starts as null or 0.
        return new HelpParamSequence(item, null, null, null, 0, null);
      }
    }
    
    /// Provides debugger services to Provider instances.
    [AllowNullLiteral]
    [Serializable]
    [Sealed]
    [CompilationMappingAttribute(SourceConstructFlags.ObjectType)]
    internal sealed partial class PSDebugger:System.IDisposable
    {
      internal Runspace runspace;
      internal FSharpRef<PSDebugger> @this;
      internal Base.FastEventHandler<DebuggerStopEventArgs> _debuggerStop;
      /// <summary>
      /// ManualResetEvent stays signaled until Reset is called, so each of these handles releases
      /// every waiter and must be reset before it can block again.
      /// </summary>
      internal System.Threading.ManualResetEvent _resumeEvent;
      internal System.Threading.ManualResetEvent _exitEvent;
      internal System.Threading.ManualResetEvent _dbgInvokeReady;
      internal System.Threading.ManualResetEvent _dbgInvokeComplete;
      /// <summary>
      /// A script string, an argument array, an exception slot and a PSObject result collection are
      /// held in fields, not passed as parameters.
      /// </summary>
      internal string _script;
      internal object[] _args;
      internal System.Exception _error;
      internal System.Collections.ObjectModel.Collection<PSObject> _result;
      internal DebuggerResumeAction _dbgResumeAction;
      internal System.IDisposable _engineStop;
      /// <summary>
      /// Two-level breakpoint table: the outer key is a string and the inner key an int, so each
      /// pair maps to at most one Breakpoint.
      /// </summary>
      internal System.Collections.Generic.Dictionary<string,System.Collections.Generic.IDictionary<int,System.Management.Automation.Breakpoint>> _breakpoints;
      internal System.Func<bool> _isOnDelegate;
      internal System.Func<bool> _inBreakpointDelegate;
      internal System.Func<string,int,ScriptBlock,System.Management.Automation.Breakpoint> _newLineBreakpointDelegate;
      internal System.Action<System.Management.Automation.Breakpoint> _removeBreakpointDelegate;
      /// <summary>
      /// Same initialization marker as in RSProvider: 0 until construction has finished.
      /// </summary>
      internal int initState;
    }
  }
}
