/*
 * ScriptableObject asset listing enemy rows in named sheets; each Param mixes integer stats, float
 * timing and distance values, and strings for weapon, bullet and up to five rewards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DataSheetEnemy : ScriptableObject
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
		public string Location;
		public int Level;
		/// <summary>
		/// Boss is stored as an int rather than a bool.
		/// </summary>
		public int Boss;
		public string Weapon;
		public int Hp;
		public int Power;
		public int Defence;
		public float Rate;
		public float Range;
		public float Detect;
		public float Patrol;
		public float Move;
		public string Bullet;
		public float Velocity;
		public int Ammo;
		public float Reload;
		public string Reward1;
		public string Reward2;
		public string Reward3;
		public string Reward4;
		public string Reward5;
	}
}
