using UnityEngine;

public class ModelFloatingAnimation : MonoBehaviour {

    public float randomMoveX = 10f;
    public float randomMoveY = 10f;
    public float tiltMultiplier = 2f;
    private float range;
    private float range2;
    private float tilt;
    private bool jump;

	// Update is called once per frame
	void Update () {

        // Sin plus 2 stays in 1..3, so with randomMoveX 10 range is 0.1..0.3.
        range = ((Mathf.Sin(Time.time) + 2f) / randomMoveX);
        range2 = ((Mathf.Sin(Time.time) + 2f) / randomMoveY);

        // range - range / 2 is half of range, so the offset stays in 0.05..0.15 at the defaults.
        transform.localPosition = new Vector3(range - range / 2f,
            range2 - range2 / 2f, 0f);

        if (jump)
        {
            // Spins continuously while jumping; otherwise eases toward the tilt roll.
            transform.RotateAround(transform.forward, 10f * Time.deltaTime);
        }
        else
        {
            transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.Euler(new Vector3(0f, 0f, tilt * tiltMultiplier)), 5f * Time.deltaTime);
        }
    }

    public float Tilt {
        get {return tilt;}
        set {tilt = value;}
    }

    public void jumping(bool isJumping)
    {
        jump = isJumping;
    }
}
