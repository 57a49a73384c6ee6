/*
 * Gathers up to four player names for bet mode by downloading ghost data for entries 0–3 of the
 * current track and keeping the usernames as they arrive. After a fixed 15-second wait, the ghost
 * handler is removed and PlayerNamesObtained fires with whatever was collected. Slots without a
 * name stay "Anonymous Player".
 */
using System;
using UnityEngine;
using ExitGames.Client.Photon;
using System.Collections.Generic;
using System.Collections;

public class PhotonBetServer: IBetServer
{
    public event EventHandler<PlayerNames> PlayerNamesObtained;
        
    private int namesObtained = 0;

    private string[] names = new string[4];

    public PhotonBetServer(PhotonServer parent)
    {
        this.Parent = parent;
        parent.EventRecived += HandleEventRecived;
    }
    public void GetNames()
    {
        for (int i = 0; i < names.Length; i++)
            names[i] = "Anonymous Player";

        namesObtained = 0;
        GameManager.Instance.server.GhostServer.GhostDataObtained += HandleGhostDataObtained;
        GameManager.Instance.server.GhostServer.Download(GameManager.Instance.multiplayer.betMode.CurentTrackIndex, new int[] { 0, 1, 2, 3 });
        // A coroutine needs a MonoBehaviour to run on, so a helper object is instantiated to host
        // the wait.
        var korout = (UnityEngine.Object.Instantiate(HelperObjectmanager.Instance.externalCoroutinePrefab)) as ExternalCoroutineHandler;
        korout.StartCoroutine(processGatheredPlayerNames());
    }

    public AServer Parent { get; set; }

    void HandleEventRecived (object sender, PhotonEventArgs e)
    {
    }

    void HandleGhostDataObtained (object sender, GhostData e)
    {
        var playerName = e.Username;

        if (!String.IsNullOrEmpty(playerName))
        {
            namesObtained++;
            var idx = namesObtained - 1;
            // The slot follows arrival order, not the requested index. Names after the fourth are
            // counted but dropped.
            if(idx < names.Length)names[idx] = playerName;
        }
    }

    private IEnumerator processGatheredPlayerNames()
    {
        yield return new WaitForSeconds(15);
        GameManager.Instance.server.GhostServer.GhostDataObtained -= HandleGhostDataObtained;

        OnPlayerNamesObtained(new PlayerNames(names));
    }

    protected virtual void OnPlayerNamesObtained(PlayerNames e)
    {
        EventHandler<PlayerNames> handler = PlayerNamesObtained;
        if (handler != null)
        {
            handler(this, e);
        }
    }
}
