/*
 * Holds one ship's speed state: a normalized throttle value, the max speed for the current
 * movement type, nitro charges, and the engine and trail effects tied to them. Mode changes set
 * CurrentMaxSpeed to maxSpeed, maxTriggerSpeed or maxNitroSpeed and raise MovementChangeEvent
 * through MType, and ending a mode goes through normalSpeed. Reads of CurrentMaxSpeed pass the raw
 * value through the optional MaxSpeedModifier and cache the result. Sounds are played on
 * parent.parent, so parent must be set before any mode change other than normalSpeed.
 */
using System;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class MovementSpeedMode
{
    public enum MovementType
    {
        JUMP_NITRO ,
        NORMAL ,
        SPEEDUP,
        NITRO
    }

    public delegate void NitroAmountHandler(int amount);
    public delegate void MovementChangeHandler(MovementType movement);

    /// <summary>
    /// Multipliers applied to CurrentSpeed in its setter; modes change them, but the effects only
    /// rescale on the next CurrentSpeed write.
    /// </summary>
    private int engineEffectSize = 4;
    private int engineEffectScale = 4;

    public float acceleration = 1.5f;

    public float maxSpeed = 200;

    public float maxTriggerSpeed = 250;

    public float maxNitroSpeed = 300;

    public float speedDecreaseMultiplier = 1.2f;

    public float nitroTime = 5.0f;

    public NitroAmountHandler NitroAmountEvent;
    public MovementChangeHandler MovementChangeEvent;

    public ParticleSystem[] nitroStartEffect;

    public ParticleRenderer[] engineEffect;

    public TrailRenderer[] speedEffect;

    /// <summary>
    /// Set only by normalSpeed; until it runs it stays zero, and accelerate does not change the
    /// speed.
    /// </summary>
    protected float currentAcceleration;

    /// <summary>
    /// Throttle fraction; drag and brake keep it at most 1, and accelerate moves it toward the
    /// input.
    /// </summary>
    protected float currentSpeed;

    protected MovementType movementType = MovementType.NORMAL;

    public AudioClip normalEngine;
    public AudioClip nitroStart;
    public AudioClip nitroEnd;
    public AudioClip nitroEngine;
    public AudioClip speedupStart;

    /// <summary>
    /// AI ships get positional clips and the player ship 2D ones, except speed_up, which is shared;
    /// a clip keeps its previous value when the pool returns null.
    /// </summary>
    public void init(bool isPlayer)
    {
        AudioClip auClip = null;

        if (!isPlayer)
        {
            auClip = PoolManager.Instance.getSound("engines", true, 0.0f);
        }
        else
        {
            auClip = PoolManager.Instance.getSound("engines_2d", true, 0.0f);
        }

        if (auClip != null)
        {
            normalEngine = auClip;
        }

        if (!isPlayer)
        {
            auClip = PoolManager.Instance.getSound("nitro_start", true, 0.0f);
        }
        else
        {
            auClip = PoolManager.Instance.getSound("nitro_start_2d", true, 0.0f);
        }
        if (auClip != null)
        {
            nitroStart = auClip;
        }
        if (!isPlayer)
        {
            auClip = PoolManager.Instance.getSound("nitro_loop", true, 0.0f);
        }
        else
        {
            auClip = PoolManager.Instance.getSound("nitro_loop_2d", true, 0.0f);

        }
        if (auClip != null)
        {
            nitroEngine = auClip;
        }
        if (!isPlayer)
        {
            auClip = PoolManager.Instance.getSound("nitro_end", true, 0.0f);
        }
        else
        {
            auClip = PoolManager.Instance.getSound("nitro_end_2d", true, 0.0f);
        }
        if (auClip != null)
        {
            nitroEnd = auClip;
        }

        auClip = PoolManager.Instance.getSound("speed_up", true, 0.0f);
        if (auClip != null)
        {
            speedupStart = auClip;
        }
    }

    int nitros;
    public int Nitros
    {
        get { return nitros; }
        set
        {
            nitros = value;
            if (NitroAmountEvent != null)
                NitroAmountEvent(nitros);
        }
    }

    public MovementType MType
    {
        get
        {
            return movementType;
        }
        protected set
        {
            movementType = value;
            if (MovementChangeEvent != null)
                MovementChangeEvent(movementType);
        }
    }

    public float NitroTime
    {
        get { return nitroTime; }
    }

    public float CurrentAcceleration
    {
        get { return currentAcceleration; }
    }

    /// <summary>
    /// The cache key is the raw ActualCurrentMaxSpeed. The modifier only runs again when that raw
    /// value changes or is written through CurrentMaxSpeed, so a modifier whose output shifts for
    /// other reasons stays stale until then.
    /// </summary>
    float _modifiedActualCurrentMaxCache;
    /// <summary>
    /// -1000 marks the cache as empty, forcing a recompute on the next read.
    /// </summary>
    float _actualCurrentMaxSpeedCache = -1000;
    public float CurrentMaxSpeed
    {
        get
        {
            if (_actualCurrentMaxSpeedCache != ActualCurrentMaxSpeed)
            {
                _actualCurrentMaxSpeedCache = ActualCurrentMaxSpeed;

                if (MaxSpeedModifier != null)
                {
                    _modifiedActualCurrentMaxCache = MaxSpeedModifier(ActualCurrentMaxSpeed);
                    // Only a modified value is floored at 30. Example: raw 200 with a modifier
                    // returning 10 reads as 30.
                    _modifiedActualCurrentMaxCache = Mathf.Max(30, _modifiedActualCurrentMaxCache);
                }
                else
                {
                    _modifiedActualCurrentMaxCache = ActualCurrentMaxSpeed;
                }
            }

            return _modifiedActualCurrentMaxCache;
        }
        set
        {
            // Clearing the key makes the next read re-run the modifier even when the same value is
            // written, which the AiSpeedModifier coroutine relies on.
            ActualCurrentMaxSpeed = value;
            _actualCurrentMaxSpeedCache = -1000;
        }
    }

    [HideInInspector]
    public float ActualCurrentMaxSpeed;
    /// <summary>
    /// AiSpeedModifier subscribes with +=; with several subscribers, the Func returns only the last
    /// one's result.
    /// </summary>
    public Func<float, float> MaxSpeedModifier;

    public float CurrentSpeed
    {
        get { return currentSpeed; }
        set
        {
            currentSpeed = value;
            foreach (var eff in engineEffect)
            {
                // Example: speed 0.5 with size 4 gives a length scale of 2.
                eff.lengthScale = currentSpeed * engineEffectSize;
                eff.velocityScale = currentSpeed * engineEffectScale;
            }
        }
    }

    public Movement parent;

    public void drag()
    {
        // Example: 0.9 / 1.2 = 0.75, while 0.5 / 1.2 is raised back to the floor of 0.5.
        CurrentSpeed = Mathf.Clamp(CurrentSpeed / speedDecreaseMultiplier, 0.5f, 1.0f);
    }

    public void accelerate(float vertical)
    {
        // Moves a fraction deltaTime * currentAcceleration of the gap per call; at 0.016 s and 1.5
        // that is 0.024 of the gap.
        CurrentSpeed = Mathf.Lerp(CurrentSpeed, vertical, Time.deltaTime * currentAcceleration);
    }

    public void brake()
    {
        // Braking has no effect during SPEEDUP; otherwise the floor is 0.3, lower than drag's 0.5.
        if (movementType != MovementType.SPEEDUP)
        {
            CurrentSpeed = Mathf.Clamp(CurrentSpeed / speedDecreaseMultiplier, 0.3f, 1.0f);
        }
    }

    /// <summary>
    /// Spends a charge only when one is left and no nitro is active, and returns whether nitro
    /// fired; a SPEEDUP can be replaced.
    /// </summary>
    public bool nitro()
    {
        if (Nitros > 0 && movementType != MovementType.NITRO && movementType != MovementType.JUMP_NITRO)
        {
            Nitros--;
            DoNitro();
            return true;
        }
        return false;
    }
    /// <summary>
    /// Starts nitro without any charge or mode check; nitro calls it after spending the charge.
    /// </summary>
    public void DoNitro()
    {
        CurrentMaxSpeed = maxNitroSpeed;
        MType = MovementType.NITRO;
        engineEffectSize = 8;
        engineEffectScale = 8;

        foreach (var speedEff in nitroStartEffect)
        {
            speedEff.Play();
        }
        foreach (var speedEff in speedEffect)
        {
            speedEff.time = 0.4f;
        }
        PlayNitro();
    }

    protected void PlayNitro()
    {
        parent.parent.playSingleSound(nitroStart, PoolManager.Instance.effectsVol);
        parent.parent.playEngineSound(nitroEngine, PoolManager.Instance.engineLoopVol);
    }
    public void nitroEnding()
    {
       
        // A jump nitro ignores this and ends only through JumpNitroEnd; any other mode returns to
        // NORMAL.
        if (movementType != MovementType.JUMP_NITRO)
        {
            normalSpeed();
            parent.parent.playSingleSound(nitroEnd, PoolManager.Instance.effectsVol);
        }
    }

    public void JumpNitro()
    {
        CurrentMaxSpeed = maxNitroSpeed;
        MType = MovementType.JUMP_NITRO;
        engineEffectSize = 8;
        engineEffectScale = 8;

        foreach (var speedEff in nitroStartEffect)
        {
            speedEff.Play();
        }
        foreach (var speedEff in speedEffect)
        {
            speedEff.time = 0.4f;
        }
        PlayNitro();
        parent.parent.playSingleSound(nitroStart, PoolManager.Instance.effectsVol);
    }

    /// <summary>
    /// Unconditional reset to NORMAL with the end sound.
    /// </summary>
    public void JumpNitroEnd()
    {
        normalSpeed();

        parent.parent.playSingleSound(nitroEnd, PoolManager.Instance.effectsVol);
        parent.parent.playEngineSound(normalEngine, PoolManager.Instance.engineLoopVol);
    }

    public void speedUp(bool allowBraking)
    {
        // Only starts from NORMAL, so it never overrides nitro.
        if (movementType == MovementType.NORMAL)
        {
            CurrentMaxSpeed = maxTriggerSpeed;
            engineEffectSize = 6;
            engineEffectScale = 7;

            foreach (var speedEff in speedEffect)
            {
                speedEff.time = 0.1f;
            }
            MType = MovementType.SPEEDUP;
            if (parent.parent.isPlayer)
            {
                parent.parent.playSingleSound(speedupStart, PoolManager.Instance.effectsVol);

            }
        }
    }

    public void speedUpEnd()
    {
        // Only ends a SPEEDUP, so an active nitro is left alone.
        if (movementType == MovementType.SPEEDUP)
        {
            normalSpeed();

        }
    }

    /// <summary>
    /// Writing CurrentMaxSpeed clears the modifier cache, and the acceleration is restored to its
    /// base. The parent check lets this run before parent is assigned.
    /// </summary>
    public void normalSpeed()
    {
        CurrentMaxSpeed = maxSpeed;
        currentAcceleration = acceleration;
        engineEffectSize = 4;
        engineEffectScale = 8;
        foreach (var speedEff in speedEffect)
        {
            speedEff.time = 0;
        }
        MType = MovementType.NORMAL;
        if (parent != null)
        {
            
            parent.parent.playEngineSound(normalEngine, PoolManager.Instance.engineLoopVol);

        }

    }
}
