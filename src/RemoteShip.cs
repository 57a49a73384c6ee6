/*
 * Drives a ship whose state is set from outside rather than by local input. The RealPosition and
 * RealRotation setters record the current transform as the start and store the target, and Update
 * eases the transform toward that target while forcing position mode. Once interpolation ends,
 * Update hands the stored speed and velocity to physics. It also uses IsDestroyed together with
 * the rigidbody's kinematic flag to freeze a destroyed ship or bring it back. Awake gathers
 * components and creates three looping sources, and Start then configures those plus three
 * one-shot sources with enemy audio settings.
 */
using UnityEngine;

public class RemoteShip : Ship
{

    #region Properties

    /// <summary>
    /// Target pose. lastPosition and lastRotation hold where the transform was when the target was
    /// set, and serve as the start of each interpolation.
    /// </summary>
    private Vector3 realPosition;
    public float interpolationStep = 0;
    /// <summary>
    /// Counts up toward interpolationStep at four times frame time; interpolation runs until it
    /// passes the step.
    /// </summary>
    public float interpolationTime = 0;
    private Vector3 lastPosition;

    private Vector3 currentVelocity;
    private float currentSpeed;

    public Vector3 CurrentVelocity
    {
        get { return currentVelocity; }
        set { currentVelocity = value; }
    }

    public float CurrentSpeed
    {
        get { return currentSpeed; }
        set { currentSpeed = value; }
    }

    private Quaternion realRotation;
    private Quaternion lastRotation;

    public bool IsDestroyed
    {
        get;
        set;
    }

    public Vector3 RealPosition
    {
        get
        {
            return realPosition;
        }
        set
        {
            lastPosition = transform.position;
            realPosition = value;
        }
    }


    public Quaternion RealRotation
    {
        get
        {
            return realRotation;
        }
        set
        {
            lastRotation = transform.rotation;
            realRotation = value;
        }
    }

    #endregion
    #region init

    public override void init(DifficultLevel dl)
    {
        stats.Owner = this;
        shipEnergy.healthBar.renderer.enabled = true;
        Movement movement = GetComponent<Movement>();
        // Position mode starts forced on. Update clears it only after an interpolation finishes
        // and the stored velocity has been handed over.
        movement.ForcePositionMode = true;
        shipEnergy.OnHealthEvent += healthChecker;
        IsDestroyed = false;
    }

    private void Awake()
    {
        shipMovement = GetComponent<Movement>();
        shipEnergy = GetComponent<Energy>();
        shipFight = GetComponent<Fight>();
        bonusRing = GetComponentInChildren<BonusRingEffect>();
        skinChanger = GetComponentInChildren<ShipSkinChanger>();
        playerNick = GetComponentInChildren<TextEffect>();
        if (playerNick != null)
        {
            playerNick.setText(string.Empty);
        }

        GameManager.Instance.settings.OnSoundSwitchEvent += soundSwitch;
        GameManager.Instance.settings.OnSoundVolumeEvent += soundVolume;

        soundSwitch(GameManager.Instance.settings.IsSoundOn);

        //Long sounds for enviroment
        audioL = new AudioSource[3];
        for (int i = 0; i < audioL.Length; i++)
        {
            AudioSource audio = gameObject.AddComponent<AudioSource>();
            audio.playOnAwake = false;
            audio.loop = true;

            audioL[i] = audio;
        }
        isGhost = false;
    }
    #endregion
    #region mono

    private void Start()
    {
        // isPlayer is cleared here, so the enemy priority and distance settings below apply to
        // every source of a remote ship.
        isPlayer = false;
        if (!isPlayer)
        {
            audioS = new AudioSource[3];
            for (int i = 0; i < audioS.Length; i++)
            {
                AudioSource audio = gameObject.AddComponent<AudioSource>();
                audio.playOnAwake = false;
                audio.loop = false;
                audio.maxDistance = PoolManager.Instance.shipSoundMaxDistance;
                audio.rolloffMode = AudioRolloffMode.Linear;
                audio.velocityUpdateMode = AudioVelocityUpdateMode.Dynamic;
                if (!isPlayer)
                {
                    audio.priority = GameManager.Instance.settings.EnemySoundPriority;
                } else
                {
                    audio.priority = GameManager.Instance.settings.PlayerSoundPriority;
                }
                audioS[i] = audio;
            }
        }

        foreach (AudioSource audio in audioL)
        {
            audio.maxDistance = PoolManager.Instance.shipSoundMaxDistance;
            audio.rolloffMode = AudioRolloffMode.Linear;
            if (!isPlayer)
            {
                audio.minDistance = 1; //IMPORTANT distance for any enemy audio
                audio.velocityUpdateMode = AudioVelocityUpdateMode.Dynamic;
                audio.priority = GameManager.Instance.settings.EnemySoundPriority;
            } else
            {
                audio.minDistance = PoolManager.Instance.shipSoundMaxDistance / 2;
                audio.velocityUpdateMode = AudioVelocityUpdateMode.Fixed;
                audio.priority = GameManager.Instance.settings.PlayerSoundPriority;
            }
        }

        // Engine sound - use another doppler factor
        audioL[0].dopplerLevel = PoolManager.Instance.engineDopplerEffects;

        //sound for remote ship
        shipMovement.parent = this;
        shipMovement.InitAudio();
        shipFight.parent = this;
        shipFight.InitAudio();
        shipEnergy.parent = this;
        shipEnergy.InitAudio();
    }

    protected override void OnDestroy()
    {
        shipEnergy.OnHealthEvent -= healthChecker;
        base.OnDestroy();
    }

    protected override void Update()
    {
        if (!isStarted)
            return;
        if (interpolationTime <= interpolationStep)
        {
            interpolationTime += Time.deltaTime * 4;
            shipMovement.ForcePositionMode = true;
            // The fraction is interpolationTime over interpolationStep. With a step of 0.5 and 20
            // ms frames, time grows by 0.08 per frame, so the target is reached on the seventh
            // frame, where Lerp and Slerp clamp the fraction to 1.
            transform.position = Vector3.Lerp(lastPosition, realPosition, interpolationTime / interpolationStep);
            transform.rotation = Quaternion.Slerp(lastRotation, realRotation, interpolationTime / interpolationStep);
        } else
        {
            // After interpolation, a kinematic rigidbody marks a frozen ship. If it is no longer
            // destroyed, it respawns and gets physics and collisions back; if it is still
            // destroyed, Update stops here.
            if (rigidbody.isKinematic)
            {
                if (!IsDestroyed)
                {
                    //respawn
                    shipEnergy.MultiRespawnHelper();
                    rigidbody.isKinematic = false;
                    collider.isTrigger = false;
                } else
                {
                    return; //EXIT - don't bother rest of calls
                }
            } else if (IsDestroyed)
            {
                //die
                rigidbody.isKinematic = true;
                // A newly destroyed ship is frozen: its collider becomes a trigger, speed and
                // velocity are zeroed, and Update returns early until IsDestroyed clears.
                collider.isTrigger = true;
                shipMovement.mode.CurrentSpeed = 0;
                shipMovement.rigidbody.velocity = Vector3.zero;
                return; //EXIT - don't bother rest of calls
            }

            // Runs once after each interpolation. It applies the stored speed and velocity and
            // clears the flag, so physics carries the ship until the next interpolation sets the
            // flag again.
            if (!IsDestroyed && shipMovement.ForcePositionMode)
            {
                shipMovement.mode.CurrentSpeed = currentSpeed;
                shipMovement.rigidbody.velocity = currentVelocity;
                shipMovement.ForcePositionMode = false;
            }
        }
    }


    #endregion
}
