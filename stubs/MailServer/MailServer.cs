// Stands in for the mail (SMTP) server that the feedback window sends through: a receiver on this machine that
// speaks enough SMTP for System.Net.Mail.SmtpClient (EHLO advertising AUTH LOGIN, the login, which it accepts,
// MAIL FROM, RCPT TO, DATA, QUIT) and keeps each message it receives (sender, recipients, text), printing it as
// the player prints the log.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class MailServer
{
    public readonly List<MailMessage> Received = new List<MailMessage>();
    TcpListener listener;

    public static MailServer Start(string host, int port)
    {
        var server = new MailServer { listener = new TcpListener(IPAddress.Parse(host), port) };
        server.listener.Start();
        new Thread(server.Accept) { IsBackground = true }.Start();
        return server;
    }

    public void Stop() { listener.Stop(); }

    void Accept()
    {
        try
        {
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => { try { Serve(client); } catch (IOException) { } }) { IsBackground = true }.Start();
            }
        }
        catch (SocketException) { }
        catch (ObjectDisposedException) { }
    }

    void Serve(TcpClient client)
    {
        using (client)
        {
            var reader = new StreamReader(client.GetStream(), Encoding.ASCII);
            var writer = new StreamWriter(client.GetStream(), Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" };
            writer.WriteLine("220 localhost SMTP");
            string from = null;
            var to = new List<string>();
            for (string line; (line = reader.ReadLine()) != null; )
            {
                // A command not matched below gets 250 OK, where an SMTP server answers a command
                // it does not know with 500 or 502.
                string command = line.ToUpperInvariant();
                if (command.StartsWith("EHLO"))
                {
                    writer.WriteLine("250-localhost");
                    writer.WriteLine("250 AUTH LOGIN");
                }
                else if (command.StartsWith("AUTH LOGIN"))
                {
                    writer.WriteLine("334 VXNlcm5hbWU6");
                    reader.ReadLine();
                    writer.WriteLine("334 UGFzc3dvcmQ6");
                    reader.ReadLine();
                    writer.WriteLine("235 Authenticated");
                }
                else if (command.StartsWith("MAIL FROM:"))
                {
                    from = Address(line);
                    to.Clear();
                    writer.WriteLine("250 OK");
                }
                else if (command.StartsWith("RCPT TO:"))
                {
                    // RCPT TO is taken even before any MAIL FROM, which an SMTP server refuses
                    // with 503 for a bad sequence of commands.
                    to.Add(Address(line));
                    writer.WriteLine("250 OK");
                }
                else if (command == "DATA")
                {
                    writer.WriteLine("354 End data with <CR><LF>.<CR><LF>");
                    Keep(from, to, reader);
                    writer.WriteLine("250 OK");
                }
                else if (command == "QUIT")
                {
                    writer.WriteLine("221 Bye");
                    break;
                }
                else writer.WriteLine("250 OK");
            }
        }
    }

    static string Address(string line) { return line.Substring(line.IndexOf(':') + 1).Trim().Trim('<', '>'); }

    // The headers end at the first empty line; the text after them comes in base64 when it goes beyond ASCII.
    void Keep(string from, List<string> to, StreamReader reader)
    {
        bool base64 = false;
        string line;
        while (!string.IsNullOrEmpty(line = reader.ReadLine()))
            base64 |= line.ToLowerInvariant() == "content-transfer-encoding: base64";
        var lines = new List<string>();
        while ((line = reader.ReadLine()) != null && line != ".")
            lines.Add(line.StartsWith("..") ? line.Substring(1) : line);
        string text = base64 ? Encoding.UTF8.GetString(Convert.FromBase64String(string.Concat(lines))) : string.Join("\r\n", lines);
        // Only the sender, recipients and body are kept: the subject and all other headers are
        // read past and dropped, unlike a server that stores the whole message.
        var mail = new MailMessage(from, string.Join(",", to)) { Body = text };
        lock (Received) Received.Add(mail);
        Console.WriteLine("mail from " + mail.From + " to " + mail.To + ": " + text);
    }
}
