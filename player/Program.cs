using System;
using System.Linq;
using System.Net.Mail;
using UnityEngine;

// The Unity player's part: starts the game server and the mail server (at the mail settings' host and port),
// builds the boot scene and runs frames until the game quits.
// Options: a frame count; --demo for the demo build; --time-limited for the build that carries the trial lock; --debug for
// the build whose boot scene holds the debug tools.
public static class Program
{
    public static int Main(string[] args)
    {
        string count = args.FirstOrDefault(a => !a.StartsWith("--"));
        int frames = count != null ? int.Parse(count) : 600;
        GameManager boot = Boot.Create();
        if (args.Contains("--demo")) ExtraScenes.DemoBuild(boot);
        if (args.Contains("--time-limited")) ExtraScenes.TimeLimitedBuild(boot);
        if (args.Contains("--debug")) ExtraScenes.DebugBuild(boot);
        var server = (PhotonServer)boot.server;
        GameServerApp app = GameServerApp.Start(server.ServerAdress, server.ApplicationName);
        var smtp = new SmtpClient();
        MailServer mail = MailServer.Start(smtp.Host, smtp.Port);
        boot.gameObject.SetActive(true);
        EngineHost.RunFrames(frames);
        app.Stop();
        mail.Stop();
        return 0;
    }
}
