/*
 * Draws an immediate-mode test menu for single-player features with Unity's GUI calls, reading and
 * changing state only through GameManager.Instance. Each OnGUI call draws the fixed left column of
 * buttons, then the league panel once a cup has been started, then the panel picked by the menu
 * index. Buttons either set menu and showLeague or call straight into the player, shop, career,
 * race-mode and settings objects, so any change shows on the next draw. The host must call
 * SetBackAction before BACK is pressed.
 */
using UnityEngine;
using System;

public class TestSingleplayerMenu : ITestSubmenu
{
    /// <summary>
    /// Panel index: 0 shows no panel and the buttons set 1 to 8. SETTINGS sets 8 and DEBUG sets 7,
    /// so button order differs from index order.
    /// </summary>
    private int menu = 0;
    private Action backAction;

    /// <summary>
    /// Becomes true only when a cup is started from the career panel. Every left-column button
    /// except TUTORIAL and BACK clears it, which hides the league panel.
    /// </summary>
    private bool showLeague = false;

    public TestSingleplayerMenu()
    {
    }

    public void OnGUI()
    {
        // The left column is drawn first on every call, so it stays visible whatever panel is
        // open. Values outside 1 to 8 draw nothing more.
        mainMenu();
        switch (menu)
        {
            case 1: shop();
                break;
            case 2: garage();
                break;
            case 3: career();
                break;
            case 4: single();
                break;
            case 5: time();
                break;
            case 6: challenge();
                break;
            case 7: debug();
                break;
            case 8: settings();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Stores the callback that BACK runs. Until this is called backAction is null, and pressing
    /// BACK throws a NullReferenceException.
    /// </summary>
    public void SetBackAction(Action backAction)
    {
        this.backAction = backAction;
    }

    private void mainMenu()
    {
        // The balance label sits at y=270, between TUTORIAL (y=240) and BACK (y=300) in the column
        // of 30-pixel buttons.
        GUI.Label(new Rect(0, 270, 250, 30), string.Format("MONEY HARD: {0}, MONEY SOFT: {1}", GameManager.Instance.player.BigPoints, GameManager.Instance.player.SmallPoints));

        if (GUI.Button(new Rect(5, 0, 100, 30), "SHOP"))
        {
            menu = 1;
            showLeague = false;
        }
        if (GUI.Button(new Rect(5, 30, 100, 30), "GARAGE"))
        {
            // Calls selectCurrentShip before switching, because the garage panel reads
            // player.Selected on every draw.
            GameManager.Instance.player.selectCurrentShip();
            menu = 2;
            showLeague = false;
        }
        if (GUI.Button(new Rect(5, 60, 100, 30), "CAREER"))
        {
            menu = 3;
            showLeague = false;
        }
        if (GUI.Button(new Rect(5, 90, 100, 30), "SINGLE"))
        {
            menu = 4;
            showLeague = false;
        }
        if (GUI.Button(new Rect(5, 120, 100, 30), "TIME"))
        {
            menu = 5;
            showLeague = false;
        }
        if (GUI.Button(new Rect(5, 150, 100, 30), "CHALLENGE"))
        {
            menu = 6;
            showLeague = false;
        }
        if (GUI.Button(new Rect(5, 180, 100, 30), "SETTINGS"))
        {
            menu = 8;
            showLeague = false;
        }
        if (GUI.Button(new Rect(5, 210, 100, 30), "DEBUG"))
        {
            menu = 7;
            showLeague = false;
        }
        if (GUI.Button(new Rect(5, 240, 100, 30), "TUTORIAL"))
        {
            PlayTutorial();
        }
        if (GUI.Button(new Rect(5, 300, 100, 30), "BACK"))
        {
            backAction.Invoke();
        }

        // The league panel is drawn from the left column rather than from a panel. It keeps
        // showing after a cup starts until a panel button clears showLeague.
        league();
    }

    private void shop()
    {
        GUI.Label(new Rect(150, 0, 100, 30), "shop");

        // Items sit in one row, 100 pixels apart, in list order: index 2 starts at x = 150 + 2*100
        // = 350. index advances for bought and unbought items alike, so each tile keeps a fixed
        // slot.
        int index = 0;
        foreach (ShopItem item in GameManager.Instance.shop.Items)
        {
            // Bought items are plain labels and cannot be bought again from here.
            if (item.Bought)
            {
                GUI.Label(new Rect(150 + index * 100, 30, 100, 100), item.getName());
            }
            else
            {
                if (GUI.Button(new Rect(150 + index * 100, 30, 100, 100), item.getName()))
                {
                    item.buy();
                }
            }
            index++;
        }
    }

    private void garage()
    {
        GUI.Label(new Rect(150, 0, 100, 30), "garage");

        if (GUI.Button(new Rect(150, 30, 30, 30), "+"))
        {
            GameManager.Instance.player.nextShip();
        }

        if (GUI.Button(new Rect(180, 30, 30, 30), "-"))
        {
            GameManager.Instance.player.prevShip();
        }

        // This panel reads player.Selected on every draw, so the +/- buttons above change what the
        // rest of the panel shows on the next draw.
        GUI.Label(new Rect(210, 30, 250, 30), string.Format("{0}", GameManager.Instance.player.Selected.getShipProfile().shipName));

        if(GameManager.Instance.player.Selected.IsUnlocked)
        {
            // The selected ship counts as current when its profile's shipName equals
            // currentShipName(). The comparison uses names only.
            if (GameManager.Instance.player.Selected.getShipProfile().shipName == GameManager.Instance.player.currentShipName())
            {
                GUI.Label(new Rect(460, 30, 100, 30), "SELECTED");
            }
            else
            {
                if (GUI.Button(new Rect(460, 30, 90, 30), "SELECT"))
                {
                    GameManager.Instance.player.makeSelectedCurrent();
                }
            }

            // Expects Upgrades to hold a "skin" entry. Skin cycling is offered only after that
            // upgrade is bought.
            if (GameManager.Instance.player.Selected.Upgrades["skin"].IsBought)
            {
                if (GUI.Button(new Rect(150, 60, 60, 30), "NEXT"))
                {
                    GameManager.Instance.player.changeSelectedShipSkin();
                }
                GUI.Label(new Rect(210, 60, 250, 30), string.Format("SKIN: {0}", GameManager.Instance.player.Selected.Skin));
            }
            else
            {
                GUI.Label(new Rect(210, 60, 300, 30), "BUY SKINS TO CUSTOMIZE YOUR SHIP!");
            }
  
            int index = 0;
            foreach(System.Collections.Generic.KeyValuePair<string, AShipUpgrade> keyValue in GameManager.Instance.player.Selected.Upgrades)
            {
                if (keyValue.Value.IsBought)
                {
                    GUI.Label(new Rect(150 + index * 100, 90, 100, 100), keyValue.Value.getUpgradeName());
                }
                else
                {
                    // Unbought upgrade tiles read "name\nhard, soft". The purchase is requested
                    // with the upgrade's upgradeName field, not with the Upgrades key.
                    if (GUI.Button(new Rect(150 + index * 100, 90, 100, 100), string.Format("{0}\n{1}, {2}", keyValue.Value.getUpgradeName(), keyValue.Value.getHardPrice(), keyValue.Value.getSoftPrice())))
                    {
                        GameManager.Instance.player.buySelectedUpgrade(keyValue.Value.upgradeName);
                    }
                }
                index++;
            }

        }
        else
        {
            // Locked ships get BUY and the two prices instead of selection, skins and upgrades.
            if(GUI.Button(new Rect(460,30,60,30),"BUY"))
            {
                GameManager.Instance.player.buySelectedShip();
            }
            GUI.Label(new Rect(210, 60, 250, 30), string.Format("PRICE HARD: {0}, PRICE SOFT: {1}", GameManager.Instance.player.Selected.HardPrice, GameManager.Instance.player.Selected.SoftPrice));
        }
    }

    private void career()
    {
        GUI.Label(new Rect(150, 0, 100, 30), "career");

        int i = 0;
        // Draws one 100-pixel tile per cup in Cups order. i advances for locked cups too, so a
        // tile's position depends only on the cup's place in the list.
        foreach (CupModel cm in GameManager.Instance.singlePlayer.career.Cups)
        {
            if (cm.IsUnlocked)
            {
                string activeLabel = string.Empty;

                if (cm.IsActive)
                {
                    activeLabel = "ACTIVE";
                }

                // activeLabel stays empty for inactive cups, so the first line of the tile is
                // blank unless the cup is active.
                if(GUI.Button(new Rect(150 + i * 100, 30, 100, 100), string.Format("{0}\n{1}\n{2}", activeLabel, cm.cupName, cm.CupStars)))
                {
                    // Setting showLeague makes mainMenu draw this cup's league panel from the next
                    // draw on.
                    GameManager.Instance.singlePlayer.career.startCup(cm);
                    showLeague = true;
                }
            }
            else
            {
                // Locked cups depend on deploy type. WorldPaid shows a box that cannot be clicked
                // and asks the player to finish the previous cup. ChinaF2P and every other type
                // offer a buy button with the hard and soft prices.
                switch (GameManager.Instance.GameDeployType)
                {
                    case GameType.WorldPaid:
                        GUI.Box(new Rect(150 + i * 100, 30, 100, 100), string.Format("{0}\nis LOCKED\nTo unlock finish\nprevious cup.", cm.cupName));
                        break;
                    case GameType.ChinaF2P:
                    default:
                        if(GUI.Button(new Rect(150+i*100, 30, 100, 100), string.Format("{0}\nPRICE:\n{1} {2}", cm.cupName, cm.hardPrice, cm.softPrice)))
                        {
                            GameManager.Instance.singlePlayer.career.buyCup(cm);
                        }
                        break;

                }
               
            }
            i++;
        }
    }

    private void league()
    {
        if (showLeague)
        {   
            // CurrentCup is read on every draw, so this panel follows whichever cup is current in
            // the career model.
            CupModel currentCup = GameManager.Instance.singlePlayer.career.CurrentCup;
            int i;
            for (i = 0; i < currentCup.league.TrackComponents.Count; i++)
            {
                // Only the current track is clickable, and only while the league has not ended.
                // All other tracks, and every track after the league ends, are labels.
                if (!currentCup.league.isLeagueEnded() && currentCup.league.TrackComponents[i] == currentCup.league.CurrentTrackComponent)
                {
                    if (GUI.Button(new Rect(150 + i * 100, 130, 100, 100), string.Format("{0}\n{1}", currentCup.league.TrackComponents[i].description(), currentCup.league.TrackComponents[i].RaceStars)))
                    {
                        // career.loadLevel is passed no track, so what loads depends on the career
                        // model's own state. The versus button below calls the same method.
                        GameManager.Instance.singlePlayer.career.loadLevel();
                    }
                }
                else
                {
                    GUI.Label(new Rect(150 + i * 100, 130, 100, 100), string.Format("{0}\n{1}", currentCup.league.TrackComponents[i].description(), currentCup.league.TrackComponents[i].RaceStars));
                }
            }
            // Versus is playable once the league reports the player ready, and only if versus has
            // not been tried yet.
            if(currentCup.league.isPlayerReadyForVersus() && !currentCup.versus.IsPlayerTriedVersus)
            {
                // After the loop i equals the track count, so the versus tile sits at (i+1)*100,
                // one tile gap past the last track. With 3 tracks they start at x=150, 250 and
                // 350, and versus starts at 150+4*100=550.
                if (GUI.Button(new Rect(150 + (i + 1) * 100, 130, 100, 100), string.Format("{0}\n{1}", currentCup.versus.description(), currentCup.versus.RaceStars)))
                {
                    GameManager.Instance.singlePlayer.career.loadLevel();
                }
            }
            else
            {
                GUI.Label(new Rect(150 + (i + 1) * 100, 130, 100, 100), string.Format("{0}\n{1}", currentCup.versus.description(), currentCup.versus.RaceStars));

                // RESET CUP appears below the versus tile only after the league has ended. It
                // restarts through the cup's own startCup rather than career.startCup.
                if (currentCup.league.isLeagueEnded() && GUI.Button(new Rect(150 + (i + 1) * 100, 230, 100, 100), string.Format("RESET CUP")))
                {
                    currentCup.startCup();
                }
            }

            i = 0;
            // i is reused here once the track layout is done. Scoreboard rows are listed 30 pixels
            // apart from y=230, in the collection's own order.
            foreach(LeagueProfile profile in currentCup.league.Scoreboard)
            {
                GUI.Label(new Rect(250, 230+(i*30), 150, 30), string.Format("{0} - {1} pkt.", profile.getProfileName(), profile.LeaguePoints));
                i++;
            }

            // The two amounts are joined with a dot: hardPrize 5 and softPrize 200 show as "5.200
            // $.".
            GUI.Label(new Rect(400, 230, 150, 30), string.Format("WIN PRIZE - {0}.{1} $.", currentCup.hardPrize, currentCup.softPrize));
        }

    }

    private void single()
    {
        GUI.Label(new Rect(150, 0, 100, 30), "single");

        // The three +/- pairs step difficulty, laps and track on the single-race model. Any limits
        // are left to that model's methods; this panel only calls them and shows the result.
        if (GUI.Button(new Rect(150, 30, 30, 30), "+"))
        {
            GameManager.Instance.singlePlayer.singleRaceModel.NextDiffLevel();
        }
        if (GUI.Button(new Rect(180, 30, 30, 30), "-"))
        {
            GameManager.Instance.singlePlayer.singleRaceModel.PrevDiffLevel();
        }
        GUI.Label(new Rect(210, 30, 250, 30), string.Format("DIFFICULT: {0}", GameManager.Instance.singlePlayer.singleRaceModel.CurrentDiffLevel.name));

        if (GUI.Button(new Rect(150, 60, 30, 30), "+"))
        {
            GameManager.Instance.singlePlayer.singleRaceModel.moreLaps();
        }
        if (GUI.Button(new Rect(180, 60, 30, 30), "-"))
        {
            GameManager.Instance.singlePlayer.singleRaceModel.lessLaps();
        }
        GUI.Label(new Rect(210, 60, 250, 30), string.Format("LAPS: {0}", GameManager.Instance.singlePlayer.singleRaceModel.Laps));

        if (GUI.Button(new Rect(150, 90, 30, 30), "+"))
        {
            GameManager.Instance.singlePlayer.singleRaceModel.nextTrack();
        }
        if (GUI.Button(new Rect(180, 90, 30, 30), "-"))
        {
            GameManager.Instance.singlePlayer.singleRaceModel.prevTrack();
        }
        GUI.Label(new Rect(210, 90, 250, 30), string.Format("TRACK: {0} (STARS: {1})", GameManager.Instance.singlePlayer.singleRaceModel.CurrentTrack.name, GameManager.Instance.singlePlayer.singleRaceModel.CurrentTrackComponent.RaceStars));

        // While the current track is locked, a LOCKED label replaces PLAY, so this panel calls
        // loadLevel only for unlocked tracks.
        if(!GameManager.Instance.singlePlayer.singleRaceModel.CurrentTrack.IsUnlocked)
        {
            GUI.Label(new Rect(210, 120, 250, 30), "LOCKED");
        }
        else if (GUI.Button(new Rect(210, 120, 100, 30), "PLAY"))
        {
            GameManager.Instance.singlePlayer.singleRaceModel.loadLevel();
        }
    }

    private void time()
    {
        GUI.Label(new Rect(150, 0, 100, 30), "time");

        if (GUI.Button(new Rect(150, 30, 30, 30), "+"))
        {
            GameManager.Instance.singlePlayer.timeTrialModel.nextTrack();
        }
        if (GUI.Button(new Rect(180, 30, 30, 30), "-"))
        {
            GameManager.Instance.singlePlayer.timeTrialModel.prevTrack();
        }
        GUI.Label(new Rect(210, 30, 250, 30), string.Format("TRACK: {0}", GameManager.Instance.singlePlayer.timeTrialModel.CurrentTrack.name));

        if(!GameManager.Instance.singlePlayer.timeTrialModel.CurrentTrack.IsUnlocked)
        {
            GUI.Label(new Rect(210, 60, 250, 30), "LOCKED");
        }
        else if (GUI.Button(new Rect(210, 60, 100, 30), "PLAY"))
        {
            GameManager.Instance.singlePlayer.timeTrialModel.loadLevel();
        }

        // Expects CurrentTrackComponent to be a TimeTrialTrackComponent. With any other type the
        // as cast yields null and reading Laps throws.
        GUI.Label(new Rect(150, 90, 250, 30), string.Format("LAPS: {0}", (GameManager.Instance.singlePlayer.timeTrialModel.CurrentTrackComponent as TimeTrialTrackComponent).Laps));
        GUI.Label(new Rect(150, 120, 250, 30), string.Format("STARS: {0}", GameManager.Instance.singlePlayer.timeTrialModel.CurrentTrackComponent.RaceStars));
    }

    private void challenge()
    {
        GUI.Label(new Rect(150, 0, 100, 30), "challenge");
    }

    private void debug()
    {
        GUI.Label(new Rect(150, 0, 100, 30), "debug");

        if (GUI.Button(new Rect(150, 30, 30, 30), "+"))
        {
            GameManager.Instance.singlePlayer.debugModel.nextTrack();
        }
        if (GUI.Button(new Rect(180, 30, 30, 30), "-"))
        {
            GameManager.Instance.singlePlayer.debugModel.prevTrack();
        }
        GUI.Label(new Rect(210, 30, 250, 30), string.Format("TRACK: {0}", GameManager.Instance.singlePlayer.debugModel.CurrentTrack.name));

        // Unlike the single and time panels, RUN is offered with no unlock check.
        if (GUI.Button(new Rect(210, 60, 90, 30), "RUN"))
        {
            GameManager.Instance.singlePlayer.debugModel.loadLevel();
        }

        if(GUI.Button(new Rect(210, 90, 90, 30), "RESET"))
        {
            // Deletes every key the game stored through PlayerPrefs. This call does not itself
            // change any object already loaded into GameManager.
            PlayerPrefs.DeleteAll();
        }

    }

    private void settings()
    {
        GUI.Label(new Rect(150, 0, 100, 30), "settings");

        if (GUI.Button(new Rect(150, 30, 30, 30), "+"))
        {
            GameManager.Instance.settings.nextControl();
        }
        if (GUI.Button(new Rect(180, 30, 30, 30), "-"))
        {
            GameManager.Instance.settings.prevControl();
        }
        GUI.Label(new Rect(210, 30, 250, 30), GameManager.Instance.settings.CurrentControlScheme.Name);
        // Immediate-mode controls return the value to keep, so each draw writes Sensitivity back
        // even when it has not changed. The scrollbar's thumb size is 0.1 and its ends are 0.2 and
        // 1.
        GameManager.Instance.settings.CurrentControlScheme.Sensitivity = GUI.HorizontalScrollbar(new Rect(460, 30, 100, 30), GameManager.Instance.settings.CurrentControlScheme.Sensitivity, 0.1f, 0.2f, 1f);

        // The toggles and volume bars follow the same pattern and assign their setters on every
        // draw. The volume bars use ends of 0 and 1 with a 0.1 thumb.
        GameManager.Instance.settings.IsMusicOn = GUI.Toggle(new Rect(150, 60, 250, 30), GameManager.Instance.settings.IsMusicOn, "Enable Music");
        GameManager.Instance.settings.MusicVolume = GUI.HorizontalScrollbar(new Rect(150, 90, 100, 30), GameManager.Instance.settings.MusicVolume, 0.1f, 0f, 1f);

        GameManager.Instance.settings.IsSoundOn = GUI.Toggle(new Rect(150, 120, 250, 30), GameManager.Instance.settings.IsSoundOn, "Enable Sounds");
        GameManager.Instance.settings.SoundVolume = GUI.HorizontalScrollbar(new Rect(150, 150, 100, 30), GameManager.Instance.settings.SoundVolume, 0.1f, 0f, 1f);

        GameManager.Instance.settings.IsEqualizer = GUI.Toggle(new Rect(150, 180, 250, 30), GameManager.Instance.settings.IsEqualizer, "Enable Equalizer");

        if (GUI.Button(new Rect(150, 210, 30, 30), "+"))
        {
            GameManager.Instance.settings.QualityManager.IncreaseQuality();
        }
        if (GUI.Button(new Rect(180, 210, 30, 30), "-"))
        {
            GameManager.Instance.settings.QualityManager.DecreaseQuality();
        }
        // The quality label shows CurrentQualityLevel's ToString text after the +/- steps above.
        GUI.Label(new Rect(210, 210, 250, 30), string.Format("Quality: {0}", GameManager.Instance.settings.QualityManager.CurrentQualityLevel.ToString()));
    }

    private void PlayTutorial()
    {
        // TUTORIAL loads the tutorial model's level directly, without opening a panel or changing
        // menu.
        GameManager.Instance.singlePlayer.tutorialModel.loadLevel();
    }
}
