using UnityEngine;

public class ModelFloatingAnimation : MonoBehaviour {

    public float randomMoveX = 10f;
    public float randomMoveY = 10f;
    public float tiltMultiplier = 2f;
    private float rangeX;
    private float rangeY;
    private float tilt;
    private bool jump;

	// Update is called once per frame
	void Update () {

        // Sin plus 2 stays in 1..3, so with randomMoveX 10 rangeX is 0.1..0.3.
        rangeX = ((Mathf.Sin(Time.time) + 2f) / randomMoveX);
        rangeY = ((Mathf.Sin(Time.time) + 2f) / randomMoveY);

        // rangeX - rangeX / 2 is half of rangeX, so the offset stays in 0.05..0.15 at the defaults.
        transform.localPosition = new Vector3(rangeX - rangeX / 2f,
            rangeY - rangeY / 2f, 0f);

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
