#pragma warning disable 1591

namespace PowerShellSE {
    using System;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Ink;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Effects;
    using System.Windows.Media.Media3D;
    using System.Windows.Media.TextFormatting;
    
    
    /// <summary>
    /// DialogResult
    /// </summary>
    [global::System.Serializable()]
    public enum DialogResult {
        
        /// <summary>
        /// Cancel
        /// </summary>
        Cancel = 0,
        
        /// <summary>
        /// OK
        /// </summary>
        OK = 1,
        
        /// <summary>
        /// Yes
        /// </summary>
        Yes = 2,
        
        /// <summary>
        /// No
        /// </summary>
        No = 3,
    }
    
    /// <summary>
    /// DialogType
    /// </summary>
    [global::System.Serializable()]
    public enum DialogType {
        
        /// <summary>
        /// OkCancel
        /// </summary>
        OkCancel = 0,
        
        /// <summary>
        /// YesNoCancel
        /// </summary>
        YesNoCancel = 1,
        
        /// <summary>
        /// Ok
        /// </summary>
        Ok = 2,
    }
    
    /// <summary>
    /// ExtensionType
    /// </summary>
    [global::System.Serializable()]
    public enum ExtensionType {
        
        /// <summary>
        /// Unspecified
        /// </summary>
        Unspecified = 0,
        
        /// <summary>
        /// Snapin
        /// </summary>
        Snapin = 1,
        
        /// <summary>
        /// Module
        /// </summary>
        Module = 2,
    }
    
    /// <summary>
    /// HelpCategory
    /// </summary>
    [global::System.Serializable()]
    [global::System.FlagsAttribute()]
    public enum HelpCategory {
        
        /// <summary>
        /// Alias
        /// </summary>
        Alias = 1,
        
        /// <summary>
        /// None
        /// </summary>
        None = 0,
        
        /// <summary>
        /// Cmdlet
        /// </summary>
        Cmdlet = 2,
        
        /// <summary>
        /// Provider
        /// </summary>
        Provider = 4,
        
        /// <summary>
        /// General
        /// </summary>
        General = 16,
        
        /// <summary>
        /// FAQ
        /// </summary>
        FAQ = 32,
        
        /// <summary>
        /// Glossary
        /// </summary>
        Glossary = 64,
        
        /// <summary>
        /// HelpFile
        /// </summary>
        HelpFile = 128,
        
        /// <summary>
        /// ScriptCommand
        /// </summary>
        ScriptCommand = 256,
        
        /// <summary>
        /// Function
        /// </summary>
        Function = 512,
        
        /// <summary>
        /// Filter
        /// </summary>
        Filter = 1024,
        
        /// <summary>
        /// ExternalScript
        /// </summary>
        ExternalScript = 2048,
        
        /// <summary>
        /// All
        /// </summary>
        All = 4095,
        
        /// <summary>
        /// DefaultHelp
        /// </summary>
        DefaultHelp = 4096,
    }
    
    /// <summary>
    /// HelpContent
    /// </summary>
    [global::System.Serializable()]
    public partial class HelpContent : global::System.Windows.Controls.Border {
        
        internal global::PowerShellSE.HelpContentModel _model;
        
        internal global::System.Windows.Controls.Frame _frame;
        
        internal int PendingRefresh;
    }
    
    /// <summary>
    /// TextViewMarks
    /// </summary>
    [global::System.Serializable()]
    public enum TextViewMarks {
        
        /// <summary>
        /// None
        /// </summary>
        None = 0,
        
        /// <summary>
        /// bookmark
        /// </summary>
        bookmark = 1,
        
        /// <summary>
        /// breakpoint
        /// </summary>
        breakpoint = 2,
        
        /// <summary>
        /// currentstatement
        /// </summary>
        currentstatement = 3,
    }
    
    /// <summary>
    /// ToolTipProvider
    /// </summary>
    [global::System.Serializable()]
    internal partial class ToolTipProvider : global::Microsoft.VisualStudio.Text.Adornments.IToolTipProvider {
        
        internal global::Microsoft.VisualStudio.Text.Editor.IWpfTextView view;
        
        internal global::Microsoft.FSharp.Core.FSharpRef<PowerShellSE.ToolTipProvider> @this;
        
        internal global::System.Windows.Controls.Primitives.Popup _popup;
        
        internal global::Microsoft.VisualStudio.Text.ITrackingSpan _span;
        
        internal global::Microsoft.VisualStudio.Text.Adornments.ToolTipStyles _style;
        
        internal global::System.Func<global::System.Windows.Point> _getPoint;
        
        internal int HasPendingTip;
    }
}
