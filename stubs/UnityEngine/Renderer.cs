// Stand-in for the Unity engine's Renderer, MeshRenderer, TrailRenderer and ParticleRenderer (UnityEngine), written for this project's callers.
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        bool instanced;

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set
            {
                if (shared.Length == 0) shared = new Material[1];
                shared[0] = value;
            }
        }

        // Reading material(s) gives this renderer its own copies of the shared materials, once.
        public Material material
        {
            get
            {
                if (shared.Length == 0 || shared[0] == null) sharedMaterial = new Material(Shader.Find("Diffuse"));
                Instantiate();
                return shared[0];
            }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get { Instantiate(); return (Material[])shared.Clone(); }
            set { shared = value != null ? (Material[])value.Clone() : new Material[0]; }
        }

        void Instantiate()
        {
            if (instanced) return;
            // instanced is never cleared, so a material assigned after the first read is handed
            // out and edited directly, whereas Unity clones it again on the next read of material.
            instanced = true;
            for (int i = 0; i < shared.Length; i++)
                if (shared[i] != null) shared[i] = new Material(shared[i]);
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
    }

    public class ParticleRenderer : Renderer
    {
        public float lengthScale { get; set; } = 2f;
        public float velocityScale { get; set; }
    }
}
