/*
 * Fills one material-requirement row: the item's icon, translated name, a "have/need" count, a
 * whole-number percentage with matching bar fill, and a tint that is translucent green once the
 * need is met and dark otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlotAssemble : MonoBehaviour
{
    public Image slotColor;
    public Image itemImage;

    public Text itemNameText;
    public Text itemRequireText;

    public Image progressBar;
    public Text progressText;

    public void SetAttribute(ItemData itemData, int amount)
    {
        itemImage.sprite = itemData.image;
        itemNameText.text = DataManager.Instance.GetTranslation(itemData.name);
        itemRequireText.text = itemData.amount.ToString() + "/" + amount.ToString();

        // Truncates toward zero: holding 30 of 40 gives 75, and holding 50 of 40 gives 125.
        int rate = (int)((float)itemData.amount / amount * 100);
        progressText.text = rate.ToString("N0")+"%";
        progressBar.fillAmount = rate * 0.01f;

        if (rate >= 100)
        {
            slotColor.color = new Color(0.0f, 1.0f, 0.0f, 0.25f);
        }
        else
        {
            slotColor.color = new Color(0.0f, 0.0f, 0.0f, 0.8f);
        }
    }
}
