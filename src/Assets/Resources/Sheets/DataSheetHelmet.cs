using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ScriptableObject asset of helmet rows in named sheets; each Param holds price, defence, critical
/// and hp values as integers, plus a city and five In strings.
/// </summary>
public class DataSheetHelmet : ScriptableObject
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
		public string City;
		public int Price;
		public int CraftPrice;
		public int Defence;
		public int Critical;
		public int AdditionalHp;
		public int HpPercent;
		public string In1;
		public string In2;
		public string In3;
		public string In4;
		public string In5;
	}
}
