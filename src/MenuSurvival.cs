/*
 * Keeps its game object alive across scene loads, so that LeagueIndex and LastMenu survive level
 * changes.
 */
using System;
using UnityEngine;

public class MenuSurvival : MonoBehaviour
{
	public int LeagueIndex;

	public MenuSurvival.SubMenuType LastMenu;

	private void Start()
	{
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
	}

	public enum SubMenuType
	{
		None,
		SingleRace,
		CareerRace,
		TimeTrial,
		League,
		Tutorial,
		Shop,
		DestructionRace,
		EliminationRace
	}
}
