/*
 * Draws a logged-in test menu with Unity's immediate-mode GUI. A fixed column of buttons on the
 * left sets the int menu. On the same OnGUI pass, a switch draws the matching panel to its right.
 * Each panel reads and drives objects reached through GameManager.Instance: ghost and multiplayer
 * race selection, the player's ships and upgrades, the shop and the settings. A button's action
 * runs on the pass it is clicked, and labels are rebuilt on every pass, so changes to money, locks
 * or selection show at once.
 */
using System;
using UnityEngine;


public class TestMultiplayerLoggedInMenu : ITestSubmenu
{	
	Action backAction;
	/// <summary>
	/// 0 shows only the button column. Values 1 to 7 pick the panel, and 6 draws no extra panel.
	/// </summary>
	int menu;
	
	public TestMultiplayerLoggedInMenu()
	{
		menu =0;
	}

	public void SetBackAction(Action backAction){
		this.backAction = backAction;
	}

	public void OnGUI()
	{
		// The button column is drawn before the switch reads menu. A click therefore shows its new
		// panel in the same pass, and you can switch from any panel.
		ShowMainMenu ();
		switch(menu)
		{
			case 1:
				ShowGhostRaceMenu();
				break;
			case 2:
				ShowGhostDebugMenu();
				break;
			case 3:
				this.shop ();
				break;
			case 4:
				this.garage ();
				break;
			case 5:
				this.settings ();
				break;
			case 6:
				break;
			case 7:
				this.ShowMulipplayerMenu ();
				break;
			default:
				break;
		}
	}

	private void ShowMainMenu()
	{
		// Hard and soft money are both shown, and they match the two prices listed for ships and
		// upgrades in the garage.
		GUI.Label(new Rect(5, 240, 250, 30), string.Format("MONEY HARD: {0}, MONEY SOFT: {1}", GameManager.Instance.player.BigPoints, GameManager.Instance.player.SmallPoints));

		if(GUI.Button(new Rect(5, 10, 140, 30), "GHOST RACE"))
		{
			menu = 1;
		}

		if(GUI.Button(new Rect(5, 40, 140, 30), "GHOST DEBUG"))
		{
			menu = 2;
		}

		if(GUI.Button(new Rect(5, 70, 140, 30), "SHOP"))
		{
			menu = 3;
		}

		if(GUI.Button(new Rect(5, 100, 140, 30), "GARAGE"))
		{
			menu = 4;
		}

		if(GUI.Button(new Rect(5, 130, 140, 30), "SETTINGS"))
		{
			menu = 5;
		}

		if(GUI.Button(new Rect(5, 160, 140, 30), "PROFILE"))
		{
			menu = 6;
		}

		if(GUI.Button(new Rect(5, 190, 140, 30), "MULTIPLAYER"))
		{
			menu = 7;
		}
	}

	private void ShowGhostRaceMenu()
	{
		GUI.Label(new Rect(150, 0, 100, 30), "ghosts");
		// The "+" and "-" pairs step the ghosts object through tracks and difficulty levels. The
		// labels beside them show its current track name and difficulty.
		if(GUI.Button(new Rect(150, 30, 30, 30),"+"))
		{ 
			GameManager.Instance.multiplayer.ghosts.nextTrack();
		}
		
		if(GUI.Button(new Rect(180, 30, 30, 30),"-"))
		{ 
			GameManager.Instance.multiplayer.ghosts.prevTrack();
		}
		
		GUI.Label(new Rect(210, 30, 250, 30),string.Format("TRACK: {0}",GameManager.Instance.multiplayer.ghosts.CurrentTrack.name));
		
		if(GUI.Button(new Rect(150, 60, 30, 30),"+"))
		{ 
			GameManager.Instance.multiplayer.ghosts.NextMultiplayerDifficultyLevel();
		}
		
		if(GUI.Button(new Rect(180, 60, 30, 30),"-"))
		{ 
			GameManager.Instance.multiplayer.ghosts.PrevMultiplayerDifficultyLevel();
		}
		
		GUI.Label (new Rect (210, 60, 250, 30), string.Format ("Difficulty: {0}", GameManager.Instance.multiplayer.ghosts.MultiplayerDifficulty.ToString ()));
		
		// PLAY is offered only for unlocked tracks. A locked track shows a label in the same spot.
		if(!GameManager.Instance.multiplayer.ghosts.CurrentTrack.IsUnlocked)
		{
			GUI.Label(new Rect(210, 90, 250, 30),"LOCKED");
		}
		else if(GUI.Button(new Rect(210, 90, 100, 30), "PLAY"))
		{
				
			GameManager.Instance.multiplayer.ghosts.loadLevel();
		}
		// Each prize comes back as two integer parts joined with a dot. Parts 12 and 5 print
		// "FIRST PRIZE - 12.5 $."; the second part is printed as is, with no padding.
		int userPrice=0, userPriceSmallPart=0;

		GameManager.Instance.multiplayer.ghosts.GetFirstPrize (out userPrice, out userPriceSmallPart);
		GUI.Label (new Rect (210, 120, 250, 30), string.Format ("FIRST PRIZE - {0}.{1} $.", userPrice, userPriceSmallPart));

		GameManager.Instance.multiplayer.ghosts.GetSecondPrize (out userPrice, out userPriceSmallPart);
		GUI.Label (new Rect (210, 150, 250, 30), string.Format ("SECOND PRIZE - {0}.{1} $.", userPrice, userPriceSmallPart));
	}

	private void ShowGhostDebugMenu()
	{
		// Mirrors the ghost race panel on the ghostDebug object, but steps a Position instead of a
		// difficulty. It also shows the star count of the current track's component.
		GUI.Label(new Rect(150, 0, 250, 30),"ghosts debug (adding ghost only)");
		if(GUI.Button(new Rect(150, 30, 30, 30),"+"))
		{ 
			GameManager.Instance.multiplayer.ghostDebug.nextTrack();
		}
		
		if(GUI.Button(new Rect(180, 30, 30, 30),"-"))
		{ 
			GameManager.Instance.multiplayer.ghostDebug.prevTrack();
		}
		
		GUI.Label(new Rect(210, 30, 250, 30), string.Format("TRACK: {0}",GameManager.Instance.multiplayer.ghostDebug.CurrentTrack.name));
		
		if(GUI.Button(new Rect(150, 60, 30, 30),"+"))
		{ 
			GameManager.Instance.multiplayer.ghostDebug.nextPosition();
		}
		
		if(GUI.Button(new Rect(180, 60, 30, 30),"-"))
		{ 
			GameManager.Instance.multiplayer.ghostDebug.prevPosition();
		}
		
		GUI.Label(new Rect(210, 60, 250, 30), string.Format("Position: {0}", GameManager.Instance.multiplayer.ghostDebug.Position));
		
		if(!GameManager.Instance.multiplayer.ghostDebug.CurrentTrack.IsUnlocked)
		{
			GUI.Label(new Rect(210, 90, 250, 30),"LOCKED");
		}
		else if(GUI.Button(new Rect(210, 90, 100, 30), "PLAY"))
		{
				
			GameManager.Instance.multiplayer.ghostDebug.loadLevel();	
		}

		GUI.Label(new Rect(150, 120, 250, 30), string.Format("STARS: {0}", GameManager.Instance.multiplayer.ghostDebug.CurrentTrackComponent.RaceStars));
	}

	/// <summary>
	/// Steps tracks and offers PLAY on the multiplayer object. Difficulty is only shown, with no
	/// buttons, and the prize labels are read from the ghosts object.
	/// </summary>
	void ShowMulipplayerMenu()
	{
		GUI.Label(new Rect(150, 0, 100, 30), "multiplayer");
		if(GUI.Button(new Rect(150, 30, 30, 30),"+"))
		{ 
			GameManager.Instance.multiplayer.multiplayer.nextTrack();
		}
		
		if(GUI.Button(new Rect(180, 30, 30, 30),"-"))
		{ 
			GameManager.Instance.multiplayer.multiplayer.prevTrack();
		}
		
		GUI.Label(new Rect(210, 30, 250, 30),string.Format("TRACK: {0}",GameManager.Instance.multiplayer.multiplayer.CurrentTrack.name));
		
		GUI.Label (new Rect (210, 60, 250, 30), string.Format ("Difficulty: {0}", GameManager.Instance.multiplayer.multiplayer.MultiplayerDifficulty.ToString ()));

		
		if(!GameManager.Instance.multiplayer.multiplayer.CurrentTrack.IsUnlocked)
		{
			GUI.Label(new Rect(210, 90, 250, 30),"LOCKED");
		}
		else if(GUI.Button(new Rect(210, 90, 100, 30), "PLAY"))
		{
				
			GameManager.Instance.multiplayer.multiplayer.loadLevel();
		}

		int userPrice=0, userPriceSmallPart=0;
		
		GameManager.Instance.multiplayer.ghosts.GetFirstPrize (out userPrice, out userPriceSmallPart);
		GUI.Label (new Rect (210, 120, 250, 30), string.Format ("FIRST PRIZE - {0}.{1} $.", userPrice, userPriceSmallPart));
		
		GameManager.Instance.multiplayer.ghosts.GetSecondPrize (out userPrice, out userPriceSmallPart);
		GUI.Label (new Rect (210, 150, 250, 30), string.Format ("SECOND PRIZE - {0}.{1} $.", userPrice, userPriceSmallPart));
	}

	private void garage()
	{
		GUI.Label(new Rect(150, 0, 100, 30), "garage");
		
		if(GUI.Button(new Rect(150, 30, 30, 30),"+"))
		{ 
			GameManager.Instance.player.nextShip();
		}
		
		if(GUI.Button(new Rect(180, 30, 30, 30),"-")){ 
			GameManager.Instance.player.prevShip();
		}
		
		// Selected is the ship being browsed. It becomes the current ship only through SELECT.
		GUI.Label(new Rect(210, 30, 250, 30), string.Format("{0}",GameManager.Instance.player.Selected.getShipProfile().shipName));
		
		if(GameManager.Instance.player.Selected.IsUnlocked)
		{
			// Browsed and current ships are matched by ship name. A match shows SELECTED instead
			// of the button.
			if(GameManager.Instance.player.Selected.getShipProfile().shipName == GameManager.Instance.player.currentShipName())
			{
				GUI.Label(new Rect(460, 30, 100, 30), "SELECTED");
			}
			else if(GUI.Button(new Rect(460, 30, 90, 30), "SELECT"))
			{
				GameManager.Instance.player.makeSelectedCurrent();
			}
			
			// For an unlocked ship, Upgrades is indexed by the key "skin", so that entry must
			// exist.
			if(GameManager.Instance.player.Selected.Upgrades["skin"].IsBought)
			{
				if(GUI.Button(new Rect(150, 60, 60, 30), "NEXT"))
				{
					GameManager.Instance.player.changeSelectedShipSkin();
				}
				
				GUI.Label(new Rect(210, 60, 250, 30), string.Format("SKIN: {0}",GameManager.Instance.player.Selected.Skin));
			}
			else
			{
				GUI.Label(new Rect(210, 60, 300, 30), "BUY SKINS TO CUSTOMIZE YOUR SHIP!");
			}
			
			// i lays upgrade tiles out in a row 100 px apart from x = 150, so the third tile sits
			// at x = 350. Bought upgrades are plain labels. The others are buttons that list hard
			// and soft price and buy by upgradeName.
			int i=0;
			foreach(var keyval in GameManager.Instance.player.Selected.Upgrades)
			{
				if(keyval.Value.IsBought)
				{
					GUI.Label(new Rect(150 + i*100, 90, 100, 100), keyval.Value.getUpgradeName());
				}
				else if(GUI.Button(new Rect(150 + i*100, 90, 100, 100), string.Format("{0}\n{1}, {2}",keyval.Value.getUpgradeName(), keyval.Value.getHardPrice(), keyval.Value.getSoftPrice())))
				{
					GameManager.Instance.player.buySelectedUpgrade(keyval.Value.upgradeName);
				}
				
				i++;
			}
		}
		else
		{
			if(GUI.Button(new Rect(460, 30, 60, 30), "BUY"))
			{
				GameManager.Instance.player.buySelectedShip();
			}
			
			GUI.Label(new Rect(210, 60, 250, 30), string.Format("PRICE HARD: {0}, PRICE SOFT: {1}",GameManager.Instance.player.Selected.HardPrice, GameManager.Instance.player.Selected.SoftPrice));
		}
	}

	private void shop()
	{
		GUI.Label(new Rect(150, 0, 100, 30), "shop");
		
		int i=0;
		// Shop items use the same 100 px tile row, at y = 30. Bought items become labels, and
		// clicking an unbought one calls its buy.
		foreach(ShopItem item in GameManager.Instance.shop.Items)
		{
			if(item.Bought)
			{
				GUI.Label(new Rect(150 + i*100, 30, 100, 100), item.getName());
			}
			else if(GUI.Button(new Rect(150 + i*100, 30, 100, 100), item.getName()))
			{
				item.buy();
			}
			
			i++;
		}
	}

	private void settings()
	{
		GUI.Label(new Rect(150, 0, 100, 30), "settings");

		if(GUI.Button(new Rect(150, 30, 30, 30),"+"))
		{ 
			GameManager.Instance.settings.nextControl();
		}
		
		if(GUI.Button(new Rect(180, 30, 30, 30),"-"))
		{ 
			GameManager.Instance.settings.prevControl();
		}
		
		GUI.Label(new Rect(210, 30, 250, 30), GameManager.Instance.settings.CurrentControlScheme.Name);
		// Each control's return value is assigned back on every pass, which is how a drag reaches
		// the settings object. Sensitivity runs between 0.2 and 1.0 with a 0.1 thumb, and the
		// volumes run between 0 and 1.
		GameManager.Instance.settings.CurrentControlScheme.Sensitivity = GUI.HorizontalScrollbar(new Rect(460, 30, 100, 30), GameManager.Instance.settings.CurrentControlScheme.Sensitivity, 0.1f, 0.2f, 1.0f);

		// The toggles write back the same way, so their flags change on the pass they are clicked.
		GameManager.Instance.settings.IsMusicOn = GUI.Toggle(new Rect(150, 60, 250, 30), GameManager.Instance.settings.IsMusicOn, "Enable Music");
		GameManager.Instance.settings.MusicVolume = GUI.HorizontalScrollbar(new Rect(150, 90, 100, 30), GameManager.Instance.settings.MusicVolume, 0.1f, 0f, 1.0f);

		GameManager.Instance.settings.IsSoundOn = GUI.Toggle(new Rect(150, 120, 250, 30), GameManager.Instance.settings.IsSoundOn, "Enable Sounds");
		GameManager.Instance.settings.SoundVolume = GUI.HorizontalScrollbar(new Rect(150, 150, 100, 30), GameManager.Instance.settings.SoundVolume, 0.1f, 0f, 1.0f);

		GameManager.Instance.settings.IsEqualizer = GUI.Toggle(new Rect(150, 180, 250, 30), GameManager.Instance.settings.IsEqualizer, "Enable Equalizer");
	}
}
