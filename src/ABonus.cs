/*
 * Base class for track pickups and triggers. When a collider carrying a Ship enters, the
 * subclass's execute runs with that ship in the protected ship field, BonusTakenEvent is raised,
 * and the object deactivates itself unless hiddenable is false.
 */
using UnityEngine;

public abstract class ABonus : MonoBehaviour {
    public event System.EventHandler<BonusTakenEventArgs> BonusTakenEvent;
    protected virtual void OnBonusTakenEvent(BonusTakenEventArgs e) {
        System.EventHandler<BonusTakenEventArgs> handler = BonusTakenEvent;
        if (handler != null) handler(this, e);
    }

	protected Ship ship;
	protected bool hiddenable = true;
    public string sound;
    public string iconName;
    public AudioClip audioS;

    // Use this for initialization
    void Start () {
        audioS = PoolManager.Instance.getSound(sound);
    }

    protected virtual void OnTriggerEnter(Collider other) {
		// Any entering collider overwrites ship, with null for non-ship colliders, which are then
		// ignored.
		ship = other.GetComponent<Ship>();
		if(ship != null) {
			execute();
            OnBonusTakenEvent(new BonusTakenEventArgs(ship));
			// Checked after execute, so a subclass that clears hiddenable inside execute keeps the
			// object active.
			if(hiddenable) {
				hide();
			}
		}
	}
		
	public abstract void execute();
	
	public virtual void hide() {
		gameObject.SetActive(false);
	}
	
	public virtual void show() {
		gameObject.SetActive(true);
	}
	
	public bool isHidden() {
		// activeSelf ignores parents, so an object under an inactive parent still counts as not
		// hidden.
		return !gameObject.activeSelf;
	}

    public void showIcon(HUD hud)
    {
        hud.showIcon(iconName);
    }
}
