// Stand-in for the Unity engine's Camera (UnityEngine), written for this project's callers.
using System;
using System.Linq;

namespace UnityEngine
{
    // Nothing is drawn. Screen/world conversions use the camera's transform (looking along +z) with a plain
    // perspective projection (fieldOfView, vertical) onto the camera's pixel rect (rect, in Screen units);
    // a screen point's z is the distance along the camera's forward axis.
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float fov { get { return fieldOfView; } set { fieldOfView = value; } }
        public float orthographicSize { get; set; } = 5f;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        public float pixelWidth { get { return rect.width * Screen.width; } }
        public float pixelHeight { get { return rect.height * Screen.height; } }
        public float aspect { get { return pixelHeight > 0f ? pixelWidth / pixelHeight : 1f; } }

        public static Camera[] allCameras
        {
            get { return FindObjectsOfType(typeof(Camera)).Cast<Camera>().Where(c => c.enabled).ToArray(); }
        }

        public static Camera main
        {
            get { return allCameras.FirstOrDefault(c => c.gameObject.tag == "MainCamera"); }
        }

        public static Camera mainCamera { get { return main; } }

        Vector2 HalfExtents(float z)
        {
            float h = z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(h * aspect, h);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 half = HalfExtents(local.z);
            float nx = half.x != 0f ? local.x / half.x : 0f, ny = half.y != 0f ? local.y / half.y : 0f;
            return new Vector3(rect.x * Screen.width + (nx + 1f) * 0.5f * pixelWidth,
                rect.y * Screen.height + (ny + 1f) * 0.5f * pixelHeight, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float nx = pixelWidth > 0f ? (position.x - rect.x * Screen.width) / pixelWidth * 2f - 1f : 0f;
            float ny = pixelHeight > 0f ? (position.y - rect.y * Screen.height) / pixelHeight * 2f - 1f : 0f;
            Vector2 half = HalfExtents(position.z);
            return transform.position + transform.rotation * new Vector3(nx * half.x, ny * half.y, position.z);
        }
    }
}
