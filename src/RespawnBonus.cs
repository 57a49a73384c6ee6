/*
 * Respawn trigger that plays its sound for any ship and stays active. For the player ship it
 * reveals a container of child bonuses, places bonuses drawn from the pool at its spawner points
 * and plays pooled respawn effects at each effect point. Hiding it also refills those spawner
 * points.
 */
using UnityEngine;
using System.Linq;

public class RespawnBonus : ABonus {
    public GameObject container;
    MeshRenderer[] objects;
	public Transform[] EffectSpawners;

    public StreamingTrigger.BonusSpawner[] bonusesSpawner;
	
	void Start() {
		// Collects the container's meshes once so showContainer can toggle them later.
		objects = container.GetComponentsInChildren<MeshRenderer>();
        showContainer(false);

        audioS = PoolManager.Instance.getSound("respawn_bonus");
    }

    public override void execute() {
        // Plays before the player check, so AI ships trigger the sound too.
        RaceSfxPlayer.Instance.playInterruptedSound(audioS, PoolManager.Instance.smallPointBonusVol);
        hiddenable = false;
        if (ship is PlayerShip) {
            showContainer(true);
            this.bonusSpawn();

			foreach( Transform EffectSpawner in EffectSpawners.Where(s => s != null) ){
				// When every pooled respawnBonus effect is busy, that point gets no effect.
				AEffect tempEffect = PoolManager.Instance.spawnEffect("respawnBonus");
				if(tempEffect != null && tempEffect.gameObject != null) {
					tempEffect.transform.position = EffectSpawner.transform.position;
					tempEffect.transform.rotation = EffectSpawner.transform.rotation;
					// lossyScale is the world scale, copied as the effect's local scale.
					tempEffect.transform.localScale = EffectSpawner.transform.lossyScale;	
					tempEffect.play();
				}
			}
		}
	}
	
	public override void hide() {
		showContainer(false);
        base.hide();
        // Spawner points are refilled after this object is deactivated.
        bonusSpawn();
	}
	
	public override void show() {
		base.show();
		// Becoming active again always starts with the container closed.
		showContainer(false);
	}
	
	public void showContainer(bool show) {
		container.SetActive(show);
		
		foreach(MeshRenderer meshObj in objects.Where(o => o != null)) {
			meshObj.gameObject.SetActive(show);
		}
		
		// Inactive children are included, so hidden bonuses can be shown again.
		foreach(ABonus bonus in container.GetComponentsInChildren<ABonus>(true)) {
            Debug.Log(bonus.name);
			if(show) {
				bonus.show();
			} else {
				bonus.hide();
			}
		}
	}

    void bonusSpawn() {
        foreach(StreamingTrigger.BonusSpawner bonusSpawner in bonusesSpawner) 
        {
            // Empty or unknown names return null and that point is skipped.
            ABonus bonus = PoolManager.Instance.spawnBonus(bonusSpawner.bonusName);
            if(bonus != null) 
            {
                bonus.transform.position = bonusSpawner.position.position;
                bonus.transform.rotation = bonusSpawner.position.rotation;

                bonus.show();
            }
        }
    }
}
