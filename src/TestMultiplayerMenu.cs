/*
 * Steps a test client through connecting, logging in or registering, and then a logged-in submenu,
 * with the int menu as a state machine drawn by OnGUI. Server and User events drive the moves
 * between states. On entering a state the code subscribes only the handlers that state waits for,
 * and every way out, including Back and a disconnect, unsubscribes them. Back disconnects and
 * hands control back through backAction. Reaching state 3 switches the game to multiplayer mode
 * and nests a TestMultiplayerLoggedInMenu.
 */
using System;
using UnityEngine;


public class TestMultiplayerMenu : ITestSubmenu{
	/// <summary>
	/// State 4, not listed here, is the registration form.
	/// </summary>
	private int menu; //0 - connecting to server menu, 1 - login menu, 2 - disconnected menu, 3 - success
	private Action backAction;
	private ITestSubmenu submenu;
	/// <summary>
	/// Set by the login and registration failure handlers, and shown under both forms.
	/// </summary>
	private string ServerMessage = string.Empty;

	#region Login menu vars
	private string Username = string.Empty;
	private string Password = string.Empty;
	#endregion

	/// <summary>
	/// An existing connection goes straight to login, or to state 3 if already logged in. Otherwise
	/// menu stays at its default 0 while Connect runs and HandleConnected waits.
	/// </summary>
	public TestMultiplayerMenu()
	{
		if(GameManager.Instance.server.IsConnected)
		{
			GameManager.Instance.server.Disconnected += this.HandleDisconnected;

			if(GameManager.Instance.server.User.IsLoggedIn)
			{
				this.menu = 3;
			}
			else
			{
				this.menu = 1;

				GameManager.Instance.server.User.LoginSuccessful += this.HandleLoginSuccessful;
				GameManager.Instance.server.User.LoginUnsuccessful +=this.HandleLoginUnsuccessful;
			}
		}
		else
		{
			GameManager.Instance.server.Connected += this.HandleConnected;
			GameManager.Instance.server.Disconnected += this.HandleDisconnected;

			GameManager.Instance.server.Connect();
		}
	}

	private void HandleLoginUnsuccessful(object sender, EventArgs e)
	{
		this.ServerMessage = "Unable to login. Try again";
	}

	private void HandleLoginSuccessful(object sender, EventArgs e){
		GameManager.Instance.server.User.LoginSuccessful -= this.HandleLoginSuccessful;
		GameManager.Instance.server.User.LoginUnsuccessful -= this.HandleLoginUnsuccessful;

		this.menu = 3;
	}

	private void HandleDisconnected(object sender, EventArgs e){
		// Removes the handlers the current state holds, then shows the disconnected screen. In
		// state 3 it also drops the submenu and restores single-player mode.
		switch(menu)
		{
		case 0:
			GameManager.Instance.server.Connected -= this.HandleConnected;
			break;
		case 1:
			GameManager.Instance.server.User.LoginSuccessful -= this.HandleLoginSuccessful;
			GameManager.Instance.server.User.LoginUnsuccessful -= this.HandleLoginUnsuccessful;
			break;
		case 3:
			this.submenu = null;
			GameManager.Instance.setSinglePlayerMode();
			break;
		case 4:
			GameManager.Instance.server.User.RegisterSuccessful -= this.HandleRegisterSuccessful;
			GameManager.Instance.server.User.RegisterUnsuccessful -= this.HandleRegisterUnsuccessful;

			break;
		}

		this.menu = 2;
	}

	private void HandleConnected(object sender, EventArgs e){
		// Connected is needed only once, so the handler removes itself before arming the login
		// handlers.
		GameManager.Instance.server.Connected -= this.HandleConnected;

		GameManager.Instance.server.User.LoginSuccessful += this.HandleLoginSuccessful;
		GameManager.Instance.server.User.LoginUnsuccessful +=this.HandleLoginUnsuccessful;

		this.menu = 1;
	}

	public void SetBackAction(Action backAction){
		this.backAction = backAction;
	}
	
	public void OnGUI(){
		switch(this.menu)
		{
		case 0:
			WaitForConnection();
			break;
		case 1:
			this.Login();
			break;
		case 2:
			Disconnected();
			break;
		case 3:
			// Back and Logout already restore single-player mode. leftMenu stops the same pass
			// from then building a submenu and switching back to multiplayer.
			bool leftMenu = false;
			this.ShowBackButton(()=>{
				leftMenu = true;
				this.submenu = null;
				GameManager.Instance.setSinglePlayerMode();
			});
			this.ShowLogoutButton(()=>{
				leftMenu = true;
				this.submenu = null;
				GameManager.Instance.setSinglePlayerMode();
			});
			if(leftMenu)
			{
				break;
			}

			// The first pass in state 3 sets multiplayer mode and a RemoteDataSaver and builds the
			// submenu. The submenu draws from the next pass on.
			if(this.submenu == null)
			{
				GameManager.Instance.setMultiPlayerMode();
				GameManager.Instance.player.setDataSaver(new RemoteDataSaver());
				TestMultiplayerLoggedInMenu multiInMenu = new TestMultiplayerLoggedInMenu();
				this.submenu = multiInMenu;
			}
			else
			{
				this.submenu.OnGUI();
			}
			break;
		case 4:
			this.Register();
			break;
		}
	}

	/// <summary>
	/// Runs the state's own cleanup first, then disconnects and calls backAction. SetBackAction
	/// must have run before Back is clicked.
	/// </summary>
	private void ShowBackButton(Action additionalBackOperation){
		if(GUI.Button(new Rect(5, Screen.height - 40, 100, 30), "BACK")){
			if(additionalBackOperation!=null)
			{
				additionalBackOperation();
			}
			
			GameManager.Instance.server.Disconnect();
			this.backAction();
		}
	}
	
	private void ShowLogoutButton(Action logoutAdditionalAction)
	{
		if(GUI.Button(new Rect(105,Screen.height - 40, 100, 30), "Logout"))
		{
			if(logoutAdditionalAction!=null)
			{
				logoutAdditionalAction();
			}
			
			// After logout the flow returns to the login form with the login handlers subscribed
			// again, as HandleConnected does.
			GameManager.Instance.server.User.Logout();
			GameManager.Instance.server.User.LoginSuccessful += this.HandleLoginSuccessful;
			GameManager.Instance.server.User.LoginUnsuccessful +=this.HandleLoginUnsuccessful;
			this.menu=1;

		}	
	}
	
	private void WaitForConnection(){
		ShowBackButton(()=>{
			GameManager.Instance.server.Connected -= this.HandleConnected;
			GameManager.Instance.server.Disconnected -= this.HandleDisconnected;
		});

		GUI.Label(new Rect(5, 40, 250, 30), "Waiting for connection...");
	}

	private void Login(){
		ShowBackButton(()=>{
			GameManager.Instance.server.User.LoginSuccessful -= this.HandleLoginSuccessful;
			GameManager.Instance.server.User.LoginUnsuccessful -= this.HandleLoginUnsuccessful;
		});

		GUI.Label(new Rect(5, 40, 150, 30), "Username");
		this.Username = GUI.TextField(new Rect(155, 40, 150, 30), this.Username);

		GUI.Label(new Rect(5, 70, 150, 30), "Password");
		this.Password = GUI.PasswordField(new Rect(155, 70, 150, 30), this.Password, '*');

		if(GUI.Button(new Rect(5, 100, 150, 30), "Login"))
		{
			GameManager.Instance.server.User.Login(this.Username, this.Password);
		}

		if(GUI.Button(new Rect(155, 100, 150, 30), "Register"))
		{
			// Login handlers are swapped for registration handlers so that only the form being
			// shown reacts to server replies.
			GameManager.Instance.server.User.LoginSuccessful -= this.HandleLoginSuccessful;
			GameManager.Instance.server.User.LoginUnsuccessful -= this.HandleLoginUnsuccessful;

			GameManager.Instance.server.User.RegisterSuccessful += this.HandleRegisterSuccessful;
			GameManager.Instance.server.User.RegisterUnsuccessful +=this.HandleRegisterUnsuccessful;
			this.menu = 4;
		}

		GUI.Label(new Rect(5, 130, 100, 30),this.ServerMessage);
	}

	private void HandleRegisterUnsuccessful(object sender, EventArgs e)
	{
		this.ServerMessage = "Registration Failed! Username is already reserved.";
	}

	private void HandleRegisterSuccessful(object sender, EventArgs e)
	{
		// A successful registration logs in with the credentials typed on the form. menu stays 4
		// until HandleLoginSuccessful sets 3.
		GameManager.Instance.server.User.Login(this.Username, this.Password);

		GameManager.Instance.server.User.LoginSuccessful += this.HandleLoginSuccessful;
		GameManager.Instance.server.User.LoginUnsuccessful += this.HandleLoginUnsuccessful;

		GameManager.Instance.server.User.RegisterSuccessful -= this.HandleRegisterSuccessful;
		GameManager.Instance.server.User.RegisterUnsuccessful -= this.HandleRegisterUnsuccessful;

		GameManager.Instance.server.User.Login(this.Username, this.Password);
	}

	private void Register()
	{
		ShowBackButton(()=>{
			GameManager.Instance.server.User.RegisterSuccessful -= this.HandleRegisterSuccessful;
			GameManager.Instance.server.User.RegisterUnsuccessful -= this.HandleRegisterUnsuccessful;
		});

		GUI.Label(new Rect(5, 40, 150, 30), "Username");
		this.Username = GUI.TextField(new Rect(155, 40, 150, 30), this.Username);

		GUI.Label(new Rect(5, 70, 150, 30), "Password");
		this.Password = GUI.PasswordField(new Rect(155, 70, 150, 30), this.Password, '*');
		
		if(GUI.Button(new Rect(5, 100, 150, 30), "Register"))
		{
			GameManager.Instance.server.User.Register(Username, Password);
		}
		
		if(GUI.Button(new Rect(155, 100, 150, 30), "Back to Login"))
		{
			// Going back to login re-arms the login handlers before showing that form.
			GameManager.Instance.server.User.LoginSuccessful += this.HandleLoginSuccessful;
			GameManager.Instance.server.User.LoginUnsuccessful +=this.HandleLoginUnsuccessful;

			this.menu = 1;
		}

		GUI.Label(new Rect(5, 130, 300, 30), this.ServerMessage);
	}

	/// <summary>
	/// Only Back is offered here. Its cleanup removes the Disconnected handler.
	/// </summary>
	private void Disconnected(){
		ShowBackButton(()=>{
			GameManager.Instance.server.Disconnected -= this.HandleDisconnected;
		});

		GUI.Label(new Rect(5, 40, 250, 30), "You have been disconnected from server!");
	}
}
