/*
 * Base for inventory slots: each public equip, unequip, attribute and sold-out call forwards to a
 * protected virtual hook that does nothing here, so subclasses override only the hooks they need.
 * SetSlotAttr stores the item before its hook runs, so overrides can read itemData.
 */
using UnityEngine;

public class SlotDefault : MonoBehaviour
{
    protected ItemData itemData;

    public void EquippSlot()
    {
        SpecificEquipped();
    }

    public void UnEquippSlot()
    {
        SpecificUnEquipped();
    }

    public void SetSlotAttr(ItemData data)
    {
        itemData = data;
        SpecificAttributeSetting();
    }

    public Sprite GetItemImage()
    {
        // A slot that was never given an item returns null here.
        if (itemData)
        {
            return itemData.image;
        }
        else
        {
            return null;
        }
    }

    public ItemData GetItemData()
    {
        return itemData;
    }

    public void ItemSoldOut(bool isSoldOut)
    {
        SpecificSoldOut(isSoldOut);
    }

    protected virtual void SpecificEquipped()
    {
    }

    protected virtual void SpecificUnEquipped()
    {
    }

    protected virtual void SpecificAttributeSetting()
    {
    }

    protected virtual void SpecificSoldOut(bool isSoldOut)
    {
    }
}
