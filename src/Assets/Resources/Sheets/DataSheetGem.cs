using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ScriptableObject asset of gem rows in named sheets; each Param carries flat integer bonuses,
/// matching Percent bonuses and a float MoveSpeed.
/// </summary>
public class DataSheetGem : ScriptableObject
{
	public List<Sheet> sheets = new List<Sheet>();

	[Serializable]
	public class Sheet
	{
		public string name = string.Empty;
		public List<Param> list = new List<Param>();
	}

	[Serializable]
	public class Param
	{
		public string Name;
		public string Location;
		public int Level;
		public int Total;
		public int Power;
		public int Defence;
		public int Mining;
		public int Critical;
		public int Avoid;
		public int Hp;
		public int Coin;
		public int MiningExp;
		public int EnemyExp;
		public int Recovery;
		public int PowerPercent;
		public int DefencePercent;
		public int MiningPercent;
		public int HpPercent;
		public int CoinPercent;
		public int MiningExpPercent;
		public int EnemyExpPercent;
		/// <summary>
		/// MoveSpeed is the only float in the row; every other stat is an integer.
		/// </summary>
		public float MoveSpeed;
	}
}
