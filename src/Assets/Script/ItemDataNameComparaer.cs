/*
 * Orders ItemData by itemAlias using string CompareTo, with null items sorting before all others
 * and two nulls counting as equal.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ItemDataNameComparaer : IComparer<ItemData>   //아이템 정렬(이름), 비교기준 클래스
{
	public int Compare(ItemData x, ItemData y)
	{
		if (x == null)
		{
			if (y == null)
			{
				return 0;
			}
			return -1;
		}
		if (y == null)
		{
			return 1;
		}
		return x.itemAlias.CompareTo(y.itemAlias);
	}
}
