/*
 * A breakable mineral node. Start looks up its item data by instance name, sets its HP from the
 * mineral sheet and reports the holder count to the HUD. Player hits go through TakeDamage, with
 * miss and critical rolls; drone hits subtract damage directly. At zero HP, either path grants
 * rewards, plays the break effects and destroys the object, which lets MineGenerator's watcher see
 * the holder empty.
 */
using static DataSheetMineral;
using UnityEngine;

public class Mineral : MonoBehaviour
{
	public GameObject particlePrefab;
	public GameObject collectionPrefab;
	public Vector3 boxSize;

	private bool isAvaliable;
	private long hp;
	private ItemData itemData;
	private Transform mineralHolder;
	private string mineralAlias;
	private DataSheetMineral.Param param;

	private void Start()
	{
		// Unity names copies like "Rock(Clone)", so stripping the suffix gives the item name used
		// as the lookup key.
		var itemName = gameObject.name.Replace("(Clone)", string.Empty).Trim();
		itemData = DataManager.Instance.GetItemData(itemName);
		param = itemData.MineralParam;

		isAvaliable = true;
		hp = param.Hp;

		mineralAlias = "Lv." + param.Level + " " + itemData.itemAlias;

		var holderGO = GameObject.Find("MineralHolder");
		if (holderGO)
		{
			mineralHolder = holderGO.transform;

			if (mineralHolder)
			{
				HudManager.Instance.RefreshMineral(mineralHolder.childCount);
			}
		}
		// Scales every axis of the collider size by the x scale alone.
		boxSize = GetComponent<BoxCollider>().size * transform.localScale.x;
	}

	/// <summary>
	/// True only when the drone is owned and its miningPower is at least the full HP, so a single
	/// drone hit breaks the mineral.
	/// </summary>
	public bool IsOneClickDestroyable()
	{
		// For Drone system
		if (DataManager.Instance.minerDroneData.hasDrone == (int)Hasable.Own &&
			 DataManager.Instance.minerDroneData.miningPower >= param.Hp)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// For Drone
	/// </summary>
	/// <param name="damage"></param>
	public void TakeDroneDamage(int damage)
	{
		if (GameManager.isPaused)
		{
			return;
		}

		// Drone damage has no miss or critical roll; the full amount is subtracted.
		hp -= damage;
		DamageText damageText = GameManager.Instance.GetMineralDamageText();
		Vector2 damagePosition = Camera.main.WorldToScreenPoint(transform.position + Random.insideUnitSphere * 0.5f);
		damageText.transform.position = damagePosition;
		damageText.SetDamage(damage, false);

		HpBar.Instance.RefreshHpBar(false, mineralAlias, param.Hp, hp, 0);
		var effect = Instantiate(particlePrefab, transform.position, particlePrefab.transform.rotation, transform);
		Destroy(effect, 1f);

		if (hp <= 0)
		{
			isAvaliable = false;
			SoundManager.Instance.EfxEnviroment(EnviromentClip.BREAK_MINERAL);
			GetRewards();
			Destroy(Instantiate(collectionPrefab, transform.position, collectionPrefab.transform.rotation), 3f);
			Destroy(gameObject);
			if (mineralHolder)
			{
				// Destroy takes effect at the end of the frame, so this mineral is still a child
				// and is subtracted by hand.
				HudManager.Instance.RefreshMineral(mineralHolder.childCount - 1);
			}
		}
	}

	/// <summary>
	/// For Player w/Hammer
	/// </summary>
	/// <param name="damage"></param>
	public void TakeDamage(int damage, bool isMissable = true)
	{
		if (GameManager.isPaused)
		{
			return;
		}

		if (isAvaliable)
		{
			// A roll of 0 to 99 above miningAccuracy misses; with an accuracy of 90, rolls 91 to
			// 99 miss, which is 9 in 100.
			var miss = (Random.Range(0, 100) > DataManager.Instance.playerData.miningAccuracy) ? true : false;

			if (miss && isMissable)
			{
				DamageText damageText = GameManager.Instance.GetMineralDamageText();
				Vector2 damagePosition = Camera.main.WorldToScreenPoint(transform.position + Random.insideUnitSphere * 0.5f);
				damageText.transform.position = damagePosition;
				damageText.SetDamage(0, false);
			}
			else
			{
				int damageGive = damage;
				// With tLuck 10, a roll below 10 is critical for 2 to 4 times the damage;
				// otherwise a damage of 10 becomes 8 to 12 after truncation.
				var critical = (Random.Range(0, 100) < DataManager.Instance.playerData.tLuck) ? true : false;
				if (critical)
				{
					damageGive = (int)(damage * UnityEngine.Random.Range(2f, 4f));
				}
				else
				{
					damageGive = (int)(damage * UnityEngine.Random.Range(0.8f, 1.2f));
				}

				//mine AOE case
				if (!isMissable)
				{
					damageGive = (int)hp;
				}

				hp -= damageGive;
				DamageText damageText = GameManager.Instance.GetMineralDamageText();
				Vector2 damagePosition = Camera.main.WorldToScreenPoint(transform.position + Random.insideUnitSphere * 0.5f);
				damageText.transform.position = damagePosition;
				damageText.SetDamage(damageGive, critical);

				HpBar.Instance.RefreshHpBar(false, mineralAlias, param.Hp, hp, 0);
				var effect = Instantiate(particlePrefab, transform.position, particlePrefab.transform.rotation, transform);
				Destroy(effect, 1f);

				if (hp <= 0)
				{
					isAvaliable = false;
					SoundManager.Instance.EfxEnviroment(EnviromentClip.BREAK_MINERAL);
					GetRewards();
					Destroy(Instantiate(collectionPrefab, transform.position, collectionPrefab.transform.rotation), 3f);
					Destroy(gameObject);
					if (mineralHolder)
					{
						HudManager.Instance.RefreshMineral(mineralHolder.childCount - 1);
					}
				}
			}
		}
	}

	public void ShowArrow()
	{
		// Places the arrow 1 unit above the collider height scaled by x.
		var verticalOffset = new Vector3(0, GetComponent<BoxCollider>().size.y * transform.localScale.x + 1.0f, 0);
		ArrowRotator.ShowArrow(transform.position + verticalOffset);
	}

	/// <summary>
	/// Miners and explorers each have a 3 in 10 chance (rolls 0 to 2) to double item or experience
	/// rewards respectively. For coin, a base of 10 plus gemCoin 2 plus a roll of 1 gives 13; a
	/// gemCoinPercent of 50 adds 6 for 19, and double coin makes 38. Any reward field set to
	/// "UNDEFINED" gives nothing.
	/// </summary>
	private void GetRewards()
	{
		// Miner 2 times Mineral charming
		// Explorer 2 times Exp charming
		var charming_miner = 1;
		var charming_explorer = 1;
		if (DataManager.Instance.playerData.characterType == PlayerType.MINER)
		{
			if (Random.Range(0, 10) <= 2)
			{
				charming_miner = 2;
			}
		}
		else if (DataManager.Instance.playerData.characterType == PlayerType.EXPLORER)
		{
			if (Random.Range(0, 10) <= 2)
			{
				charming_explorer = 2;
			}
		}

		RewardItem rewardItem = null;

		var earn_coin = 0;
		if (param.Reward2.CompareTo("UNDEFINED") != 0)
		{
			rewardItem = Services.GetRewardItem(param.Reward2);
			earn_coin = rewardItem.reward + DataManager.Instance.playerData.gemCoin + Random.Range(0, 2); // add gem bonus
			earn_coin += (int)(earn_coin * DataManager.Instance.playerData.gemCoinPercent * 0.01f); // add gem bonus
			if (HudManager.Instance.isDoubleCoinActivated)
			{
				earn_coin *= 2;
			}
		}

		var earn_exp = 0;
		if (param.Reward3.CompareTo("UNDEFINED") != 0)
		{
			rewardItem = Services.GetRewardItem(param.Reward3);
			earn_exp = rewardItem.reward * charming_explorer + DataManager.Instance.playerData.gemMiningExp + Random.Range(0, 2); // add gem bonus
			earn_exp += (int)(earn_exp * DataManager.Instance.playerData.gemMiningExpPercent * 0.01f);// add gem bonus
			if (HudManager.Instance.isDoubleExpActivated)
			{
				earn_exp *= 2;
			}
		}
		GameManager.Instance.GainCoinExp(earn_coin, earn_exp);

		if (param.Reward1.CompareTo("UNDEFINED") != 0)
		{
			rewardItem = Services.GetRewardItem(param.Reward1);
			var reward = rewardItem.reward * charming_miner;
			if (HudManager.Instance.isDoubleMineralActivated)
			{
				reward *= 2;
			}
			GameManager.Instance.GainItem(DataManager.Instance.GetItemData(rewardItem.itemName), reward);
		}
	}
}
