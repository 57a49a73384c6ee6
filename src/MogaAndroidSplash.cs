/*
 * Spawns a copy of the assigned PausingSplashScreen prefab when ShowSplash is called, and does
 * nothing if no prefab is assigned.
 */
using UnityEngine;

public class MogaAndroidSplash : MonoBehaviour
{
    public PausingSplashScreen SplashScreenPrefab;
    public void ShowSplash()
    {
        if (null != SplashScreenPrefab)
        {
            Instantiate(SplashScreenPrefab);
        }
    }
}
