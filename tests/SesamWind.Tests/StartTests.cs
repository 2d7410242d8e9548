using CmdArguments;
using RainFlowAnalysis;
using Xunit;

namespace SesamWind.Tests
{
    public class StartTests
    {
        // The start checks the licence; the stand-in licence server refuses, and the
        // program gets false with the handler's message.
        [Fact]
        public void HasAnalysisIsRefusedWithTheHandlersMessage()
        {
            string message;
            Assert.False(Analyzer.HasAnalysis(out message));
            Assert.Contains("No licence server answered", message);
        }

        // The command-line modes App reads.
        [Fact]
        public void GuiModeTakesUpToTwoArgumentsAndBatchModeThreeOrMore()
        {
            Assert.True(Parse.IsGuiMode(new string[0]));
            Assert.True(Parse.IsGuiMode(new[] { "/NEW", @"C:\ws\ws.xml" }));
            Assert.False(Parse.IsGuiMode(new[] { @"C:\ws\ws.xml", "4", "1" }));

            var batch = new[] { @"C:\ws\ws.xml", "4", "1", "report.txt" };
            Assert.Equal(@"C:\ws\ws.xml", Parse.GetWorkspaceFile(batch));
            Assert.Equal(4, Parse.HowManyInParallel(batch));
            Assert.True(Parse.ShallAnalyseOnlySelected(batch));
            Assert.True(Parse.ShallProduceFatigueReport(batch));
            Assert.Equal("report.txt", Parse.GetReportFileName(batch));
            Assert.False(Parse.ShallRunBHawC(batch));
        }

        [Fact]
        public void BHawCRunProducesNoReportAndBadCountsFallBackToOne()
        {
            var bhawc = new[] { "ws.XML", "x", "0", "/bhawc" };
            Assert.True(Parse.ShallRunBHawC(bhawc));
            Assert.False(Parse.ShallProduceFatigueReport(bhawc));
            Assert.Equal(string.Empty, Parse.GetReportFileName(bhawc));
            Assert.Equal(1, Parse.HowManyInParallel(bhawc));
            Assert.False(Parse.ShallAnalyseOnlySelected(bhawc));
            Assert.Equal(string.Empty, Parse.GetWorkspaceFile(new[] { "folder" }));
        }

        [Fact]
        public void NewOldAndHelpSwitches()
        {
            Assert.True(Parse.ShallStartNewWorkspaceInGuiMode(new[] { "/new", "ws.xml" }));
            Assert.False(Parse.ShallStartExistingWorkspaceInGuiMode(new[] { "/new", "ws.xml" }));
            Assert.True(Parse.ShallStartExistingWorkspaceInGuiMode(new[] { "/OLD", "ws.xml" }));
            Assert.True(Parse.ShallShowHelpText(new[] { "/HELP" }));
            Assert.True(Parse.ShallShowHelpText(new[] { "/?" }));
            Assert.False(Parse.ShallShowHelpText(new[] { "ws.xml" }));
        }
    }
}
