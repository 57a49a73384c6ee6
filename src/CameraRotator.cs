/*
 * Spins TransformToRotate slowly about its y axis each frame and lets press-and-drag input on this
 * object's collider turn it by hand. OnPress records whether a press is held, which pauses the
 * idle spin, and OnDrag adds the scaled drag to yaw and pitch.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class CameraRotator : MonoBehaviour
{
	public float VerticalSensitivity = 1;
	public float HorizontalSensitivity = 1;
	public Vector2 VerticalAngleRange;
	public Transform TransformToRotate;
	public bool InvertVertical = true;
	private bool _isDragging = false;

	private void Update()
	{
		if (_isDragging)
		{
			return;
		}

		// Yaw grows by 5 degrees per second of frame time; values above 360 are fine for
		// Quaternion.Euler.
		TransformToRotate.rotation =
			Quaternion.Euler(
			TransformToRotate.rotation.eulerAngles.x,
			 TransformToRotate.rotation.eulerAngles.y + Time.deltaTime * 5,
			 TransformToRotate.rotation.eulerAngles.z);
	}

	void OnDrag(Vector2 delta)
	{
		if (enabled && NGUITools.GetActive(gameObject))
		{
			// The x angle is clamped to VerticalAngleRange; eulerAngles are in 0 to 360, so the angle
			// is first mapped to -180 to 180 before it is clamped.
			TransformToRotate.rotation = Quaternion.Euler(
			               Mathf.Clamp(Mathf.DeltaAngle(0f, TransformToRotate.rotation.eulerAngles.x) + delta.y * VerticalSensitivity * (InvertVertical ? -1 : 1), VerticalAngleRange.x, VerticalAngleRange.y),
			                TransformToRotate.rotation.eulerAngles.y + delta.x * HorizontalSensitivity,
			               TransformToRotate.rotation.eulerAngles.z);
		}
	}

	void OnPress(bool press)
	{
		// True on press and false on release, so the idle spin resumes once the pointer lets go.
		_isDragging = press;
	}
}
