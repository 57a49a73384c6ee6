/*
 * Shows each ship's name and frag count as rows in an NGUI grid. Add creates one row per ship and
 * stores it by ship. Refresh rewrites every row's frag count, renames each row object to its
 * ship's physical place, then asks the grid to reposition.
 */
using UnityEngine;
using System.Collections.Generic;

public class DestructionRaceSumUp : MonoBehaviour 
{
	public GameObject LabelPrefab;
	public UIGrid Grid;
	public string PlayerLabelColor = "23DF13";
	/// <summary>
	/// Dictionary.Add throws if the same ship is added twice.
	/// </summary>
	Dictionary<Ship, DestructionRaceSumUpLabel> _labels = new Dictionary<Ship, DestructionRaceSumUpLabel>();

	public void Add( Ship ship ) {

		GameObject label = NGUITools.AddChild( Grid.gameObject, LabelPrefab );
		var sumUpLabel = label.GetComponent<DestructionRaceSumUpLabel>();
		
		_labels.Add( ship, sumUpLabel);
		// The player's ship shows the player's name in NGUI color markup; other ships show their
		// object name.
		sumUpLabel.NameLabel.text = ship == GameManager.Instance.CurrentModel.RaceRules.Player ? string.Format( "[{0}]{1}[-]", PlayerLabelColor, GameManager.Instance.player.name ) : ship.name;
	}

	public void Refresh( ) {
		
        var index =0;
		foreach( var entry in _labels ) {

			entry.Value.gameObject.name = entry.Key.Stats.PhysicalPlace.ToString();
			entry.Value.FragsLabel.text = entry.Key == GameManager.Instance.CurrentModel.RaceRules.Player ? string.Format( "[{0}]{1}[-]", PlayerLabelColor, entry.Key.Stats.Frag.ToString() ) : entry.Key.Stats.Frag.ToString() ;
		}
        Grid.repositionNow = true;
	}
}
