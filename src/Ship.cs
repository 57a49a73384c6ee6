/*
 * Core racing ship component. It gathers its Movement, Energy and Fight siblings, turns control
 * input into movement and weapon calls each frame, and manages two groups of its own audio
 * sources: three looping sources (slot 0 for the engine, the rest for loop effects) and, for AI
 * ships only, three one-shot sources. Awake subscribes to global sound, volume and pause events,
 * which OnDestroy removes. init must run before Start so that the control scheme exists when Start
 * decides player versus AI. Death, respawn and permanent removal are handled by toggling the
 * rigidbody's kinematic flag and the collider's trigger flag.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Ship : MonoBehaviour
{
    public DestroyHandler OnDestroyEvent;
    protected Movement shipMovement;
    protected Energy shipEnergy;
    protected Fight shipFight;
    public BonusRingEffect bonusRing;
    protected ShipSkinChanger skinChanger;
    /// <summary>
    /// Raised by frag and DestroyedEnemyShip with this ship, the one credited with the kill, as the
    /// argument.
    /// </summary>
    public event System.Action<Ship> Fragged;
    protected RaceStats stats = new RaceStats();
    protected IControl control;
    protected bool isStarted;
    protected bool canRespawn = true;
    public bool isPlayer = true;
    public bool isGhost = false;
	
	protected TextEffect playerNick;
	
    /// <summary>
    /// Looping sources: index 0 carries the engine sound, and a slot with a null clip counts as
    /// free for playLoopSound.
    /// </summary>
    protected AudioSource[] audioL;
    /// <summary>
    /// One-shot sources, created only for AI ships; the player's one-shots go through RaceSfxPlayer
    /// instead.
    /// </summary>
    protected AudioSource[] audioS;


    protected virtual void OnFragged(Ship obj)
    {
        // Copying the delegate first means a handler removed after the null check cannot leave a
        // null to be invoked.
        System.Action<Ship> fragged = this.Fragged;
        if (fragged != null)
        {
            fragged(obj);
        }
    }

    void Awake()
    {
        shipMovement = GetComponent<Movement>();
        shipEnergy = GetComponent<Energy>();
        shipFight = GetComponent<Fight>();
        bonusRing = GetComponentInChildren<BonusRingEffect>();
        skinChanger = GetComponentInChildren<ShipSkinChanger>();
        playerNick = GetComponentInChildren<TextEffect>();

		if (playerNick != null) playerNick.setText(string.Empty);
        GameManager.Instance.settings.OnSoundSwitchEvent += soundSwitch;
        GameManager.Instance.settings.OnSoundVolumeEvent += soundVolume;
        GameManager.Instance.CurrentModel.RaceRules.pauseStateChangedEvent += whenPauseStateIsChanged;
        // Applies the current sound-on state now; audioL and audioS are still null here, so only
        // the alarm source can be affected.
        soundSwitch(GameManager.Instance.settings.IsSoundOn);

        audioL = new AudioSource[3];
        for (int i = 0; i < audioL.Length; i++)
        {
            AudioSource source = gameObject.AddComponent<AudioSource>();
            source.playOnAwake = false;
            source.loop = true;
            audioL[i] = source;
        }
        isGhost = false;
    }

    void Start()
    {
        // control is assigned in init; if init has not run, control is null, and the ship is
        // treated as a player here.
        if (control is AiControl)
            isPlayer = false;
        else
            isPlayer = true;

        if (!isPlayer)
        {
            audioS = new AudioSource[3];
            for (int i = 0; i < audioS.Length; i++)
            {
                AudioSource source = gameObject.AddComponent<AudioSource>();
                source.playOnAwake = false;
                source.loop = false;
                source.maxDistance = PoolManager.Instance.shipSoundMaxDistance;
                source.rolloffMode = AudioRolloffMode.Linear;
                source.velocityUpdateMode = AudioVelocityUpdateMode.Fixed;
                if (!isPlayer)
                    source.priority = GameManager.Instance.settings.EnemySoundPriority;
                else
                    source.priority = GameManager.Instance.settings.PlayerSoundPriority;
                audioS[i] = source;
            }
        }
        // Enemy loops are heard from 1 unit at full volume; the player's loops stay at full volume
        // up to half the max distance.
        foreach (AudioSource source in audioL)
        {
            source.maxDistance =  PoolManager.Instance.shipSoundMaxDistance;
            source.rolloffMode = AudioRolloffMode.Linear;            
            if (!isPlayer)
            {
                source.minDistance = 1f;
                source.velocityUpdateMode = AudioVelocityUpdateMode.Fixed;
                source.priority = GameManager.Instance.settings.EnemySoundPriority;
            }
            else
            {
                source.minDistance = PoolManager.Instance.shipSoundMaxDistance / 2;
                source.velocityUpdateMode = AudioVelocityUpdateMode.Dynamic;
                source.priority = GameManager.Instance.settings.PlayerSoundPriority;
            }
        }
        // Only the engine slot gets the Doppler setting.
        audioL[0].dopplerLevel = PoolManager.Instance.engineDopplerEffects;
        shipMovement.parent = this;
        shipMovement.InitAudio();

        shipFight.parent = this;
        shipFight.InitAudio();

        shipEnergy.parent = this;
        shipEnergy.InitAudio();
        // Runs after the parts' InitAudio calls, so it also overrides the priority on any sources
        // those calls added.
        SetAudioPriority();
    }

    public void playEngineSound(AudioClip clip, float vol)
    {
        // Restarts slot 0 with the new clip; the volume is scaled by the global sound volume.
        if (clip != null && GameManager.Instance.settings.IsSoundOn)
        {
            audioL[0].Stop();
            audioL[0].clip = clip;
            audioL[0].volume = vol * GameManager.Instance.settings.soundVolume;
            audioL[0].Play();
        }
    }
    public void stopEngineSound()
    {
        audioL[0].Stop();
    }

    public void playSingleSound(AudioClip clip, float vol)
    {
        if (GameManager.Instance.settings.IsSoundOn)
        {
            bool played = false;
            if (clip != null && GameManager.Instance.settings.IsSoundOn)
            {
                // AI ships take the first idle one-shot source; if all three are busy, source 0 is
                // cut off and reused.
                if (!isPlayer)
                {
                    foreach (AudioSource source in audioS)
                    {
                        if (!source.isPlaying)
                        {
                            source.clip = clip;
                            source.volume = vol * GameManager.Instance.settings.soundVolume;
                            source.Play();
                            played = true;
                            break;
                        }
                    }
                    if (!played)
                    {
                        audioS[0].Stop();
                        audioS[0].clip = clip;
                        audioS[0].volume = vol * GameManager.Instance.settings.soundVolume;
                        audioS[0].Play();
                    }
                }
                else
                {
                    RaceSfxPlayer.Instance.playInterruptedSound(clip, vol);
                }
            }
        }
    }

    public void playLoopSound(AudioClip clip, float vol)
    {
        if (GameManager.Instance.settings.IsSoundOn)
        {
            bool played = false;
            if (clip != null && GameManager.Instance.settings.IsSoundOn)
            {
                // Takes the first source with no clip; if every slot holds a clip, slot 1 is
                // replaced.
                foreach (AudioSource source in audioL)
                {
                    if (source.clip == null)
                    {
                        source.clip = clip;
                        source.volume = vol * GameManager.Instance.settings.soundVolume;
                        source.Play();
                        played = true;
                        break;
                    }
                }
                if (!played)
                {
                    audioL[1].Stop();
                    audioL[1].clip = clip;
                    audioL[1].volume = vol * GameManager.Instance.settings.soundVolume;
                    audioL[1].Play();
                }
            }
        }
    }

    public void stopLoopSound(AudioClip clip)
    {
        // Starts at 1 so the engine slot is never stopped here; clearing the clip frees the slot
        // for playLoopSound.
        for (int i = 1; i < audioL.Length; i++)
        {
            if (audioL[i].clip == clip)
            {
                audioL[i].Stop();
                audioL[i].clip = null;
                break;
            }
        }
    }

    private void SetAudioPriority()
    {
        // Priority is chosen by the runtime type PlayerShip rather than by isPlayer, and it
        // applies to every AudioSource in the hierarchy.
        List<AudioSource> sources = RuntimeUtils.FindAllComponentsInHierarchyOfType<AudioSource>(transform);

        int priority = GameManager.Instance.settings.EnemySoundPriority;

        if (this is PlayerShip)
        {
            priority = GameManager.Instance.settings.PlayerSoundPriority;
        }
        foreach (AudioSource audio in sources)
        {
            audio.priority = priority;
        }
    }

    public virtual void init(DifficultLevel dl)
    {
        // The control scheme is created here, so AI speed modification and the AI/player branch
        // below depend on this order.
        control = ControlFactory.createControlScheme(this);
        control.init();
        ApplySpeedModification();

        stats.Owner = this;
        if (control is AiControl)
        {
            // AI difficulty adds a flat amount to all three speed caps, and the race starts with
            // the trigger speed cap active.
            shipMovement.mode.maxSpeed += dl.aiSpeedValueChanger;
            shipMovement.mode.maxTriggerSpeed += dl.aiSpeedValueChanger;
            shipMovement.mode.maxNitroSpeed += dl.aiSpeedValueChanger;
            shipMovement.mode.CurrentMaxSpeed = shipMovement.mode.maxTriggerSpeed;

            control.Sensitivity = dl.aiSensitivity;

            shipEnergy.healthBar.renderer.enabled = true;
            // Armor values are given in percent; e.g. 25 raises the multiplier by 0.25.
            shipEnergy.ArmorMultiplier += dl.aiArmorMultiplier / 100f;
            Stats.LapChangeEvent += (lap, ship) =>
            {
                // Reaching lap LapPerRace + 1 means the final lap is done; e.g. in a 3-lap race,
                // starting lap 4 completes the race.
                if (lap == GameManager.Instance.CurrentModel.RaceRules.LapPerRace + 1)
                {
                    stats.IsRaceCompleted = true;
                    stats.TotalTime = stats.TotalTime;
                }
            };
        }
        else
        {
            shipMovement.CorrectionMultiplier = GameManager.Instance.playerCorrectionMultiplier;

            shipEnergy.ArmorMultiplier += dl.playerArmorMultiplier / 100f;

            shipFight.AimedByPlayer = true;
            if(null != skinChanger)
                skinChanger.changeSkin();
            else
                Debug.LogWarning("Jesli to nie debugowy statek to skontaktuj sie z koderem");

            if (null != shipEnergy.healthBar)
                shipEnergy.healthBar.renderer.enabled = false;
            else
                Debug.LogWarning("Jesli to nie debugowy statek to skontaktuj sie z koderem");
        }

        // Health and respawn events drive healthChecker and respawn for both AI and player ships.
        shipEnergy.OnHealthEvent += healthChecker;
        shipEnergy.respawns.RespawnEvent += respawn;
        SetAudioPriority();
    }

    private void ApplySpeedModification()
    {
        if (control is AiControl)
        {
            AiSpeedModifier speedMod = gameObject.AddComponent<AiSpeedModifier>();
            speedMod.ShipMovment = ShipMovement;
            speedMod.Ship = this;
        }
    }

    protected virtual void OnDestroy()
    {
        GameManager.Instance.settings.OnSoundSwitchEvent -= soundSwitch;
        GameManager.Instance.settings.OnSoundVolumeEvent -= soundVolume;
        GameManager.Instance.CurrentModel.RaceRules.pauseStateChangedEvent -= whenPauseStateIsChanged;
    }

    protected virtual void Update()
    {
        if (!isStarted)
            return;
        // Quick respawn is checked before the kinematic return because a destroyed ship is
        // kinematic and would otherwise never reach it.
        if (shipEnergy.respawns.IsDestroyed && control.quickRespawn())
        {
            shipEnergy.respawns.quickRespawn();
        }
        if (rigidbody.isKinematic)
            return;
        // Without braking input the ship always moves forward at full input.
        if (control.braking())
            shipMovement.braking();
        else
            shipMovement.moveForward(1);
        if (control.usingNitro())
            shipMovement.nitro();
        shipMovement.turn(control.turning());
        if (control.shield())
            shipEnergy.useShield();
        // No weapon can be used while the ship is jumping.
        if (control.usingMine() && !shipMovement.IsJumping)
            shipFight.dropMine();
        if (control.usingGun() && !shipMovement.IsJumping)
            shipFight.shoot();
        if (control.usingRockets() && !shipMovement.IsJumping)
            shipFight.launchRocket();
        if (GameManager.Instance.settings.IsSoundOn && audioL != null)
        {
            // Engine pitch follows the speed ratio, clamped to 0.5–2;
            // e.g. half speed gives a pitch of 0.5.
            audioL[0].pitch = Mathf.Clamp(rigidbody.velocity.magnitude / shipMovement.MaxSpeed, 0.5f, 2f);
        }
    }

    private void whenPauseStateIsChanged(bool pauseState)
    {
        if (null != audioL)
        {
            foreach (AudioSource audio in audioL)
            {
                // Pausing pauses every looping source, and unpausing calls Play on each one.
                if (pauseState)
                {
                    audio.Pause();
                }
                else
                {
                    audio.Play();
                }
            }
        }
        // The alarm is touched only when its source is enabled.
        if (shipEnergy && shipEnergy.alarmAudioSource.enabled)
        {
            if (pauseState)
            {
                shipEnergy.alarmAudioSource.Pause();
            }
            else
            {
                shipEnergy.alarmAudioSource.Play();
            }
        }
    }

    public void freezeShip()
    {
        isStarted = false;
        rigidbody.isKinematic = true;
        // Freezes all motion and moves the ship far outside the play area; isStarted false also
        // stops Update from reading input.
        rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
        transform.position = new Vector3(-100000, -100000, -100000);
    }

    public Energy ShipEnergy
    {
        get { return shipEnergy; }
    }

    public Fight ShipFight
    {
        get { return shipFight; }
    }

    public Movement ShipMovement
    {
        get { return shipMovement; }
    }

    public RaceStats Stats
    {
        get { return stats; }
        set { stats = value; }
    }

    public IControl Control
    {
        get { return control; }
    }

    #region EVENTS

    public virtual void healthChecker(int health)
    {
        // Acts only when health first reaches zero on a non-kinematic ship; setting kinematic here
        // makes later zero-health events skip this block until respawn.
        if (health <= 0 && !rigidbody.isKinematic)
        {
            ShipMovement.IsJumping = false;
            rigidbody.isKinematic = true;
			
			// As a trigger, the wreck no longer collides with other ships.
			if (null != collider) collider.isTrigger = true;
			
            if (OnDestroyEvent != null)
            {
                OnDestroyEvent(this);
            }
        }
    }
    public virtual void respawn()
    {
        // After destroyShip clears canRespawn, respawn events leave the ship kinematic.
        if (canRespawn)
        {
            if (null != collider) 
				collider.isTrigger = false;
			rigidbody.isKinematic = false;
        }
    }

    public virtual void destroyShip()
    {
        rigidbody.isKinematic = true;
        // Permanent removal: the ship is hidden far above the track at zero scale and can no
        // longer respawn.
        transform.position = Vector3.up * 10000;
        transform.localScale = Vector3.zero;
        Stats.TotalTime = Stats.TotalTime;
        canRespawn = false;
    }
    #endregion

    public virtual void stop()
    {
        isStarted = false;
    }

    public virtual void start()
    {
        isStarted = true;
        // respawn turns physics back on at the start, provided respawning is still allowed.
        respawn();

        ShipMovement.NitroStart();
    }

    public virtual void playBonusRing()
    {
        if (bonusRing != null)
            bonusRing.play();
        else
            Debug.LogWarning(string.Format("Ship {0} hasn't got attached bonus ring", transform.name));
    }

    public bool IsStarted
    {
        get
        {
            return isStarted;
        }
    }

    public bool CanRespawn
    {
        get
        {
            return canRespawn;
        }
    }

    public void frag(IDestructable destroyed)
    {
        // Only the destruction of an Energy component counts as a frag.
        if (destroyed is Energy)
        {
            OnFragged(this);
        }
    }
	
	public TextEffect PlayerNick {
		get { return playerNick; }
	}

    /// <summary>
    /// Signature of OnDestroyEvent, which receives the ship that just lost all health.
    /// </summary>
    public delegate void DestroyHandler(Ship ship);

    public void soundSwitch(bool isOn)
    {
        if (audioL != null)
            foreach (AudioSource source in audioL)
            {
                // Muting covers both source groups and the alarm, and it skips any group not
                // created yet.
                source.mute = !isOn;
            }
        if (audioS != null)
            foreach (AudioSource source in audioS)
            {
                source.mute = !isOn;
            }
        if (shipEnergy)
            shipEnergy.alarmAudioSource.mute = !isOn;
    }

    public void soundVolume(float volume)
    {
        if (audioL != null)
            foreach (AudioSource source in audioL)
            {
                // Sets each source to the given volume directly, without the per-clip factor used
                // when playing.
                source.volume = volume;
            }
        if (audioS != null)
            foreach (AudioSource source in audioS)
            {
                source.volume = volume;
            }
        if (shipEnergy)
            shipEnergy.alarmAudioSource.volume = volume;
    }

    public virtual void DestroyedEnemyShip(Ship Enemy, string weaponName)
    {
        // In a multiplayer destruction race, the frag is sent only by the client that owns the
        // destroyed ship's network object, so each kill is reported once.
        if (GameManager.Instance.CurrentModel.RaceRules is IDestructionRace && GameManager.Instance.multiplayer.IsActive)
        {
            var multiObject = GameManager.Instance.server.MultiplayerGame.MultiplayerObjects.FirstOrDefault(multiObj => multiObj is MultiplayerShip && (multiObj as MultiplayerShip).Ship == Enemy);
            if (multiObject != null)
            {
                var enemyShip = multiObject as MultiplayerShip;
                if (enemyShip.IsMyObject)
                {
                    enemyShip.SendFragTo(this);
                }
            }
        }
        // The local Fragged event is raised only for player ships.
        if (isPlayer)
        {
            OnFragged(this);
        }
    }
}
