/*
 * On contact with a Player-tagged collider, it restores half of tMaxHp, shows a message, plays the
 * heal, and destroys itself.
 */
using UnityEngine;

public class HealthPotion : MonoBehaviour
{
	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.tag.CompareTo("Player") != 0)
		{
			return;
		}
		// The cast truncates, so a tMaxHp of 25 gives 12.
		int gainhp = (int)(DataManager.Instance.playerData.tMaxHp * 0.5f);
		GameManager.Instance.GainHp(gainhp);
		GameManager.Instance.ShowTranslationMessage("TakePotionToHeal");
		GameManager.Instance.player.Heal();
		Object.Destroy(base.gameObject);
	}
}
