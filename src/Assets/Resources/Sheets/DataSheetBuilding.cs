/*
 * ScriptableObject asset grouping building rows into named sheets; each Param row stores a
 * Building string and three Required strings, all serialized by Unity.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DataSheetBuilding : ScriptableObject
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
		public string Building;
		public string Required1;
		public string Required2;
		public string Required3;
	}
}
