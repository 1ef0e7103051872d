/*
 * Holds the text, image and ItemData references for one item slot, with no behavior of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ItemSlot : MonoBehaviour
{
    public Text itemAlias;
    public Text itemAmount;
    public Image itemImage;

    public ItemData itemData;
}
