using System;
using UnityEngine;

// The Unity player's part: starts the game server, builds the boot scene and runs frames until the game quits.
public static class Program
{
    public static int Main(string[] args)
    {
        int frames = args.Length > 0 ? int.Parse(args[0]) : 600;
        GameManager boot = Boot.Create();
        var server = (PhotonServer)boot.server;
        GameServerApp app = GameServerApp.Start(server.ServerAdress, server.ApplicationName);
        boot.gameObject.SetActive(true);
        EngineHost.RunFrames(frames);
        app.Stop();
        return 0;
    }
}
