/*
 * Shows target and distance markers on a ship. showTarget toggles the aimed-at indicators and
 * plays a targeting sound. For an AI ship, Update hides its marker when the assigned player ship
 * is closer than aiMarkerDistance and shows it when farther away, as long as the ship is not aimed
 * at. IsPlayer and Player must be set before these behave as described.
 */
using UnityEngine;

public class MarkerEffect : MonoBehaviour
{
	public GameObject[] playerAimed;
	public GameObject[] aiAimed;
    public GameObject[] aiMarker;
    public AudioClip aimedAudio, aimedPlayerAudio;
	private bool isAimed = false;
    /// <summary>
    /// Tracks whether the AI marker is currently visible, so Update toggles it only when the
    /// distance crosses aiMarkerDistance.
    /// </summary>
    private bool isMarked = false;
	private bool isPlayer = false;
	private Ship player = null;
    public float aiMarkerDistance = 20f;

    public void InitAudio(bool isPlayer)
    {
        // Loads both clips from the pool by name.
        aimedAudio = PoolManager.Instance.getSound("enemy_target");
        aimedPlayerAudio = PoolManager.Instance.getSound("target_warning");
    }

	public bool IsPlayer {
		get {
			return isPlayer;
		}

		set {
			isPlayer = value;
		}
	}
	
	public void showTarget(bool show, bool isAimedByPlayer) {
        isAimed = show;
        // Set from inside the loops, so an empty object array means no sound.
        bool soundFlag = false;
		
		
		if (isPlayer) {
            foreach (GameObject go in playerAimed)
            {
                go.SetActive(show);
                if (show && GameManager.Instance.settings.IsSoundOn)
                {
                    soundFlag = true;
                }
            }
		} else {
            foreach (GameObject go in aiMarker)
            {
                // When aimed at, the distance marker is hidden so only the aimed indicator shows.
                showMarker(!show);
            }

            foreach (GameObject go in aiAimed)
            {
                go.SetActive(show);
                // For an AI ship, the sound plays only when the player is the one aiming.
                if (show && GameManager.Instance.settings.IsSoundOn && isAimedByPlayer)
                {
                    soundFlag = true;
                }
            }
		}

        if (soundFlag)
        {
            // The same aimedAudio clip plays in both cases, scaled by the targeting volume and the
            // global sound volume.
            RaceSfxPlayer.Instance.playIContinuedSound(aimedAudio, PoolManager.Instance.targetingEffectVol * GameManager.Instance.settings.soundVolume);
        }
	}

    public void showMarker(bool show)
    {
        // Player ships never show the distance marker.
        if (!isPlayer)
        {
            // The marker can only be turned on while the ship is not aimed at.
            isMarked = show && !isAimed;
            foreach (GameObject go in aiMarker)
            {
                go.SetActive(show && !isAimed);
            }
        }
    }

    public Ship Player
    {
        get { return player; }
        set { player = value; }
    }

    private void Update()
    {
        if (!IsPlayer && player && !isAimed)
        {
            // With aiMarkerDistance 20, a marked ship 15 units away loses its marker and an
            // unmarked one 25 units away gets it; at exactly 20 neither branch runs.
            if (Vector3.Distance(transform.position, player.transform.position) < aiMarkerDistance && isMarked)
            {
                showMarker(false);
            }
            else if (Vector3.Distance(transform.position, player.transform.position) > aiMarkerDistance && !isMarked)
            {
                showMarker(true);
            }
        }
    }
}
