/*
 * Shows an NPC building dialog that either asks the player to construct a building or, once it is
 * built, opens the service that building provides. ShowBuilder loads the building's data row and
 * its state from PlayerPrefs under the building's name, where 0 means not built and 1 means built.
 * It then fills the texts and the list of required minerals. OnCompleteButtonClick either pays
 * those minerals and marks the building built, or routes to the matching panel or scene. The panel
 * is shown and hidden through its CanvasGroup alpha and raycast blocking, not by deactivating the
 * object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using System.Collections.Generic;

public class BuildingPanel : MonoBehaviour {

	public Button acceptButton;
	public Text contextText, progressText, rewardText;

	private DataSheetBuilding.Param building;
	/// <summary>
	/// The lock object hidden when construction completes.
	/// </summary>
	private GameObject buildingLocked;

	private List<InMineral> requrieMinerals = new List<InMineral>();

	private CanvasGroup canvasGroup;
	private StringBuilder stringBuilder = new StringBuilder();

	private int buildingState;	//defaut = 0, complete = 1

	private void Start() {
		canvasGroup = GetComponent<CanvasGroup>();
		// Starts invisible and unclickable until ShowBuilder is called.
		canvasGroup.alpha = 0f;
		canvasGroup.blocksRaycasts = false;

		SoundManager.Instance.EfxEnviroment(EnviromentClip.NPC);

		// The banner is hidden here only when both inappBanner and ads are on, while
		// OnBackButtonClick shows it whenever ads are on.
		if(IAPManager.Instance.inappBanner && HudManager.Instance.IsAdsOn()) {
			AdmobManager.instance.HideBannerView();
		}
	}

	public void ShowBuilder(string builder, GameObject locked) {
		GameManager.isUIOpen = true;

		buildingLocked = locked;

		building = DataManager.Instance.GetBuildingData(builder);
		// Any stored value other than 0 or 1 leaves the texts and the accept button as they were
		// from the last showing.
		buildingState = PlayerPrefs.GetInt(building.Building, 0);

		if(buildingState == 0) {
			// Setting Length to 0 reuses the one StringBuilder. The translation key is the builder
			// name plus Progress or Complete.
			stringBuilder.Length = 0;
			stringBuilder.Append(builder);
			stringBuilder.Append("Progress");
			contextText.text = DataManager.Instance.GetTranslation(stringBuilder.ToString());
			progressText.gameObject.SetActive(true);

			//Required
			stringBuilder.Length = 0;

			requrieMinerals.Clear();
			// Each defined requirement is kept for payment and also appended to the reward text. A
			// " / " separator goes before the second and third entries. The first amount goes
			// through Services.GetCommaString, the later ones through ToString.
			if(building.Required1.CompareTo("UNDEFINED") != 0) {
				InMineral mineral1 = Services.GetInMineral(building.Required1);
				requrieMinerals.Add(mineral1);

				stringBuilder.Append(DataManager.Instance.GetTranslation(mineral1.mineralName));
				stringBuilder.Append(" +");
				stringBuilder.Append(Services.GetCommaString(mineral1.amount));
			}
			if(building.Required2.CompareTo("UNDEFINED") != 0) {
				InMineral mineral2 = Services.GetInMineral(building.Required2);
				requrieMinerals.Add(mineral2);

				stringBuilder.Append(" / ");
				stringBuilder.Append(DataManager.Instance.GetTranslation(mineral2.mineralName));
				stringBuilder.Append(" +");
				stringBuilder.Append(mineral2.amount.ToString());
			}
			if(building.Required3.CompareTo("UNDEFINED") != 0) {
				InMineral mineral3 = Services.GetInMineral(building.Required3);
				requrieMinerals.Add(mineral3);

				stringBuilder.Append(" / ");
				stringBuilder.Append(DataManager.Instance.GetTranslation(mineral3.mineralName));
				stringBuilder.Append(" +");
				stringBuilder.Append(mineral3.amount.ToString());
			}
			rewardText.text = stringBuilder.ToString();

			// Accept is enabled only when every requirement is met at the moment the panel opens.
			acceptButton.interactable = IsBuildingSatisfied();
		} else if(buildingState == 1) {
			acceptButton.interactable = true;
			progressText.gameObject.SetActive(false);

			stringBuilder.Length = 0;
			stringBuilder.Append(builder);
			stringBuilder.Append("Complete");

			contextText.text = DataManager.Instance.GetTranslation(stringBuilder.ToString());
		}

		canvasGroup.alpha = 1f;
		canvasGroup.blocksRaycasts = true;
	}

	private void Update() {
		if(Input.GetKeyDown(KeyCode.Escape)) {
			// Escape closes the panel only while it is visible.
			if(canvasGroup.alpha == 1) {
				OnBackButtonClick();
			}
		}
	}

	#region BUTON_CLICK
	public void OnBackButtonClick() {
		if(HudManager.Instance.IsAdsOn()) {
			AdmobManager.instance.ShowBannerView();
		}

		SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);

		canvasGroup.alpha = 0f;
		canvasGroup.blocksRaycasts = false;

		GameManager.isUIOpen = false;
	}

	public void OnCompleteButtonClick() {
		// buildingState is the value read by the last ShowBuilder call.
		if(buildingState == 0) {
			buildingLocked.SetActive(false);	//건물 활성화

			GameManager.Instance.ShowTranslationMessage("BuilingCompleted");

			//필요 자원 차감
			for(int i=0;i<requrieMinerals.Count;i++) {
				// Coin requirements are paid with UseCoin, and anything else with UseItem on the
				// named item.
				if(requrieMinerals[i].mineralName.CompareTo("Coin") == 0) {
					GameManager.Instance.UseCoin(requrieMinerals[i].amount);
				} else {
					GameManager.Instance.UseItem(DataManager.Instance.GetItemData(requrieMinerals[i].mineralName), requrieMinerals[i].amount);
				}
			}
			//건물 완성
			PlayerPrefs.SetInt(building.Building, 1);

			DataManager.Instance.SavePlayerData();
			DataManager.Instance.SaveItemData();

			OnBackButtonClick();
		} else if(buildingState == 1) {
			// Closes the dialog first, then opens the service matching the building name. A name
			// with no match just closes.
			OnBackButtonClick();

			if(building.Building.CompareTo("GuestHouse") == 0) {
				DataManager.Instance.craftMode = ItemCategory.MINERAL;
				DataManager.Instance.craftGunType = false;
				GameManager.Instance.OpenCraftPanel(true);
			} else if(building.Building.CompareTo("MinerBank") == 0) {
				PanelController.Instance.LoadScene("UIBankPanel");
			} else if(building.Building.CompareTo("SpaceCraftCenter") == 0) {
				PanelController.Instance.LoadScene("UISpaceCraftPanel");
			} else if(building.Building.CompareTo("ChangeCharacterCenter") == 0) {
				PanelController.Instance.LoadScene("UIResetCharacterPanel");
			} else if(building.Building.CompareTo("MineralStockMarket") == 0) {
				FindObjectOfType<MineralMarketPanel>().ShowMineralMarketPanel();
			} else if(building.Building.CompareTo("TaxiEngineer") == 0) {
				PanelController.Instance.LoadScene("UITaxiEngineer");
			} else if(building.Building.CompareTo("MedicalCenter") == 0 && DataManager.Instance.GetItemData("SaveTheEarth").amount == 0) {
				FindObjectOfType<MedicalCenterPanel>().ShowMedicalCenter();
			}
		}
	}
	#endregion

	//필요 자원 확인
	private bool IsBuildingSatisfied() {
		// Returns false at the first requirement that falls short; an empty list counts as
		// satisfied.
		for(int i=0;i<requrieMinerals.Count;i++) {
			if(requrieMinerals[i].mineralName.CompareTo("Coin") == 0) {
				if(DataManager.Instance.playerData.coin < requrieMinerals[i].amount) {
					return false;
				}
			} else {
				ItemData mineral = DataManager.Instance.GetItemData(requrieMinerals[i].mineralName);
				if(mineral.amount < requrieMinerals[i].amount) {
					return false;
				}
			}
		}
		return true;
	}
}
