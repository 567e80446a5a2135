/*
 * Runs a cancellable background search over the help index for a HelpContentModel, built from F#
 * async closures nested inside one another. LoggedScopeAsync opens a log scope and hands it to
 * UsingScopeAsync, which runs BindTokenAsync under a try-with and then DispatchClearAsync.
 * BindTokenAsync reads the async cancellation token, TokenSearchAsync filters Posh.AllHelpIndex
 * through the model's filter function, and HelpInfoAsync passes each match to the dispatcher for
 * UpdateCollection. A cancellation stops the loop quietly and other exceptions are logged; in both
 * cases SearchInProgress is then cleared on the dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using PowerShellSE;
using static Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions;
using static PowerShellSE.Lib;
using static PowerShellSE.Logging;
using static PowerShellSE.Provider;

// ReSharper disable once CheckNamespace
namespace Assets{
    static partial class HelpFilters{
        internal static void SetSearchInProgress(PowerShellSE.HelpContentModel model,bool value,Unit unit){
            model._searchInProgress=value;
            HelpContentModel self=model.@this.contents;
            CheckThis<HelpContentModel>(self).OnPropertyChanged("SearchInProgress");
        }
        /// <summary>
        /// Returns false when either text or content is null or empty, so an empty search term
        /// matches nothing. Otherwise it is an ordinal substring test: with text "get" and content
        /// "Get-Item", matchCase false uses OrdinalIgnoreCase and gives true, while matchCase true
        /// uses Ordinal and gives false.
        /// </summary>
        internal static bool ContainsText(bool matchCase,string text,string content){
            bool empty;
            if(!string.IsNullOrEmpty(text)){
                empty=string.IsNullOrEmpty(content);
            }else{
                empty=true;
            }
            if(!empty){
                StringComparison comparisonType=matchCase?StringComparison.Ordinal:StringComparison.OrdinalIgnoreCase;
                return content.IndexOf(text,comparisonType)>-1;
            }else{
                return false;
            }
        }
        /// <summary>
        /// Predicate wrapper that lets Where call the model's HelpIndexFilterFunc on each HelpInfo.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class HelpIndexFilter{
            public PowerShellSE.HelpContentModel Model;
            public HelpIndexFilter(PowerShellSE.HelpContentModel model){
                this.Model=model;
            }
            internal bool Invoke(HelpInfo arg){
                return Model.HelpIndexFilterFunc(arg);
            }
        }
        /// <summary>
        /// Wraps Model.UpdateCollection(Help) as an Action so it can be passed to DispatcherInvoke.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class UpdateCollectionAction{
            public PowerShellSE.HelpContentModel Model;
            public PowerShellSE.HelpInfo Help;
            public UpdateCollectionAction(PowerShellSE.HelpContentModel model,HelpInfo help){
                this.Model=model;
                this.Help=help;
            }
            internal void Invoke(){
                Model.UpdateCollection(Help);
            }
        }
        /// <summary>
        /// Hands UpdateCollection for one help entry to DispatcherInvoke at Normal priority, then
        /// returns the empty async result.
        /// </summary>
        [Serializable]
        internal class UpdateCollectionAsync:FSharpFunc<Unit,FSharpAsync<Unit>>{
            public PowerShellSE.HelpContentModel Model;
            public HelpInfo Help;
            internal UpdateCollectionAsync(PowerShellSE.HelpContentModel model,HelpInfo help){
                this.Model=model;
                this.Help=help;
            }
            public override FSharpAsync<Unit> Invoke(Unit unitVar){
                DispatcherInvoke(DispatcherPriority.Normal,new Action(new UpdateCollectionAction(Model,Help).Invoke),false);
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }
        /// <summary>
        /// Loop body for each filtered entry. The token is tested when Invoke is called, before the
        /// async is built, so a cancelled search throws OperationCanceledException, ends the For
        /// loop and is absorbed by ExceptionHandler; otherwise Zero is combined with a delayed
        /// UpdateCollectionAsync.
        /// </summary>
        [Serializable]
        internal class HelpInfoAsync:FSharpFunc<HelpInfo,FSharpAsync<Unit>>{
            public PowerShellSE.HelpContentModel Model;
            public CancellationToken Token;
            internal HelpInfoAsync(PowerShellSE.HelpContentModel model,CancellationToken token){
                this.Model=model;
                this.Token=token;
            }
            public override FSharpAsync<Unit> Invoke(HelpInfo help){
                FSharpAsyncBuilder defaultAsyncBuilder = ExtraTopLevelOperators.DefaultAsyncBuilder;
                FSharpAsync<Unit> value;
                if(Token.IsCancellationRequested){
                    throw new OperationCanceledException();
                }else{
                    value=ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                return defaultAsyncBuilder.Combine<Unit>(value,ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new UpdateCollectionAsync(Model,help)));
            }
        }
        /// <summary>
        /// Filters Posh.AllHelpIndex.Values lazily with the model's filter and runs HelpInfoAsync
        /// over each result in turn, passing along the token it receives.
        /// </summary>
        [Serializable]
        internal class TokenSearchAsync:FSharpFunc<CancellationToken,FSharpAsync<Unit>>{
            public PowerShellSE.HelpContentModel Model;
            internal TokenSearchAsync(PowerShellSE.HelpContentModel model){
                this.Model=model;
            }
            public override FSharpAsync<Unit> Invoke(CancellationToken token){
                IEnumerable<HelpInfo> helps=Posh.AllHelpIndex.Values.Where(new HelpIndexFilter(Model).Invoke);
                return ExtraTopLevelOperators.DefaultAsyncBuilder.For<HelpInfo>(helps,new HelpInfoAsync(Model,token));
            }
        }
        /// <summary>
        /// Binds FSharpAsync.CancellationToken, the token of the running async computation, into
        /// TokenSearchAsync, so the search sees cancellation of whatever started it.
        /// </summary>
        [Serializable]
        internal class BindTokenAsync:FSharpFunc<Unit,FSharpAsync<Unit>>{
            public PowerShellSE.HelpContentModel Model;
            internal BindTokenAsync(PowerShellSE.HelpContentModel model){
                this.Model=model;
            }
            public override FSharpAsync<Unit> Invoke(Unit unitVar){
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind<CancellationToken,Unit>(FSharpAsync.CancellationToken,new TokenSearchAsync(Model));
            }
        }
        /// <summary>
        /// Handler for the try-with around the search: OperationCanceledException completes without
        /// logging, any other exception is logged at Warning level and also swallowed, so the
        /// clearing step that follows still runs.
        /// </summary>
        [Serializable]
        internal class ExceptionHandler:FSharpFunc<Exception,FSharpAsync<Unit>>{
            internal ExceptionHandler(){}
            public override FSharpAsync<Unit> Invoke(Exception exception){
                if(exception is OperationCanceledException){
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }else{
                    LogException(exception,TraceLevel.Warning,null);
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
            }
        }
        [Serializable]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class ClearSearchProgressAction{
            public PowerShellSE.HelpContentModel Model;
            public ClearSearchProgressAction(PowerShellSE.HelpContentModel model){
                this.Model=model;
            }
            internal void Invoke(){
                HelpContentModel self=Model.@this.contents;
                CheckThis<HelpContentModel>(self).SearchInProgress=false;
            }
        }
        /// <summary>
        /// Hands ClearSearchProgressAction to DispatcherInvoke at Normal priority once the search
        /// step has finished.
        /// </summary>
        [Serializable]
        internal class DispatchClearAsync:FSharpFunc<Unit,FSharpAsync<Unit>>{
            public PowerShellSE.HelpContentModel Model;
            internal DispatchClearAsync(PowerShellSE.HelpContentModel model){
                this.Model=model;
            }
            public override FSharpAsync<Unit> Invoke(Unit unitVar){
                DispatcherInvoke(DispatcherPriority.Normal,new Action(new ClearSearchProgressAction(Model).Invoke),false);
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }
        /// <summary>
        /// Body of the using block: Combine runs DispatchClearAsync after the TryWith, so the flag
        /// is cleared after normal completion and after a handled exception alike; the scope
        /// argument is not used here.
        /// </summary>
        [Serializable]
        internal class UsingScopeAsync:FSharpFunc<IDisposable,FSharpAsync<Unit>>{
            public PowerShellSE.HelpContentModel Model;
            internal UsingScopeAsync(PowerShellSE.HelpContentModel model){
                this.Model=model;
            }
            public override FSharpAsync<Unit> Invoke(IDisposable scope){
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Combine<Unit>(ExtraTopLevelOperators.DefaultAsyncBuilder.TryWith<Unit>(ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new BindTokenAsync(Model)),new ExceptionHandler()),ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new DispatchClearAsync(Model)));
            }
        }
        /// <summary>
        /// The log scope is created when this step is invoked, and Using disposes it once the
        /// UsingScopeAsync computation ends.
        /// </summary>
        [Serializable]
        internal class LoggedScopeAsync:FSharpFunc<Unit,FSharpAsync<Unit>>{
            public PowerShellSE.HelpContentModel Model;
            internal LoggedScopeAsync(PowerShellSE.HelpContentModel model){
                this.Model=model;
            }
            public override FSharpAsync<Unit> Invoke(Unit unitVar){
                IDisposable computation=Logger.Instance.LogScope();
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Using<IDisposable,Unit>(computation,new UsingScopeAsync(Model));
            }
        }
        /// <summary>
        /// Matches an extension whose Name equals the help entry's Command.ModuleName, ignoring
        /// case.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class ExtensionModuleMatch{
            public HelpInfo item;
            public ExtensionModuleMatch(HelpInfo item){
                this.item=item;
            }
            internal bool Invoke(ExtensionInfo extension){
                return string.Compare(item.Command.ModuleName,extension.Name,StringComparison.OrdinalIgnoreCase)==0;
            }
        }
        /// <summary>
        /// Same case-insensitive module-name test as ExtensionModuleMatch, against a plain string.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class ModuleNameMatch{
            public HelpInfo item;
            public ModuleNameMatch(HelpInfo item){
                this.item=item;
            }
            internal bool Invoke(string arg){
                string moduleName = item.Command.ModuleName;
                return string.Compare(moduleName,arg,StringComparison.OrdinalIgnoreCase)==0;
            }
        }
    }
}
