using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using MailKit;
using MailKit.Net.Imap;
using MimeKit;
using SelroNix.GoogleApps.GMailBackup.MainLogic.Configurations;

/// <summary>
/// The IMAP stand-in (stubs/dovecot), started once per test run on a free loopback port; each test
/// gets a mailbox of its own, and the settings' ImapEndPoint points at it.
/// </summary>
static class Dovecot
{
    public const string Password = "secret";
    static string s_dir;
    static int s_port;

    static void Script(string args)
    {
        string script = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/dovecot/dovecot.sh"));
        var start = new ProcessStartInfo("bash", "\"" + script + "\" " + args) { UseShellExecute = false };
        using (Process p = Process.Start(start))
        {
            p.WaitForExit();
            if (p.ExitCode != 0)
                throw new InvalidOperationException("dovecot.sh " + args + " failed");
        }
    }

    public static Configuration Configuration()
    {
        Configuration config = TestArchive.Configuration();
        if (s_dir == null)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string dir = Path.Combine(Path.GetTempPath(), "dovecot-" + port);
            // The sign-in stand-in (tests/App.config) checks the XOAUTH2 access tokens.
            var settings = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None).AppSettings.Settings;
            Environment.SetEnvironmentVariable("SIGNIN_URL", settings["OAuthBaseUrl"].Value);
            Script("start \"" + dir + "\" " + port);
            EventHandler stop = (o, e) => Script("stop \"" + dir + "\"");
            AppDomain.CurrentDomain.DomainUnload += stop;
            AppDomain.CurrentDomain.ProcessExit += stop;
            s_dir = dir;
            s_port = port;
        }
        config.ImapEndPoint.Host = "127.0.0.1";
        config.ImapEndPoint.Port = s_port;
        config.ImapEndPoint.UseSSL = false;
        return config;
    }

    /// <summary>A new account with the password, its mailbox filled by IMAP APPEND: folder name, then messages.</summary>
    public static string Mailbox(string user, params object[] folders)
    {
        Configuration();
        File.AppendAllText(Path.Combine(s_dir, "users"), user + ":{PLAIN}" + Password + "::::::\n");
        // dovecot looks at the users file again only in a later second than its last look.
        System.Threading.Thread.Sleep(1050 - DateTime.Now.Millisecond);
        Append(user, folders);
        return user;
    }

    public static void Append(string user, params object[] folders)
    {
        using (ImapClient client = Client(user))
        {
            Append(client, folders);
            client.Disconnect(true);
        }
    }

    static void Append(ImapClient client, object[] folders)
    {
        IMailFolder folder = null;
        foreach (object item in folders)
        {
            if (item is string name)
            {
                var root = client.GetFolder(client.PersonalNamespaces[0]);
                folder = name == "INBOX" ? client.Inbox : (root.GetSubfolders().FirstOrDefault(f => f.Name == name) ?? root.Create(name, true));
            }
            else
                folder.Append((MimeMessage)item);
        }
    }

    /// <summary>A message with the given Message-ID, and an attachment when a file name is given.</summary>
    public static MimeMessage Message(string messageId, string attachment = null)
    {
        var body = new BodyBuilder { TextBody = "Text of " + messageId };
        if (attachment != null)
            body.Attachments.Add(attachment, Encoding.ASCII.GetBytes("Content of " + attachment));
        var message = new MimeMessage { MessageId = messageId, Subject = "About " + messageId, Body = body.ToMessageBody() };
        message.From.Add(new MailboxAddress("Ann", "ann@example.com"));
        message.To.Add(new MailboxAddress("Bob", "bob@example.com"));
        return message;
    }

    /// <summary>The user's session: connected to the settings' endpoint and logged in.</summary>
    public static ImapSession Session(string user)
    {
        var session = new ImapSession();
        session.Connect(Configuration().ImapEndPoint);
        session.LoginWithPassword(user, Password);
        return session;
    }

    public static ImapClient Client(string user)
    {
        var client = new ImapClient();
        client.Connect("127.0.0.1", s_port, false);
        client.Authenticate(user, Password);
        return client;
    }
}
