/*
 * Tracks a ship's destroyed state and respawn position, runs respawn countdowns, and reports to
 * listeners through RespawnEvent, WaitingForRespawnEvent and QuickRespawnAmountEvent. chinaRespawn
 * drives a countdown from a spawned ExternalCoroutineHandler's OnUpdate, while respawning is a
 * coroutine. Both use respawnCounting to allow only one countdown at a time. destroy marks the
 * ship destroyed, and respawn clears that state and fires RespawnEvent.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class RespawnHolder {

    public float respawnTime = 1f;
    public delegate void RespawnHandler();
    public RespawnHandler RespawnEvent;
    public delegate void WaitingForRespawn(int secondsLeft);
    public WaitingForRespawn WaitingForRespawnEvent;
    public delegate void QuickRespawnAmountHandler(int amount);
    public QuickRespawnAmountHandler QuickRespawnAmountEvent;
    private int quickRespawns;
    protected Vector3 respawnPosition;

    private bool isDestroyed;
    private bool canChangeRespawnPosition = true;
    private bool respawnCounting;

    //china respawn
    private ExternalCoroutineHandler updateHandler;
    private float updateRespawnStart;
    private int updateIntCounter;

    public void chinaRespawn()
    {
        // This is set before the guard, so calling again during a countdown restarts its timing.
        updateRespawnStart = Time.realtimeSinceStartup;

        if (respawnCounting) return;

        respawnCounting = true;

        updateHandler = Object.Instantiate(HelperObjectmanager.Instance.externalCoroutinePrefab)
            as ExternalCoroutineHandler;
        // Starts one above respawnTime so the first update always differs and reports the count;
        // with respawnTime 1 this is 2.
        updateIntCounter = Mathf.CeilToInt(respawnTime + 1);

        if (GameManager.Instance.CurrentModel.RaceRules is TutorialRace)
        {
            updateHandler.OnUpdate += updateTutorialRespawning;
        }
        else
        {
            // Any respawn, including quickRespawn, clears the flag and tears down the update
            // handler.
            RespawnEvent += delegate
                {
                    respawnCounting = false;
                    if (null != updateHandler)
                    {
                        updateHandler.OnUpdate -= updateRespawning;
                        Object.Destroy(updateHandler);
                    }
                };
            updateHandler.OnUpdate += updateRespawning;
        }
    }

    private void updateTutorialRespawning()
    {
        // Real time is used, so Time.timeScale does not stretch the delay.
        if (Time.realtimeSinceStartup - updateRespawnStart < 1) return;

        if (IsDestroyed) respawn();

        respawnCounting = false;
        updateHandler.OnUpdate -= updateTutorialRespawning;
        Object.Destroy(updateHandler);
    }

    private void updateRespawning()
    {
        int intCounter = 0;
        if (GameManager.Instance.GameDeployType == GameType.ChinaF2P)
        {
            // In ChinaF2P the counter is pinned at int.MaxValue and this handler never ends the
            // countdown itself.
            intCounter = int.MaxValue;
        }
        else
        {
            // With respawnTime 1 and 0.3 s elapsed this is ceil(0.7) = 1, which differs from the
            // starting 2 and is reported.
            intCounter = Mathf.CeilToInt(respawnTime - (Time.realtimeSinceStartup - updateRespawnStart));
        }
        if (updateIntCounter != intCounter)
        {
            if (WaitingForRespawnEvent != null) WaitingForRespawnEvent(intCounter);
        }

        updateIntCounter = intCounter;

        if (GameManager.Instance.GameDeployType == GameType.ChinaF2P) return;

        if (Time.realtimeSinceStartup - updateRespawnStart < respawnTime) return;
        updateHandler.OnUpdate -= updateRespawning;
        Object.Destroy(updateHandler);
        // If nothing respawned the ship during the countdown, time scale is restored when it is
        // below 0.2 and the current model quits instead of respawning.
        if (IsDestroyed)
        {
            if (Time.timeScale < 0.2f) Time.timeScale = 1f;
            GameManager.Instance.CurrentModel.quit();
        }

        respawnCounting = false;
    }

    public IEnumerator respawning()
    {
        if (respawnCounting) yield break;
        respawnCounting = true;

        if (GameManager.Instance.GameDeployType == GameType.ChinaF2P
            && !GameManager.Instance.multiplayer.IsActive)
        {
            // Fires the event once per second while counting down; with respawnTime 1 it reports
            // 1, waits one second, then waits the remaining fraction, here zero.
            int intCounter = Mathf.CeilToInt(respawnTime);
            do
            {
                if (WaitingForRespawnEvent != null) WaitingForRespawnEvent(intCounter);
                intCounter--;
                yield return new WaitForSeconds(1.0f);
            } 
            while (intCounter > 0);

            yield return new WaitForSeconds(respawnTime - Mathf.CeilToInt(respawnTime));
        }
        else
            yield return new WaitForSeconds(1.0f);

        // Respawns only if the ship is still destroyed, so a respawn that already happened during
        // the wait is not repeated.
        if (IsDestroyed)
            respawn();
        respawnCounting = false;
    }

    public void quickRespawn()
    {
        // Spends one quick respawn, which also raises QuickRespawnAmountEvent through the
        // property.
        if (QuickRespawns > 0)
        {
            QuickRespawns--;
            respawn();
        }
    }

    public void respawn()
    {
        canChangeRespawnPosition = true;
        isDestroyed = false;
        if (RespawnEvent != null) RespawnEvent();
    }

    public int QuickRespawns
    {
        get { return quickRespawns; }
        set 
        {
            quickRespawns = value;
            if (QuickRespawnAmountEvent != null) QuickRespawnAmountEvent(quickRespawns);
        }
    }

    public void changeRespawnPosition(bool canChange)
    {
        canChangeRespawnPosition = canChange;
    }

    public Vector3 RespawnPosition
    {
        get { return respawnPosition; }
        set { respawnPosition = value; }
    }

    public bool IsDestroyed
    {
        get { return isDestroyed; }
    }

    public void destroy(Vector3 pos)
    {
        // The position is only updated while changes are allowed; changeRespawnPosition(false)
        // freezes it until the next respawn allows changes again.
        if(canChangeRespawnPosition) respawnPosition = pos;
        isDestroyed = true;
    }
}
