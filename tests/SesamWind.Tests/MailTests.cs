using System.IO;
using System.Linq;
using MailSender;
using Xunit;

namespace SesamWind.Tests
{
    public class MailTests
    {
        // The notice at the end of a run reaches the mail server the settings name, as they configure it.
        [Fact]
        public void NoticeIsSentToTheReceiverAndAnEmptyReceiverGivesTheError()
        {
            var folder = TestFolder.Create();
            using (new SmtpServer.SmtpServer(2525, folder))
            {
                Assert.Equal("Mail sent to: someone@example.com", GMail.Send("someone@example.com", "All 2 combinations are done."));
                var mail = File.ReadAllText(Directory.GetFiles(folder).Single());
                Assert.Contains("X-Envelope-To: <someone@example.com>", mail);
                Assert.Contains("Subject: FatigueManager", mail);
                Assert.Contains("All 2 combinations are done.", mail);

                Assert.StartsWith("Exception in mail sending: System.ArgumentException", GMail.Send("", "text"));
                Assert.Single(Directory.GetFiles(folder));
            }
        }
    }
}
