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
    /// App
    /// </summary>
    [global::Microsoft.VisualStudio.AssetSystem.ServiceProductionAttribute(ServiceType=typeof(global::Microsoft.VisualStudio.AssetSystem.IEntryPoint))]
    [global::Microsoft.FSharp.Core.Sealed()]
    [global::System.Serializable()]
    internal sealed partial class App : global::System.Windows.Application, global::Microsoft.VisualStudio.AssetSystem.IEntryPoint {
        
        internal global::Microsoft.FSharp.Core.FSharpRef<PowerShellSE.App> @this;
        
        internal int IsStarted;
    }
}
