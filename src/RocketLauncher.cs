/*
 * Spawns a rocket above and ahead of the owner, settles it onto the ground below, copies the
 * owner, damage and owner's speed into it, and hands it the aim.
 */
using UnityEngine;

[System.Serializable]
public class RocketLauncher : AWeapon {

    public Rocket rocket;
    private bool aimedByPlayer;

    public override void use(IDestructable aim)
    {
        type = WeaponType.Rocket;
        playSound();
        // Starts 10 units up so the downward ray can find the ground beneath it.
        Rocket newRocket = (Rocket)Object.Instantiate(rocket, owner.transform.position + owner.transform.up * 10.0f + owner.transform.forward * 6.0f, owner.transform.rotation);
        GameManager.Instance.settings.QualityManager.SetQualityOfHierarchy(newRocket.gameObject);

        RaycastHit hit;
        int layerMask = (1 << LayerMask.NameToLayer("Ground"));
        if (Physics.Raycast(newRocket.transform.position, -newRocket.transform.up, out hit, 20.0f, layerMask))
        {
            Vector3 forw = Vector3.Cross(newRocket.transform.right, hit.normal);
            newRocket.transform.rotation = Quaternion.LookRotation(forw.normalized, hit.normal);
            // Places the rocket at its hover height above the hit point, so it begins flying level
            // with the surface.
            newRocket.transform.position = hit.point + hit.normal * newRocket.floatingHeight;
        }

        newRocket.Owner = owner;
        newRocket.AimedByPlayer = aimedByPlayer;
        // Only the owner's speed is kept; the direction becomes the rocket's own heading.
        newRocket.rigidbody.velocity = newRocket.transform.forward * owner.rigidbody.velocity.magnitude;
        newRocket.Damage = Damage;
        if (aim != null && aim.getTransform() != null)
        {
            aim.aim(owner, true);
            newRocket.Target = aim;
        }

        if (UsedEvent != null) UsedEvent.Invoke(newRocket);
    }

    public bool AimedByPlayer
    {
        get { return aimedByPlayer; }
        set { aimedByPlayer = value; }
    }
}
