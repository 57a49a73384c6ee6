/*
 * Keeps a shadow object under the ship on each physics step. It takes the ground hit from the
 * movement component, or casts its own ray for ghosts and ships without one, then sets the
 * shadow's height from the hit distance and tilts it to the hit normal.
 */
using UnityEngine;

public class ShadowCaster : MonoBehaviour
{
    public GameObject Shadow;
    public float FloatingHight = 1.0f;

    private Movement _movment;
    /// <summary>
    /// Any value below -1000 means no height has been measured yet, so the first step snaps to the
    /// measured height instead of smoothing from this value.
    /// </summary>
    private float shadowDistance = -1337;
    private Vector3 groundNormal;
    private Ship ship;

    private void Start()
    {
        _movment = GetComponent<Movement>();
        ship = GetComponent<Ship>();
    }

    private void FixedUpdate()
    {
        RaycastHit hit;
        if (_movment && !(ship is GhostShip))
        {
            hit = _movment.hit;
            Shadow.SetActive(!_movment.IsJumping);
        } else
        {
            int layerMask = 1 << 9; //	1 << 9 is for vehicles
            if (Physics.Raycast(transform.position, -groundNormal, out hit, 20.0F, layerMask))
            {
                groundNormal = hit.normal;
            } else
            {
                groundNormal = transform.up;
            }

            Shadow.SetActive(!((GhostShip)ship).IsJumping);
        }
        Vector3 pos = Shadow.transform.localPosition;
        if (shadowDistance < -1000)
        {
            shadowDistance = -hit.distance + FloatingHight;
        } else
        {
            // Later steps move 70% of the way toward the new height, so going from 0.2 toward -0.8
            // gives -0.5.
            shadowDistance = Mathf.Lerp(shadowDistance, -hit.distance + FloatingHight, 0.7f);
        }
        pos.y = shadowDistance;
        Shadow.transform.localPosition = pos;
        Shadow.transform.rotation = Quaternion.FromToRotation(Vector3.forward, hit.normal);
        Quaternion rot = Shadow.transform.localRotation;
        Shadow.transform.localRotation = Quaternion.Euler(rot.eulerAngles.x, 0, 180);
    }

    public void HideShadow()
    {
        Shadow.SetActive(false);
        enabled = false;
    }

    public void ShowShadow()
    {
        Shadow.SetActive(true);
        enabled = true;
    }
}
