/*
 * Shows a hit value on a UI Text and plays its animation through the "ShowDamage" trigger.
 */
using UnityEngine;
using UnityEngine.UI;

public class DamageText : MonoBehaviour
{
    public Text damageText;
    public Animator anim;

    public void SetDamage(int damage, bool isCritical = false)
    {
        // Zero counts as a miss and keeps the previous font size; other values get a minus sign,
        // so 12 becomes "-12".
        if(damage == 0)
        {
            damageText.text = "MISS";
        }
        else if(isCritical)
        {
            damageText.fontSize = 50;
            damageText.text = "-"+damage.ToString();
        }else
        {
            damageText.fontSize = 28;
            damageText.text = "-" + damage.ToString();
        }
        anim.SetTrigger("ShowDamage");
    }
}
