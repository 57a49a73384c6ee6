/*
 * Gates startup on the main expansion (OBB) file. Start quits on devices that are not Android.
 * Init asks GooglePlayDownloader for the expansion path, requests a fetch when the main OBB is
 * absent, and starts the loadLevel coroutine. loadLevel polls every second until the main OBB path
 * resolves, opens that file through WWW and then loads the scene named by nextScene. The
 * downloadStarted flag is shared by every run of the coroutine, so only the first run reaches the
 * WWW load.
 */
using UnityEngine;
using System.Collections;

public class AndroidObbDownloader : MonoBehaviour
{
    private string expPath;
    private string obbPath;
    bool downloadStarted;
    bool alreadyLogged = false;
	
	public string nextScene = "init";


    void Start()
    {
        // NeverSleep keeps the display awake for the whole wait, and nothing in this class resets
        // it.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        if (GooglePlayDownloader.RunningOnAndroid() == false)
        {
            Debug.LogWarning("Not an android device. Quit");
            Application.Quit();
            return;
        }
        Init();
    }

    void log(string t)
    {
            Debug.Log("MYLOG " + t);
    }

    void Init()
    {

        if (Application.platform != RuntimePlatform.Android)
        {
            log("Use GooglePlayDownloader only on Android device!");
			Application.LoadLevel(nextScene);
           
            return;
        }

        expPath = GooglePlayDownloader.GetExpansionFilePath();
        // Without an expansion path no coroutine is started, so the scene never changes from here.
        if (expPath == null)
        {
            log("External storage is not available!");
           
        }
        else
        {
			

            string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
            string patchPath = GooglePlayDownloader.GetPatchOBBPath(expPath);

            if (mainPath != null)
            {
                StartCoroutine(loadLevel());
            }

            if (mainPath == null)
            {
                GooglePlayDownloader.FetchOBB();
                StartCoroutine(loadLevel());

            }

        }
    }


    protected IEnumerator loadLevel()
    {
        string mainPath = null;
        do
        {
            // The wait comes before each check, so even a file that is already present delays the
            // scene load by at least one second.
            yield return new WaitForSeconds(1);
            mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
        } while (mainPath == null);

        if (!downloadStarted)
        {
            downloadStarted = true;
            string uri = "file://" + mainPath;
            log("downloading " + uri);
            WWW www = WWW.LoadFromCacheOrDownload(uri, 0);
            yield return www;
            log("download ended");
            if (www.error != null)
            {
                log("wwww error " + www.error);
                log("Retrying");
                GooglePlayDownloader.FetchOBB();
                StartCoroutine(loadLevel());
                yield break;
            }

            log("loading level");
			Application.LoadLevel(nextScene);
			
			
        }
        else
        {
            log("loading level");
			Application.LoadLevel(nextScene);
			
			
        }
    }
}
