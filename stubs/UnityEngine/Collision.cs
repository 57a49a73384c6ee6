// Stand-in for the Unity engine's Collision and ContactPoint (UnityEngine), written for this project's callers.
namespace UnityEngine
{
    // Built by the host, which delivers it with SendMessage("OnCollisionEnter", collision) as the physics engine would.
    public class Collision
    {
        public Collider collider { get; set; }
        public Rigidbody rigidbody { get; set; }
        public ContactPoint[] contacts { get; set; } = new ContactPoint[0];

        public GameObject gameObject
        {
            get { return rigidbody != null ? rigidbody.gameObject : collider != null ? collider.gameObject : null; }
        }

        public Transform transform
        {
            get { return rigidbody != null ? rigidbody.transform : collider != null ? collider.transform : null; }
        }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; set; }
    }
}
