using RainFlowAnalysis;
using Xunit;

namespace SesamWind.Tests
{
    public class LicenceTests
    {
        // P1: the start checks the licence; the stand-in licence server refuses, and the
        // program gets false with the handler's message.
        [Fact]
        public void HasAnalysisIsRefusedWithTheHandlersMessage()
        {
            string message;
            Assert.False(Analyzer.HasAnalysis(out message));
            Assert.Contains("No licence server answered", message);
        }
    }
}
