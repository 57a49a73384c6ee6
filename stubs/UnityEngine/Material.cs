// Stand-in for the Unity engine's Material, Shader, Texture and Texture2D (UnityEngine), written for this project's callers.
using System.Collections.Generic;

namespace UnityEngine
{
    // Keeps the property values set on it by name; nothing is drawn.
    public class Material : Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public Shader shader { get; set; }

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name + " (Instance)";
            values = new Dictionary<string, object>(source.values);
        }

        public Color color { set { SetColor("_Color", value); } }

        public void SetColor(string property, Color value) { values[property] = value; }
        public void SetFloat(string property, float value) { values[property] = value; }
        public void SetTexture(string property, Texture value) { values[property] = value; }
        public void SetTextureOffset(string property, Vector2 value) { values[property + ".offset"] = value; }
        public void SetTextureScale(string property, Vector2 value) { values[property + ".scale"] = value; }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> byName = new Dictionary<string, Shader>();

        public int maximumLOD { get; set; } = -1;

        // Shaders are known by name only: one shared Shader object per name.
        public static Shader Find(string shaderName)
        {
            Shader s;
            if (!byName.TryGetValue(shaderName, out s) || s == null)
            {
                s = new Shader { name = shaderName };
                byName[shaderName] = s;
            }
            return s;
        }
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { }
    }
}
