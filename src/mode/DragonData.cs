/*
 * Asset holding dragon ownership and level, deriving power, attack rate and range from the level.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu]
public class DragonData : ScriptableObject
{
    public int hasDragon;
	public int level;

	public int power
	{
		get
		{
			return level * 10;
		}
	}
	
	public float rate
	{
		get
		{
            // Rate drops 0.05 per level: level 10 gives 5.45 - 0.5 = 4.95, clamped into 0.5 to
            // 5.5.
            float rate = 5.45f - level * 0.05f;
			return Mathf.Clamp(rate, 0.5f, 5.5f);
		}
	}
	
	public float range
	{
		get
		{
            // Range grows 0.06 per level from 3.06: level 50 gives 6.06, and level 99 reaches the
            // cap of 9.
            float range = 3.06f + level * 0.06f;
            return Mathf.Clamp(range, 3.06f, 9f);
        }
	}
}
