/*
 * Shows the materials needed to craft one PureWaterTech item, lets the player craft only when
 * every requirement is met, and performs the exchange. Start hides the panel and fills the
 * requirement list. ShowPureWaterTechCraft refreshes the slots, hides the ad banner and fades the
 * panel in. The craft button opens a confirmation panel; accepting it reads isReadyToCraft as set
 * by the last RefreshList, then spends the materials, grants the item and saves.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class PureWaterCraftPanel : MonoBehaviour {

	public CanvasGroup canvasGroup;
	public GameObject slotMineralPrefab;
	public RectTransform scrollViewTransform;
	public Button craftButton;
	public Image craftImage;
	public Color enableColor;
	public Color disableColor;
	public GameObject craftPanel;

	/// <summary>
	/// Set only by RefreshList and read when the player accepts crafting, so it reflects the
	/// inventory at the last refresh.
	/// </summary>
	private bool isReadyToCraft;
	private List<string> list = new List<string>();

	private void Start(){
		canvasGroup.alpha = 0;
		canvasGroup.blocksRaycasts = false;

		craftPanel.SetActive (false);

		list.Clear();
		// Each entry is handed to Services.GetInMineral, whose mineralName and amount give the
		// required item and count.
		list.Add("EasterWater 1");
		list.Add("AntarcticaTear 500");
		list.Add("ArcticTear 500");
		list.Add("Oxygen 1000");
		list.Add("WaterTank 500");
		list.Add("Computer 300");
		list.Add("Chip 500");
		list.Add("Wire 500");
		list.Add("Battery 500");
		RefreshList ();
	}

	public void ShowPureWaterTechCraft(){
		if (HudManager.Instance.IsAdsOn ()) {
			AdmobManager.instance.HideBannerView ();
		}
		RefreshList ();
		canvasGroup.alpha = 1;
		canvasGroup.blocksRaycasts = true;
	}

	public void OnExitButtonClick(){
		if (HudManager.Instance.IsAdsOn ()) {
			AdmobManager.instance.ShowBannerView ();
		}
		canvasGroup.alpha = 0;
		canvasGroup.blocksRaycasts = false;
	}

	/// <summary>
	/// Builds one slot per requirement, reusing the scroll view child at the same index or
	/// instantiating a new one, and counts the requirements the inventory covers.
	/// </summary>
	private void RefreshList(){
		int readyCount = 0;
		for (int i = 0; i < list.Count; i++) {
			InMineral mineral = Services.GetInMineral (list [i]);
			if (mineral != null) {
				var itemData = DataManager.Instance.GetItemData (mineral.mineralName);
				if (itemData != null) {
					// A requirement is met when the held amount is at least the required amount.
					if (mineral.amount <= itemData.amount) {
						readyCount++;
					}
					if (i < scrollViewTransform.childCount) {
						var child = scrollViewTransform.GetChild (i).gameObject;
						child.GetComponent<SlotAssemble> ().SetAttribute (itemData, mineral.amount);
					} else {
						var newSlot = Instantiate (slotMineralPrefab, scrollViewTransform);
						newSlot.GetComponent<SlotAssemble> ().SetAttribute (itemData, mineral.amount);
					}
				}
			}
		}
		// Entries that fail to resolve are never counted, so with nine entries all nine must
		// resolve and be met; eight of nine leaves the craft button disabled.
		if (readyCount >= list.Count) {
			isReadyToCraft = true;
		} else {
			isReadyToCraft = false;
		}

		if (isReadyToCraft) {
			craftButton.interactable = true;
			craftImage.color = enableColor;
		} else {
			craftButton.interactable = false;
			craftImage.color = disableColor;
		}
	}

	private void ResizingScrollViewer(int childCount){
		scrollViewTransform.GetComponent<GridLayoutGroup> ().constraint = GridLayoutGroup.Constraint.FixedRowCount;
		scrollViewTransform.GetComponent<GridLayoutGroup> ().constraintCount = 3;
		int rows = childCount / 2;
		int defaultX = (rows * 600) + ((rows - 1) * 20);
		if (defaultX < 1920) {
			defaultX = 1920;
		}
		scrollViewTransform.sizeDelta = new Vector2 (defaultX, scrollViewTransform.sizeDelta.y);
	}
	
	public void OnCraftSpaceShipButtonClick(){
		craftPanel.SetActive (true);
	}

	public void OnAcceptCraftSpaceshipButtonClick(){
		craftPanel.SetActive (false);
		if (isReadyToCraft) {
			CraftPureWaterTech ();
		} else {
			GameManager.Instance.ShowTranslationMessage ("NotEnoughMaterials");
		}
	}

	/// <summary>
	/// Closes the panel first, which also restores the banner, then deducts each requirement, adds
	/// one PureWaterTech, and saves item data and PlayerPrefs.
	/// </summary>
	private void CraftPureWaterTech(){
		OnExitButtonClick ();

		for (int i = 0; i < list.Count; i++) {
			InMineral mineral = Services.GetInMineral (list [i]);
			if (mineral != null) {
				var itemData = DataManager.Instance.GetItemData (mineral.mineralName);
				if (itemData != null) {
					GameManager.Instance.UseItem (itemData, mineral.amount);
				}
			}
		}
		GameManager.Instance.GainItem (DataManager.Instance.GetItemData ("PureWaterTech"), 1);
		DataManager.Instance.SaveItemData ();
		PlayerPrefs.Save ();
	}

	public void OnCancelCraftSpaceshipButtonClick(){
		craftPanel.SetActive (false);
	}
	
	private void Update(){
		if (Input.GetKeyDown (KeyCode.Escape)) {
			// Escape closes the confirmation panel if it is open; only otherwise does it close the
			// visible main panel.
			if(craftPanel.activeSelf){
				craftPanel.SetActive(false);
			}else if(canvasGroup.alpha == 1){
				OnExitButtonClick();
			}
		}
	}
}
