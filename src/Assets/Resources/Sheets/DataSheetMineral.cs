using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ScriptableObject asset of mineral rows in named sheets; each Param holds prices, level, Hp,
/// float Profit and Factor, and strings for rewards, Out entries and In entries.
/// </summary>
public class DataSheetMineral : ScriptableObject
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
		public int Price;
		public float Profit;
		public int CraftPrice;
		public int MeltingPrice;
		public string Location;
		public string CraftCity;
		public int Level;
		public float Factor;
		public int Hp;
		public string Reward1;
		public string Reward2;
		public string Reward3;
		/// <summary>
		/// The Out and In entries are five separate fields each rather than arrays.
		/// </summary>
		public string Out1;
		public string Out2;
		public string Out3;
		public string Out4;
		public string Out5;
		public string In1;
		public string In2;
		public string In3;
		public string In4;
		public string In5;
	}
}
