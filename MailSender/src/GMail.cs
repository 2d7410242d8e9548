using System;
using System.Configuration;
using System.Net;
using System.Net.Mail;

namespace MailSender {
    public class GMail
    {
        /// <summary>
        /// Never throws: every failure, including a null or malformed receiver, comes back as a
        /// message string, so callers must inspect the text to tell success from error.
        /// </summary>
        public static string Send(string receiver, string message)
        {
            try
            {
                MailMessage mail = new MailMessage()
                {
                    From = new MailAddress("notifications@sender.example"),
                };
                mail.To.Add(receiver);
                mail.Subject = "FatigueManager";
                mail.Body = message;
                mail.IsBodyHtml = false;

                // Port 587 with EnableSsl uses STARTTLS; the connection begins in plain text and
                // upgrades before credentials are sent. The settings SmtpHost, SmtpPort and
                // SmtpEnableSsl of the program's configuration point the mail at another server.
                SmtpClient client = new SmtpClient()
                {
                    Credentials = new NetworkCredential("notifications@sender.example", "YOUR_PASSWORD"),
                    Port = int.Parse(ConfigurationManager.AppSettings["SmtpPort"] ?? "587"),
                    Host = ConfigurationManager.AppSettings["SmtpHost"] ?? "smtp.gmail.com",
                    EnableSsl = bool.Parse(ConfigurationManager.AppSettings["SmtpEnableSsl"] ?? "true"),
                    DeliveryMethod = SmtpDeliveryMethod.Network
                };
                client.Send(mail);
                return string.Format("Mail sent to: {0}", receiver);
            }
            catch (Exception ex)
            {
                // Formats the whole exception, stack trace included, into the returned text.
                return string.Format("Exception in mail sending: {0}", ex);
            }
        }
    }
}
