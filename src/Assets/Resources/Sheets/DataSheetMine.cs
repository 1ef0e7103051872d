using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ScriptableObject asset of mine rows in named sheets; each Param sets floor, size, road and spawn
/// limits, with minerals, enemies, trap and boss named by strings.
/// </summary>
public class DataSheetMine : ScriptableObject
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
		public int Floor;
		public int Maze;
		/// <summary>
		/// HasWall and Maze are ints rather than bools.
		/// </summary>
		public int HasWall;
		public int EnterPrice;
		public int Width;
		public int Height;
		public int Roads;
		public int MaxMinerals;
		public string Minerals;
		public int MaxEnemies;
		public string Enemies;
		public string Trap;
		public float TrapRate;
		public string Boss;
		public float BossPercent;
	}
}
