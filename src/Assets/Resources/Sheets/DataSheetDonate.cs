/*
 * ScriptableObject asset of donation rows in named sheets, each Param pairing an integer Donate
 * with a Reward string and an integer Amount.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DataSheetDonate : ScriptableObject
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
		public int Donate;
		public string Reward;
		public int Amount;
	}
}
