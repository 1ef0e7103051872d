/*
 * Asset holding drone ownership and level, deriving mining power, ammo, fire rate, reload time and
 * missile count from the level and from other data in DataManager.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu]
public class DroneData : ScriptableObject
{
    public int hasDrone;
    public int level;

    public int miningPower
	{
		get
		{
            // Takes 1% of the player's mining stat per level, truncated, plus one: mining 200 at
            // level 10 gives 20 + 1 = 21, and the purchase flag adds 50 more.
            int power = (int)(DataManager.Instance.playerData.mining * level * 0.01f) + 1;

			if(IAPManager.Instance.inappMaxMinerDrone)
				power = power + 50;
			
			return power;
		}
	}
	
	public int maxAmmo
	{
		get
		{
			return level;
		}
	}
	
	public float fireRate
	{
		get
		{
			// Falls 0.03 per level and is floored at 2, reached at level 100.
			float rate = 5f - level * 0.03f;
			if(rate < 2f) rate = 2f;
			return rate;
		}
	}
	
	public float reloadTime
	{
		get
		{
			// Falls 0.05 per level and is floored at 5, reached at level 100.
			float time = 10f - level * 0.05f;
			if(time < 5f) time = 5f;
			return time;
		}
	}
	
	public int maxMissile
	{
		get
		{
            // Uses the miner drone asset's level rather than this asset's: one missile per 10
            // levels plus one, so level 45 gives 5; any result above 5 becomes 5, or 10 at level
            // 99 and up.
            int missileCount = (int)(DataManager.Instance.minerDroneData.level * 0.1f) + 1;
            if(missileCount > 5)
            {
                if(DataManager.Instance.minerDroneData.level >= 99)
                    missileCount = 10;
                else
                    missileCount = 5;
            }

            return missileCount;
		}
	}
}
