/*
 * Checks the completion, signature-help and tool-tip providers against a real PowerShell runspace.
 * A static runspace is opened once and seeds the provider's command list with three cmdlets and an
 * empty help index. For PowerShell buffers, Buffer also makes the classifier and runs its parse
 * and definition step synchronously, so providers find tokens and definitions ready. Complete asks
 * a PowerShell completion provider for items at the end of the text and returns their insertion
 * texts. Some tests add to shared state (the command list, the type tree), which later tests see.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Threading;
using Microsoft.FSharp.Core;
using Microsoft.VisualStudio.AssetSystem;
using Microsoft.VisualStudio.Language.Intellisense;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Classification;
using Microsoft.VisualStudio.Utilities;
using Xunit;

namespace PowerShellSE.Tests
{
    public class CompletionTests
    {
        /// <summary>
        /// Opened once for the whole class; its initializer also fills the command list that the
        /// completion tests rely on.
        /// </summary>
        static readonly Runspace Runspace = OpenRunspace();

        // The provider's command list, as its index fills it.
        static Runspace OpenRunspace()
        {
            var rs = RunspaceFactory.CreateRunspace();
            rs.Open();
            // Only these three cmdlets are seeded, so "Get-C" yields exactly three names.
            Provider.Posh._allCommands = new[] { "Get-ChildItem", "Get-Content", "Get-Command" }.ToDictionary(
                n => new CommandKey(n), n => rs.SessionStateProxy.InvokeCommand.GetCommand(n, CommandTypes.Cmdlet));
            // The help index is empty, so no command has a help entry in these tests.
            Provider.Posh._allHelpIndex = new Dictionary<CommandKey, HelpInfo>();
            return rs;
        }

        static ITextBuffer Buffer(string text, string contentType = "PowerShell")
        {
            // The registry returns the existing type when the name is taken, so this can run for
            // every buffer. Null display and base names give a type named after itself and derived
            // from "text".
            var type = AssetHost.GetService<IContentTypeRegistry>().AddContentType(contentType, null, null);
            var buffer = AssetHost.GetService<ITextBufferFactory>().CreateTextBuffer(text, type);
            if (contentType == "PowerShell")
            {
                // The classifier the view factory asks for; the parse that its background step runs is driven here (it ends on WPF's dispatcher).
                var classifier = (Ps1Classifier)new ClassifierProvider().GetClassifier(buffer);
                // Parses the text and applies its definitions at once, with no cancellation,
                // instead of waiting for the classifier's background step.
                Assets.ClassifierWorkflows.ParseAndApplyDefinitions(classifier, text, CancellationToken.None, CancellationToken.None, new FSharpRef<Collection<PSParseError>>(null), null);
            }
            return buffer;
        }

        static List<string> Complete(string text)
        {
            // Reading the static field makes sure its initializer has run, so the command list is
            // filled before any completion.
            Assert.NotNull(Runspace);
            var provider = new Ps1Completion.Ps1CompletionProvider(Buffer(text));
            return provider.GetCompletions(text.Length).Select(c => c.InsertionText).ToList();
        }

        [Fact]
        public void CommandNamesComeFromTheProvidersCommandList()
        {
            // The three names come back sorted, not in the order they were seeded.
            Assert.Equal(new[] { "Get-ChildItem", "Get-Command", "Get-Content" }, Complete("Get-C"));
        }

        [Fact]
        public void ParametersOfTheCommandIncludeTheCommonOnes()
        {
            Assert.Contains("-Recurse", Complete("Get-ChildItem -Re"));
            // -Verbose is a common parameter, not one that Get-ChildItem declares; a command
            // outside the list gets no parameters.
            Assert.Contains("-Verbose", Complete("Get-ChildItem -Verb"));
            Assert.Empty(Complete("Get-Nothing -Re"));
        }

        [Fact]
        public void ParametersOfAFunctionWithoutCmdletBindingIncludeTheCommonOnes()
        {
            using (var ps = PowerShell.Create())
            {
                ps.Runspace = Runspace;
                // The function is defined in the shared runspace, then added to the command list
                // by hand.
                ps.AddScript("function Get-Widget { param([string]$Name, [int]$Size) }").Invoke();
            }
            Provider.Posh._allCommands[new CommandKey("Get-Widget")] = Runspace.SessionStateProxy.InvokeCommand.GetCommand("Get-Widget", CommandTypes.Function);
            var items = Complete("Get-Widget -");
            Assert.Contains("-Name", items);
            Assert.Contains("-Size", items);
            // A plain param block has no CmdletBinding, yet the common parameters are offered
            // along with its own.
            Assert.Contains("-Verbose", items);
        }

        [Fact]
        public void VariablesOfTheScriptAreOffered()
        {
            // Items are variable names without the dollar sign, found from the assignment earlier
            // in the text.
            Assert.Contains("abc", Complete("$abc = 1; $ab"));
            // A bare $ is no variable token.
            Assert.Contains("abc", Complete("$abc = 1\n$"));
        }

        [Fact]
        public void FunctionsAndVariablesOfDotSourcedFilesAreOffered()
        {
            // The dot-sourced file sits in a new temporary folder, and its full path follows ". "
            // in the script.
            string file = Path.Combine(Directory.CreateTempSubdirectory().FullName, "lib.ps1");
            File.WriteAllText(file, "function Get-Library { $libraryPath = 1 }");
            Assert.Contains("Get-Library", Complete(". " + file + "\nGet-Lib"));
            // A variable assigned inside a function of the dot-sourced file is offered as well.
            Assert.Contains("libraryPath", Complete(". " + file + "\n$libr"));
        }

        [Fact]
        public void CompletionAfterAnEditReadsTheEditedText()
        {
            // The edit starts the classifier's background parse, which has not run when the key asks for completion.
            var buffer = Buffer("Get-ChildItem");
            // The two inserted characters are not yet in the classifier's tokens, so the provider
            // has to read the current snapshot to see the "-" after the command.
            buffer.Insert(buffer.CurrentSnapshot.Length, " -");
            var items = new Ps1Completion.Ps1CompletionProvider(buffer).GetCompletions(buffer.CurrentSnapshot.Length).Select(c => c.InsertionText);
            Assert.Contains("-Recurse", items);
        }

        [Fact]
        public void APathThatDoesNotExistOffersNothing()
        {
            // A single colon is not the static member operator, and a path under a folder that
            // does not exist has no children.
            Assert.Empty(Complete("[Math]:"));
            Assert.Empty(Complete("Get-Content " + Path.Combine(Path.GetTempPath(), "no-such-dir", "al")));
        }

        [Fact]
        public void StaticAndInstanceMembers()
        {
            Assert.Contains("Empty", Complete("[string]::Emp"));
            // The members are those of the string literal before the dot.
            Assert.Contains("Length", Complete("$x = 'abc'; 'abc'.Len"));
            // A member after a static one: the members of its type.
            Assert.Contains("CompareTo", Complete("[Math]::PI.Comp"));
            // An array type: the members of Array.
            Assert.Contains("Resize", Complete("[int[]]::Res"));
        }

        [Fact]
        public void TypeNamesComeFromTheTreeOfLoadedTypes()
        {
            // Builds the tree of loaded types first; the tree is shared, so what it holds carries
            // over to other tests.
            Ps1Completion.UpdateCompletionTree();
            var buffer = Buffer("[System.Text.StringBui");
            var items = new Ps1Completion.Ps1CompletionProvider(buffer).GetCompletions(buffer.CurrentSnapshot.Length);
            // Exactly one item shows the short name, and it inserts the full name with its
            // namespace.
            var item = Assert.Single(items, c => c.DisplayText == "StringBuilder");
            Assert.Equal("System.Text.StringBuilder", item.InsertionText);
        }

        [Fact]
        public void PathsAreTheChildrenOfTheTypedContainer()
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            File.WriteAllText(Path.Combine(dir, "alpha.txt"), "");
            // Only the file name is inserted, not the folder typed before it.
            Assert.Equal(new[] { "alpha.txt" }, Complete("Get-Content " + dir + "/al"));
        }

        [Fact]
        public void XmlOffersTheDocumentsElementAndAttributeNames()
        {
            string text = "<root><item key=\"1\"/><it";
            var provider = new XmlCompletion.XmlCompletionProvider(Buffer(text, "Xml"));
            // Names come from the document's own text: "it" gives the element "item" seen earlier,
            // and "k" inside that element's tag gives its attribute "key". "root" matches neither
            // prefix.
            Assert.Equal(new[] { "item" }, provider.GetCompletions(text.Length).Select(c => c.InsertionText));
            text = "<root><item key=\"1\"/><item k";
            provider = new XmlCompletion.XmlCompletionProvider(Buffer(text, "Xml"));
            Assert.Equal(new[] { "key" }, provider.GetCompletions(text.Length).Select(c => c.InsertionText));
        }

        [Fact]
        public void XamlOffersTheElementTypesWithoutAPowerShellCompletionBefore()
        {
            // The type tree is the program's one, which other tests fill: emptied here, so that only the XAML provider's
            // first request can fill it. WPF does not load in the tests: a type of the loaded assemblies stands for Button.
            var tree = Ps1Completion.GetCompletionTree();
            lock (tree)
            {
                tree.Clear();
                Lib.TypesDic.Clear();
            }
            string text = "<StackPanel>\n<StringBui";
            var provider = new XmlCompletion.XamlCompletionProvider(Buffer(text, "Xaml"));
            // The XAML provider fills the emptied tree itself on this first request, so
            // StringBuilder is found by its short name inside the StackPanel element.
            Assert.Contains("StringBuilder", provider.GetCompletions(text.Length).Select(c => c.InsertionText));
        }

        [Fact]
        public void SignaturesAreTheMethodsOverloads()
        {
            string text = "[Math]::Round(";
            var signatures = new Ps1Completion.Ps1SignatureHelpProvider(Buffer(text)).GetSignatures(text.Length);
            // Math.Round has several overloads, and each one gives a signature.
            Assert.True(signatures.Count > 1);
            // Overloads return either Double or Decimal, so Decimal is mapped to Double before the
            // prefix check.
            Assert.All(signatures, s => Assert.StartsWith("Double Round(", s.Content.Replace("Decimal", "Double")));
            // At least one overload takes two arguments, and each parameter points back to the
            // signature it belongs to.
            Assert.Contains(signatures, s => s.Parameters.Count == 2 && s.Parameters[0].Signature == s);
            // Inside an unclosed array argument: still the method's overloads.
            text = "[Math]::Round(@(1";
            Assert.Equal(signatures.Count, new Ps1Completion.Ps1SignatureHelpProvider(Buffer(text)).GetSignatures(text.Length).Count);
        }

        [Fact]
        public void ToolTipsOfACommandAndAKeyword()
        {
            // Makes sure the static runspace, and with it the seeded command list, exists before
            // the buffer is parsed.
            Assert.NotNull(Runspace);
            string text = "foreach ($f in Get-ChildItem) { }";
            var buffer = Buffer(text);
            // The classifier provider called in Buffer left the classifier on the buffer's
            // properties under this name.
            var classifier = (Lib.IPs1Classifier)buffer.Properties.GetProperty<IClassifier>(Lib.ClassifierPropertyName);
            // Offset 16 lies inside "Get-ChildItem", which starts at 15 after "foreach ($f in ".
            // Its tool tip is the command type followed by the name.
            Assert.Equal("Cmdlet Get-ChildItem", ToolTip.GetToolTipString(classifier.GetTokenAt(16), buffer, classifier));
            // Offset 0 is the keyword; its tip is the keyword, a line break, then a description.
            Assert.StartsWith("foreach\nRuns the statement block once for each item", ToolTip.GetToolTipString(classifier.GetTokenAt(0), buffer, classifier));
        }
    }
}
