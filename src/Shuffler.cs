using System.Collections.Generic;
using UnityEngine;

public static class Shuffler
{
	/// <summary>
	/// Shuffles the list in place, every order equally likely.
	/// </summary>
	public static void Shuffle<T>(IList<T> list)
	{
		for(int i = list.Count - 1; i > 0; i--)
		{
			int j = Random.Range(0, i + 1);
			T swap = list[i];
			list[i] = list[j];
			list[j] = swap;
		}
	}
}
