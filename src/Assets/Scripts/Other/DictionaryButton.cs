/*
 * Sets up one UI slot's label, sprite and stored name from the given values.
 */
using UnityEngine;
using UnityEngine.UI;

public class DictionaryButton : MonoBehaviour {

    public Text slotAliasText;
    public Image slotImage;
    public string slotName;

	public void SetDictionaryButtonAttr (string alias, Sprite img, string name, int amount = 0) {
        // The amount picks the label suffix: 3 adds a green (3), any negative adds a red (?), and
        // the default 0 shows the alias alone.
        if (amount > 0) {
            slotAliasText.text = alias + " <color=#00ff00ff>(" + amount.ToString () + ")</color>";
        } else if (amount < 0) {
            slotAliasText.text = alias + " <color=#ff0000ff>(?)</color>";
        } else {
            slotAliasText.text = alias;
        }
        slotImage.sprite = img;
        slotName = name;
	}
}
