/*
 * Turns horizontal drags on this collider into a Horizontal value between -1 and 1 and moves a
 * thumb sprite along with the drag. Awake derives the range fractions from
 * HorizontalJoystickRange. A press recentres the sprite, shows or hides it and resets Horizontal
 * to zero, and IsLeft mirrors the screen side.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class Joystick : MonoBehaviour
{
	public UISprite JoystickSprite;
	public bool IsLeft;
	public float verticalSpritePosition = 0.2f;
	public float HorizontalJoystickRange = 0.334f;

	private float inversedHorizontalJoystickRange;

	private float joystickCenter;
	private float inversedJoystickCenter;

	private float halfHorizontalRange;

	private float Sensitivity;
	private float horizontalCenter;
	private float offset;

	public float Horizontal { get; protected set; }

	public void Awake()
	{
		halfHorizontalRange = HorizontalJoystickRange*0.5f;
		inversedHorizontalJoystickRange = 1 - HorizontalJoystickRange;

		joystickCenter = HorizontalJoystickRange*0.5f;
		inversedJoystickCenter = 1 - joystickCenter;
	}

	public void Start()
	{
		offset = IsLeft ? transform.localScale.x*joystickCenter : -transform.localScale.x*joystickCenter;
		horizontalCenter = transform.localPosition.x + offset;
	}

	private void OnDrag(Vector2 delta)
	{
		// A drag across half the range fraction of the screen width moves the value by 1: with the
		// default 0.334 on a 1000 pixel wide screen, that is 167 pixels of drag.
		Horizontal += delta.x/ (Screen.width * halfHorizontalRange);
		Horizontal = Mathf.Clamp(Horizontal, -1.0f, 1.0f);

		// GUI system follow drag offset
		Vector3 pos = JoystickSprite.transform.position;
		pos = transform.parent.InverseTransformPoint(pos);
		// The sprite is clamped in parent space between 0 and the scaled range, mirrored to
		// negative x for the right stick.
		pos.x = Mathf.Clamp(
			pos.x + delta.x,
			IsLeft ? 0 : -transform.localScale.x*HorizontalJoystickRange,
			IsLeft ? transform.localScale.x*HorizontalJoystickRange : 0);
		
		JoystickSprite.transform.position = transform.parent.TransformPoint(pos);
		JoystickSprite.transform.localPosition = new Vector3(JoystickSprite.transform.localPosition.x, JoystickSprite.transform.localPosition.y, 0);
	}

	private void OnPress(bool press)
	{
		Vector2 lastTouchPosition = UICamera.lastTouchPosition;
		// On a 1000 pixel wide screen the sprite is centred at x 167 for the left stick, or 833
		// for the right.
		lastTouchPosition.x =  Screen.width * (IsLeft ? joystickCenter : inversedJoystickCenter);
		lastTouchPosition.y = Screen.height * verticalSpritePosition;

		Vector2 jst = UICamera.currentCamera.ScreenToWorldPoint(lastTouchPosition);
		JoystickSprite.transform.position = jst;
		JoystickSprite.transform.localPosition = new Vector3(JoystickSprite.transform.localPosition.x, JoystickSprite.transform.localPosition.y, 0);

		JoystickSprite.gameObject.SetActive(press);
		Horizontal = 0;
	}

	private float GetHorizontal(Vector3 currentPos)
	{
		currentPos = transform.parent.InverseTransformPoint(currentPos);
		return Mathf.Clamp((currentPos.x - horizontalCenter)/Mathf.Abs(offset), -1, 1);
	}
}
