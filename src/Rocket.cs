/*
 * Self-propelled rocket that hovers over ground-tagged surfaces and can home on a target. On each
 * physics step, FixedUpdate raycasts toward the ground to set a hover force and a heading along
 * the surface, steers toward Target when allowed, and pushes the rigidbody. Damage is applied
 * either on collision or by MultiDestroy, and both credit the owner with kills. The object
 * destroys itself on a hit or after 10 seconds.
 */
using UnityEngine;
using System.Linq;

public class Rocket : MonoBehaviour, IDestroyer {
    private const string weaponName = "rocket";
    protected Vector3 forwardForce;
    protected Vector3 floatingForce;
    protected Vector3 groundNormal;
    public string groundTag = "Ground";
    public float floatingHeight = 2f;
    public float floatingForceMultiplier = 2f;
    public float engineForceMultiplier = 10f;
    public float maxSpeed = 300f;
    protected IDestructable target;
    protected Ship owner;
    private bool aimedByPlayer;
    private float damage = 1f;
    
    public string ExplosionObjectName = "explosion";

    #region IDestroyer Members
    public event System.EventHandler<DamadgeDealtEventArgs> DealtDamadgeEvent;
    #endregion

    private bool isMulti;

    // Use this for initialization
    void Start () {

        groundNormal = transform.up;
        Destroy(gameObject, 10f);
        // Homing on a target that is not aimable is allowed only in multiplayer outside the
        // tutorial.
        isMulti = GameManager.Instance.multiplayer.IsActive && !(GameManager.Instance.CurrentModel is TutorialModel);
    }

    // Update is called once per frame
    void FixedUpdate () {

        float displacementRatio = 0f;
        RaycastHit hit;
        Vector3 forw = transform.forward;
        // A bit mask with only the Ground layer set, so the ray ignores every other layer.
        int layerMask = (1 << LayerMask.NameToLayer("Ground"));
        if(Physics.Raycast(transform.position, -groundNormal, out hit, 20f, layerMask))
        {
            if (hit.transform.tag == groundTag)
            {
                groundNormal = hit.normal;
                // Positive below floatingHeight and negative above it; with height 2 and a hit
                // distance of 1 the ratio is 0.5, doubled to 1 because the distance is under 2.
                displacementRatio = Mathf.Clamp((floatingHeight - hit.distance) / floatingHeight, -1f, 1f);
                if (hit.distance < 2.0f)
                {
                    displacementRatio *= 2.0f;
                }
                // Left unchanged when the ground is not hit, so the last hover force keeps being
                // applied.
                floatingForce = groundNormal * floatingForceMultiplier * engineForceMultiplier * displacementRatio;
                // Crossing right with the ground normal gives a forward direction that lies along
                // the surface.
                forw = Vector3.Cross(transform.right, groundNormal).normalized;
            }
            else
            {
                forw = transform.forward;
            }
        }
        else
        {
            forw = transform.forward;
        }
        if (target != null && target.getTransform() != null && (target.isAimable() || isMulti))
        {
            // if target isn't self
            if (target.getTransform() != owner.transform)
            {
                // Aims at the target's position nudged along its forward axis by fixedDeltaTime
                // units.
                forw = target.getTransform().position + target.getTransform().forward * Time.fixedDeltaTime - transform.position;
                forw = forw.normalized;
            }
        }

        transform.rotation = Quaternion.LookRotation(forw, groundNormal);
        // At the defaults this is a force of 300 × 10 = 3000 along the heading.
        forwardForce = forw * maxSpeed * engineForceMultiplier;
        rigidbody.AddForce(floatingForce + forwardForce);
    }

    public void MultiDestroy(IDestructable target)
    {
        // Disabling the collider keeps a later collision from applying damage a second time.
        collider.enabled = false;
        Target = target;

        // HP is read before damage so that kill credit is given only on the change to zero or
        // below.
        var aimHP = Target.HP;
        Target.takeDamage(this);
        if (DealtDamadgeEvent != null) DealtDamadgeEvent(this, new DamadgeDealtEventArgs(Target));
        Ship aimShip = (Target.getTransform()).GetComponent<Ship>();
        if (aimHP > 0 && Target.HP <= 0 && Owner != null && aimShip != null)
            Owner.DestroyedEnemyShip(aimShip, weaponName);

        Destroy(gameObject);
    }

    private void OnCollisionEnter(Collision other)
    {
        // Any non-ground collision explodes and destroys the rocket, whether or not anything was
        // damaged.
        if (other.transform.tag != groundTag)
        {
            MonoBehaviour[] others = other.transform.GetComponents<MonoBehaviour>();
            foreach (MonoBehaviour script in others)
            {
                if (script is IDestructable)
                {
                    var aimHP = ((IDestructable)script).HP;
                    ((IDestructable)script).takeDamage(this);
                    if (DealtDamadgeEvent != null)
                        DealtDamadgeEvent(this, new DamadgeDealtEventArgs((IDestructable)script));
                    Ship ship = (script).GetComponent<Ship>();
                    if (aimHP > 0 && ((IDestructable)script).HP <= 0 && Owner != null && ship != null)
                        Owner.DestroyedEnemyShip(ship, weaponName);

				    // SendRocketHit is called only by the local, non-AI multiplayer object of a
				    // player-owned rocket.
				    if(isMulti && ship != null && Owner != null && Owner.ShipEnergy.IsPlayer) {
					    var multiPl = (MultiplayerShip)GameManager.Instance.server.MultiplayerGame.MultiplayerObjects.FirstOrDefault(multiObj => multiObj is MultiplayerShip && ((MultiplayerShip)multiObj).Ship == Owner);
					    if(multiPl != null && multiPl.IsMyObject && !multiPl.IsAi)
						    multiPl.SendRocketHit(ship);
					}	
                    // Only the first IDestructable component on the hit object takes damage.
                    break;
                }
            }
           
		    AEffect bullet = PoolManager.Instance.spawnEffect(ExplosionObjectName);
            if (bullet != null)
            {
                bullet.transform.position = transform.position;
                bullet.transform.rotation = transform.rotation;
                bullet.play();
            }

            Destroy(gameObject);
        }
    }

    public float Damage
    {
        get { return damage; }
        set { damage = value; }
    }

    public IDestructable Target
    {
        get { return target; }
        set { target = value; }
    }

    public Ship Owner
    {
        get { return owner; }
        set { owner = value; }
    }

    public bool AimedByPlayer
    {
        get { return aimedByPlayer; }
        set { aimedByPlayer = value; }
    }
}
