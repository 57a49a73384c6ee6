/*
 * Breadth-first name searches over a Transform hierarchy, walking it level by level with two lists
 * that are swapped each round.
 */
using System.Collections.Generic;
using UnityEngine;

public static class HandyUtilities
{
	/// <summary>
	/// A direct child found by FindChild wins first. Otherwise the search starts at start itself,
	/// and the shallowest match is returned, or null. For example, with a match at depth 2 and
	/// another at depth 3, the depth-2 one comes back.
	/// </summary>
	public static Transform FindChildRecursively(Transform start, string name)
	{
		 Transform result = null;
		result = start.FindChild(name);
		
		List<Transform> currentLevel = new List<Transform>();
		currentLevel.Add(start);
		List<Transform> nextLevel = new List<Transform>();
		
		while(null == result && currentLevel.Count > 0)
		{
			foreach(var ch in currentLevel)
			{
				if(ch.name == name)
				{
					result = ch;
					break;
				}
				else
				{
					for(int i = 0; i < ch.childCount; ++i)
					{
						nextLevel.Add(ch.GetChild(i));
					}
				}
			}
			currentLevel = nextLevel;
			nextLevel = new List<Transform>();
		}
		
		return result;
	}
	
	/// <summary>
	/// Collects every match, including start, in depth order, and keeps descending below matches as
	/// well.
	/// </summary>
	public static List<Transform> FindChildsRecursively(Transform start, string name)
	{
		List<Transform> result = new List<Transform>();
		
		List<Transform> currentLevel = new List<Transform>();
		currentLevel.Add(start);
		List<Transform> nextLevel = new List<Transform>();
		
		
		while(currentLevel.Count > 0)
		{
			foreach(var ch in currentLevel)
			{
				if(ch.name == name)
				{
					result.Add(ch);
				}
				
				for(int i = 0; i < ch.childCount; ++i)
				{
					nextLevel.Add(ch.GetChild(i));
				}
			}
			currentLevel = nextLevel;
			nextLevel = new List<Transform>();
		}
		
		return result;
	}
}
