/*
 * Runs the ghost race menu, where the player picks a track and a difficulty and starts a race.
 * Start sets the difficulty, wires the start and difficulty buttons, and hands Refresh to the
 * inherited OnEnableAction. Refresh rebuilds one slot per entry in GameManager.Instance.tracks.
 * Each slot writes its index into CurentTrackIndex on both ghosts and ghostDebug, and that shared
 * index is what the start button later reads. Starting a race outside debug mode shows an infinite
 * loading screen, which HandleRaceStartingEvent closes when the race starts or the server
 * disconnects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GhostRaceMenu : RefreshAfterActivate {

	public MultiplayerMainMenu MainMenu;

	public HUDButton StartGameBtn;
	public HUDButton DifficultyBtn;
	
	public UILabel DifficultyLabel;
	public UILabel LapsLabel;
	
	public UILabel SoftPrize;
	public UILabel HardPrize;
	
	
	public UIGrid TracksGrid;
	public GameObject MultiplayerTrackSlotPrefab;
    private List<MultiplayerTrackSlot> _MultiplayerTrackSlots = new List<MultiplayerTrackSlot>();

	public bool Debug;
	public int DebugPosition;

	private LoadingScreen _loader;
    
    public InfoWindow infoWindow;

    public UIButtonKeyBinding[] blockOnPopup = new UIButtonKeyBinding[0];
	// Use this for initialization
	void Start () {
		// A demo-locked game forces category value 2; otherwise the current ship profile's
		// multiplayer category is used.
		GameManager.Instance.multiplayer.ghosts.MultiplayerDifficulty = (ShipProfile.MULTIPAYER_DIFF_CATEGORY)(GameManager.Instance.DemoLockManager.IsGameLocked ? 2 : (int)GameManager.Instance.player.Current.getShipProfile().multiplayerDiffCategory);
	    DifficultyLabel.SetLocalizedText(GameManager.Instance.multiplayer.ghosts.MultiplayerDifficulty.ToString());
        LapsLabel.text = GameManager.Instance.singlePlayer.singleRaceModel.Laps.ToString();

		StartGameBtn.OnButtonUp += delegate {

            UnityEngine.Debug.Log("GhostMenu, start button. Current track index = " + GameManager.Instance.multiplayer.ghosts.CurentTrackIndex + " isUnlocked = " + GameManager.Instance.tracks[GameManager.Instance.multiplayer.ghosts.CurentTrackIndex].isUnlocked);

		    // Pressing start on a locked track does nothing. The index checked here is whichever
		    // slot was last selected in Refresh.
		    if(GameManager.Instance.tracks[GameManager.Instance.multiplayer.ghosts.CurentTrackIndex].isUnlocked)
            {
                if(Debug)
                {
                    GameManager.Instance.multiplayer.ghostDebug.Position = DebugPosition;
                    GameManager.Instance.multiplayer.ghostDebug.loadLevel();
                }
                else
                {
                    _loader = ((GameObject)Instantiate(GameManager.Instance.LoadingScreenPrefab)).GetComponent<LoadingScreen>();
                    _loader.ShowAsInfiniteLoading();
                    // Both events are subscribed so that the loader also closes when loading ends
                    // in a disconnect instead of a race start.
                    GameManager.Instance.multiplayer.ghosts.RaceStartingEvent += HandleRaceStartingEvent;
	                //závieranie loadera w razie poł¹czenia z serwerem non multiplayer
	                GameManager.Instance.server.Disconnected += HandleRaceStartingEvent;
	                // The handlers are attached before loadLevel, so an event raised while loading
	                // runs is still caught.
	                GameManager.Instance.multiplayer.ghosts.loadLevel();
                }
            }

        };
		
		DifficultyBtn.OnButtonUp += delegate {
		    //check unlock
			if(GameManager.Instance.DemoLockManager.IsGameLocked){
				MainMenu.TryToUnlockGame();
			}else{
            	// Cycles the shared difficulty, then redraws the label and the first-place prizes
            	// for the new value.
            	GameManager.Instance.multiplayer.ghosts.NextMultiplayerDifficultyLevel();
				RefreshLabels();
			}
		};
		
		// Overwrites the lap count written from singleRaceModel earlier in Start, so the label
		// shows this fixed text.
		LapsLabel.text = "3"; //WARNING magic number
		
		OnEnableAction = Refresh;		
	}
	
	private void HandleRaceStartingEvent (object sender, EventArgs e)
	{
		// Both subscriptions are removed on whichever event fires first, so each start press
		// closes its loader once and leaves no handlers behind.
		GameManager.Instance.multiplayer.ghosts.RaceStartingEvent -= HandleRaceStartingEvent;
		GameManager.Instance.server.Disconnected -= HandleRaceStartingEvent;
		_loader.CloseInfinite();
	}
	
	public void Refresh()
	{
		// The difficulty is taken again from the lock state or the ship on every refresh, so a
		// value cycled with DifficultyBtn is replaced when the menu is re-enabled.
		GameManager.Instance.multiplayer.ghosts.MultiplayerDifficulty = (ShipProfile.MULTIPAYER_DIFF_CATEGORY)(GameManager.Instance.DemoLockManager.IsGameLocked ? 2 : (int)GameManager.Instance.player.Current.getShipProfile().multiplayerDiffCategory);
		RefreshLabels();

        // Old slots are destroyed and the list is cleared before rebuilding, so repeated refreshes
        // do not stack duplicate children in the grid.
        foreach (var sl in _MultiplayerTrackSlots)
            GameObject.DestroyImmediate(sl.gameObject);
		
		_MultiplayerTrackSlots.Clear();

		GameObject defaultSlot = null;
        for (var i = 0; i < GameManager.Instance.tracks.Length; i++)
        {
            var track = GameManager.Instance.tracks[i];
			var go = NGUITools.AddChild(TracksGrid.gameObject, MultiplayerTrackSlotPrefab);

			// Zero-padded names, such as 3 becoming "03", sort the same way as text and as
			// numbers.
			go.name = i.ToString("D2");
		    go.transform.localScale = Vector3.one * 0.6f;
		
			var slot = go.GetComponent<MultiplayerTrackSlot>();

	        slot.SetTrackSprite(track.TrackSpriteName);
	        slot.SetTrackName(track.TrackDisplayedName);
			// Deploy type 0 uses default formatting; any other type uses "N0", which adds group
			// separators, for example 12500 becomes "12,500" in en-US.
			slot.HardCostLabel.text = GameManager.Instance.tracks[i].multiplayerHardPrice.ToString(GameManager.Instance.GameDeployType == 0 ? string.Empty : "N0");
			slot.SoftCostLabel.text = GameManager.Instance.tracks[i].multiplayerSoftPrice.ToString(GameManager.Instance.GameDeployType == 0 ? string.Empty : "N0");
			
			slot.TrackIndex = i;
			
			// slot and go are declared inside the loop, so each lambda captures its own slot. Only
			// the slot whose index matches the new selection stays highlighted.
			Action selectTrack = () => {
				GameManager.Instance.multiplayer.ghosts.CurentTrackIndex = slot.TrackIndex;
				GameManager.Instance.multiplayer.ghostDebug.CurentTrackIndex = slot.TrackIndex;
				foreach(var sl in _MultiplayerTrackSlots)
					sl.SetActive(GameManager.Instance.multiplayer.ghosts.CurentTrackIndex == sl.TrackIndex);
				RefreshLabels();

			    ScrollToSelected(go);
			};

            // The first handler scrolls on every selection change, including deselection; the
            // second selects the track only when the slot gains selection.
            slot.Button.SelectionChanged += HandleSelectionChanged;
            slot.Button.SelectionChanged += delegate(GameObject sender, bool isSelected)
                                                {
                                                    if(isSelected)
                                                        selectTrack();
                                                };

			slot.SetActive(GameManager.Instance.multiplayer.ghosts.CurentTrackIndex == i);
			_MultiplayerTrackSlots.Add(slot);
            UIButtonKeys keys = go.AddComponent<UIButtonKeys>();
            keys.selectOnUp = this.MainMenu.SettingsBtn.GetComponent<UIButtonKeys>();

		    // The first slot becomes the main menu's return target. Each later slot links left to
		    // the slot before it, and that slot links right back, so slot 2 points left to slot 1
		    // and slot 1 points right to slot 2.
		    if(i==0)

                //wyj¹tek w przypadku 1 tracka
		        this.MainMenu.SetTopToBottomReturnButton(go);

		    else{
		        //current
                keys.selectOnLeft = _MultiplayerTrackSlots[i-1].GetComponent<UIButtonKeys>();
                //previous
                UIButtonKeys previous = _MultiplayerTrackSlots[i-1].GetComponent<UIButtonKeys>();
                if(null != previous)
                    previous.selectOnRight = keys;
                else if(GameManager.Instance.GameDeployType == GameType.WorldPaid)
                	UnityEngine.Debug.Log(string.Format("Brakuje UIButtonKeys na {0} [indeks: {1}]", "MultiplayerTrackSlots", i-1));
            }

            // The slot matching the current track index becomes the UI selection and the scroll
            // target used after layout.
            if(GameManager.Instance.multiplayer.ghosts.CurentTrackIndex == i)
			{
				defaultSlot = go;
				UICamera.selectedObject = go;
			}

			slot.SetUnlocked(track.isUnlocked);
			
			// trackComponents is indexed in step with tracks, so it needs at least as many entries
			// as there are tracks.
			slot.SetStarLevel(GameManager.Instance.multiplayer.ghosts.trackComponents[i].RaceStars);

        }

        

		// The layout is repositioned after all children exist, so ScrollToSelected reads final
		// slot positions.
		TracksGrid.Reposition();

	    ScrollToSelected(defaultSlot);
	}
	
	private void RefreshLabels()
	{
        DifficultyLabel.SetLocalizedText(GameManager.Instance.multiplayer.ghosts.MultiplayerDifficulty.ToString());
		int hardPrize = 0, softPrize = 0;
		// Fills both prize amounts through out parameters, then shows them with the same
		// deploy-type formatting as the track prices.
		GameManager.Instance.multiplayer.ghosts.GetFirstPrize(out hardPrize, out softPrize);
		
		HardPrize.text = hardPrize.ToString(GameManager.Instance.GameDeployType == 0 ? string.Empty : "N0");
		SoftPrize.text = softPrize.ToString(GameManager.Instance.GameDeployType == 0 ? string.Empty : "N0");

	}
	
	
    private void ScrollToSelected(GameObject slot)
    {
        Vector3 global = slot.transform.position;

        // The slot's world position is converted into the scroll panel's local space. The panel
        // then springs to the negated x while keeping its own y and z, so a slot at local x 300
        // gives a target x of -300.
        Vector3 local = TracksGrid.transform.parent.InverseTransformPoint(global);

        SpringPanel.Begin(TracksGrid.transform.parent.gameObject, new Vector3(-local.x, TracksGrid.transform.parent.localPosition.y, TracksGrid.transform.parent.localPosition.z), 13f);
    }
	
    private void HandleSelectionChanged(GameObject arg1, bool arg2)
    {
        ScrollToSelected(arg1);
    }


    private void KeyBindingBlock()
    {
        // Null entries in blockOnPopup are skipped.
        foreach (UIButtonKeyBinding keyBind in blockOnPopup )
        {
            if (null != keyBind)
                keyBind.Block();    
        }
        
    }

    private void KeyBindingUnblock()
    {
        // Unblocking waits 0.1 seconds in a coroutine, so it runs only while this component's
        // object is active.
        StartCoroutine(DelayedKeyBindingUnblock());
    }

    private IEnumerator DelayedKeyBindingUnblock()
    {
        yield return new WaitForSeconds(0.1f);
        foreach (UIButtonKeyBinding keyBind in blockOnPopup)
        {
            if (null != keyBind)
                keyBind.Unblock();
        }
    }

}
