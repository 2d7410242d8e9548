// Stand-in for the mail server the program's e-mail notice goes to (MailSender GMail.Send). No mail
// server can be reached from these machines, so this small SMTP server listens on 127.0.0.1,
// speaks the commands SmtpClient sends without TLS (EHLO, AUTH LOGIN, MAIL, RCPT, DATA, QUIT)
// and stores each message it receives as a .eml file in a folder.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SmtpServer
{
    public sealed class SmtpServer : IDisposable
    {
        private readonly TcpListener _listener;
        private readonly string _mailFolder;

        public int Port { get { return ((IPEndPoint)_listener.LocalEndpoint).Port; } }

        public SmtpServer(int port, string mailFolder)
        {
            _mailFolder = mailFolder;
            Directory.CreateDirectory(mailFolder);
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    var client = _listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
                // The listener was stopped.
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                var stream = client.GetStream();
                var reader = new StreamReader(stream, Encoding.ASCII);
                var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
                writer.WriteLine("220 localhost SMTP stand-in");
                string from = null;
                var to = new StringBuilder();
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    var command = line.Length < 4 ? line.ToUpperInvariant() : line.Substring(0, 4).ToUpperInvariant();
                    if (command == "EHLO" || command == "HELO")
                    {
                        writer.WriteLine("250-localhost\r\n250 AUTH LOGIN PLAIN");
                    }
                    else if (command == "AUTH")
                    {
                        // LOGIN asks for the user name and the password in turn; any account is taken.
                        if (line.ToUpperInvariant().StartsWith("AUTH LOGIN") && line.Trim().Length == 10)
                        {
                            writer.WriteLine("334 VXNlcm5hbWU6");
                            reader.ReadLine();
                        }
                        if (line.ToUpperInvariant().StartsWith("AUTH LOGIN"))
                        {
                            writer.WriteLine("334 UGFzc3dvcmQ6");
                            reader.ReadLine();
                        }
                        writer.WriteLine("235 Authenticated");
                    }
                    else if (command == "MAIL")
                    {
                        from = line.Substring(line.IndexOf(':') + 1).Trim();
                        to.Clear();
                        writer.WriteLine("250 OK");
                    }
                    else if (command == "RCPT")
                    {
                        to.Append(line.Substring(line.IndexOf(':') + 1).Trim()).Append(' ');
                        writer.WriteLine("250 OK");
                    }
                    else if (command == "DATA")
                    {
                        writer.WriteLine("354 End data with <CR><LF>.<CR><LF>");
                        var message = new StringBuilder();
                        message.AppendLine("X-Envelope-From: " + from);
                        message.AppendLine("X-Envelope-To: " + to.ToString().Trim());
                        while ((line = reader.ReadLine()) != null && line != ".")
                        {
                            message.AppendLine(line.StartsWith("..") ? line.Substring(1) : line);
                        }
                        File.WriteAllText(Path.Combine(_mailFolder, Guid.NewGuid().ToString("N") + ".eml"), message.ToString());
                        writer.WriteLine("250 OK message stored");
                    }
                    else if (command == "QUIT")
                    {
                        writer.WriteLine("221 Bye");
                        return;
                    }
                    else
                    {
                        writer.WriteLine("250 OK");
                    }
                }
            }
        }

        public void Dispose()
        {
            _listener.Stop();
        }
    }
}
