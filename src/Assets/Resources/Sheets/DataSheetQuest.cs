using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ScriptableObject asset of quest rows in named sheets; each Param names a quester, country, type
/// and object with an integer Condition, three rewards and a RewardFactory string.
/// </summary>
public class DataSheetQuest : ScriptableObject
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
		public string Quester;
		public string Country;
		public string Type;
		public string Object;
		public int Condition;
		public string Reward1;
		public string Reward2;
		public string Reward3;
        public string RewardFactory;
	}
}
