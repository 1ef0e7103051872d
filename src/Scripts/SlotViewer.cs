/*
 * Hosts six item-detail viewers behind one CanvasGroup. Each Show method makes the group visible
 * and able to take input, activates the matching viewer, passes it the item, and subscribes
 * OnCloseButtonClick to that viewer's cancel event. Closing deactivates whichever viewer was last
 * shown and hides the group again, and isViewerOpened mirrors whether it is open.
 */
using UnityEngine;

public class SlotViewer : MonoBehaviour
{
    public GameObject mineralViewer;
    public GameObject weaponViewer;
    public GameObject armorViewer;
    public GameObject helmetViewer;
    public GameObject toolViewer;
    public GameObject gemViewer;
    /// <summary>
    /// Public flag other code can read to know whether a viewer is showing.
    /// </summary>
    public bool isViewerOpened;

    /// <summary>
    /// The viewer to deactivate on close; null when none is open.
    /// </summary>
    private GameObject currentViewer;

    public void ShowWeaponViewer(ItemData data)
    {
        isViewerOpened = true;

        // Alpha alone only hides; blocksRaycasts is set as well so the overlay catches clicks
        // while shown and lets them through once closed.
        GetComponent<CanvasGroup>().alpha = 1.0f;
        GetComponent<CanvasGroup>().blocksRaycasts = true;

        currentViewer = weaponViewer;
        currentViewer.SetActive(true);
        // Activation comes first, so the viewer object is already active when ShowWeapon is
        // called.
        weaponViewer.GetComponent<ViewerWeapon>().ShowWeapon(data);
        weaponViewer.GetComponent<ViewerWeapon>().OnCancelButtonEvent += OnCloseButtonClick;
    }

    public void ShowMineralViewer(ItemData data)
    {
        isViewerOpened = true;

        GetComponent<CanvasGroup>().alpha = 1.0f;
        GetComponent<CanvasGroup>().blocksRaycasts = true;

        currentViewer = mineralViewer;
        currentViewer.SetActive(true);
        mineralViewer.GetComponent<ViewerMineral>().ShowMineral(data);
        mineralViewer.GetComponent<ViewerMineral>().OnCancelButtonEvent += OnCloseButtonClick;
    }

    public void ShowArmorViewer(ItemData data)
    {
        isViewerOpened = true;

        GetComponent<CanvasGroup>().alpha = 1.0f;
        GetComponent<CanvasGroup>().blocksRaycasts = true;

        currentViewer = armorViewer;
        currentViewer.SetActive(true);
        armorViewer.GetComponent<ViewerArmor>().ShowArmor(data);
        armorViewer.GetComponent<ViewerArmor>().OnCancelButtonEvent += OnCloseButtonClick;
    }

    public void ShowHelmetViewer(ItemData data)
    {
        isViewerOpened = true;

        GetComponent<CanvasGroup>().alpha = 1.0f;
        GetComponent<CanvasGroup>().blocksRaycasts = true;

        currentViewer = helmetViewer;
        currentViewer.SetActive(true);
        helmetViewer.GetComponent<ViewerHelmet>().ShowHelmet(data);
        helmetViewer.GetComponent<ViewerHelmet>().OnCancelButtonEvent += OnCloseButtonClick;
    }

    public void ShowToolViewer(ItemData data)
    {
        isViewerOpened = true;

        GetComponent<CanvasGroup>().alpha = 1.0f;
        GetComponent<CanvasGroup>().blocksRaycasts = true;

        currentViewer = toolViewer;
        currentViewer.SetActive(true);
        toolViewer.GetComponent<ViewerTool>().ShowTool(data);
        toolViewer.GetComponent<ViewerTool>().OnCancelButtonEvent += OnCloseButtonClick;
    }

    public void ShowGemViewer(ItemData data)
    {
        isViewerOpened = true;

        GetComponent<CanvasGroup>().alpha = 1.0f;
        GetComponent<CanvasGroup>().blocksRaycasts = true;

        currentViewer = gemViewer;
        currentViewer.SetActive(true);
        gemViewer.GetComponent<ViewerGem>().ShowGem(data);
        gemViewer.GetComponent<ViewerGem>().OnCancelButtonEvent += OnCloseButtonClick;
    }

    public void OnCloseButtonClick()
    {
        isViewerOpened = false;
        // Guards a close with nothing shown, such as a second cancel event; the group is hidden
        // either way.
        if (currentViewer != null)
        {
            currentViewer.SetActive(false);
            currentViewer = null;
        }

        GetComponent<CanvasGroup>().alpha = 0.0f;
        GetComponent<CanvasGroup>().blocksRaycasts = false;
    }
}
