/*
 * Drives a hovering ship with rigidbody forces. Each physics step casts a ray along the negative
 * ground normal against layer 9, then blends that normal and a predicted up vector toward the hit
 * surface. From these it derives the forward direction, a hover force and a stabilizing torque.
 * turn only stores a torque that FixedUpdate applies, and a steering force pulls the nose toward
 * Direction. Jump swaps between two sets of hover height, hover weight and stability. Speed,
 * braking and nitro are delegated to MovementSpeedMode.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// AI Physical Movement model.
/// Introducing Jump system.
/// </summary>
public class Movement : MonoBehaviour {
	public delegate void JumpHandler(bool isJumping);
	public JumpHandler OnJumpEvent;

	public ModelFloatingAnimation modelAnimation;

	public MovementSpeedMode mode;
	// bomb effect which spawns when ship crashes into wall
	public ParticleSystem ColideWithBorderParticleEffect;

	// SOUNDS
	public AudioClip ColideWithShipSound;
	public AudioClip ColideWithBorderSound;
	public AudioClip WindSound;

	/**
	 * Jumping situation
	 */
	protected Boolean isJumping = false;
	/**
	 * Current floating height of the model
	 */
	protected float currentFloatingHeight;

	/// <summary>
	/// Set by jump: floatingForceMultiplier on the ground and jumpFloatingForceMultipier while
	/// jumping.
	/// </summary>
	protected float floatingForceWeight = 0;

	protected float currentStabilityForceMultiplier;

	/**
	* Vectors
	*/
	protected Vector3 forwardDirection;
	protected Vector3 forwardForce;
	protected Vector3 turningForce;
	protected Vector3 floatingForce;
	protected Vector3 torqueVector;
	protected Vector3 predictedUp;
	public Vector3 groundNormal;
	protected Vector3 correctionVector;
	protected Vector3 direction;

	/**
	 * Result from ray
	 */
	public RaycastHit hit;

	public float turning = 5f;
	public float floatingHeight = 1.5f;
	public float jumpFloatingHeight = 3f;
	public float stability = 0.05f;

	protected float normalInertia = 0.7f;
	protected float hightInertia = 0.8f;
	/// <summary>
	/// Multiplied by speed to the power 2.5 and clamped to give the per-step blend factor in
	/// FixedUpdate.
	/// </summary>
	protected float predictedInertia = 0.00001f;
	protected float correctionMultiplier = 30;
	protected float jumpCorrectionMultiplier = 10;
	protected string groundTag = "Ground";

	protected float floatingForceMultiplier = 100;
	protected float jumpFloatingForceMultipier = 20;
	protected float stabilityForceMultiplier = 25;
	protected float jumpStabilityForceMultiplier = 10;
	protected float engineForceMultiplier = 3;
	/// <summary>
	/// Weights the forward direction against the hover force before the sum is normalized.
	/// </summary>
	private static float FORWARD_FORCE_WEIGHT = 125;

	public bool debug;

	protected float maxSpeed;

	private bool forcePositionMode = false;

	private bool brakesAreAllowed = true;

	public float StartNitroTime {
		get;
		set;
	}

	public bool ForcePositionMode {
		get {
			return forcePositionMode;
		}
		set {
			forcePositionMode = value;
		}
	}

	public float DirectionDisplacement = 0f;

	public Ship parent;

	#region event
	public event EventHandler<ColisionEventArgs> ColisionEnter;

	protected virtual void OnColisionEnter(ColisionEventArgs e) {
		EventHandler<ColisionEventArgs> handler = ColisionEnter;
		if (handler != null)
			handler(this, e);
	}
	#endregion

	/// <summary>
	/// Reset reads rigidbody and mode, so both must exist when the component wakes.
	/// </summary>
	void Awake() {		
		Reset();	
	}

	void Start() {
		Energy e = GetComponent<Energy>();
		if(e != null) {
			// Stops the wall-hit effect when health reaches 0, unless ForceHPMode is set.
			e.OnHealthEvent += (currentHP) => {
				if(currentHP == 0 && !(e.ForceHPMode)) {
					ColideWithBorderParticleEffect.Stop();
				}
			};
		}
	}

	public void InitAudio() {
		AudioClip colWithBorderSound = null;
		if(!parent.isPlayer) {
			colWithBorderSound = PoolManager.Instance.getSound("wall_hit", true, 0);
		} else {
			colWithBorderSound = PoolManager.Instance.getSound("wall_hit_2d", true, 0);
		}
		if(colWithBorderSound != null) this.ColideWithBorderSound = colWithBorderSound;

		AudioClip colWithShipSound = null;
		if(!parent.isPlayer) {
			colWithShipSound = PoolManager.Instance.getSound("ship_hit", true, 0);
		} else {
			colWithShipSound = PoolManager.Instance.getSound("ship_hit_2d", true, 0);
		}
		if(colWithShipSound != null) this.ColideWithShipSound = colWithShipSound;

		// Non-player ships keep the ship-hit clip here. jump plays WindSound only for the player.
		AudioClip windSound = colWithShipSound;
		if(parent.isPlayer) {
			windSound = PoolManager.Instance.getSound("wind", true, 0);
		}
		if(windSound != null)
			WindSound = windSound;

		// mode.init reads the player flag, so parent must already be set.
		mode.parent = this;
		mode.init(parent.isPlayer);
	}
	
	void OnDestroy() {
	}

	void FixedUpdate() {
		// raycast from the objects position towards the ground, 20 as max distance, collision layer 9
		float floatingVectorMultiplier = 0;
		const int floatingCorrectionRayLayer = 1 << 9;
		int floatingCorrectionLayerMask = floatingCorrectionRayLayer;
		
		if(Physics.Raycast(transform.position, -groundNormal, out hit, 20f, floatingCorrectionLayerMask)) {
			if(hit.transform.tag == groundTag) {
				// For example, at speed 10 this gives 0.003, clamped to 0.09. At speed 100 it
				// gives 1.0, clamped to 0.8. So the normal moves 9–80% of the way toward the hit
				// normal each step.
				float trueNormalInertia = Mathf.Clamp(predictedInertia * Mathf.Pow(rigidbody.velocity.magnitude, 2.5f), 0.09f, 0.8f);
				Vector3 t = groundNormal;
				groundNormal = t - (t - hit.normal) * trueNormalInertia;

				float prevFloatingVectorMultiplier = floatingVectorMultiplier;
				floatingVectorMultiplier = ((currentFloatingHeight - hit.distance) / currentFloatingHeight);
				floatingVectorMultiplier = prevFloatingVectorMultiplier - (prevFloatingVectorMultiplier - floatingVectorMultiplier) * hightInertia;

				forwardDirection = Vector3.Cross(transform.right, groundNormal);
				
				Vector3 t2 = predictedUp;
				// 57.29578 converts radians to degrees for AngleAxis. The result is up rotated by
				// the current angular speed scaled by stability.
				predictedUp = Quaternion.AngleAxis(rigidbody.angularVelocity.magnitude * 57.29578F * stability, rigidbody.angularVelocity) * transform.up;
				predictedUp = t2 - (t2 - predictedUp) * trueNormalInertia;
				// The torque axis turns the predicted up toward the ground normal.
				torqueVector = Vector3.Cross(predictedUp, groundNormal);
			}
			else
			{
				// On a miss or a non-ground hit, forwardDirection and torqueVector keep their
				// values from the last ground hit.
				forwardForce = transform.forward;
			}
		}
		else 
		{
			forwardForce = transform.forward;
		}
		
		floatingForce = groundNormal * floatingVectorMultiplier;
		
		// The sum is normalized, so magnitude is always CurrentSpeed × CurrentMaxSpeed × 3, and
		// the hover force only tilts its direction.
		forwardForce = (forwardDirection * FORWARD_FORCE_WEIGHT + floatingForce * floatingForceWeight).normalized * mode.CurrentSpeed * mode.CurrentMaxSpeed * engineForceMultiplier;
		
		// In this mode no forces are applied at all, and any stored turn is discarded.
		if(ForcePositionMode) {
			turningForce = Vector3.zero;
			return;
		}
		
		rigidbody.AddForce(forwardForce, ForceMode.Force);
		rigidbody.AddTorque(turningForce, ForceMode.Force);
		rigidbody.AddTorque(torqueVector * currentStabilityForceMultiplier * engineForceMultiplier, ForceMode.Force);
		
		// debug is set in Reset when an enabled DirectionTriggerMaker is present. It disables the
		// steering pull here and the turn limit in turn.
		if (!debug) {
			float selectedCorrectionMultiplier = CorrectionMultiplier;
			
			if(isJumping) {
				selectedCorrectionMultiplier = jumpCorrectionMultiplier;
			}

			// Only the sideways error toward Direction remains after projecting onto right. The
			// force is applied one unit ahead along forwardForce, which yaws the nose toward the
			// target.
			Vector3 d = (Direction - base.transform.position).normalized - base.transform.forward;
			Vector3 b = Vector3.Project(d, base.transform.right);
			correctionVector = base.transform.forward + b;
			
			rigidbody.AddForceAtPosition(correctionVector * selectedCorrectionMultiplier, transform.position + forwardForce.normalized, ForceMode.Force);
		}
	}


	#region Colllisions
	void OnCollisionEnter(Collision other) {
		if(other.transform.tag != groundTag) {

			OnColisionEnter(new ColisionEventArgs(other));

			if(!IsJumping) {
				// A static border is anything that is not a ship, mine, rocket or track mine.
				if(
				    other.gameObject.GetComponent<Movement>() == null &&
				    other.gameObject.GetComponent<Mine>() == null &&
				    other.gameObject.GetComponent<Rocket>() == null &&
				    other.gameObject.GetComponent<TrackMine>() == null) {
	
					ColideWithBorderParticleEffect.Play();
					ColideWithBorderParticleEffect.transform.parent.position = other.contacts[0].point;
		
					PlayColideWithBorderSound(true);
				}

				if(other.gameObject.GetComponent<Movement>() != null) {
					PlayColideWithShipSound();
					
					// Returning here skips the drag when the other ship is behind, so a hit from
					// the rear does not slow this ship.
					if (Vector3.Dot(ForwardDirection, other.transform.position - transform.position) < 0)
						return;
				}
			}
			
			// While jumping, a non-ground hit still raises the event, ends any speed-up and drags.
			if (mode.MType == MovementSpeedMode.MovementType.SPEEDUP) speedUpEnd();
			mode.drag();
		}
	}

	/**
	 * Ship when a ship leave collision point with collision object
	 */
	 
	void OnCollisionExit(Collision other) {
		if(other.transform.tag != groundTag) {
			ColideWithBorderParticleEffect.Stop();

			PlayColideWithBorderSound(false);
		}
	}

	private void PlayColideWithShipSound() {
		parent.playSingleSound(ColideWithShipSound, PoolManager.Instance.collisionVol);
	}

	private void PlayColideWithBorderSound(bool play) {
		if(play) {
			parent.playLoopSound(ColideWithBorderSound, PoolManager.Instance.collisionWallVol);
		} else {
			parent.stopLoopSound(ColideWithBorderSound);
		}
	}
	
	/// <summary>
	/// Each contact step stops the effect, drags again and moves the effect to the first contact
	/// point.
	/// </summary>
	void OnCollisionStay(Collision other) {
		if(other.transform.tag != groundTag) {
			ColideWithBorderParticleEffect.Stop();
			mode.drag();
			ColideWithBorderParticleEffect.transform.parent.position = other.contacts[0].point;
		}
	}
	#endregion

	#region Forward driving empasize
	public void moveForward(float vertical) {
		mode.accelerate(vertical);
	}
	#endregion

	#region Powers
	public void braking() {
		if(brakesAreAllowed) {
			speedUpEnd();
			if(!(isJumping))
				mode.brake();
		}
	}
	#endregion

	#region Turning empasize

	public void turn(float horizontal) {
		// Turning is limited by the squared cosine between forward and the target direction. For
		// example, 60° off gives 0.25, and facing away gives 0.
		float turningForceClamp = debug ? 1f : Mathf.Pow(Mathf.Clamp01(Vector3.Dot((Direction - Origin).normalized, ForwardDirection.normalized)), 2f);
		turningForce = groundNormal * (engineForceMultiplier * turning * horizontal * turningForceClamp);
		modelAnimation.Tilt = horizontal;
	}
	#endregion

	#region Jump
	public void jump(bool isJumping) {
		IsJumping = isJumping;
		if(isJumping) {
			modelAnimation.jumping(isJumping);
			floatingForceWeight = jumpFloatingForceMultipier;
			currentStabilityForceMultiplier = jumpStabilityForceMultiplier;
			currentFloatingHeight = jumpFloatingHeight;
			if(parent.isPlayer) {			
				parent.playLoopSound(WindSound, PoolManager.Instance.effectsVol);
			}
		} else {
			modelAnimation.jumping(isJumping);
			floatingForceWeight = floatingForceMultiplier;
			currentStabilityForceMultiplier = stabilityForceMultiplier;
			currentFloatingHeight = floatingHeight;
			// The null check lets Reset call jump(false) before parent is assigned.
			if(parent != null && parent.isPlayer) {
				parent.stopLoopSound(WindSound);
			}
		}
	}
	#endregion

	#region Nitro
	public void nitro() {
		// Nitro ends after mode.NitroTime, and only if mode.nitro reports that it started.
		if(mode.nitro()) {
			StartCoroutine(nitroing());
		}
	}

	void StartWithNitro(float time) {
		StartCoroutine(nitroing());
	}
	#endregion

	#region Speedup
	public void speedUp(bool brakesAllowed) {
		brakesAreAllowed = brakesAllowed;
		mode.speedUp(brakesAllowed);
	}

	public void speedUpEnd() {
		brakesAreAllowed = true;
		mode.speedUpEnd();
	}
	#endregion

	#region Normal speed
	public void normalSpeed() {
		mode.normalSpeed();
	}
	#endregion

	#region Engine sound loop restart
	public void engineSoundRestart() {
		parent.playEngineSound(mode.normalEngine, PoolManager.Instance.engineLoopVol);
	}
	#endregion

	#region Reseting
	/**
	 * Reset ship situation into default.
	 * Called in Awake.
	 */
	public void Reset() {
		groundNormal = transform.up;
		predictedUp = Quaternion.AngleAxis(rigidbody.angularVelocity.magnitude * 57.29578F * stability, rigidbody.angularVelocity) * transform.up;
		forwardForce = transform.forward;
		correctionVector = Vector3.zero;
		normalSpeed();
		jump(false);
		// Derived after jump(false), which does not read it. 100 / 5 gives 20.
		jumpFloatingForceMultipier = floatingForceMultiplier / 5;
		if(this.GetComponent<DirectionTriggerMaker>() != null && this.GetComponent<DirectionTriggerMaker>().enabled) debug = true;
		// The setter halves the value. For example, a mode maxSpeed of 80 stores 40.
		MaxSpeed = mode.maxSpeed;
		if(!rigidbody.isKinematic) {
			rigidbody.velocity = Vector3.zero;
		}
	}
	#endregion

	public bool IsJumping {
		get {
			return isJumping;
		}
		set {
			isJumping = value;
			if(OnJumpEvent != null)
				OnJumpEvent(value);
		}
	}

	public bool CanBrake() {
		return brakesAreAllowed;
	}

	/**
	 * NextPoint towards where aiming
	 */
	public Vector3 Direction {
		set {
			// The sideways offset uses this object's right vector at the moment of assignment and
			// is not refreshed afterwards.
			direction = value + transform.right * DirectionDisplacement;
		}
		get {
			return direction;
		}
	}

	public Vector3 Origin {
		get;
		set;
	}


	private System.Collections.IEnumerator nitroing() {
		yield return new WaitForSeconds(mode.NitroTime);
		mode.nitroEnding();
	}

	public void NitroStart() {
		// StartNitroTime is read when this is called, so later changes do not shorten a running
		// boost.
		StartCoroutine(NitroingOnStart(StartNitroTime));
	}

	private System.Collections.IEnumerator NitroingOnStart(float nitroingTime) {
		mode.DoNitro();
		yield return new WaitForSeconds(nitroingTime);
		mode.nitroEnding();
	}

	public float CorrectionMultiplier {
		set {
			correctionMultiplier = value;
		}
		get {
			return correctionMultiplier;
		}
	}

	public Vector3 ForwardDirection {
		get {
			return forwardDirection;
		}
	}

	public float MaxSpeed {
		set {
			maxSpeed = value / 2f;
		}
		get {
			return maxSpeed;
		}
	}
}
