using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ScriptableObject asset of factory rows in named sheets; each Param names a factory, location and
/// mineral and carries integer Rate and Stock values for upgrade, initial and limit.
/// </summary>
public class DataSheetFactory : ScriptableObject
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
		public string FactoryName;
		public string Location;
		public string Mineral;
		public int RateUpgrade;
		public int RateInit;
		public int RateMin;
		public int StockUpgrade;
		public int StockInit;
		public int StockMax;
	}
}
