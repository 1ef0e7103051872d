/*
 * Puts the given text into messageText, then fires the Animator trigger that plays its display.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeadUpMessage : MonoBehaviour
{
	public Text messageText;

	public void ShowHeadUpMessage(string message)
	{
		messageText.text = message;
		GetComponent<Animator>().SetTrigger("ShowHeadUpMessage");
	}
}
