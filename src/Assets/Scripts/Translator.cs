/*
 * Sets the attached Text to the translation of key at start.
 */
using UnityEngine;
using UnityEngine.UI;

public class Translator : MonoBehaviour {
	public string key;

	void Start() {
		GetComponent<Text>().text = DataManager.Instance.GetTranslation (key);
	}
}
