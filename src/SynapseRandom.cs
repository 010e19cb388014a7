/*
 * A seeded pseudo-random source, so a fight replays identically from the same seed.
 */
using UnityEngine;
using System.Collections.Generic;

public class SynapseRandom: MonoBehaviour
{
	static long seed;

	public static void SetSeed(long seed)
	{
		SynapseRandom.seed = seed;
	}

	//Return the random number in the inclusive range
	public static int GetInteger(int min, int max)
	{
		// Example: seed 10 with range 0..3 gives 10 % 4 = 2, and the seed becomes 1250 % 2796203 =
		// 1250.
		long rand = ((seed % (max-min+1))+min);
		SetSeed((seed*125) % 2796203);

		return (int)rand;
	}

	public static List<T> Shuffle<T>(List<T> list)
	{
		int left = list.Count;
		    
		Debug.Log("Shuffling array seed="+seed+" array="+ GetListString(list));

		// A Fisher–Yates shuffle that works in place from the end of the list; the same list
		// object is returned.
		while (left > 1) {    
			int rand = GetInteger(0, left-1);
			T tmp = list[rand];
			list[rand] = list[left-1];
			list[left-1] = tmp;

			left = left - 1;
		}

		Debug.Log("Shuffling array values="+ GetListString(list));
		
		return list;
	}

	static string GetListString<T>(List<T> list)
	{
		string valueString = "[";
		foreach(T value in list)
		{
			valueString += "" + value.ToString() + ",";
		}
		valueString += "]";
		return valueString;
	}
}
