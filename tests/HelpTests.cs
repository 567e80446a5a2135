/*
 * Checks the help search filter, the grouping of found topics by module and the topic list of the
 * not-found page, using HelpInfo topics built in memory. Search writes its options to the shared
 * Settings before it makes a model, so a model filters by whatever was last written there.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace PowerShellSE.Tests
{
    public class HelpTests
    {
        /// <summary>
        /// Builds a Cmdlet topic whose Params map each given name to a HelpParam with an empty
        /// description; a repeated parameter name would make ToDictionary throw.
        /// </summary>
        static HelpInfo Topic(string name, string module = null, string synopsis = "", params string[] parameters)
        {
            return new HelpInfo(new CommandKey(name, module), HelpCategory.Cmdlet, synopsis, parameters.ToDictionary(p => p, p => new HelpParam(p, string.Empty)));
        }

        /// <summary>
        /// Content search and case matching are switched off, so only the name and the chosen
        /// fields are compared, without regard to case.
        /// </summary>
        static HelpContentModel Search(string text, bool inSynopsis, bool inParameters)
        {
            Settings.SetProperty(Settings.Property.SearchInSynopsis, inSynopsis);
            Settings.SetProperty(Settings.Property.SearchInParameters, inParameters);
            Settings.SetProperty(Settings.Property.SearchInContent, false);
            Settings.SetProperty(Settings.Property.MatchCase, false);
            return new HelpContentModel { _request = text };
        }

        [Fact]
        public void TheSearchFindsTheTextInTheNameAndInTheSynopsisAndParametersWhenSet()
        {
            HelpInfo process = Topic("Get-Process", null, "Gets the processes.", "Name", "ComputerName");
            Assert.True(Search("process", false, false).HelpIndexFilterFunc(process));
            Assert.True(Search("", false, false).HelpIndexFilterFunc(process));
            // "gets the" is only in the synopsis, so it matches once synopsis search is on;
            // "computer" is only in the parameter ComputerName, so only parameter search finds it.
            Assert.False(Search("gets the", false, false).HelpIndexFilterFunc(process));
            Assert.True(Search("gets the", true, false).HelpIndexFilterFunc(process));
            Assert.False(Search("computer", true, false).HelpIndexFilterFunc(process));
            Assert.True(Search("computer", false, true).HelpIndexFilterFunc(process));
        }

        [Fact]
        public void FoundTopicsAreGroupedByModuleWhenSet()
        {
            HelpContentModel model = Search("", false, false);
            Settings.SetProperty(Settings.Property.GroupByModule, true);
            model.UpdateCollection(Topic("Get-Item", "Management"));
            model.UpdateCollection(Topic("Get-Host"));
            // "management" differs from "Management" only in case and is expected in the same
            // group, which keeps the first spelling; the topic with no module is expected under
            // "Built-in".
            model.UpdateCollection(Topic("Set-Item", "management"));
            Settings.SetProperty(Settings.Property.GroupByModule, false);
            // Added after grouping is switched off, this topic counts among the four Items but
            // makes no "Utility" group.
            model.UpdateCollection(Topic("Get-Date", "Utility"));

            Assert.Equal(4, model.Items.Count);
            Assert.Equal(new[] { "Management", "Built-in" }, model.LoadedExtensions.Select(e => e.Name));
            Assert.Equal(new[] { "Get-Item", "Set-Item" }, model.LoadedExtensions[0].Items.Select(h => h.Name));
        }

        [Fact]
        public void TheNotFoundPageListsTheTopicsWithTheNounOrTheText()
        {
            List<HelpInfo> index = new[] { "Set-Item", "Get-ChildItem", "Get-Process", "Get-Item" }.Select(n => Topic(n)).ToList();
            // For "Remove-Item" the noun "Item" picks the three topics containing it, expected in
            // name order rather than index order; "Proc" has no noun part and finds Get-Process by
            // its text.
            Assert.Equal(new[] { "Get-ChildItem", "Get-Item", "Set-Item" }, Documents.NotFoundTopics("Remove-Item", index).Select(h => h.Name));
            Assert.Equal(new[] { "Get-Process" }, Documents.NotFoundTopics("Proc", index).Select(h => h.Name));
        }
    }
}
