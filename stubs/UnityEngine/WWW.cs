// Stand-in for the Unity engine's WWW (UnityEngine), written for this project's callers.
namespace UnityEngine
{
    // There is no network: a request is done at once and fails.
    public class WWW
    {
        WWW() { }

        public string error { get { return "no network"; } }

        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(); }
    }
}
