/*
 * Acts as a trigger volume: when a PlayerShip enters, it shows and hides the configured
 * StreamingContainers and spawns pooled bonuses at set transforms, one per frame. The same spawn
 * coroutine also runs at Start when forceBonusSpawn is set, and when RespawnBonus is called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class StreamingTrigger:MonoBehaviour {
	[Serializable]
	public class BonusSpawner{
		public string bonusName;
		public Transform position;
	}
	public StreamingContainer [] containersToShow;
	public StreamingContainer [] containersToHide;
	public BonusSpawner[] bonusesSpawner;
	public bool forceBonusSpawn;

	void Start() {
		// Puts the required BoxCollider into trigger mode so that OnTriggerEnter fires.
		collider.isTrigger=true;
		if(forceBonusSpawn) StartCoroutine(bonusSpawn());
	}

	void OnTriggerEnter(Collider col) {
		if(col.GetComponent<PlayerShip>() != null) {
			foreach(StreamingContainer cont in containersToShow) {
				cont.show(cont.flareSpeedChandge);
			}
			foreach(StreamingContainer cont in containersToHide) {
				cont.hide(cont.flareSpeedChandge);
			}
			StartCoroutine(bonusSpawn());
		}
	}

	private System.Collections.IEnumerator bonusSpawn() {
		foreach(BonusSpawner spawner in bonusesSpawner) {
			ABonus b = PoolManager.Instance.spawnBonus(spawner.bonusName);
			if (b != null) {
				// The bonus is moved between hide and show. When the pool returns null, that entry
				// is skipped without waiting a frame.
				b.hide();
				b.transform.position = spawner.position.position;
				b.transform.rotation = spawner.position.rotation;
				b.show();
				yield return new WaitForEndOfFrame();
			}
		}
	}
	public void RespawnBonus() {
		StartCoroutine (bonusSpawn ());
	}
}
