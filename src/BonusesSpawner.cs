/*
 * BonusDictionary hands out the bonuses of one pool in round-robin order; BonusesSpawner only
 * declares a serializable index and position pair.
 */
using UnityEngine;
using System.Collections.Generic;


public class BonusDictionary {
	
	List<ABonus> bonuses = new List<ABonus>();

	public BonusDictionary(List<ABonus> bonuses) {
		this.bonuses = bonuses;
	}

	int index = 0;
	public ABonus getNext() {
		if(bonuses.Count == 0) {
			return null;
		}
		
		// The modulo runs before reading, so with 3 bonuses successive calls return items 0, 1, 2,
		// 0, even if the list has shrunk.
		index = index % bonuses.Count;
		ABonus bonus = bonuses[index];
		
		index ++;
		
		return bonus;
	}
}

public class BonusesSpawner : MonoBehaviour {
	
	[System.Serializable]
	public class BonusSpawner {
		public int index;
		public Transform position;
	}
}
