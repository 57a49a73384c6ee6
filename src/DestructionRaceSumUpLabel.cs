/*
 * Holds the name and frag labels of one sum-up row.
 */
using UnityEngine;

public class DestructionRaceSumUpLabel : MonoBehaviour 
{
	public UILabel NameLabel;
	public UILabel FragsLabel;
}
