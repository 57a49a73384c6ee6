using UnityEngine;

/// <summary>
/// UI 2D Viewport camera is used to create a 1:1 mapping of the UI and the screen coordinates.
/// A UI 2D root works this way by default, but since you cannot mix 2D and 3D unity UI elements
/// their scaling and distances usually differ every screen resolution on their own. For example
/// a sprite on three inches might be twice as many pixels on 960x640 screen as it would be on
/// the 480x320 screen.
/// </summary>

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
[RequireComponent(typeof(Camera))]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	Camera mCam;

	void Start ()
    {
		mCam = camera;
        // Falls back to the main camera when none is assigned.
        if (sourceCamera == null)
        {
            sourceCamera = Camera.main;
        }
	}

	void LateUpdate ()
    {
        if (topLeft != null && bottomRight != null)
        {
            Vector3 a = sourceCamera.WorldToScreenPoint(topLeft.position);
            Vector3 b = sourceCamera.WorldToScreenPoint(bottomRight.position);

            // Viewport rect normalized to 0–1. Screen y grows upward, so the bottom edge comes
            // from bottomRight. For example, a=(100,400) and b=(300,200) on 800×600 give (0.125,
            // 0.333, 0.25, 0.333).
            Rect rect = new Rect(
                a.x / Screen.width,
                b.y / Screen.height,
                (b.x - a.x) / Screen.width,
                (a.y - b.y) / Screen.height);

            // Scales the orthographic size with the rect height, so content keeps the same screen
            // size as the area shrinks.
            float size = fullSize * rect.height;

            // Assigns only on change, so unchanged values are not rewritten every frame.
            if (rect != mCam.rect)
                mCam.rect = rect;

            if (mCam.orthographicSize != size)
                mCam.orthographicSize = size;
        }
	}
}
