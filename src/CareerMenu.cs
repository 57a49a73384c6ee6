/*
 * Builds the career screen's row of league slots, one per career cup, and sends slot clicks to one
 * of two outcomes: start a cup or reopen its league view. Start creates and wires the slots and
 * gamepad navigation, then calls Refresh, which restyles every slot from the cups' active and
 * unlocked flags, selects a slot and recomputes the progress bar. StartLeague and ShowLeague
 * switch from the slot list to the league hierarchy by turning colliders on there and off here and
 * playing tweens both ways. The league menu's back button reverses that swap. Progress compares
 * points earned from cup stars, unlocked ships and upgrades against the most those could give.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class CareerMenu : RefreshAfterActivate
{
	public MainMenu MainMenu;
	public GameObject LeagueSlotPrefab;
	public GameObject LeagueHierarhyRoot;
	public GameObject RaceTypeWindowRoot;
	public UIGrid LeaguesGrid;
	public UILabel ProgressLabel;
	public UISlider ProgressBar;
	public PopupWindow Popup;
	public InfoWindow InfoWindow;
	public float ActiveSlotSize;
	public CupRanking Ranking;
	/// <summary>
	/// Filled in Start with one slot per cup, in cup order, so a slot's index is also its cup's
	/// index in the career's cups.
	/// </summary>
	private List<LeagueSlot> LeagueSlots = new List<LeagueSlot>();
	/// <summary>
	/// Base scale of every slot; the active cup's slot is scaled by ActiveSlotSize times this
	/// value.
	/// </summary>
	public float NormalSize = 0.6f;

	/// <summary>
	/// Text id given to the info popup when a locked cup is picked outside ChinaF2P builds.
	/// </summary>
	public string FinishPreviousLeague = "finishPreviousLeague";
	
	//Progress
	public int PointsPerFirstTimeTrackInCareer;
	/// <summary>
	/// Bronze, silver and gold points are paid for a cup with 1, 2 or 3 stars; gold per cup is also
	/// each cup's share of the maximum.
	/// </summary>
	public int PointsPerBronzeLeague;
	public int PointsPerSilverLeague;
	public int PointsPerGoldLeague;
	public int PointsPerChalange;
	public int PointsPerShipUnlocked;
	/// <summary>
	/// Paid per upgrade level of each ship's four stats and per bought speed or soft-points
	/// multiplier.
	/// </summary>
	public int PointsPerShipUpgraded;

	/// <summary>
	/// Text id for the ChinaF2P confirmation to buy a locked cup; hard and soft prices are passed
	/// along with it.
	/// </summary>
	public string BuyLeagueMessage;
	/// <summary>
	/// Text id for the confirmation shown when switching away from an unfinished current cup.
	/// </summary>
	public string ChangeLeagueMessage;

	public LeagueMenu LeagueMenu;

	public UIButtonKeyBinding StartRaceButton;

	void Start ()
	{
		// Creates one slot per cup under the grid, then does one Refresh. The pick logic and the
		// back button read the cup flags when clicked, not here.
		CupModel[] cups = GameManager.Instance.singlePlayer.career.Cups;

		for (int i = 0; i < cups.Length; i++)
		{
			// A for-loop variable is one variable shared by all iterations, so each closure below
			// captures this per-iteration copy; without it every slot would act on the last index
			// plus one.
			int indexCapture = i;

			GameObject go = NGUITools.AddChild(LeaguesGrid.gameObject ,LeagueSlotPrefab);
			// Zero-padded names keep name order equal to index order, e.g. 2 becomes "02", which
			// sorts before "10".
			go.name = indexCapture.ToString("D2");
			go.transform.localScale = Vector3.one * 0.6f;
			LeagueSlot slot = go.GetComponent<LeagueSlot>();

			// WorldPaid builds only: the active cup's slot opens the league hierarchy directly,
			// and every slot is bound to the start-race key.
			if (GameManager.Instance.GameDeployType == GameType.WorldPaid)
			{
				if (GameManager.Instance.singlePlayer.career.cups[indexCapture].IsActive)
				{
					EnableOnButtonAction eoba = go.GetComponent<EnableOnButtonAction>();
					eoba.toEnable = LeagueHierarhyRoot;
				}

				SetBindingOnButtonAction sboba = go.GetComponent<SetBindingOnButtonAction>();
				sboba.keyBindings = new UIButtonKeyBinding[] {StartRaceButton};
			}

			LeagueSlots.Add(slot);
			// ChinaF2P prices use the default number format; other builds use "N0", so 12500
			// shows as "12,500".
			LeagueSlots[i].SoftMoneyCostLabel.text = GameManager.Instance.singlePlayer.career.cups[i].softPrice.ToString(GameManager.Instance.GameDeployType == GameType.ChinaF2P ? string.Empty : "N0");
			LeagueSlots[i].HardMoneyCostLabel.text = GameManager.Instance.singlePlayer.career.cups[i].hardPrice.ToString(GameManager.Instance.GameDeployType == GameType.ChinaF2P ? string.Empty : "N0");
			foreach (UILabel slotLabel in LeagueSlots[i].LeagueNameLabels)
			{
				slotLabel.SetLocalizedText(GameManager.Instance.singlePlayer.career.cups[i].cupName);
			}

			// Picks the outcome from the clicked cup and the current cup. Switching to another cup
			// while the current one's league is unfinished or its versus race is not won asks for
			// confirmation first. A cancel does nothing.
			System.Action pickCup = () =>
			{
				if (GameManager.Instance.singlePlayer.career.CurrentCup != null &&
						!GameManager.Instance.singlePlayer.career.cups[indexCapture].IsActive)
				{
					if (!GameManager.Instance.singlePlayer.career.CurrentCup.league.isLeagueEnded() ||
					    !GameManager.Instance.singlePlayer.career.CurrentCup.versus.IsPlayerWinner)
					{
						Popup.ShowLocalizedPopup(() => StartLeague(indexCapture), () => { }, ChangeLeagueMessage);
						return;
					}
				}

				// Reached when there is no current cup, the clicked cup is the active one, or the
				// current cup is fully done; a cup that is not active is started.
				if (!GameManager.Instance.singlePlayer.career.cups[indexCapture].IsActive)
				{
					StartLeague(indexCapture);
				}
				else if (GameManager.Instance.singlePlayer.career.cups[indexCapture].versus.IsPlayerWinner ||
						(GameManager.Instance.singlePlayer.career.cups[indexCapture].league.isLeagueEnded() &&
						!GameManager.Instance.singlePlayer.career.cups[indexCapture].league.isPlayerReadyForVersus()))
				{
					// For the active cup: after the versus race is won, or once the league has
					// ended without qualifying for versus, picking it starts the cup again.
					Debug.Log("PlayerWinner");
                    StartLeague(indexCapture);
				}
				else
				{
					Debug.Log("Else");
					// The active cup is still in progress, so its league view is reopened without
					// starting it.
					ShowLeague(indexCapture);
				}
			};

			// The lambda wrapper adds pickCup to the event's handlers.
			LeagueSlots[i].Button.OnButtonUp += () => pickCup();

			LeagueSlots[i].Button.SelectionChanged += HandleSelectionChanged;

			// Up always goes to the settings button. Left and right chain neighbours: each new
			// slot points left to the previous slot, and the previous slot is pointed right back
			// at it.
			UIButtonKeys leagueSlotKeys = go.AddComponent<UIButtonKeys>();
			leagueSlotKeys.selectOnUp = MainMenu.SettingsBtn.GetComponent<UIButtonKeys>();
			if (i != 0)
			{
				leagueSlotKeys.selectOnLeft = LeagueSlots[i - 1].GetComponent<UIButtonKeys>();
				UIButtonKeys prevButton = LeagueSlots[i - 1].GetComponent<UIButtonKeys>();
				if (null != prevButton)
				{
					prevButton.selectOnRight = leagueSlotKeys;
				}
				else if (GameManager.Instance.GameDeployType == GameType.WorldPaid)
				{
					Debug.Log(string.Format("Brakuje UIButtonKeys na {0} [indeks: {1}]",
						"LeagueSlots", i - 1));
				}
			}
		}

		// Undoes ShowLeague's input swap: the start button's key binding goes off, colliders under
		// this menu go on and colliders under the league hierarchy go off.
		LeagueMenu.BackBtn.OnButtonUp += () =>
		{
			UIButtonKeyBinding startButtonKeyBinding =
					LeagueMenu.StartBtn.gameObject.GetComponent<UIButtonKeyBinding>();
			startButtonKeyBinding.enabled = false;

			Collider[] colliders = gameObject.GetComponentsInChildren<Collider>(true);
			foreach (var cc in colliders)
			{
				cc.enabled = true;
			}
			// This pass runs second, so any collider that lies under both objects ends up
			// disabled.
			colliders = LeagueHierarhyRoot.GetComponentsInChildren<Collider>(true);
			foreach (var lc in colliders)
			{
				lc.enabled = false;
			}

			Refresh();
		};

		// Lays out the grid before Refresh, because Refresh scrolls to the active slot using its
		// position.
		LeaguesGrid.Reposition();
		Refresh();

		// Gives Refresh to the base class's OnEnableAction hook as well.
		OnEnableAction = () =>
		{
			Debug.Log("Eneabled");
			Refresh();
		};
	}

	/// <summary>
	/// Keeps the newly selected slot scrolled into view; the selection flag is ignored.
	/// </summary>
	void HandleSelectionChanged(GameObject arg1, bool arg2)
	{
		ScrollToSelected(arg1);
	}

	/// <summary>
	/// ChinaF2P: a locked cup can only be bought when the previous one is unlocked, so
	/// leagueIndex 0 must already be unlocked or cups[-1] throws. Other builds show the "finish
	/// previous league" notice for locked cups.
	/// </summary>
	public void StartLeague(int leagueIndex)
	{
		if (GameManager.Instance.GameDeployType == GameType.ChinaF2P)
		{
			if (!GameManager.Instance.singlePlayer.career.cups[leagueIndex].IsUnlocked && GameManager.Instance.singlePlayer.career.cups[leagueIndex - 1].IsUnlocked)
			{
				Popup.ShowLocalizedPopup(() =>
					{
						// Only a successful buyCup starts the cup and opens its league. If it
						// fails, the popup just closes.
						if (GameManager.Instance.singlePlayer.career.buyCup(GameManager.Instance.singlePlayer.career.cups[leagueIndex]))
						{
							GameManager.Instance.singlePlayer.career.startCup(GameManager.Instance.singlePlayer.career.cups[leagueIndex]);
							ShowLeague(leagueIndex);
							Refresh();
						}
					},
					() => { }, BuyLeagueMessage,
					GameManager.Instance.singlePlayer.career.cups[leagueIndex].hardPrice.ToString(GameManager.Instance.GameDeployType == GameType.ChinaF2P ? string.Empty : "N0"),
					GameManager.Instance.singlePlayer.career.cups[leagueIndex].softPrice.ToString(GameManager.Instance.GameDeployType == GameType.ChinaF2P ? string.Empty : "N0"),
					"h", GameManager.Instance.GameDeployType == GameType.ChinaF2P && GameManager.Instance.multiplayer.IsActive ? "h" : "s");
			}
			else if (GameManager.Instance.singlePlayer.career.cups[leagueIndex].IsUnlocked)
			{
				GameManager.Instance.singlePlayer.career.startCup(GameManager.Instance.singlePlayer.career.cups[leagueIndex]);
				ShowLeague(leagueIndex);
				Refresh();
			}
		}
		else
		{
			if (!GameManager.Instance.singlePlayer.career.cups[leagueIndex].IsUnlocked)
			{
				InfoWindow.ShowLocalizedPopup(() => { }, FinishPreviousLeague, "ok");
			}
		}

		// Runs for every build after the branches above. For an unlocked cup it starts the cup,
		// opens its league and refreshes both this menu and the league menu.
		if (GameManager.Instance.singlePlayer.career.cups[leagueIndex].IsUnlocked)
		{
			GameManager.Instance.singlePlayer.career.startCup(GameManager.Instance.singlePlayer.career.cups[leagueIndex]);
			ShowLeague(leagueIndex);
			Refresh();
			LeagueMenu.Refresh();
		}
	}

	/// <summary>
	/// Restyles each slot from its cup. The last active cup in order becomes the selected,
	/// scrolled-to slot. The cups array must have at least as many entries as there are slots.
	/// </summary>
	public void Refresh()
	{
		CupModel[] cups = GameManager.Instance.singlePlayer.career.Cups;

		for (int i = 0; i < LeagueSlots.Count; i++)
		{
			if (cups[i].IsActive)
			{
				LeagueSlots[i].SetLeagueActive();
				// For example, ActiveSlotSize 1.5 and NormalSize 0.6 give a scale of 0.9.
				LeagueSlots[i].transform.localScale = Vector3.one * ActiveSlotSize * NormalSize;
				ScrollToSelected(LeagueSlots[i].gameObject);
				UICamera.selectedObject = LeagueSlots[i].gameObject;
				EnableOnButtonAction eoba = LeagueSlots[i].gameObject.GetComponent<EnableOnButtonAction>();
				eoba.toEnable = LeagueHierarhyRoot;
			}
			else
			{
				// Only the active cup's slot opens the league hierarchy; this clears any earlier
				// assignment.
				EnableOnButtonAction eoba = LeagueSlots[i].gameObject.GetComponent<EnableOnButtonAction>();
				eoba.toEnable = null;

				// A locked slot is also told whether the previous cup is unlocked, i.e. whether
				// this cup is the next one in line.
				if (cups[i].IsUnlocked)
					LeagueSlots[i].SetLeagueUnlocked();
				else
					LeagueSlots[i].SetLeagueLocked(cups[i-1].IsUnlocked);

				LeagueSlots[i].transform.localScale = Vector3.one * NormalSize;
			}
		}

		// With no current cup, the first slot is selected, overriding nothing since no cup is
		// active.
		if (GameManager.Instance.singlePlayer.career.CurrentCup == null)
		{
			UICamera.selectedObject = LeagueSlots[0].gameObject;
		}

		for(int i = cups.Length; i < LeagueSlots.Count; i++)
		{
			LeagueSlots[i].SetLeagueLocked(cups[i-1].IsUnlocked);
		}

		// Guards the first-slot access; with no cups the return button target is left unchanged.
		if (LeagueSlots.Count > 0)
		{
			MainMenu.SetTopToBottomReturnButton(LeagueSlots[0].gameObject);
		}

		RefreshProgressBar();
		Debug.Log(string.Format("Refresh set selected object to {0}",
			UICamera.selectedObject));
	}

	/// <summary>
	/// Opens the league view for cup j. It records the index on the main menu, activates both
	/// league roots, moves input from the slot list to the league hierarchy and tweens the
	/// hierarchy in and this menu out. It also hides the career back button and refreshes the
	/// ranking if one is assigned.
	/// </summary>
	private void ShowLeague(int j)
	{
		UIButtonKeyBinding startButtonKeyBinding =
			LeagueMenu.StartBtn.gameObject.GetComponent<UIButtonKeyBinding>();
		startButtonKeyBinding.enabled = false;

		MainMenu.LeagueIndex = j;
		NGUITools.SetActive(RaceTypeWindowRoot, true);
		NGUITools.SetActive(LeagueHierarhyRoot, true);
		MainMenu.ShowRankingForLeague();
		
		Collider[] colliders = LeagueHierarhyRoot.GetComponentsInChildren<Collider>(true);
		foreach (var lc in colliders)
		{
			lc.enabled = true;
		}
		// Disabling runs after enabling, so a collider under both this object and the league
		// hierarchy ends disabled.
		colliders = gameObject.GetComponentsInChildren<Collider>(true);
		foreach (var cc in colliders)
		{
			cc.enabled = false;
		}

		TweenHierarchy(LeagueHierarhyRoot, true);
		TweenHierarchy(gameObject, false);
		
		MainMenu.CareerBackBtn.gameObject.SetActive(false);

		if (Ranking != null)
			Ranking.Refresh();
	}

	private void RefreshProgressBar()
	{
		// Progress is the ratio of earned to maximum points. The same value drives the career
		// achievement's progress, the slider and the label.
		float maxPoints = CalculateCareerMaxPoints();
		float currentPoints = CalculateCurrentPoints();

		float progress = currentPoints / maxPoints;
		GameManager.Instance.AchievementManager.CareerFinished.Progress = progress;

		ProgressBar.sliderValue = progress;
		// Invariant culture with "P1" gives one decimal, so 0.4567 shows as 45.7 with a percent
		// sign in every language.
		ProgressLabel.text = string.Format("{0}", progress.ToString("P1", System.Globalization.CultureInfo.InvariantCulture));
	}

	/// <summary>
	/// Only ships whose profile has a ship count. For example, 10 cups with gold at 100, plus 3
	/// ships with unlocking at 50 and upgrades at 10, give 1000 + 150 + 360 + 60 = 1570.
	/// </summary>
	private float CalculateCareerMaxPoints()
	{
		float maxResult = 0;

		//Max Career Completed Points
		maxResult += PointsPerGoldLeague * GameManager.Instance.singlePlayer.career.cups.Length;

		//Ships unlocked points
		maxResult += PointsPerShipUnlocked * GameManager.Instance.player.playerShips.Count((sh => sh.getShipProfile().ship != null));

		//Upgrades purchased
		maxResult += PointsPerShipUpgraded * 4 * 3 * GameManager.Instance.player.playerShips.Count((sh => sh.getShipProfile().ship != null));
		// The extra 2 per ship covers the speed and soft-points multiplier purchases counted in
		// CalculateCurrentPoints.
		maxResult += PointsPerShipUpgraded * 2 * (GameManager.Instance.player.playerShips.Count((sh => sh.getShipProfile().ship != null)));

		return maxResult;
	}

	/// <summary>
	/// Mirrors CalculateCareerMaxPoints term by term, so the ratio is 1 only when every cup has
	/// three stars and every counted ship is unlocked and fully bought.
	/// </summary>
	private float CalculateCurrentPoints()
	{
		float result = 0;

		// Cups with 0 stars, or any count other than 1 to 3, add nothing.
		result += PointsPerBronzeLeague * GameManager.Instance.singlePlayer.career.cups.Count((c => c.CupStars == 1));
		result += PointsPerSilverLeague * GameManager.Instance.singlePlayer.career.cups.Count((c => c.CupStars == 2));
		result += PointsPerGoldLeague * GameManager.Instance.singlePlayer.career.cups.Count((c => c.CupStars == 3));

		result += PointsPerShipUnlocked *
				  GameManager.Instance.player.playerShips.Count((s => s.getShipProfile().ship != null && s.IsUnlocked));
		// Adds the four stats' upgrade levels per ship; the maximum allows 12 levels per ship
		// across the four.
		IEnumerable<PlayerShipProfile> totalUpgrades = GameManager.Instance.player.playerShips.Where((s => s.getShipProfile().ship != null));
		foreach (var upgrade in totalUpgrades)
		{
			result += upgrade.armor.UpgradeLevel*PointsPerShipUpgraded +
			          upgrade.gunDmg.UpgradeLevel * PointsPerShipUpgraded +
			          upgrade.rocketDmg.UpgradeLevel * PointsPerShipUpgraded +
			          upgrade.mineDmg.UpgradeLevel * PointsPerShipUpgraded;
		}

		// Each bought flag is worth one upgrade's points.
		result += PointsPerShipUpgraded *
		          GameManager.Instance.player.playerShips.Count(
			          (s => s.getShipProfile().ship != null && s.softPointsMultiplier.IsBought));
		result += PointsPerShipUpgraded *
		          GameManager.Instance.player.playerShips.Count(
			          (s => s.getShipProfile().ship != null && s.speed.IsBought));

		return result;
	}

	//TWEENS
	/// <summary>
	/// Tweens the hierarchy.
	/// </summary>
	/// <param name='tweenTarget'>
	/// If specified, this is the parent of all UITweeners, else it's the game object this script is on
	/// </param>
	/// <param name='forward'>
	/// Forward or backwards
	/// </param>
	/// <param name='tweenGroup'>
	/// Specific tween group, default is 0 (default tween)
	/// </param>
	private void TweenHierarchy(GameObject tweenTarget, bool forward, int tweenGroup = 0)
	{	
		// A null target means this menu's own object.
		GameObject tweenToTarget = tweenTarget == null ? gameObject : tweenTarget;
		// START: Find all UITweener in the tweenToTarget's hierarchy and play only those that match tweenGroup
		UITweener[] tweeners = tweenToTarget.GetComponentsInChildren<UITweener>();		
		if (tweeners.Length > 0)
		{
			bool wasSetActive = false;
			for (int i = 0, imax = tweeners.Length; i < imax; ++i)
			{
				UITweener tw = tweeners[i];
				if (tw.tweenGroup == tweenGroup)
				{
					// Activates the target at most once, just before the first matching tweener
					// plays; if no tweener matches, the target's active state is left alone.
					if (!wasSetActive && !NGUITools.GetActive(tweenToTarget))
					{
						wasSetActive = true;
						NGUITools.SetActive(tweenToTarget, true);
					}
					
					tw.Play(forward);
				}
			}
		}
		// END: Find all UITweener in the tweenToTarget's hierarchy and play only those that match tweenGroup
	}

	/// <summary>
	/// Springs the grid's parent panel horizontally so the slot's position in that panel's space
	/// moves to x = 0, keeping the panel's y and z; 13 is the spring strength.
	/// </summary>
	private void ScrollToSelected(GameObject slot)
	{
		Vector3 slotWorldPos = slot.transform.position;
		Vector3 slotPosInGrid = LeaguesGrid.transform.parent.InverseTransformPoint(slotWorldPos);
		SpringPanel.Begin(LeaguesGrid.transform.parent.gameObject, new Vector3(
			-slotPosInGrid.x,
			LeaguesGrid.transform.parent.localPosition.y, 
			LeaguesGrid.transform.parent.localPosition.z), 13);
	}
}
