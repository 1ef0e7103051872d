/*
 * Compares two items by craft price for sorting, cheaper first, with null ordered before any item,
 * two nulls equal, and results kept to -1, 0 or 1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ItemDataCraftPriceComparaer : IComparer<ItemData>   //아이템 정렬(제작 가격), 비교기준 클래스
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
		int difference = x.craftPrice - y.craftPrice;
		if (difference < 0)
		{
			return -1;
		}
		if (difference > 0)
		{
			return 1;
		}
		return 0;
	}
}
