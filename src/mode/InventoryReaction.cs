/*
 * Reaction that opens a store or panel chosen by its mode. Craft and buy modes first write the
 * item category and this reaction's city gate into DataManager, and craft modes also write whether
 * the weapon store is for guns, all before GameManager is asked to open the panel. The mine
 * entrance opens only for an accepted scene. Other modes call GameManager directly, load a panel
 * scene by name through PanelController, or ask the scene's HellGenerator for its gate panel.
 */
using UnityEngine;

public class InventoryReaction : Reaction 
{
	/// <summary>
	/// Selects which branch of the switch below runs; a mode with no case does nothing.
	/// </summary>
	public PanelMode mode;
	/// <summary>
	/// Gate stored as the craft or buy city, and checked before the mine panel is opened.
	/// </summary>
	public Gate city;
	
	protected override void ImmediateReaction(GameObject targetObject) 
	{
		switch (mode)
		{
		case PanelMode.MELTING_STORE:
			GameManager.Instance.OpenMeltingPanel();
			break;
		case PanelMode.MINERAL_STORE:
		 	GameManager.Instance.OpenSellPanel();
		 	break;
        // Sword and gun stores both use the WEAPON category; the craftGunType flag set in each
        // branch is what tells them apart.
        case PanelMode.CRAFT_SWORD_STORE:
            DataManager.Instance.craftMode = ItemCategory.WEAPON;
            DataManager.Instance.craftCity = city;
            DataManager.Instance.craftGunType = false;
            GameManager.Instance.OpenCraftPanel(false);
            break;
        case PanelMode.CRAFT_GUN_STORE:
            DataManager.Instance.craftMode = ItemCategory.WEAPON;
            DataManager.Instance.craftCity = city;
            DataManager.Instance.craftGunType = true;
            GameManager.Instance.OpenCraftPanel(false);
            break;
        // The remaining craft stores also set craftGunType to false, so a value left from a gun
        // store does not carry over into them.
        case PanelMode.CRAFT_ARMOR_STORE:
			DataManager.Instance.craftMode = ItemCategory.ARMOR;
			DataManager.Instance.craftCity = city;
            DataManager.Instance.craftGunType = false;
            GameManager.Instance.OpenCraftPanel(false);
			break;
		case PanelMode.CRAFT_HELMET_STORE:
			DataManager.Instance.craftMode = ItemCategory.HELMET;
			DataManager.Instance.craftCity = city;
            DataManager.Instance.craftGunType = false;
            GameManager.Instance.OpenCraftPanel(false);
			break;
		case PanelMode.CRAFT_TOOL_STORE:
			DataManager.Instance.craftMode = ItemCategory.TOOL;
			DataManager.Instance.craftCity = city;
            DataManager.Instance.craftGunType = false;
            GameManager.Instance.OpenCraftPanel(false);
			break;
		case PanelMode.CRAFT_MINERAL_STORE:
			DataManager.Instance.craftMode = ItemCategory.MINERAL;
			DataManager.Instance.craftCity = city;
            DataManager.Instance.craftGunType = false;
            GameManager.Instance.OpenCraftPanel(false);
			break;
		case PanelMode.CRAFT_BULLET_STORE:
			DataManager.Instance.craftMode = ItemCategory.BULLET;
			DataManager.Instance.craftCity = city;
            DataManager.Instance.craftGunType = false;
            GameManager.Instance.OpenCraftPanel(false);
			break;
		// Buy stores set buyMode and buyCity instead of the craft fields and leave craftGunType
		// untouched.
		case PanelMode.WEAPON_STORE:
			DataManager.Instance.buyMode = ItemCategory.WEAPON;
			DataManager.Instance.buyCity = city;
			GameManager.Instance.OpenBuyPanel();
			break;
		case PanelMode.ARMOR_STORE:
			DataManager.Instance.buyMode = ItemCategory.ARMOR;
			DataManager.Instance.buyCity = city;
			GameManager.Instance.OpenBuyPanel();
			break;
		case PanelMode.TOOL_STORE:
			DataManager.Instance.buyMode = ItemCategory.TOOL;
			DataManager.Instance.buyCity = city;
			GameManager.Instance.OpenBuyPanel();
			break;
		// The mine panel opens only when DataManager accepts the city's scene; otherwise the
		// interaction has no effect.
		case PanelMode.MINE_ENTERANCE :
            if (DataManager.Instance.IsAcceptScene (city))
                GameManager.Instance.OpenMinePanel (city);
			break;
		case PanelMode.TRAIN_STATION:
			GameManager.Instance.OpenTrainStation ();
			break;
		// These modes load their panels by scene name through PanelController rather than going
		// through GameManager.
		case PanelMode.MINER_DRONE_PANEL:
			PanelController.Instance.LoadScene("UIMineDronePanel");
			break;
		case PanelMode.FACTORY_MANAGER:
			PanelController.Instance.LoadScene("UIFactoryManagerPanel");
			break;
		case PanelMode.MISSION_PANEL:
			PanelController.Instance.LoadScene("UIMissionPanel");
			break;
		case PanelMode.RECYCLE_STORE:
			GameManager.Instance.OpenRecyclePanel();
			break;
		// Looks up the HellGenerator in the scene on each interaction instead of keeping a
		// reference.
		case PanelMode.MINER_HELL_PANEL:
			FindObjectOfType<HellGenerator>().OpenHellGatePanel();
			break;
		}
	}
}
