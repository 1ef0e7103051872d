using UnityEngine;

public static class Utility
{
	// Fisher-Yates 셔플: 배열을 제자리에서 섞고 그 배열을 돌려준다
	public static T[] ShuffleArray<T>(T[] array)
	{
		for (int i = 0; i < array.Length - 1; i++)
		{
			int randomIndex = Random.Range(i, array.Length);
			T tempItem = array[randomIndex];
			array[randomIndex] = array[i];
			array[i] = tempItem;
		}

		return array;
	}
}
