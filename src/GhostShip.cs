/*
 * Replays a recorded run as a ship with no physics. init removes Movement, Energy, Fight, the
 * rigidbody and the collider, but first keeps the speed mode and meshes that replay still needs.
 * start launches lerping, which walks the Interpolations samples in order. At each sample it snaps
 * into place, forces lap and checkpoint on stats, toggles jump, speed and visibility, then
 * interpolates toward the next sample until race time reaches it. Past the last sample it wraps to
 * the first and shifts all times by the recording's length per round.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

/// <summary>
/// Ghost ship.
/// </summary>
public class GhostShip : Ship {

	private GhostInterpolation[] interpolations;
	private RaceCheckpoint[] checkpoints;

	public static float TIME_STEP = 0.1f; // seconds

	private int index = 0;
	private Vector3 prevPosition;
	private Quaternion prevRotation;

	private float interpolationTime = 0;

	private bool isJumping = false;
	public bool IsJumping {
		get {
			return isJumping;
		}
	}

	private bool isFastMoving = false;

	private bool isDestroyed = false;

	private ModelFloatingAnimation floatingAnimation;

	private MovementSpeedMode speedMode;

	private Renderer[] childMeshes;

	public GhostInterpolation[] Interpolations {
		get {
			return interpolations;
		} 
		set {
			interpolations = value;
		}
	}

	public RaceCheckpoint[] Checkpoints {
		get {
			return checkpoints;
		} 
		set {
			checkpoints = value;
		}
	}

	void Awake() {
		shipMovement = GetComponent<Movement>();
		shipEnergy = GetComponent<Energy>();
		shipFight = GetComponent<Fight>();

		isGhost = true;

		// The current sound setting is applied immediately, and the handler is removed again in
		// OnDestroy.
		GameManager.Instance.settings.OnSoundSwitchEvent += soundSwitch;
		soundSwitch(GameManager.Instance.settings.IsSoundOn);
		
		var text = GetComponentInChildren<TextMesh>();
		// Clears the child label when it holds that placeholder text, in any letter case.
		if(text.text.ToLower().Equals("hello world"))
			text.text = string.Empty;
	}

	void Start() {
	isPlayer = false;
		audio.clip = PoolManager.Instance.getSound("engines", true, 0);
		audio.volume = PoolManager.Instance.engineLoopVol;
		audio.pitch = PoolManager.Instance.engineLoopPitch;
		audio.playOnAwake = false;
		audio.loop = true;
		audio.maxDistance = PoolManager.Instance.shipSoundMaxDistance;
		audio.velocityUpdateMode = AudioVelocityUpdateMode.Dynamic;
		audio.rolloffMode = AudioRolloffMode.Linear;
		audio.dopplerLevel = PoolManager.Instance.engineDopplerEffects;
	}

	/// <summary>
	/// Must run before start, because lerping uses speedMode, childMeshes and floatingAnimation.
	/// Energy's meshes are read before the component is destroyed.
	/// </summary>
	public override void init(DifficultLevel dl) {
		var m = GetComponent<Movement>();
		if(m != null) {
			speedMode = m.mode;
			Destroy(m);
		}

		var e = GetComponent<Energy>();
		if(e != null) {
			childMeshes = e.DestroyableMeshes;
			Destroy(e);
		}

		Destroy(GetComponent<Fight>());
		Destroy(rigidbody);
		Destroy(collider);

		floatingAnimation = GetComponentInChildren<ModelFloatingAnimation>();
	}

	protected override void Update() {
		if(!isStarted)
			return;
	}

	private System.Collections.IEnumerator lerping() {
		int rounds = 0;
		while(true) {
			interpolationTime = 0;

			transform.position = interpolations[index].point;
			prevPosition = transform.position;
			transform.rotation = Quaternion.Euler(interpolations[index].rotation);
			prevRotation= transform.rotation;

			stats.ForceLap(interpolations[index].lap, false);
			// First throws if no checkpoint has a matching index, so Checkpoints must be set
			// before start.
			stats.ForceCheckpoint(checkpoints.First(cp => cp.index == interpolations[index].checkpoint));

			// The jump, speed and visibility flags act only when they flip, so each animation or
			// speed call happens once per change.
			if(isJumping != interpolations[index].isJumping) {
				isJumping = !isJumping;
				floatingAnimation.jumping(isJumping);
			}
			if(isFastMoving != interpolations[index].isFastMoving) {
				isFastMoving = !isFastMoving;
				if(isFastMoving) {
					speedMode.speedUp(true);
				} else {
					speedMode.normalSpeed();
				}
			}
			if(isDestroyed != interpolations[index].isDestroyed) {
				isDestroyed = !isDestroyed;
				if(isDestroyed) {
					foreach(var model in childMeshes) {
						if(model != null)
							model.enabled = false;
					}
				} else {
					foreach(var model in childMeshes) {
						if(model != null)
							model.enabled = true;
					}
				}
			}

			var prevIndex = index;
			// Reaching the last sample wraps to the first, counts a round and marks the race
			// completed.
			if(index >= interpolations.Length - 1) {
				index = 0;
				rounds++;

				Stats.IsRaceCompleted = true;
			} else {
				index++;
			}

			floatingAnimation.Tilt = interpolations[index].turn;

			float t = 0f;
			// Offsets later rounds by the final sample's time. For example, with the last sample
			// at 60 s, round 1 compares against sample times plus 60.
			float timeAdd = interpolations[interpolations.Length - 1].timeFromStart * rounds;
			while(Stats.TimeSinceRaceStart <= interpolations[index].timeFromStart + timeAdd) {
				// Gives the fraction of the way from the previous sample to the next. For example,
				// with the previous sample at 2.0 s, the next at 2.1 s and race time 2.05 s, t is
				// 0.5. On the wrap, the next sample is not later, so the divisor is its own time.
				// Lerp and Slerp clamp t to the range 0 to 1.
				t = (Stats.TimeSinceRaceStart - (interpolations[prevIndex].timeFromStart + timeAdd)) / 
					(interpolations[index].timeFromStart > interpolations[prevIndex].timeFromStart ? interpolations[index].timeFromStart - interpolations[prevIndex].timeFromStart : interpolations[index].timeFromStart);
				transform.position = Vector3.Lerp(prevPosition, interpolations[index].point, t);
				transform.rotation = Quaternion.Slerp(prevRotation, Quaternion.Euler(interpolations[index].rotation), t);
			
				// Updates in steps of about 15 ms rather than once per frame.
				yield return new WaitForSeconds(.015f);
			}
		}
	}

	public void soundSwitch(bool isOn) {
		audio.mute = !isOn;
	}

	#region implemented abstract members of Ship

	public override void start() {
		isStarted = true;
		StartCoroutine(lerping());
	}

	public override void respawn() {
	}

	protected override void OnDestroy() {
		GameManager.Instance.settings.OnSoundSwitchEvent -= soundSwitch;
		base.OnDestroy();
		StopCoroutine("lerping");
	}

	#endregion
}
