using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ScriptableObject asset of scene rows in named sheets; each Param gives a scene's type, location,
/// level, integer Planet and double Price.
/// </summary>
public class DataSheetSceneLevel : ScriptableObject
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
		public string Type;
		public string Location;
		public int Level;
		public int Planet;
		public double Price;
	}
}
