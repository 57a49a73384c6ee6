/*
 * A manual test screen for PhotonServer. OnGUI shows a Connect button until the server is
 * connected, then Register and Login buttons until the user is logged in, using the inspector's
 * Username and Password. Start subscribes handlers that log each connection, login and
 * registration outcome. A successful registration logs in at once with the same credentials.
 */
using UnityEngine;

public class ServerTest : MonoBehaviour
{
	public PhotonServer Server;
	public string Username = "testuser";
	public string Password = "PASSWORD_PLACEHOLDER";
	
	/// <summary>
	/// Server and Server.User must be assigned before Start runs; these handlers are not removed
	/// anywhere in this class.
	/// </summary>
	void Start () {
		Server.Connected += HandleServerconected;
		Server.User.LoginSuccessful += HandleServerUserloginSuccessful;
		Server.User.LoginUnsuccessful += HandleloginUnsuccessful;
		
		
		Server.User.RegisterSuccessful += HandleRegisterSuccessful;
		Server.User.RegisterUnsuccessful += HandleRegisterUnsuccessful;
	}

	void HandleRegisterUnsuccessful (object sender, System.EventArgs e)
	{
		Debug.Log("Register FAILED! User already exist!");
	}

	void HandleRegisterSuccessful (object sender, System.EventArgs e)
	{
		Debug.Log ("Register successful! Automatic login...");
		Server.User.Login(Username,Password);
	}

	void HandleloginUnsuccessful (object sender, System.EventArgs e)
	{
		Debug.Log ("Login FAILED!");
	}



	void HandleServerUserloginSuccessful (object sender, System.EventArgs e)
	{
		Debug.Log ("Login successfull");
	}
	


	void HandleServerconected (object sender, System.EventArgs e)
	{
		Debug.Log ("Connected to server");
	}

	void OnGUI(){
		if (Server.IsConnected == false) {
			// Both views draw at the top-left corner in 250×50 boxes; Login sits 50 pixels below
			// Register.
			if(GUI.Button(new Rect(0,0,250,50),"Connect To Server")){
				Server.Connect();
			}
		} else {
			if(!Server.User.IsLoggedIn){
				if(GUI.Button(new Rect(0,0,250,50),"Register")){
					Server.User.Register(Username,Password);
				}
				if(GUI.Button(new Rect(0,50,250,50),"Login")){
					Server.User.Login(Username,Password);
				}
			}
		}
	}
}
