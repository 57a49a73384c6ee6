/*
 * Quits the application in Awake once today's date reaches the configured Year, Month and Day.
 * While it runs, it draws a notice marking the build as time-limited.
 */
using UnityEngine;

public class TrialGameLock : MonoBehaviour {
    public int Year = 2013;
    public int Month = 10;
    public int Day = 14;

	
	void Awake ()
    {
        // The date check is skipped if the component starts disabled, and a date that does not
        // exist makes the DateTime constructor throw.
        if (enabled == true)
        {
            if ((System.DateTime.Today.Date) >= new System.DateTime(Year,Month,Day))
            {
                Debug.LogWarning("Should Deactivate");
                Application.Quit();
            }
        }
	}

    void OnGUI()
    {
        GUI.Label(new Rect(20,20,700,50), "This is time limited version of game not for sale.");
    }
}
