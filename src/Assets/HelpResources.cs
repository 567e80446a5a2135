/*
 * Loads localized labels for help output (related links, parameters, syntax, dynamic parameters
 * and per-parameter attributes) once and exposes them as static fields, along with a fixed list of
 * common parameter names and one shared RSProvider instance. Everything is assigned in the static
 * constructor, so callers read ready values without any setup call.
 */
using PowerShellSE;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Assets
{
    internal static class HelpResources
    {
        /// <summary>
        /// Every field here carries this attribute, which hides it from debugger variable views.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly string RelatedLinksText;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly string ParametersText;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly string SyntaxText;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly string DynamicParametersText;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly string ParameterRequiredText;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly string ParameterPositionText;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly string ParameterDefaultValueText;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly string AcceptsPipelineInputText;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly string AcceptsWildCardCharactersText;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly string[] CommonParameterNames;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly PowerShellSE.Provider.RSProvider Provider;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static int InitializationFlag;
        
        /// <summary>
        /// The runtime runs this once, before the first access to any static member, so all
        /// readonly fields are set by the time they are read; an exception thrown here would
        /// surface as TypeInitializationException on every later access.
        /// </summary>
        static HelpResources()
        {
            HelpResources.RelatedLinksText = PowerShellSE.Lib.GetLocalizedString("RelatedLinks");
            HelpResources.ParametersText = PowerShellSE.Lib.GetLocalizedString("Parameters");
            HelpResources.SyntaxText = PowerShellSE.Lib.GetLocalizedString("Syntax");
            HelpResources.DynamicParametersText = PowerShellSE.Lib.GetLocalizedString("DynamicParameters");
            // These five attribute labels are trimmed of surrounding whitespace, while the four
            // section headings above keep the looked-up text unchanged.
            HelpResources.ParameterRequiredText = PowerShellSE.Lib.GetLocalizedString("ParameterRequired").Trim();
            HelpResources.ParameterPositionText = PowerShellSE.Lib.GetLocalizedString("ParameterPosition").Trim();
            HelpResources.ParameterDefaultValueText = PowerShellSE.Lib.GetLocalizedString("ParameterDefaultValue").Trim();
            HelpResources.AcceptsPipelineInputText = PowerShellSE.Lib.GetLocalizedString("AcceptsPipelineInput").Trim();
            HelpResources.AcceptsWildCardCharactersText = PowerShellSE.Lib.GetLocalizedString("AcceptsWildCardCharacters").Trim();
            // Eight names, matched by exact string; order is kept as written.
            HelpResources.CommonParameterNames = new string[] { "Verbose", "Debug", "ErrorAction", "ErrorVariable", "WarningAction", "WarningVariable", "OutBuffer", "OutVariable" };
            // One provider instance is created here and shared by every reader of this field.
            HelpResources.Provider = new PowerShellSE.Provider.RSProvider();
        }
    }
}
