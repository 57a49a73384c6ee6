/*
 * Runs a ghost race against recorded runs downloaded from the ghost server. loadLevel requests the
 * recordings for ships in the chosen difficulty category and starts a timeout. Data chunks are
 * merged into protocols until race parameters arrive, or until the timeout locks further
 * downloads. Either way base.loadLevel then starts the race. checkScore credits the race's points
 * plus a placement prize scaled by the stored difficulty.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;

[Serializable]
public class GhostModel : AModeModel
{
    /// <summary>
    /// Cleared by loadLevel and filled by HandleGhostDataObtained. Chunks belonging to the same
    /// ghost are merged into a single entry.
    /// </summary>
    [HideInInspector]
    public List<GhostProtocol> protocols = new List<GhostProtocol>();
    public int PlayerStartingPosition;

    public int HardFirstPrize;
    public int SoftFirstPrize;
    public int HardSecondPrize;
    public int SoftSecondPrize;

    public float EasyPrizeMultiplayer;
    public float NormalPrizeMultiplayer;
    public float HardPrizeMultiplayer;


    [HideInInspector]
    public GhostTrackComponent[] trackComponents;

    /// <summary>
    /// Number of seconds StartRaceUndownloaded waits for race parameters before starting the race
    /// anyway.
    /// </summary>
    private float maxLoadingTime = 20f;
    public float MaxLoadingTime { get { return maxLoadingTime; } set { maxLoadingTime = value; } }

    /// <summary>
    /// Decides which ships loadLevel requests and which prize multiplier checkScore applies.
    /// </summary>
    private ShipProfile.MULTIPAYER_DIFF_CATEGORY multiplayerDifficulty;

    //Used to block asynchronic download
    private int downloadedGhosts = 0;
    /// <summary>
    /// Set by the timeout, after which HandleGhostDataObtained ignores incoming data.
    /// </summary>
    private bool downloadLocked = false;
    /// <summary>
    /// Runs the StartRaceUndownloaded timeout. HandleGhostraceParametersObtained stops all of its
    /// coroutines once parameters arrive.
    /// </summary>
    private ExternalCoroutineHandler coroutineObject;

    public event EventHandler RaceStartingEvent;

    protected virtual void OnRaceStartingEvent(EventArgs e)
    {
        EventHandler handler = RaceStartingEvent;
        if (handler != null) handler(this, e);
    }

    /// <summary>
    /// Builds one component per GameManager track, each holding its own index. This must run before
    /// CurrentTrackComponent or getTrackComponentSize is used.
    /// </summary>
    public override void init()
    {
        trackComponents = new GhostTrackComponent[GameManager.Instance.tracks.Length];

        for (int i = 0; i < trackComponents.Length; i++)
        {
            trackComponents[i] = new GhostTrackComponent();
            trackComponents[i].trackIndex = i;
            trackComponents[i].init("GhostModel");
        }
    }

    public override ATrackComponent CurrentTrackComponent
    {
        get
        {
            return trackComponents[currentTrack];
        }
    }

    public override int getTrackComponentSize()
    {
        return trackComponents.Length;
    }

    public override void loadLevel()
    {
        // A fresh coroutine helper, a cleared lock and counter and an empty protocol list are set
        // up for each load. The two server events are subscribed before Download so that early
        // data is caught.
        coroutineObject = UnityEngine.Object.Instantiate(HelperObjectmanager.Instance.externalCoroutinePrefab) as ExternalCoroutineHandler;
        downloadLocked = false;
        downloadedGhosts = 0;
        protocols.Clear();

        GameManager.Instance.server.GhostServer.GhostDataObtained += HandleGhostDataObtained;
        GameManager.Instance.server.GhostServer.GhostRaceParametersObtained += HandleGhostraceParametersObtained;

        // Only ships whose category equals the chosen difficulty are requested. Their indexes are
        // positions in the full ships list, so if ships 1 and 4 match, the server receives [1, 4].
        var selectedShips = GameManager.Instance.ships.Where(s => s.multiplayerDiffCategory == multiplayerDifficulty).ToArray();

        int[] shipTypeIndexes = new int[selectedShips.Count()];
        List<ShipProfile> allShips = GameManager.Instance.ships.ToList();
        Debug.Log("GhostModel.loadLevel() No. of ships " + shipTypeIndexes.Length);

        for (int i = 0; i < shipTypeIndexes.Length; i++)
        {
           shipTypeIndexes[i] = allShips.IndexOf(selectedShips[i]);
           Debug.Log(shipTypeIndexes[i]);
        }
        
        GameManager.Instance.server.GhostServer.Download(currentTrack, shipTypeIndexes);


        // Starts the timeout. If parameters never arrive, the race still starts after
        // MaxLoadingTime.
        coroutineObject.CoroutineStart(StartRaceUndownloaded);
    }

    public override void checkScore()
    {
        // The race's own SmallPoints are credited first. The placement prize is then added on top
        // and sent as a second leaderboard score. Places other than 1 or 2 add no prize.
        GameManager.Instance.player.SmallPoints += this.RaceRules.Player.SmallPoints;
        LeaderboardManager.AddScore(this.RaceRules.Player.SmallPoints);
        int place = this.RaceRules.Player.Stats.Place;
        int hardPrize = 0;
        int softPrize = 0;

        if (place == 1)
        {
            GetFirstPrize(out hardPrize, out softPrize);
        }
        else if (place == 2)
        {
            GetSecondPrize(out hardPrize, out softPrize);
        }

        GameManager.Instance.player.BigPoints += hardPrize;
        GameManager.Instance.player.SmallPoints += softPrize;
        LeaderboardManager.AddScore(softPrize);
        GA.API.Design.NewEvent(string.Format("Place Obtained In Ghost {0} {1}", CurentTrackIndex, this.multiplayerDifficulty.ToString()), RaceRules.Player.Stats.Place);


    }

   


    public void GetFirstPrize(out int hardPrize, out int softPrize)
    {
        float multiplyer = GetDifficultyPrizeMultiplyer();
        hardPrize = Mathf.RoundToInt(HardFirstPrize * multiplyer);
        softPrize = Mathf.RoundToInt(SoftFirstPrize * multiplyer);
    }

    public void GetSecondPrize(out int hardPrize, out int softPrize)
    {
        float multiplyer = GetDifficultyPrizeMultiplyer();
        hardPrize = Mathf.RoundToInt(HardSecondPrize * multiplyer);
        softPrize = Mathf.RoundToInt(SoftSecondPrize * multiplyer);
    }

    private float GetDifficultyPrizeMultiplyer()
    {
        // Uses the stored difficulty rather than the selected ship's. Any value without its own
        // case gets NormalPrizeMultiplayer.
        switch (this.multiplayerDifficulty)
        {
            case ShipProfile.MULTIPAYER_DIFF_CATEGORY.EASY:
                return EasyPrizeMultiplayer;
            default:
            case ShipProfile.MULTIPAYER_DIFF_CATEGORY.NORMAL:
                return NormalPrizeMultiplayer;
            case ShipProfile.MULTIPAYER_DIFF_CATEGORY.HARD:
                return HardPrizeMultiplayer;

        }
    }





    private void HandleGhostraceParametersObtained(object sender, GhostRaceParameters e)
    {
        // Stopping the timeout and detaching both handlers means the level loads only once.
        // PlayerStartingPosition comes from the server, and RaceStartingEvent is raised before
        // base.loadLevel.
        coroutineObject.CoroutineStopAll();
        PlayerStartingPosition = e.Position;
        GameManager.Instance.server.GhostServer.GhostDataObtained -= HandleGhostDataObtained;
        GameManager.Instance.server.GhostServer.GhostRaceParametersObtained -= HandleGhostraceParametersObtained;

        OnRaceStartingEvent(EventArgs.Empty);
        GA.API.Design.NewEvent("Ghost Race Started", CurentTrackIndex);
        base.loadLevel();
    }

    private void HandleGhostDataObtained(object sender, GhostData e)
    {
        // Chunks that share starting position, ship and username are appended to the existing
        // protocol's interpolations. Any other chunk creates a new protocol.
        if (!downloadLocked)
        {
            var find = protocols.FirstOrDefault(prot => prot.positionIndex == e.StartingPosition && prot.ShipIndex == e.Ship && prot.Username.Equals(e.Username));
            if (find != null)
            {
                var interpolation = find.Interpolations.ToList();
                interpolation.AddRange(GetInterpolations(e.Times, e.Positions, e.Rotations, e.Turns, e.Laps, e.Checkpoints, e.IsJumping, e.IsFastMoving, e.IsDestroyed));
                find.Interpolations = interpolation.ToArray();
                downloadedGhosts++;
            }
            else
            {
                var protocol = new GhostProtocol();
                protocol.Interpolations = GetInterpolations(e.Times, e.Positions, e.Rotations, e.Turns, e.Laps, e.Checkpoints, e.IsJumping, e.IsFastMoving, e.IsDestroyed).ToArray();
                protocol.PositionIndex = e.StartingPosition;
                protocol.ShipIndex = e.Ship;
                protocol.Time = e.Time;
                protocol.TrackIndex = e.Track;
                protocol.Username = e.Username;
                Debug.Log(protocol.Username);
                protocols.Add(protocol);

            }
            downloadedGhosts++;
        }
    
    }

    private List<GhostInterpolation> GetInterpolations(float[] times, float[] positions, float[] rotations, float[] turns, int[] laps, int[] checkpoints, bool[] isJumping, bool[] isFastMoving, bool[] isDestroyed)
    {
        var interpols = new List<GhostInterpolation>();

        // Produces one sample per entry of turns, so every per-sample array must be at least that
        // long and positions and rotations three times as long.
        for (int i = 0; i < turns.Length; i++)
        {

            var inter = new GhostInterpolation();
            inter.timeFromStart = times[i];
            inter.turn = turns[i];
            inter.lap = laps[i];
            inter.checkpoint = checkpoints[i];
            inter.isJumping = isJumping[i];
            inter.isFastMoving = isFastMoving[i];
            inter.isDestroyed = isDestroyed[i];

            // Positions and rotations are flattened x,y,z triples, so sample 2 reads entries 6, 7
            // and 8.
            inter.point = new Vector3(positions[3 * i], positions[3 * i + 1], positions[3 * i + 2]);
            inter.rotation = new Vector3(rotations[3 * i], rotations[3 * i + 1], rotations[3 * i + 2]);
            interpols.Add(inter);
        }

        return interpols;
    }

    public ShipProfile.MULTIPAYER_DIFF_CATEGORY MultiplayerDifficulty
    {
        get
        {
            return multiplayerDifficulty;
        }
        set
        {
            multiplayerDifficulty = value;
        }
    }

    public void NextMultiplayerDifficultyLevel()
    {

        // Enum.GetValues returns members sorted by underlying value. The highest-valued member
        // wraps to the lowest, and any other member steps up by one in underlying value.
        var vals = Enum.GetValues(typeof(ShipProfile.MULTIPAYER_DIFF_CATEGORY));

        if ((int)vals.GetValue(vals.Length - 1) == (int)multiplayerDifficulty)
        {
            this.multiplayerDifficulty = (ShipProfile.MULTIPAYER_DIFF_CATEGORY)(int)vals.GetValue(0);
        }
        else
        {
            this.multiplayerDifficulty = (ShipProfile.MULTIPAYER_DIFF_CATEGORY)((int)multiplayerDifficulty + 1);
        }

    }

    public void PrevMultiplayerDifficultyLevel()
    {
        // Mirror of NextMultiplayerDifficultyLevel: the lowest-valued member wraps to the highest,
        // and any other member steps down by one.
        var vals = Enum.GetValues(typeof(ShipProfile.MULTIPAYER_DIFF_CATEGORY));

        if ((int)vals.GetValue(0) == (int)multiplayerDifficulty)
        {
            this.multiplayerDifficulty = (ShipProfile.MULTIPAYER_DIFF_CATEGORY)(int)vals.GetValue(vals.Length - 1);
        }
        else
        {
            this.multiplayerDifficulty = (ShipProfile.MULTIPAYER_DIFF_CATEGORY)((int)multiplayerDifficulty - 1);
        }


    }

    public override SingleplayerMode.AiSpeedModifier GetAiSpeedModifier()
    {
        // Ghost races reuse the single-player AI speed modifier.
        return GameManager.Instance.singlePlayer.AiModifier;
    }

    private IEnumerator StartRaceUndownloaded()
    {
        // Waits in 1-second steps until MaxLoadingTime has passed, which is 20 waits with the
        // default. If it is not stopped first, it locks out late data, detaches the handlers and
        // starts the race with whatever protocols have arrived, without raising RaceStartingEvent.
        float timeInterval = 1;
        float totalTime = 0;
        while (totalTime < this.MaxLoadingTime)
        {
            Debug.Log("I will wait for " + (MaxLoadingTime - totalTime));
            yield return new WaitForSeconds(timeInterval);
            totalTime += timeInterval;
        }
        downloadLocked = true;
        GameManager.Instance.server.GhostServer.GhostDataObtained -= HandleGhostDataObtained;
        GameManager.Instance.server.GhostServer.GhostRaceParametersObtained -= HandleGhostraceParametersObtained;
        base.loadLevel();
    }
}
