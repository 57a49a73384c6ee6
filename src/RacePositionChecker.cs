/*
 * Orders ships for ranking, where a negative result puts x ahead. checkPlace sorts the ships and
 * writes Stats.Place 1..n, and checkPhysicalPlaceIndependently writes PhysicalPlace the same way.
 * compareLaps applies a priority chain of criteria and stops at the first one that differs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class RacePositionChecker : IComparer<Ship>
{
	public RacePositionChecker()
	{
	}

	public void checkPhysicalPlaceIndependently(Ship[] ships)
	{
		var shipsInOrder = ships.OrderBy(sh => sh, this).ToArray();
		for (int i = 0; i < shipsInOrder.Length; i++)
		{
			shipsInOrder[i].Stats.PhysicalPlace = i + 1;
		}
	}

	public void checkPlace(Ship[] ships)
	{
		// OrderBy is stable, so ties keep their input order. Reassigning the parameter leaves the
		// caller's array unsorted.
		ships = ships.OrderBy(sh => sh, this).ToArray();
		for (int i = 0; i < ships.Length; i++)
		{
			ships[i].Stats.Place = i + 1;
		}
	}

	public int Compare(Ship x, Ship y)
	{
		return compareLaps(x, y);
	}

	/// <summary>
	/// Priority: finished ships first, by lower TotalTime. Next, ships that can respawn rank ahead
	/// of ones that cannot; between two that cannot, the larger TotalTime ranks ahead. Then come
	/// higher lap, on-road ahead of offroad, higher checkpoint index, and greater distance from the
	/// last checkpoint.
	/// </summary>
	protected virtual int compareLaps(Ship x, Ship y)
	{
		if (x.Stats.IsRaceCompleted && !y.Stats.IsRaceCompleted)
		{
			return -1;
		}
		if (!x.Stats.IsRaceCompleted && y.Stats.IsRaceCompleted)
		{
			return 1;
		}
		if (x.Stats.IsRaceCompleted && y.Stats.IsRaceCompleted)
		{
			if (x.Stats.TotalTime < y.Stats.TotalTime)
			{
				
				return -1;
			}
			if (x.Stats.TotalTime > y.Stats.TotalTime)
			{
				return 1;
			}
			return 0;
		}
		
		if (x.CanRespawn && !y.CanRespawn)
		{
			return -1;
		}
		if (!x.CanRespawn && y.CanRespawn)
		{
			return 1;
		}
		if (!x.CanRespawn && !y.CanRespawn)
		{
			if (x.Stats.TotalTime > y.Stats.TotalTime)
			{
				return -1;
			}
			if (x.Stats.TotalTime < y.Stats.TotalTime)
			{
				return 1;
			}
			return 0;
		}
		
		
		// отталкивание от круга более важно чем сравнения чекпоинтов
		if (x.Stats.Lap > y.Stats.Lap)
		{
			return -1;
		}
		if (x.Stats.Lap < y.Stats.Lap)
		{
			return 1;
		}
		
		// Офроуд корабли попадают в самый конец когда достигшие чекпоинта корабли
		if (!x.Stats.IsOffroad && y.Stats.IsOffroad)
		{
			return -1;
		}
		if (x.Stats.IsOffroad && !y.Stats.IsOffroad)
		{
			return 1;
		}
		
		// Checkpoints are compared only when both ships have one; for example, index 5 beats index
		// 4.
		if (x.Stats.LastCheckpoint != null && y.Stats.LastCheckpoint != null)
		{
			if (x.Stats.LastCheckpoint.index > y.Stats.LastCheckpoint.index)
			{
				return -1;
			}
			
			if (x.Stats.LastCheckpoint.index < y.Stats.LastCheckpoint.index)
			{
				return 1;
			}

			//Помещаем корабль впереди того чье расстояние до последнего чекпоинта
			//меньше.
			var distanceFromXToLastChekpoint = Vector3.Distance(x.transform.position, x.Stats.LastCheckpoint.transform.position);
			// Distance is measured from each ship's own last checkpoint; 30 against 10 puts x
			// ahead.
			var distanceFromYToLastChekpoint = Vector3.Distance(y.transform.position, y.Stats.LastCheckpoint.transform.position);
			if (distanceFromXToLastChekpoint > distanceFromYToLastChekpoint)
			{
				return -1;
			}
			if (distanceFromXToLastChekpoint < distanceFromYToLastChekpoint)
			{
				return 1;
			}
		}
		
		// As a last resort the previous Place keeps the earlier order, returning 0 only when that
		// ties too.
		if (x.Stats.Place < y.Stats.Place)
		{
			return -1;
		}
		if (x.Stats.Place > y.Stats.Place)
		{
			return 1;
		}
		
		return 0;
	}
}
