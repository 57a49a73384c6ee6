// Stand-in for the Unity engine's GUIText, GUITexture, TextMesh, LensFlare and Skybox (UnityEngine), written for this project's callers.
namespace UnityEngine
{
    public class GUIText : Behaviour
    {
        public string text { get; set; } = "";
    }

    public class GUITexture : Behaviour { }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
    }

    public class LensFlare : Behaviour
    {
        public float fadeSpeed { get; set; } = 3f;
    }

    public class Skybox : Behaviour
    {
        public Material material { get; set; }
    }
}
