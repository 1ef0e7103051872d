/*
 * Keeps a UI Text showing the player's coin total, formatted by Services.GetCommaString, and
 * re-reads it every 0.2 seconds from a coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CoinViewer : MonoBehaviour {

	public Text coinAmountText;

	void Start()
	{
		StartCoroutine("CoinRefresher");
	}

	IEnumerator CoinRefresher()
	{
		var waits = new WaitForSeconds(0.2f);
		while (true)
		{
			coinAmountText.text = Services.GetCommaString(DataManager.Instance.playerData.coin);
			yield return waits;
		}
	}
}
