/*
 * Holds two closures used with help lookups: TrimText strips Lib.TrimChars from both ends of a
 * string, and PartMatch accepts a HelpInfo whose Name contains parts[1].
 */
using System;
using Microsoft.FSharp.Core;

// ReSharper disable once CheckNamespace
namespace PowerShellSE{
    [CompilationMapping(SourceConstructFlags.Module)]
    static partial class Documents{
        [Serializable]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class TrimText{
            public TrimText(){}
            internal string Invoke(string text){
                return text.Trim(Lib.TrimChars);
            }
        }
        /// <summary>
        /// parts needs at least two elements; IndexOf(string) is case-sensitive, so parts
        /// {"a","Item"} matches "Get-Item" but not "get-item".
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class PartMatch{
            public string[] parts;
            public PartMatch(string[] parts){
                this.parts=parts;
            }
            internal bool Invoke(HelpInfo help){
                return help.Name.IndexOf(parts[1])>-1;
            }
        }
    }
}
