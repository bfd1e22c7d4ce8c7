using System;
using System.Configuration;
using System.IO;
using System.Threading;
using ServiceStandIns;

/// <summary>
/// Class fixture: the service stand-ins in this process on the loopback port that the tests' app
/// settings give the sign-in addresses (tests/App.config), with the SOAP services pointed there
/// too. Another test run holding the port is waited for.
/// </summary>
public sealed class StandIns : IDisposable
{
    public StandInServer Server { get; private set; }

    public StandIns()
    {
        var settings = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings;
        int port = new Uri(settings["OAuthBaseUrl"].Value).Port;
        string feedbackFile = Path.Combine(Path.GetTempPath(), "feedback-" + Guid.NewGuid() + ".xml");
        for (int wait = 0; Server == null; wait++)
        {
            try { Server = new StandInServer(port, feedbackFile); }
            catch (Exception) when (wait < 120) { Thread.Sleep(500); }
        }
        ServiceEndpoint.ServiceBaseUrl = Server.BaseUrl;
    }

    public void Dispose()
    {
        ServiceEndpoint.ServiceBaseUrl = null;
        Server.Dispose();
        File.Delete(Server.Feedback.File);
    }
}
