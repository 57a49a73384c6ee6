/*
 * Draws a two-button test menu with Unity's immediate-mode GUI. Picking a button builds a submenu,
 * which then takes over OnGUI until it calls BackFromSubmenu; that clears the field and brings the
 * buttons back.
 */
using UnityEngine;

using System;

public class TestMenu : MonoBehaviour {
	private ITestSubmenu submenu;

	private void Start(){
	}
	
	private void OnGUI(){
		if(submenu != null){
			submenu.OnGUI ();
	} else{
		if(GUI.Button (new Rect(5, 0, 150, 30), "SINGLEPLAYER"))
		{
			TestSingleplayerMenu singleplayerMenu = new TestSingleplayerMenu();
			singleplayerMenu.SetBackAction(new System.Action(this.BackFromSubmenu));
			submenu = singleplayerMenu;

			GameManager.Instance.setSinglePlayerMode();
			// Single-player tests start with any server connection dropped. The multiplayer menu's
			// constructor opens its own connection.
			GameManager.Instance.server.Disconnect();
		}

		if(GUI.Button (new Rect(5, 30, 150, 30), "MULTIPLAYER"))
		{
			TestMultiplayerMenu multiplayerMenu = new TestMultiplayerMenu();
			multiplayerMenu.SetBackAction(new System.Action(this.BackFromSubmenu));
			submenu = multiplayerMenu;

			GameManager.Instance.setSinglePlayerMode();
		}
	}
}

	private void BackFromSubmenu(){
		submenu = null;
	}
}
