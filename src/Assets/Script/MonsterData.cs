/*
 * A plain record for a monster entry, plus three comparers that sort such entries by alias, power
 * or level. Each comparer places null entries first and sorts in ascending order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MonsterData
{
	public string monsterName;
	public string monsterAlias;
	public Sprite monsterImage;
	public int level;
	public int power;
}
public class MonsterNameComparaer : IComparer<MonsterData>   //몬스터 도감 정렬(이름), 비교기준 클래스
{
	public int Compare(MonsterData x, MonsterData y)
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
		// String.CompareTo is culture-sensitive, so alias order follows the current culture's
		// rules.
		return x.monsterAlias.CompareTo(y.monsterAlias);
	}
}
public class MonsterPowerComparaer : IComparer<MonsterData>   //몬스터 도감 정렬(파워), 비교기준 클래스
{
	public int Compare(MonsterData x, MonsterData y)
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
		// Only the sign of the difference is used; for example, power 50 against 80 gives -30,
		// returned as -1.
		int difference = x.power - y.power;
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
public class MonsterLevelComparaer : IComparer<MonsterData>   //몬스터 도감 정렬(레벨), 비교기준 클래스
{
	public int Compare(MonsterData x, MonsterData y)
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
		int difference = x.level - y.level;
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
