using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ScriptableObject asset of field rows in named sheets; each Param caps minerals and enemies with
/// integers and lists them, plus a boss, as strings.
/// </summary>
public class DataSheetField : ScriptableObject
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
		public int MaxMinerals;
		public string Minerals;
		public int MaxEnemies;
		public string Enemies;
		public string Boss;
		public float BossPercent;
	}
}
