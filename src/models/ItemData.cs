using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Item definition. The asset name is both the translation key and the key into the data sheets.
/// </summary>
[System.Serializable]
[CreateAssetMenu]
public class ItemData : ScriptableObject
{
	public ItemCategory category;
	public Gate accessCity;
	public int price;
	public int craftPrice;
	public int meltingPrice;
	public int amount;
	public GameObject model;
	public Sprite image;

	[Header("Minerals")]
	private List<InMineral> inMinerals;
	private List<RewardItem> outMinerals;
	
	public string itemAlias
	{
		get
		{
			return DataManager.Instance.GetTranslation(name);
		}
	}

	/// <summary>
	/// Scans the first weapon sheet for an exact, culture-sensitive name match. It returns null
	/// when no row matches.
	/// </summary>
	public DataSheetWeapon.Param WeaponParam
	{
		get
		{
			for(int i=0; i< DataManager.Instance.sheetWeapon.sheets[0].list.Count; i++)
			{
				if(DataManager.Instance.sheetWeapon.sheets[0].list[i].Name.CompareTo(name) == 0)
				{
					return DataManager.Instance.sheetWeapon.sheets[0].list[i];
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Same lookup against the tool sheet; null when absent.
	/// </summary>
	public DataSheetTool.Param ToolParam
	{
		get
		{
			for(int i=0; i< DataManager.Instance.sheetTool.sheets[0].list.Count; i++)
			{
				if(DataManager.Instance.sheetTool.sheets[0].list[i].Name.CompareTo(name) == 0)
				{
					return DataManager.Instance.sheetTool.sheets[0].list[i];
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Same lookup against the armor sheet; null when absent.
	/// </summary>
	public DataSheetArmor.Param ArmorParam
	{
		get
		{
			for(int i=0; i< DataManager.Instance.sheetArmor.sheets[0].list.Count; i++)
			{
				if(DataManager.Instance.sheetArmor.sheets[0].list[i].Name.CompareTo(name) == 0)
				{
					return DataManager.Instance.sheetArmor.sheets[0].list[i];
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Same lookup against the helmet sheet; null when absent.
	/// </summary>
	public DataSheetHelmet.Param HelmetParam
	{
		get
		{
			for(int i=0; i< DataManager.Instance.sheetHelmet.sheets[0].list.Count; i++)
			{
				if(DataManager.Instance.sheetHelmet.sheets[0].list[i].Name.CompareTo(name) == 0)
				{
					return DataManager.Instance.sheetHelmet.sheets[0].list[i];
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Same lookup against the mineral sheet; null when absent.
	/// </summary>
	public DataSheetMineral.Param MineralParam
	{
		get
		{
			int count = DataManager.Instance.sheetMineral.sheets[0].list.Count;
			for(int i=0; i< count; i++)
			{
				if(DataManager.Instance.sheetMineral.sheets[0].list[i].Name.CompareTo(name) == 0)
				{
					return DataManager.Instance.sheetMineral.sheets[0].list[i];
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Same lookup against the gem sheet; null when absent.
	/// </summary>
	public DataSheetGem.Param GemParam
	{
		get
		{
			int count = DataManager.Instance.sheetGem.sheets[0].list.Count;
			for(int i=0; i< count; i++)
			{
				if(DataManager.Instance.sheetGem.sheets[0].list[i].Name.CompareTo(name) == 0)
				{
					return DataManager.Instance.sheetGem.sheets[0].list[i];
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Inputs come from the sheet row that matches both the category and the name. The returned
	/// list is the cache itself, so caller changes persist. An empty result is not treated as
	/// filled, so it is rebuilt on every read.
	/// </summary>
	public List<InMineral> InMinerals
	{
		get
		{
			if(inMinerals == null)
			{
				inMinerals = new List<InMineral>();
			}
			
			if(inMinerals.Count > 0)
				return inMinerals;
			
			// Categories with no branch leave the list empty.
			if(category == ItemCategory.ARMOR)
			{
				for(int i=0; i< DataManager.Instance.sheetArmor.sheets[0].list.Count; i++)
				{
					DataSheetArmor.Param param = DataManager.Instance.sheetArmor.sheets[0].list[i];
					if(param.Name.CompareTo(name) == 0)
					{
						// "UNDEFINED" marks an unused input column; inputs keep In1..In5 order.
						if(param.In1.CompareTo("UNDEFINED") != 0)
							inMinerals.Add(Services.GetInMineral(param.In1));
						
						if(param.In2.CompareTo("UNDEFINED") != 0)
							inMinerals.Add(Services.GetInMineral(param.In2));

						if(param.In3.CompareTo("UNDEFINED") != 0)
							inMinerals.Add(Services.GetInMineral(param.In3));

						if(param.In4.CompareTo("UNDEFINED") != 0)
							inMinerals.Add(Services.GetInMineral(param.In4));

						if(param.In5.CompareTo("UNDEFINED") != 0)
							inMinerals.Add(Services.GetInMineral(param.In5));

						// The first matching row wins; later rows with the same name are ignored.
						break;
					}
				}
			}
			else if(category == ItemCategory.BULLET)
			{
				for(int i=0; i< DataManager.Instance.sheetBullet.sheets[0].list.Count; i++)
				{
					DataSheetBullet.Param param = DataManager.Instance.sheetBullet.sheets[0].list[i];
					if(param.Name.CompareTo(name) == 0)
					{
						if(param.In1.CompareTo("UNDEFINED") != 0)
							inMinerals.Add(Services.GetInMineral(param.In1));
						
						if(param.In2.CompareTo("UNDEFINED") != 0)
							inMinerals.Add(Services.GetInMineral(param.In2));
						
						if(param.In3.CompareTo("UNDEFINED") != 0)
							inMinerals.Add(Services.GetInMineral(param.In3));
						
						if(param.In4.CompareTo("UNDEFINED") != 0)
							inMinerals.Add(Services.GetInMineral(param.In4));
						
						if(param.In5.CompareTo("UNDEFINED") != 0)
							inMinerals.Add(Services.GetInMineral(param.In5));
						
						break;
					}
				}
			}
			else if(category == ItemCategory.MINERAL)
			{
				for(int i=0; i< DataManager.Instance.sheetMineral.sheets[0].list.Count; i++)
				{
					DataSheetMineral.Param param = DataManager.Instance.sheetMineral.sheets[0].list[i];
					if(param.Name.CompareTo(name) == 0)
					{
						if(param.In1.CompareTo("UNDEFINED") != 0)
							inMinerals.Add(Services.GetInMineral(param.In1));
						
						if(param.In2.CompareTo("UNDEFINED") != 0)
							inMinerals.Add(Services.GetInMineral(param.In2));
						
						if(param.In3.CompareTo("UNDEFINED") != 0)
							inMinerals.Add(Services.GetInMineral(param.In3));
						
						if(param.In4.CompareTo("UNDEFINED") != 0)
							inMinerals.Add(Services.GetInMineral(param.In4));
						
						if(param.In5.CompareTo("UNDEFINED") != 0)
							inMinerals.Add(Services.GetInMineral(param.In5));
						
						break;
					}
				}
			}
			else if(category == ItemCategory.TOOL)
			{
				for(int i=0; i< DataManager.Instance.sheetTool.sheets[0].list.Count; i++)
				{
					DataSheetTool.Param param = DataManager.Instance.sheetTool.sheets[0].list[i];
					if(param.Name.CompareTo(name) == 0)
					{
						if(param.In1.CompareTo("UNDEFINED") != 0)
							inMinerals.Add(Services.GetInMineral(param.In1));
						
						if(param.In2.CompareTo("UNDEFINED") != 0)
							inMinerals.Add(Services.GetInMineral(param.In2));
						
						if(param.In3.CompareTo("UNDEFINED") != 0)
							inMinerals.Add(Services.GetInMineral(param.In3));
						
						if(param.In4.CompareTo("UNDEFINED") != 0)
							inMinerals.Add(Services.GetInMineral(param.In4));
						
						if(param.In5.CompareTo("UNDEFINED") != 0)
							inMinerals.Add(Services.GetInMineral(param.In5));
						
						break;
					}
				}
			}
			else if(category == ItemCategory.WEAPON)
			{
				for(int i=0; i< DataManager.Instance.sheetWeapon.sheets[0].list.Count; i++)
				{
					DataSheetWeapon.Param param = DataManager.Instance.sheetWeapon.sheets[0].list[i];
					if(param.Name.CompareTo(name) == 0)
					{
						if(param.In1.CompareTo("UNDEFINED") != 0)
							inMinerals.Add(Services.GetInMineral(param.In1));
						
						if(param.In2.CompareTo("UNDEFINED") != 0)
							inMinerals.Add(Services.GetInMineral(param.In2));
						
						if(param.In3.CompareTo("UNDEFINED") != 0)
							inMinerals.Add(Services.GetInMineral(param.In3));
						
						if(param.In4.CompareTo("UNDEFINED") != 0)
							inMinerals.Add(Services.GetInMineral(param.In4));
						
						if(param.In5.CompareTo("UNDEFINED") != 0)
							inMinerals.Add(Services.GetInMineral(param.In5));
						
						break;
					}
				}
			}
			else if(category == ItemCategory.HELMET)
			{
				for(int i=0; i< DataManager.Instance.sheetHelmet.sheets[0].list.Count; i++)
				{
					DataSheetHelmet.Param param = DataManager.Instance.sheetHelmet.sheets[0].list[i];
					if(param.Name.CompareTo(name) == 0)
					{
						if(param.In1.CompareTo("UNDEFINED") != 0)
							inMinerals.Add(Services.GetInMineral(param.In1));
						
						if(param.In2.CompareTo("UNDEFINED") != 0)
							inMinerals.Add(Services.GetInMineral(param.In2));

						if(param.In3.CompareTo("UNDEFINED") != 0)
							inMinerals.Add(Services.GetInMineral(param.In3));

						if(param.In4.CompareTo("UNDEFINED") != 0)
							inMinerals.Add(Services.GetInMineral(param.In4));

						if(param.In5.CompareTo("UNDEFINED") != 0)
							inMinerals.Add(Services.GetInMineral(param.In5));

						break;
					}
				}
			}
			
			return inMinerals;
		}
	}
	
	/// <summary>
	/// Outputs are read only from the mineral sheet, whatever the category. Items with no row there
	/// get an empty list, and it is rescanned on each read.
	/// </summary>
	public List<RewardItem> OutMinerals
	{
		get
		{
			if(outMinerals == null)
			{
				outMinerals = new List<RewardItem>();
			}
			
			if(outMinerals.Count > 0)
				return outMinerals;
			
			for(int i=0; i < DataManager.Instance.sheetMineral.sheets[0].list.Count; i++)
			{
				DataSheetMineral.Param param = DataManager.Instance.sheetMineral.sheets[0].list[i];
				if(param.Name.CompareTo(name) == 0)
				{
					// "UNDEFINED" marks an unused output column; outputs keep Out1..Out5 order.
					if(param.Out1.CompareTo("UNDEFINED") != 0)
						outMinerals.Add(Services.GetRewardItem(param.Out1));
						
					if(param.Out2.CompareTo("UNDEFINED") != 0)
						outMinerals.Add(Services.GetRewardItem(param.Out2));
						
					if(param.Out3.CompareTo("UNDEFINED") != 0)
						outMinerals.Add(Services.GetRewardItem(param.Out3));
						
					if(param.Out4.CompareTo("UNDEFINED") != 0)
						outMinerals.Add(Services.GetRewardItem(param.Out4));

					if(param.Out5.CompareTo("UNDEFINED") != 0)
						outMinerals.Add(Services.GetRewardItem(param.Out5));
						
					break;
				}
			}
			return outMinerals;
		}
	}
}

/// <summary>
/// One required input, built from a sheet cell by Services.GetInMineral.
/// </summary>
[System.Serializable]
public class InMineral
{
	public string mineralName;
	public int amount;
}

/// <summary>
/// One possible output with its reward and chance, built by Services.GetRewardItem.
/// </summary>
[System.Serializable]
public class RewardItem
{
	public string itemName;
	public int reward;
	public int chance;
}
