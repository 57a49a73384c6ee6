/*
 * Starts the game either after TimeBeforeClose seconds or when CloseButton is released, whichever
 * comes first. Each path removes the button handler, and the button path also stops the timer, so
 * StartGame runs once.
 */
using UnityEngine;
using System.Collections;

public class PreSplashScreen : MonoBehaviour
{
    public HUDButton CloseButton;
    public float TimeBeforeClose = 3f;

	void Start ()
	{
	    CloseButton.OnButtonUp += CloseSplash;
        // The coroutine is started by name so that CloseSplash can stop it with
        // StopCoroutine(string).
        StartCoroutine("WaitAndClose");
	}

    IEnumerator WaitAndClose()
    {
        yield return new WaitForSeconds(TimeBeforeClose);

        CloseButton.OnButtonUp -= CloseSplash;
        StartGame();
    }

    void CloseSplash()
    {
        StopCoroutine("WaitAndClose");
        CloseButton.OnButtonUp -= CloseSplash;
        StartGame();
    }

    private void StartGame()
    {
        GameManager.Instance.StartGame();
    }

}
