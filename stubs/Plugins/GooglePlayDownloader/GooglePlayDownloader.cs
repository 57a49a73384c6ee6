// Stand-in for the Google Play expansion-file (OBB) downloader plugin: looks for the files in a local folder and has no store to fetch from.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class GooglePlayDownloader
{
    public static bool RunningOnAndroid()
    {
        return Application.platform == RuntimePlatform.Android;
    }

    public static string GetExpansionFilePath()
    {
        return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "obb");
    }

    public static string GetMainOBBPath(string expansionPath)
    {
        return Find(expansionPath, "main.*.obb");
    }

    public static string GetPatchOBBPath(string expansionPath)
    {
        return Find(expansionPath, "patch.*.obb");
    }

    public static void FetchOBB()
    {
        Debug.LogWarning("GooglePlayDownloader: no store to download the expansion files from");
    }

    static string Find(string folder, string pattern)
    {
        return Directory.Exists(folder) ? Directory.GetFiles(folder, pattern).FirstOrDefault() : null;
    }
}
