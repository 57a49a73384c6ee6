// Stand-in for the Google Play Games sign-in and room plugin (GPGSUnityPlugin): answers by sending the On* messages to the GooglePlayManager component at the next frame.
using System.Collections.Generic;
using UnityEngine;

public static class GPGSUnityPlugin
{
    const string LocalPlayer = "player_local";

    // Host/test API: achievement ids unlocked while signed in.
    public static readonly List<string> UnlockedAchievements = new List<string>();

    static bool started, connected, signedIn, debugLog;
    static string roomId;
    static int rooms;

    public static void StartPlay(bool enable)
    {
        started = enable;
    }

    public static void EnableDebugLog(bool enable)
    {
        debugLog = enable;
    }

    public static void StartConnections()
    {
        connected = started;
    }

    public static void StopPlay()
    {
        started = connected = signedIn = false;
        roomId = null;
    }

    public static void BeginUserInitiatedSignIn()
    {
        // Sign-in succeeds at once as the fixed local player whenever StartConnections ran after
        // StartPlay(true); no account chooser appears as it does in Google Play sign-in.
        signedIn = connected;
        if (signedIn) Send("OnSignInSucceeded", LocalPlayer);
        else Send("OnSignInFailed", "not connected");
    }

    public static void ShowAchievements()
    {
        // Lists the unlocked ids in the log instead of opening the Google Play achievements
        // screen.
        if (signedIn) Debug.Log("Achievements unlocked: " + string.Join(", ", UnlockedAchievements.ToArray()));
        else Send("OnError", "not signed in");
    }

    public static void UnlockAchievement(string id)
    {
        if (!signedIn) Send("OnError", "not signed in");
        else if (!UnlockedAchievements.Contains(id)) UnlockedAchievements.Add(id);
    }

    // Creates a room with the local player and the minimum number of placeholder opponents.
    public static void ShowInvitePlayers(int minOpponents, int maxOpponents)
    {
        if (!signedIn)
        {
            Send("OnError", "not signed in");
            return;
        }
        roomId = "room_" + ++rooms;
        var ids = "\"" + LocalPlayer + "\"";
        for (int i = 1; i <= minOpponents; i++) ids += ",\"participant_" + i + "\"";
        var json = "{\"roomId\":\"" + roomId + "\",\"participantIds\":[" + ids + "]}";
        Send("OnRoomCreated", json);
        Send("OnConnectedToRoom", json);
    }

    public static void LeaveRoom(string id)
    {
        if (id != null && id == roomId)
        {
            roomId = null;
            Send("OnLeftRoom", id);
        }
        else Send("OnError", "not in room " + id);
    }

    static void Send(string method, string payload)
    {
        if (debugLog) Debug.Log("GPGSUnityPlugin: " + method + " " + payload);
        PluginCallbacks.Post(() =>
        {
            foreach (MonoBehaviour b in Object.FindObjectsOfType(typeof(MonoBehaviour)))
                if (b.GetType().Name == "GooglePlayManager")
                    b.SendMessage(method, payload, SendMessageOptions.DontRequireReceiver);
        });
    }
}
