using System.IO;
using System.Linq;
using System.Net;
using MailSender;
using Xunit;

namespace SesamWind.Tests
{
    public class MailTests
    {
        // P21: the notice at the end of a run reaches the mail server the settings name.
        [Fact]
        public void NoticeIsSentToTheReceiverAndAnEmptyReceiverGivesTheError()
        {
            var folder = TestFolder.Create();
            using (var server = new SmtpServer.SmtpServer(2525, folder))
            {
                // The stand-in shows a self-signed certificate: this test's process trusts it.
                ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, errors) =>
                    certificate.GetCertHashString() == server.Certificate.GetCertHashString();
                try
                {
                    Assert.Equal("Mail sent to: someone@example.com", GMail.Send("someone@example.com", "All 2 combinations are done."));
                    var mail = File.ReadAllText(Directory.GetFiles(folder).Single());
                    Assert.Contains("X-Envelope-To: <someone@example.com>", mail);
                    Assert.Contains("Subject: FatigueManager", mail);
                    Assert.Contains("All 2 combinations are done.", mail);

                    Assert.StartsWith("Exception in mail sending: System.ArgumentException", GMail.Send("", "text"));
                    Assert.Single(Directory.GetFiles(folder));
                }
                finally
                {
                    ServicePointManager.ServerCertificateValidationCallback = null;
                }
            }
        }
    }
}
