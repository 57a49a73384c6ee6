/*
 * Takes over the main race camera at a fixed position, either facing the followed object or
 * copying the marker's rotation, and hands it back to RaceCamera.
 */
using UnityEngine;

public class StartCam : MonoBehaviour
{
    [SerializeField]
    public Transform cameraPosition;
    public bool LookAtPlayer = false;
    private Camera mC;
    private RaceCamera _raceCam;
    public float FOV = 60;

    public void Activate()
    {

        mC = RaceCamera.SceneMainCamera;
        _raceCam = mC.GetComponent<RaceCamera>();
        _raceCam.enabled = false;
        mC.fieldOfView = FOV;

        mC.transform.position = cameraPosition.position;
        if (LookAtPlayer)
        {
            mC.transform.LookAt(_raceCam.followedObject);
        }
        else
        {
            mC.transform.rotation = cameraPosition.rotation;
        }

    }

    /// <summary>
    /// Requires an earlier Activate, which is where _raceCam is set.
    /// </summary>
    public void Deactivate()
    {
        _raceCam.Snap();
        _raceCam.RestoreFOV();
        _raceCam.enabled = true;
    }

}
