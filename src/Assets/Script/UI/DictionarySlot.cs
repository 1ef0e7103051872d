/*
 * Sets a slot's label and image and keeps the entry's name in the public slotName field.
 */
using UnityEngine;
using UnityEngine.UI;

public class DictionarySlot : MonoBehaviour
{
	public Text slotAliasText;
	public Image slotImage;
	public string slotName;
	
	public void SetDictionarySlotAttr(string alias, Sprite img, string name)
	{
		slotAliasText.text = alias;
		slotImage.sprite = img;
		slotName = name;
	}
}
