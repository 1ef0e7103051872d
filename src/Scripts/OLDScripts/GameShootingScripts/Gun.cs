/*
 * Spawns one bullet per child of the muzzle, and every bullet gets the same randomized damage roll
 * and the same target.
 */
using UnityEngine;


public class Gun : MonoBehaviour
{
    public Transform muzzle;
    public Bullet bullet;

    public void Fire(Transform target)
    {
        // The float Range includes both ends, so the factor runs from 0.6 to 1.2, and the cast
        // truncates the result: tDamage 50 × 0.93 = 46.5 becomes 46.
        int damage = (int)(DataManager.Instance.playerData.tDamage * Random.Range(0.6f, 1.2f));
        
        int childCount = muzzle.childCount;
        
        // A muzzle with no children fires nothing, and three children fire three bullets with
        // equal damage.
        for (int i = 0; i < childCount; i++) {
            Bullet clone = Instantiate(bullet, muzzle.GetChild(i).position, muzzle.GetChild(i).rotation);
            clone.SetAttribute(damage, target);
        }
    }
}
