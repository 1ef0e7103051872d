using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ScriptableObject asset of pet rows in named sheets; each Param holds a skill with integer and
/// float tuning values and mineral and coin requirements.
/// </summary>
public class DataSheetPet : ScriptableObject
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
		public int Hire;
		public string Skill;
		public int Value;
		public int Increase;
		public int Target;
		public float Rate;
		public float Range;
		public string RequiredMineral;
		/// <summary>
		/// RequiredCoin is a double, like PlayerData.coin.
		/// </summary>
		public double RequiredCoin;
	}
}
