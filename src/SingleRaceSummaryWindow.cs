/*
 * Builds the end-of-race results panel. It shows the soft and hard currency gained and the
 * player's new totals, then hands off to a routine for the race type that adds one grid row per
 * ship, ordered by place. Each row holds a place number, a name, and either a time, a kill count
 * or a status. Show also wires the continue button: on a connected server with a
 * ChinaSpeedMatchModel or ChinaKillMatchModel, it copies the shown results into that model before
 * calling the callback. The two multiplayer routines store each row in placesSummary and collect
 * disconnected ships. The ranking fill methods and the lap-change handlers read that shared state
 * later. In multiplayer, a ship still racing gets a lap-change subscription, so its row is
 * finished, or the destruction grid is rebuilt, once it completes the race.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SingleRaceSummaryWindow : MonoBehaviour
{
    public UILabel RaceStandingsLabel;
    public UILabel AddedSoft;
    public UILabel AddedHard;
    public UILabel TotalSoft;
    public UILabel TotalHard;
    public UIGrid NamesGrid;
    public GameObject PlacePrefab;
    public HUDButton ContinueBtn;

    /// <summary>
    /// Colour code placed inside NGUI's "[colour]text[-]" markup, which every routine uses to tint
    /// the local player's row.
    /// </summary>
    public string PlayerLabelColor;
    public string PlayerDisplayName;

    public string SingleRaceStandings = "Single Race Standings";
    public string DestructionRaceStandings = "Destruction Race Standings";
    public string GhostRaceStandings = "Ghost Race Standings";
    public string EliminationRacestandings = "Elimination Race Standings";
    public string BetraceStandings = "betModeStandings";
    public string MultiplayerRaceStandings = "mulitplayerRaceStandings";
    public string DestryedText;
    public string DisconnectedInfoKey = "disconnected";
    public string EliminatedText;
    public RaceStar Star;

    /// <summary>
    /// Maps each ship to its row. Only ShowForMultiplayer and ShowForMultiplayerDestruct fill it,
    /// and they clear it first, because Dictionary.Add throws on a key left over from an earlier
    /// build. The continue handler and SetShipTimeAndName look rows up here by ship.
    /// </summary>
    private Dictionary<Ship, SingleRaceSummaryPlace> placesSummary = new Dictionary<Ship, SingleRaceSummaryPlace>();
    /// <summary>
    /// Ships whose player disconnected, gathered during a multiplayer build. Their rows get the
    /// localized disconnected text after the main loop, and SetShipTimeAndName checks this list so
    /// a late lap event does not overwrite that text.
    /// </summary>
    private List<Ship> disconnectedShips = new List<Ship>();


    /// <summary>
    /// Resolves the eliminated key through LanguageManager on every read. This is for labels that
    /// are set with text directly rather than through SetLocalizedText.
    /// </summary>
    private String LocalizedEliminatedText
    {
        get { return LanguageManager.Instance.getValue(EliminatedTextKey); }
    }


    private string EliminatedTextKey
    {
        get { return "eliminated"; }
    }

    /// <summary>
    /// The race's ship places must already be final, because each routine sorts ships by
    /// Stats.Place. The star count comes from the current track component, not from the race.
    /// </summary>
    public void Show(ARace race, Action callback)
    {
        // Each call to Show adds a handler to OnButtonUp. The ranking fill methods called here
        // read placesSummary, so they rely on the rows built further down in this method.
        ContinueBtn.OnButtonUp += () =>
        {
            Debug.Log("Wcisnieto przycisk continue");
            if (callback != null)
            {
                // When the server is not connected, the race is only paused and no ranking model
                // is filled. When it is connected, any model type other than the two match models
                // fills nothing. In every case where a callback was given, it still runs
                // afterwards.
                if (!GameManager.Instance.server.IsConnected)
                {
                    race.pause();
                }
                else
                {
                    if (GameManager.Instance.CurrentModel is ChinaSpeedMatchModel)
                    {
                        FillSpeedMathRankingSummary(race);
                    }
                    else if (GameManager.Instance.CurrentModel is ChinaKillMatchModel)
                    {
                        FillKillMathRankingSummary(race);
                    }
                }

                callback();
            }
            else
            {
                Debug.Log("Przycisk continue nie dostal callback-a, dlatego nie dziala");
            }
        };

        // These defaults cover a race with no raceModel. In that case hard stays 0 and soft falls
        // back to the points the player collected.
        int addedHard = 0;
        int addedSoft = 0;
        int softPrize = 0;

        if (race.raceModel != null)
        {
            addedHard = race.raceModel.getRaceHardPrize(race.Player.Stats.Place);
            softPrize = race.raceModel.getRaceSoftPrize(race.Player.Stats.Place);
            // The soft prize value chooses the soft reward. A value of -1 means no soft reward. A
            // value of 0 means the player's collected SmallPoints, for example 340 collected gives
            // "+340". Any other value, such as 500, is shown as it is.
            if (softPrize == -1)
            {
                addedSoft = 0;
            }
            else if (softPrize == 0)
            {
                addedSoft = race.Player.SmallPoints;
            }
            else
            {
                addedSoft = softPrize;
            }
        }
        else
        {
            addedSoft = race.Player.SmallPoints;
        }

        // ShowForGhostRace and ShowForBet later overwrite AddedSoft with their own total, so for
        // those races this text is only a first value.
        AddedSoft.text = string.Format("+{0}", addedSoft);
        AddedHard.text = string.Format("+{0}", addedHard);
        // ChinaF2P deploys print raw totals, while every other build uses N0 grouping, for
        // example 12345 becomes "12,345".
        TotalSoft.text = GameManager.Instance.player.SmallPoints.ToString(GameManager.Instance.GameDeployType == GameType.ChinaF2P ? string.Empty : "N0");
        TotalHard.text = GameManager.Instance.player.BigPoints.ToString(GameManager.Instance.GameDeployType == GameType.ChinaF2P ? string.Empty : "N0");

        // The type checks run in this order and the first match wins. A race that matches none of
        // them still gets the currency and star display, but no grid rows.
        if (race is SingleRace)
        {
            ShowForSingleRace((SingleRace)race);
        }
        else if (race is DestructionRace)
        {
            ShowForDestructionRace((DestructionRace)race);
        }
        else if (race is GhostRace)
        {
            ShowForGhostRace((GhostRace)race);
        }
        else if (race is GhostDebugRace)
        {
            ShowForGhostDebugRace((GhostDebugRace)race);
        }
        else if (race is EliminationRace)
        {
            ShowForElimination((EliminationRace)race);
        }
        else if (race is BetRace)
        {
            ShowForBet((BetRace)race);
        }
        else if (race is MultiplayerRace)
        {
            ShowForMultiplayer((MultiplayerRace)race);
        }
        else if (race is MultiplayerDestructionRace)
        {
            ShowForMultiplayerDestruct((MultiplayerDestructionRace)race);
        }

        // Only 3, 2 and 1 stars play an award sound. Any other count, such as 0, plays nothing but
        // is still passed to the star widget.
        int numberOfStars = GameManager.Instance.CurrentModel.CurrentTrackComponent.RaceStars;
        switch (numberOfStars)
        {
            case 3:
                EventSoundManager.Instance.playGoldAwarded();
                break;
            case 2:
                EventSoundManager.Instance.playSilverAwarded();
                break;
            case 1:
                EventSoundManager.Instance.playBronzeAwarded();
                break;
        }
        Star.SetStarLevel(numberOfStars);
    }


    private void ShowForSingleRace(SingleRace race)
    {
        RaceStandingsLabel.SetLocalizedText(SingleRaceStandings);

        // Rows are numbered from their index after sorting (i + 1), not from Stats.Place, so gaps
        // or ties in Place still give 1, 2, 3 on screen.
        Ship[] ships = race.Ships.OrderBy(s => s.Stats.Place).ToArray();

        // The player's row shows PlayerDisplayName, not the ship's own name, cut to the default 15
        // characters.
        string cutPlayerDisplayName = CutNameLength(PlayerDisplayName);

        for (int i = 0; i < ships.Length; ++i)
        {
            Ship ship = ships[i];
            GameObject node = NGUITools.AddChild(NamesGrid.gameObject, PlacePrefab);
            // Zero-padded names such as "00", "01" and "02" keep name order matching row order for
            // up to 100 rows.
            node.name = i.ToString("D2");

            SingleRaceSummaryPlace place = node.GetComponent<SingleRaceSummaryPlace>();

            place.PlaceLabel.text = ship is PlayerShip ? string.Format("[{0}]{1}[-]", PlayerLabelColor, String.Format("{0}.", i + 1)) : String.Format("{0}.", i + 1);
            // A ship that did not finish gets an estimated time: its TotalTime plus 15 per row
            // index plus a random offset. Random.Range with ints excludes the upper bound, so the
            // offset runs from -14 to 13. For row index 3 the added amount is 31 to 58.
            var time = ship.Stats.IsRaceCompleted ? ship.Stats.TotalTime : ship.Stats.TotalTime + i * 15 + UnityEngine.Random.Range(-14, 14);
            string nameLabel = CutNameLength(ship.name);
            place.TimeLabel.text = ship is PlayerShip ? string.Format("[{0}]{1}[-]", PlayerLabelColor, ship.Stats.FormatTime(time)) : ship.Stats.FormatTime(time);
            place.NameLabel.SetLocalizationFont();
            place.NameLabel.text = ship is PlayerShip ? string.Format("[{0}]{1}[-]", PlayerLabelColor, cutPlayerDisplayName) : nameLabel;
        }
        NamesGrid.Reposition();

        // The hard-currency row is shown only to a first-place player in a ChinaF2P deploy.
        if (race.Player.Stats.Place == 1 && GameManager.Instance.GameDeployType == GameType.ChinaF2P)
        {
            AddedHard.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            AddedHard.transform.parent.gameObject.SetActive(false);
        }
    }

    private void ShowForDestructionRace(DestructionRace race)
    {
        IDestructionRace raceInterface = (IDestructionRace)race;
        // Places are recomputed by the final position checker before sorting, so the order
        // reflects the end of the destruction race.
        raceInterface.FinalPositionchecker.checkPlace(race.Ships);

        RaceStandingsLabel.SetLocalizedText(DestructionRaceStandings);
        Ship[] ships = race.Ships.OrderBy(s => s.Stats.Place).ToArray();
        var cutPlayerDisplayName = CutNameLength(PlayerDisplayName);

        for (int i = 0; i < ships.Length; ++i)
        {
            Ship ship = ships[i];
            GameObject node = NGUITools.AddChild(NamesGrid.gameObject, PlacePrefab);
            node.name = i.ToString("D2");

            SingleRaceSummaryPlace place = node.GetComponent<SingleRaceSummaryPlace>();

            place.PlaceLabel.text = ship is PlayerShip ? string.Format("[{0}]{1}[-]", PlayerLabelColor, String.Format("{0}.", i + 1)) : String.Format("{0}.", i + 1);
            string nameLabel = CutNameLength(ship.name);
            // The second column shows a kill count rather than a time. A ship that can no longer
            // respawn shows DestryedText instead of its frags.
            place.TimeLabel.text = ship is PlayerShip ? string.Format("[{0}]{1}[-]", PlayerLabelColor, !ship.CanRespawn ? DestryedText : ship.Stats.Frag.ToString()) : !ship.CanRespawn ? DestryedText : ship.Stats.Frag.ToString();

            place.NameLabel.SetLocalizationFont();
            place.NameLabel.text = ship is PlayerShip ? string.Format("[{0}]{1}[-]", PlayerLabelColor, cutPlayerDisplayName) : nameLabel;
        }

        NamesGrid.Reposition();
    }

    private void ShowForGhostRace(GhostRace race)
    {
        RaceStandingsLabel.SetLocalizedText(GhostRaceStandings);

        int hardPrize;
        int addedSoft;
        // Only places 1 and 2 add a ghost prize; hardPrize is read here but never used.
        int playerPlace = race.Player.Stats.Place;
        // Prize amounts come from the multiplayer ghost settings through out parameters. Places 3
        // and lower leave addedSoft at 0.
        if (playerPlace == 1)
        {
            GameManager.Instance.multiplayer.ghosts.GetFirstPrize(out hardPrize, out addedSoft);
        }
        else if (playerPlace == 2)
        {
            GameManager.Instance.multiplayer.ghosts.GetSecondPrize(out hardPrize, out addedSoft);
        }
        else
        {
            addedSoft = 0;
        }

        // This replaces the text written in Show. The figure is collected points plus the ghost
        // prize, for example 120 + 300 gives "+300"... that is, "+420".
        AddedSoft.text = string.Format("+{0}", race.Player.SmallPoints + addedSoft);

        Ship[] ships = race.Ships.OrderBy(s => s.Stats.Place).ToArray();
        // Ghost ships with an empty name are renamed "Player 1", "Player 2" and so on, in
        // race.Ships order rather than place order. The rename changes the ship objects
        // themselves, so the sorted array built above picks up the new names.
        Ship[] ghosts = race.Ships.Where(s => string.IsNullOrEmpty(s.name)).ToArray();
        for (int i = 0; i < ghosts.Length; ++i)
        {
            ghosts[i].name = string.Format("Player {0}", (i + 1).ToString());
        }

        var cutPlayerDisplayName = CutNameLength(PlayerDisplayName);
        for (int i = 0; i < ships.Length; ++i)
        {
            Ship ship = ships[i];
            GameObject node = NGUITools.AddChild(NamesGrid.gameObject, PlacePrefab);
            node.name = i.ToString("D2");

            SingleRaceSummaryPlace place = node.GetComponent<SingleRaceSummaryPlace>();

            place.PlaceLabel.text = ship is PlayerShip ? string.Format("[{0}]{1}[-]", PlayerLabelColor, String.Format("{0}.", i + 1)) : String.Format("{0}.", i + 1);
            var time = ship.Stats.IsRaceCompleted ? ship.Stats.TotalTime : ship.Stats.TotalTime + i * 15 + UnityEngine.Random.Range(-14, 14);
            string nameLabel = CutNameLength(ship.name);
            place.TimeLabel.text = ship is PlayerShip ? string.Format("[{0}]{1}[-]", PlayerLabelColor, ship.Stats.FormatTime(time)) : ship.Stats.FormatTime(time);

            place.NameLabel.SetLocalizationFont();
            // A ghost name that is empty after RuntimeUtils.Normalize is shown as "Ghost".
            place.NameLabel.text = ship is PlayerShip ? string.Format("[{0}]{1}[-]", PlayerLabelColor, cutPlayerDisplayName) : string.IsNullOrEmpty(RuntimeUtils.Normalize(nameLabel)) ? "Ghost" : RuntimeUtils.Normalize(nameLabel);
        }

        NamesGrid.Reposition();
    }

    /// <summary>
    /// Matches the single race layout, but with the ghost standings title and no prize or ghost
    /// renaming.
    /// </summary>
    private void ShowForGhostDebugRace(GhostDebugRace race)
    {
        RaceStandingsLabel.SetLocalizedText(GhostRaceStandings);

        Ship[] ships = race.Ships.OrderBy(s => s.Stats.Place).ToArray();

        var cutPlayerDisplayName = CutNameLength(PlayerDisplayName);
        for (int i = 0; i < ships.Length; ++i)
        {
            Ship ship = ships[i];
            GameObject node = NGUITools.AddChild(NamesGrid.gameObject, PlacePrefab);
            node.name = i.ToString("D2");

            SingleRaceSummaryPlace place = node.GetComponent<SingleRaceSummaryPlace>();

            place.PlaceLabel.text = ship is PlayerShip ? string.Format("[{0}]{1}[-]", PlayerLabelColor, String.Format("{0}.", i + 1)) : String.Format("{0}.", i + 1);
            var time = ship.Stats.IsRaceCompleted ? ship.Stats.TotalTime : ship.Stats.TotalTime + i * 15 + UnityEngine.Random.Range(-14, 14);
            string nameLabel = CutNameLength(ship.name);
            place.TimeLabel.text = ship is PlayerShip ? string.Format("[{0}]{1}[-]", PlayerLabelColor, ship.Stats.FormatTime(time)) : ship.Stats.FormatTime(time);

            place.NameLabel.SetLocalizationFont();
            place.NameLabel.text = ship is PlayerShip ? string.Format("[{0}]{1}[-]", PlayerLabelColor, cutPlayerDisplayName) : nameLabel;
        }

        NamesGrid.Reposition();
    }

    private void ShowForElimination(EliminationRace race)
    {
        RaceStandingsLabel.SetLocalizedText(EliminationRacestandings);
        Ship[] ships = race.Ships.OrderBy(s => s.Stats.Place).ToArray();

        var cutPlayerDisplayName = CutNameLength(PlayerDisplayName);
        for (int i = 0; i < ships.Length; ++i)
        {
            Ship ship = ships[i];
            GameObject node = NGUITools.AddChild(NamesGrid.gameObject, PlacePrefab);
            node.name = i.ToString("D2");

            SingleRaceSummaryPlace place = node.GetComponent<SingleRaceSummaryPlace>();

            place.PlaceLabel.text = ship is PlayerShip ? string.Format("[{0}]{1}[-]", PlayerLabelColor, String.Format("{0}.", i + 1)) : String.Format("{0}.", i + 1);
            var time = ship.Stats.IsRaceCompleted ? ship.Stats.TotalTime : ship.Stats.TotalTime + i * 15 + UnityEngine.Random.Range(-14, 14);
            // Elimination rows cut names to 8 characters. A 12-character name becomes its first 7
            // characters plus "...".
            string nameLabel = CutNameLength(ship.name, 8);

            place.NameLabel.SetLocalizationFont();

            // Only the first row, the survivor, shows a time; every other row shows the eliminated
            // text. The player's row sets already-localized text so it can wrap it in colour
            // markup. Other rows pass the key to SetLocalizedText, which resolves it.
            if (i != 0)
            {
                if (ship is PlayerShip)
                {
                    place.TimeLabel.SetLocalizationFont();
                    place.TimeLabel.text = string.Format("[{0}]{1}[-]", PlayerLabelColor, i != 0 ? LocalizedEliminatedText : ship.Stats.FormatTime(time));
                }
                else
                {
                    place.TimeLabel.SetLocalizedText(i != 0 ? EliminatedTextKey : ship.Stats.FormatTime(time));
                }

                place.NameLabel.text = ship is PlayerShip ? string.Format("[{0}]{1}[-]", PlayerLabelColor, cutPlayerDisplayName) : nameLabel;
            }
            else
            {
                place.TimeLabel.text = ship is PlayerShip ? string.Format("[{0}]{1}[-]", PlayerLabelColor, i != 0 ? LocalizedEliminatedText : ship.Stats.FormatTime(time)) : (i != 0 ? LocalizedEliminatedText : ship.Stats.FormatTime(time));

                place.NameLabel.text = ship is PlayerShip ? string.Format("[{0}]{1}[-]", PlayerLabelColor, cutPlayerDisplayName) : nameLabel;
            }
        }

        NamesGrid.Reposition();
    }

    private void ShowForBet(BetRace race)
    {
        RaceStandingsLabel.SetLocalizedText(BetraceStandings);

        int addedSoft = 0;
        // Bet prizes come from the current difficulty level for places 1 to 3. Any other place
        // adds nothing.
        switch (race.Player.Stats.Place)
        {
            case 1:
                addedSoft = GameManager.Instance.multiplayer.betMode.DificultyLevel.FirstPrize;
                break;
            case 2:
                addedSoft = GameManager.Instance.multiplayer.betMode.DificultyLevel.SecondPrize;
                break;
            case 3:
                addedSoft = GameManager.Instance.multiplayer.betMode.DificultyLevel.ThirdPrize;
                break;
        }

        // Replaces Show's soft text with collected points plus the bet prize.
        AddedSoft.text = string.Format("+{0}", race.Player.SmallPoints + addedSoft);

        Ship[] ships = race.Ships.OrderBy(s => s.Stats.Place).ToArray();

        var cutPlayerDisplayName = CutNameLength(PlayerDisplayName);
        for (int i = 0; i < ships.Length; ++i)
        {
            Ship ship = ships[i];
            GameObject node = NGUITools.AddChild(NamesGrid.gameObject, PlacePrefab);
            node.name = i.ToString("D2");

            SingleRaceSummaryPlace place = node.GetComponent<SingleRaceSummaryPlace>();

            place.PlaceLabel.text = ship is PlayerShip ? string.Format("[{0}]{1}[-]", PlayerLabelColor, String.Format("{0}.", i + 1)) : String.Format("{0}.", i + 1);

            var time = ship.Stats.IsRaceCompleted ? ship.Stats.TotalTime : ship.Stats.TotalTime + i * 15 + UnityEngine.Random.Range(-14, 14);

            string nameLabel = CutNameLength(ship.name);
            place.NameLabel.SetLocalizationFont();
            place.TimeLabel.text = ship is PlayerShip ? string.Format("[{0}]{1}[-]", PlayerLabelColor, ship.Stats.FormatTime(time)) : ship.Stats.FormatTime(time);

            place.NameLabel.text = ship is PlayerShip ? string.Format("[{0}]{1}[-]", PlayerLabelColor, cutPlayerDisplayName) : nameLabel;
        }

        NamesGrid.Reposition();
    }

    private void ShowForMultiplayer(MultiplayerRace race)
    {
        RaceStandingsLabel.SetLocalizedText(MultiplayerRaceStandings);
        // Places are recomputed before sorting. Unlike the offline routines, the player row here
        // uses the ship's name, cut, not PlayerDisplayName.
        race.PositionChecker.checkPlace(race.Ships);
        
        Ship[] ships = race.Ships.OrderBy(s => s.Stats.Place).ToArray();
        placesSummary.Clear();
        disconnectedShips.Clear();

        for (int i = 0; i < ships.Length; ++i)
        {
            Ship ship = ships[i];

            GameObject node = NGUITools.AddChild(NamesGrid.gameObject, PlacePrefab);
            node.name = i.ToString("D2");

            SingleRaceSummaryPlace place = node.GetComponent<SingleRaceSummaryPlace>();
            placesSummary.Add(ships[i], place);

            place.PlaceLabel.text = ship is PlayerShip ? string.Format("[{0}]{1}[-]", PlayerLabelColor, String.Format("{0}.", i + 1)) : String.Format("{0}.", i + 1);

            // A non-player ship still racing gets no time yet. Forced time is turned off for it.
            // If disconnected, it is queued for the disconnected text. Otherwise its row shows
            // placeholders until its next lap event calls SetShipTimeAndName.
            if (!ship.Stats.IsRaceCompleted && !(ship is PlayerShip))
            {
                ship.Stats.IsTimeForced = false;

                if (ship.Stats.WasPlayerDisconnected)
                {
                    disconnectedShips.Add(ship);
                    continue;
                }
                else
                {
                    ship.Stats.LapChangeEvent += SetShipTimeAndName;
                    place.NameLabel.text = string.Empty;
                    place.TimeLabel.text = "--:--:--";
                    continue;
                }
            }

            var time = ship.Stats.TotalTime;
            string nameLabel = CutNameLength(ship.name);

            if (!ship.Stats.WasPlayerDisconnected)
            {
                place.TimeLabel.text = ship is PlayerShip ? string.Format("[{0}]{1}[-]", PlayerLabelColor, ship.Stats.FormatTime(time)) : ship.Stats.FormatTime(time);
                // timeOnEnd freezes the time shown. FillSpeedMathRankingSummary reads it later for
                // ships that have completed the race.
                place.timeOnEnd = time;
                place.NameLabel.text = ship is PlayerShip ? string.Format("[{0}]{1}[-]", PlayerLabelColor, nameLabel) : nameLabel;
            }
            else
            {
                place.NameLabel.SetLocalizedText(DisconnectedInfoKey, ship.name);
                place.TimeLabel.text = "--:--:--";
                place.timeOnEnd = time;
            }
        }

        // Disconnected ships skipped in the loop above still got a row and a placesSummary entry,
        // so their labels are filled in here.
        for (int i = 0; i < disconnectedShips.Count; i++)
        {
            var place = placesSummary[disconnectedShips[i]];
            place.NameLabel.SetLocalizedText(DisconnectedInfoKey, disconnectedShips[i].name);
            place.TimeLabel.text = "--:--:--";
        }

        NamesGrid.Reposition();
    }

    private void ShowForMultiplayerDestruct(MultiplayerDestructionRace race)
    {
        IDestructionRace raceInterface = (IDestructionRace)race;
        raceInterface.FinalPositionchecker.checkPlace(race.Ships);

        RaceStandingsLabel.SetLocalizedText(DestructionRaceStandings);
        Ship[] ships = race.Ships.OrderBy(s => s.Stats.Place).ToArray();
        placesSummary.Clear();
        disconnectedShips.Clear();
        // Counts only the rows actually added, so row numbers stay contiguous when unfinished
        // ships are skipped. For example, if the sorted order is A finished, B racing, C finished,
        // the rows read "1." A and "2." C.
        int currentGridPosition = 0;

        for (int i = 0; i < ships.Length; ++i)
        {
            Ship ship = ships[i];

            // A non-player ship still racing gets no row. Its next lap event calls
            // RefreshGridForDestruction, which rebuilds the whole grid. The disconnected branch
            // below is reached only by ships that finished, or by the player.
            if (!ship.Stats.IsRaceCompleted && !(ship is PlayerShip))
            {
                ship.Stats.LapChangeEvent += RefreshGridForDestruction;
                continue;
            }
            else if (ship.Stats.WasPlayerDisconnected)
            {
                disconnectedShips.Add(ship);
                GameObject node = NGUITools.AddChild(NamesGrid.gameObject, PlacePrefab);
                node.name = currentGridPosition.ToString("D2");

                SingleRaceSummaryPlace place = node.GetComponent<SingleRaceSummaryPlace>();
                placesSummary.Add(ship, place);

                place.PlaceLabel.text = ship is PlayerShip ? string.Format("[{0}]{1}[-]", PlayerLabelColor, String.Format("{0}.", currentGridPosition + 1)) : String.Format("{0}.", currentGridPosition + 1);
                // killsOnEnd freezes the kill count for FillKillMathRankingSummary, including for
                // disconnected rows.
                place.killsOnEnd = ship.Stats.Frag;
                currentGridPosition++;
                continue;
            }
            else
            {
                GameObject node = NGUITools.AddChild(NamesGrid.gameObject, PlacePrefab);
                node.name = currentGridPosition.ToString("D2");

                SingleRaceSummaryPlace place = node.GetComponent<SingleRaceSummaryPlace>();
                placesSummary.Add(ships[i], place);

                place.PlaceLabel.text = ship is PlayerShip ? string.Format("[{0}]{1}[-]", PlayerLabelColor, String.Format("{0}.", currentGridPosition + 1)) : String.Format("{0}.", currentGridPosition + 1);

                var kills = ship.Stats.Frag;
                string nameLabel = CutNameLength(ship.name);

                place.TimeLabel.text = ship is PlayerShip ? string.Format("[{0}]{1}[-]", PlayerLabelColor, kills) : kills.ToString();
               place.killsOnEnd = kills;
               place.NameLabel.text = ship is PlayerShip ? string.Format("[{0}]{1}[-]", PlayerLabelColor, nameLabel) : nameLabel;

            }
           currentGridPosition++;
        }

        // A disconnected ship got a row above with its place and kills, so its name and score
        // labels are filled in here.
        for (int i = 0; i < disconnectedShips.Count; i++)
        {
            var place = placesSummary[disconnectedShips[i]];
            place.NameLabel.SetLocalizedText(DisconnectedInfoKey, disconnectedShips[i].name);
            place.TimeLabel.text = "-";
        }

        // repositionNow asks the grid to lay out on its next update instead of at once. Rows
        // destroyed by RefreshGridForDestruction are only removed by Unity at the end of the
        // frame.
        NamesGrid.repositionNow = true;
    }

    private void RefreshGridForDestruction(int lap, Ship ship)
    {
        // Unsubscribes first so this ship triggers only one rebuild. The rows are then destroyed
        // and ShowForMultiplayerDestruct runs again on the current race rules. That rebuild
        // subscribes again any ships that are still racing.
        ship.Stats.LapChangeEvent -= RefreshGridForDestruction;
        for (int i = 0; i < NamesGrid.transform.childCount; i++)
        {
            GameObject.Destroy(NamesGrid.transform.GetChild(i).gameObject);
        }

        ShowForMultiplayerDestruct(GameManager.Instance.CurrentModel.RaceRules as MultiplayerDestructionRace);
    }

    private void SetShipTimeAndName(int lap, Ship ship)
    {
        // The row must exist in placesSummary. ShowForMultiplayer adds one for every ship before
        // it subscribes this handler.
        SingleRaceSummaryPlace place = placesSummary[ship];

        ship.Stats.LapChangeEvent -= SetShipTimeAndName;

        var time = ship.Stats.TotalTime;
        if (!disconnectedShips.Contains(ship))
        {
            // The late finisher's place label uses Stats.Place, not its row index, because the row
            // was made before its final place was known. The name is not shortened here.
            place.PlaceLabel.text = ship is PlayerShip ? string.Format("[{0}]{1}[-]", PlayerLabelColor, String.Format("{0}.", ship.Stats.Place)) : String.Format("{0}.", ship.Stats.Place);
            place.TimeLabel.text = ship is PlayerShip ? string.Format("[{0}]{1}[-]", PlayerLabelColor, ship.Stats.FormatTime(time)) : ship.Stats.FormatTime(time);
            place.timeOnEnd = time;
            place.NameLabel.text = ship is PlayerShip ? string.Format("[{0}]{1}[-]", PlayerLabelColor, ship.name) : ship.name;
        }
        else
        {
            place.NameLabel.SetLocalizedText(DisconnectedInfoKey, ship.name);
            place.TimeLabel.text = "--:--:--";
        }
    }

    /// <summary>
    /// A name longer than maxLength keeps maxLength - 1 characters and gains "...". With the
    /// default 15, a 20-character name becomes 14 characters plus "...", 17 in total. Shorter names
    /// come back unchanged.
    /// </summary>
    private string CutNameLength(string someName, int maxLength = 15)
    {
        someName = String.Copy(someName);
        if (someName.Length > maxLength)
        {
            someName = someName.Substring(0, maxLength - 1);
            someName += "...";
        }
        return someName;
    }


    private void FillSpeedMathRankingSummary(ARace race)
    {
        ChinaSpeedMatchModel model = GameManager.Instance.multiplayer.speedMatch;
        // Results are rebuilt from scratch in place order on each continue press.
        model.results.Clear();

        Ship[] ships = race.Ships.OrderBy(s => s.Stats.Place).ToArray();

        for (int i = 0; i < ships.Length; ++i)
        {
            // A finished ship uses the time frozen in its row. A ship still racing gets TotalTime
            // plus 5 per index plus a random -4 to 3. For index 2 that adds 6 to 13.
            float time = ships[i].Stats.IsRaceCompleted ? placesSummary[ships[i]].timeOnEnd : ships[i].Stats.TotalTime + i * 5 + UnityEngine.Random.Range(-4, 4);

            ChinaSpeedMatchModel.RaceResults results = new ChinaSpeedMatchModel.RaceResults(ships[i].name, time, ships[i].Stats.Place);
            model.results.Add(results);
            if (ships[i].isPlayer)
            {
                model.playerResults = results;
            }
        }
        // Resetting wasSend marks these new results as not yet sent.
        model.wasSend = false;
    }

    private void FillKillMathRankingSummary(ARace race)
    {
        ChinaKillMatchModel model = GameManager.Instance.multiplayer.killMatch;
        model.results.Clear();

        // Kill-match results are ordered by frag count, highest first, while Stats.Place is still
        // stored with each result.
        Ship[] ships = race.Ships.OrderByDescending(s => s.Stats.Frag).ToArray();

        for (int i = 0; i < ships.Length; ++i)
        {
            // Ships whose race completed are read from the kill count frozen in their row at
            // display time, so later frag changes do not alter their result. The placesSummary
            // lookup holds only when ShowForMultiplayerDestruct built a row for that ship;
            // disconnected finished ships also get a row there.
            int kills = ships[i].Stats.IsRaceCompleted ? placesSummary[ships[i]].killsOnEnd : ships[i].Stats.Frag;
            ChinaKillMatchModel.RaceResultsK results = new ChinaKillMatchModel.RaceResultsK(ships[i].name, kills, ships[i].Stats.Place);

            model.results.Add(results);
            if (ships[i].isPlayer)
            {
                model.playerResults = results;
            }
        }
        // Clears the sent flag so the refreshed kill results count as unsent.
        model.wasSend = false;
    }
}
