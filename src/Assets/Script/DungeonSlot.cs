/*
 * Fills a dungeon slot's three labels from a DungeonParam's name, location and level.
 */
using UnityEngine;
using UnityEngine.UI;

public class DungeonSlot : MonoBehaviour
{
	public Text dungeonText;
	public Text locationText;
	public Text levelText;
	
	public void SetSlotAttr(DungeonParam param)
	{
		dungeonText.text	= param.Name;
		locationText.text	= param.Location;
		levelText.text	= param.Level.ToString();
	}
}
