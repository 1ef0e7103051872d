/*
 * Drives the pet menu: a grid of slots built from the first sheet of pet data, a detail view for
 * one unlocked pet, an upgrade view and a reward popup. Every handler shares the selected sheet
 * row (param), its level and viewMode. RefreshPetDetailViewer loads level, so it must run before
 * the upgrade texts or the upgrade check use it. Party changes go through PetManager. An upgrade
 * spends coin and a mineral item and then rolls for success. The reward grants experience per
 * elapsed hour for each pet at level 9.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PetPanel : MonoBehaviour
{

    public RectTransform scrollViewTransform;
    public GameObject slotPetPrefab;

    [HeaderAttribute("Viewer")]
    public GameObject petViewer;
    public GameObject detailViewer;
    public GameObject upgradeViewer;

    [HeaderAttribute("Attributes")]
    public Image petImage;
    public Text aliasText;
    public Text partyText;
    public Text levelText;
    public GameObject attr1Obj;
    public GameObject attr2Obj;
    public GameObject attr3Obj;
    public GameObject attr4Obj;
    public Text attr1AliasText;
    public Text attr2AliasText;
    public Text attr3AliasText;
    public Text attr4AliasText;
    public Text attr1ValueText;
    public Text attr2ValueText;
    public Text attr3ValueText;
    public Text attr4ValueText;

    [HeaderAttribute("Buttons")]
    public Text button1Text;
    public Text button2Text;

    [HeaderAttribute("Upgrading")]
    public Text progressing;
    public Image progressingImage;

    [HeaderAttribute("Rewards")]
    public GameObject rewardViewer;
    public Text maxLvPetsText;
    public Text timeBonusText;
    public Text totalExpRewardsText;
    /// <summary>
    /// Whole hours since the last claimed reward, truncated when computed.
    /// </summary>
    double elapsedHours;
    /// <summary>
    /// Set by OnRewardButtonClick and paid out as is by OnRewardAcceptButtonClick, so the popup has
    /// to be opened before a reward can be accepted.
    /// </summary>
    double totalExpRewards;

    public Text coinAmountText;

    /// <summary>
    /// Sheet row of the pet last opened from a slot; the view and button handlers all read it.
    /// </summary>
    DataSheetPet.Param param;
    /// <summary>
    /// Level of param, read from PlayerPrefs in RefreshPetDetailViewer and raised by OnUpgrading,
    /// which caps it at 9.
    /// </summary>
    int level;
    /// <summary>
    /// NONE is the slot list, and DETAIL_VIEW and UPGRADE_VIEW are the two pet views; Escape and
    /// both bottom buttons branch on it.
    /// </summary>
    PetViewerMode viewMode;
    /// <summary>
    /// Reused for the time text, so each opening of the reward popup clears and refills the same
    /// buffer.
    /// </summary>
    System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();


    void Start()
    {
        viewMode = PetViewerMode.NONE;
        LoadPets();
    }


    void Update()
    {
        // Escape closes the top layer first: the reward popup if it is shown, otherwise the whole
        // panel from the list, otherwise one view step back.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (rewardViewer.activeSelf)
            {
                OnRewardCancelButtonClick();
            }
            else if (viewMode == PetViewerMode.NONE)
            {
                OnBackButtonClick();
            }
            else
            {
                OnTopCancelButtonClick();
            }
        }

    }

    // 패널에 로컬 DB를 연동해서 슬롯 쌓기
    public void ShowPetPanel()
    {
        // Pauses the game and marks a UI as open; OnBackButtonClick clears both flags again.
        GameManager.isPaused = true;
        GameManager.isUIOpen = true;
        if (HudManager.Instance.IsAdsOn())
        {
            AdmobManager.instance.HideBannerView();
        }

        coinAmountText.text = Services.GetCommaString(DataManager.Instance.playerData.coin);

        // viewer 오프.
        viewMode = PetViewerMode.NONE;
        if (petViewer.activeSelf)
        {
            petViewer.SetActive(false);
        }
        if (upgradeViewer.activeSelf)
        {
            upgradeViewer.SetActive(false);
        }
        if (detailViewer.activeSelf)
        {
            detailViewer.SetActive(false);
        }
        if (rewardViewer.activeSelf)
        {
            rewardViewer.SetActive(false);
        }

        // The slots already exist from Start, so opening the panel only rewrites their contents.
        RefreshPets();
    }

    // 펫 리스트(스크롤) 초기화.
    void LoadPets()
    {
        // Runs once from Start and adds one slot per row of the first pet sheet. Every slot button
        // shares one listener, which finds the clicked slot through the event system's current
        // selection.
        int petCount = DataManager.Instance.sheetPet.sheets[0].list.Count;
        for (int i = 0; i < petCount; i++)
        {
            GameObject slot = Instantiate(slotPetPrefab, scrollViewTransform);
            slot.GetComponent<SlotPet>().SetSlotAttr(DataManager.Instance.sheetPet.sheets[0].list[i]);
            slot.GetComponent<Button>().onClick.AddListener(OnSlotClickEventListener);
        }

        ResizingScrollViewer(petCount);
    }

    // 펫 리스트 리프레쉬.
    void RefreshPets()
    {
        int slotCount = scrollViewTransform.childCount;
        for (int i = 0; i < slotCount; i++)
        {
            // Child i shows list row i, which holds as long as LoadPets added the slots in list
            // order and no other children sit under scrollViewTransform.
            SlotPet slotPet = scrollViewTransform.GetChild(i).GetComponent<SlotPet>();
            slotPet.SetSlotAttr(DataManager.Instance.sheetPet.sheets[0].list[i]);
        }
    }

    // 스크롤 뷰어 리사이즈.
    private void ResizingScrollViewer(int childCount)
    {
        // 아이템 테이블 크기 조절.
        scrollViewTransform.GetComponent<GridLayoutGroup>().constraint = GridLayoutGroup.Constraint.FixedColumnCount;
        // Six columns, 300 per row, 15 between rows and 20 padding, with a minimum of 680. For 13
        // pets: rows = (13 + 5) / 6 = 3 and height = 900 + 30 + 20 = 950. For 6 pets one row gives
        // 320, which is raised to 680.
        scrollViewTransform.GetComponent<GridLayoutGroup>().constraintCount = 6;
        int rowCount = (childCount + 5) / 6;
        int deltaHeight = (rowCount * 300) + ((rowCount - 1) * 15) + 20;
        if (deltaHeight < 680)
        {
            deltaHeight = 680;
        }

        scrollViewTransform.sizeDelta = new Vector2(scrollViewTransform.sizeDelta.x, deltaHeight);
    }

    // 패널 불러오기 취소 버튼 클릭.
    public void OnBackButtonClick()
    {
        if (upgradeViewer.activeSelf) // 강화 진행 중에는 닫지 않음.
        {
            return;
        }
        // Restores the pause and UI flags that ShowPetPanel set.
        GameManager.isPaused = false;
        GameManager.isUIOpen = false;
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);
        upgradeViewer.SetActive(false);
        detailViewer.SetActive(false);
        petViewer.SetActive(false);
        gameObject.SetActive(false);
    }


    #region Slot

    // 슬롯이 클릭되었을때, 디테일 뷰로 이동.
    public void OnSlotClickEventListener()
    {
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK_POP);
        // The sender is read from the current selection because the shared listener takes no
        // argument.
        GameObject selected = EventSystem.current.currentSelectedGameObject;
        if (selected)
        {
            SlotPet slotPet = selected.GetComponent<SlotPet>();
            param = slotPet.param;

            // The kill count is stored under the pet's plain name, and the pet opens only once
            // that count reaches param.Hire.
            int hunted = PlayerPrefs.GetInt(param.Name, 0);
            if (hunted >= param.Hire)
            {
                // Loads level and the stat texts before the views are shown.
                RefreshPetDetailViewer();

                if (PetManager.Instance.IsSamePet(slotPet.param.Name))
                {
                    button1Text.text = DataManager.Instance.GetTranslation("UnsetParty");
                    button1Text.color = Color.red;
                }
                else
                {
                    button1Text.text = DataManager.Instance.GetTranslation("SetParty");
                    button1Text.color = Color.green;
                }

                button2Text.text = DataManager.Instance.GetTranslation("Upgrade");
                button2Text.color = new Color(1, 0.8f, 0, 1);

                viewMode = PetViewerMode.DETAIL_VIEW;
                detailViewer.SetActive(true);
                upgradeViewer.SetActive(false);
                petViewer.SetActive(true);
            }
            else
            {
                GameManager.Instance.ShowTranslationMessage("NeedToKillMoreMonsters");
            }
        }
    }


    // 디테일뷰 리프레쉬.
    private void RefreshPetDetailViewer()
    {
        // Level is saved under the pet name plus "Level" and defaults to 1; level 9 or higher is
        // labelled as the maximum.
        level = PlayerPrefs.GetInt(param.Name + "Level", 1);
        levelText.text = "Lv. " + level.ToString() + (level >= 9 ? " (MAX)" : string.Empty);
        partyText.text = PetManager.Instance.IsParty(param.Name) ? "<" + DataManager.Instance.GetTranslation("Party") + ">" : string.Empty;
        aliasText.text = DataManager.Instance.GetTranslation(param.Name);
        petImage.sprite = PetManager.Instance.GetPetImage(param.Name);

        // Attack and MissileAttack fill the same four rows and differ only in the type label. Heal
        // hides the fourth row. Any other Skill leaves the rows from the previous view unchanged.
        if (param.Skill.CompareTo("Attack") == 0)
        {
            attr1AliasText.text = DataManager.Instance.GetTranslation("Type");
            attr2AliasText.text = DataManager.Instance.GetTranslation("Power");
            attr3AliasText.text = DataManager.Instance.GetTranslation("Range");
            attr4AliasText.text = DataManager.Instance.GetTranslation("Rate");
            attr1ValueText.text = DataManager.Instance.GetTranslation("Attacker");
            // Power is the base plus the per-level increase: Value 10, Increase 2 and level 3 give
            // 16.
            attr2ValueText.text = (param.Value + (param.Increase * level)).ToString() + " (x" + param.Target.ToString() + ")";
            attr3ValueText.text = param.Range.ToString() + " m";
            attr4ValueText.text = param.Rate.ToString("N1") + " s";

            attr1Obj.SetActive(true);
            attr2Obj.SetActive(true);
            attr3Obj.SetActive(true);
            attr4Obj.SetActive(true);
        }
        else if (param.Skill.CompareTo("MissileAttack") == 0)
        {
            attr1AliasText.text = DataManager.Instance.GetTranslation("Type");
            attr2AliasText.text = DataManager.Instance.GetTranslation("Power");
            attr3AliasText.text = DataManager.Instance.GetTranslation("Range");
            attr4AliasText.text = DataManager.Instance.GetTranslation("Rate");
            attr1ValueText.text = DataManager.Instance.GetTranslation("MissileAttacker");
            attr2ValueText.text = (param.Value + (param.Increase * level)).ToString() + " (x" + param.Target.ToString() + ")";
            attr3ValueText.text = param.Range.ToString() + " m";
            attr4ValueText.text = param.Rate.ToString("N1") + " s";

            attr1Obj.SetActive(true);
            attr2Obj.SetActive(true);
            attr3Obj.SetActive(true);
            attr4Obj.SetActive(true);
        }
        else if (param.Skill.CompareTo("Heal") == 0)
        {
            attr1AliasText.text = DataManager.Instance.GetTranslation("Type");
            attr2AliasText.text = DataManager.Instance.GetTranslation("HealAmount");
            attr3AliasText.text = DataManager.Instance.GetTranslation("HealRate");
            attr1ValueText.text = DataManager.Instance.GetTranslation("Healer");
            attr2ValueText.text = (param.Value + (param.Increase * level)).ToString();
            attr3ValueText.text = param.Rate.ToString() + " s";

            attr1Obj.SetActive(true);
            attr2Obj.SetActive(true);
            attr3Obj.SetActive(true);
            attr4Obj.SetActive(false);
        }
    }

    // 펫 강화뷰 리프레쉬.
    private void RefreshPetUpgradeViewer()
    {
        // Shows the cost of the next level, using the level loaded by RefreshPetDetailViewer.
        attr1AliasText.text = DataManager.Instance.GetTranslation("UpgradeStat");
        attr2AliasText.text = DataManager.Instance.GetTranslation("LevelUpPrice");
        attr3AliasText.text = DataManager.Instance.GetTranslation("InMinerals");
        attr4AliasText.text = DataManager.Instance.GetTranslation("Percent");
        attr1ValueText.text = "+" + param.Increase.ToString();
        // Coin and mineral costs scale linearly with level: RequiredCoin 100 at level 3 costs 300.
        attr2ValueText.text = (param.RequiredCoin * level).ToString();
        InMineral inMineral = Services.GetInMineral(param.RequiredMineral);
        attr3ValueText.text = DataManager.Instance.GetTranslation(inMineral.mineralName) + " (" + (inMineral.amount * level).ToString() + ")";
        // The success chance is 110 minus 10 per level: 100% at level 1 and 30% at level 8.
        attr4ValueText.text = (110 - (level * 10)).ToString() + "%";

        attr1Obj.SetActive(true);
        attr2Obj.SetActive(true);
        attr3Obj.SetActive(true);
        attr4Obj.SetActive(true);
    }

    #endregion

    #region Viewer Button

    // 오른쪽 버튼 ( 파티 세팅 / 업그레이드 확인 ) ( 디테일뷰 / 강화뷰 ).
    public void OnAcceptButtonClick()
    {
        if (viewMode == PetViewerMode.NONE)
        {
            viewMode = PetViewerMode.DETAIL_VIEW; // 스크롤 클릭 이벤트리스터가 빠르게 동작 하여 예외처리.
        }

        // In DETAIL_VIEW this toggles the party pet; in UPGRADE_VIEW it attempts a level-up.
        if (viewMode == PetViewerMode.DETAIL_VIEW)
        {
            if (PetManager.Instance.IsParty()) // 펫이 이미 파티에 세팅.
            {
                if (PetManager.Instance.IsSamePet(param.Name))
                {
                    PetManager.Instance.DestroyPet();
                    button1Text.text = DataManager.Instance.GetTranslation("SetParty");
                    button1Text.color = Color.green;
                    GameManager.Instance.ShowTranslationMessage("UnsetPartyActivated");
                }
                else
                {
                    // CreatePet removes the current pet first, so picking another pet swaps it in.
                    PetManager.Instance.CreatePet(param.Name);
                    button1Text.text = DataManager.Instance.GetTranslation("UnsetParty");
                    button1Text.color = Color.red;
                    GameManager.Instance.ShowTranslationMessage("SetPartyActivated");
                }
            }
            else // 펫이 파티에 세팅 되어 있지 않음.
            {
                PetManager.Instance.CreatePet(param.Name);
                button1Text.text = DataManager.Instance.GetTranslation("UnsetParty");
                button1Text.color = Color.red;
                GameManager.Instance.ShowTranslationMessage("SetPartyActivated");
            }
            // Redraws the view so the party tag reflects the change.
            RefreshPetDetailViewer();
        }
        else if (viewMode == PetViewerMode.UPGRADE_VIEW)
        {
            // 레벨업 확인.
            InMineral inMineral = Services.GetInMineral(param.RequiredMineral);
            // The checks run in this order: level cap, then coin, then mineral amount, each
            // against the cost at the current level.
            if (9 <= level)
            {
                GameManager.Instance.ShowTranslationMessage("LimitMaxUpgrade");
            }
            else if (DataManager.Instance.playerData.coin < param.RequiredCoin * level)
            {
                GameManager.Instance.ShowTranslationMessage("NotEnoughCoin");
            }
            else if (DataManager.Instance.GetItemData(inMineral.mineralName).amount < inMineral.amount * level)
            {
                GameManager.Instance.ShowTranslationMessage("NotEnoughPetFood");
            }
            else
            {
                // Payment is taken and saved before the roll, so a failed upgrade still costs the
                // coin and the mineral.
                GameManager.Instance.UseCoin(param.RequiredCoin * level);
                GameManager.Instance.UseItem(DataManager.Instance.GetItemData(inMineral.mineralName), inMineral.amount * level);
                coinAmountText.text = Services.GetCommaString(DataManager.Instance.playerData.coin);
                PlayerPrefs.Save();

                // Started by name, matching the OnUpgrading coroutine below.
                StartCoroutine("OnUpgrading");
            }
        }
    }

    // 진행 바 코루틴.
    IEnumerator OnUpgrading()
    {
        // Keeps the progress view shown until the roll is made; while it is active,
        // OnBackButtonClick refuses to close the panel.
        detailViewer.SetActive(false);
        upgradeViewer.SetActive(true);
        int loop = 0;
        // Counts from 0 through 100, which is 101 steps, each waiting at least 0.01 s, so the bar
        // takes about a second or longer depending on frame rate.
        while (loop <= 100)
        {
            progressing.text = loop.ToString();
            progressingImage.fillAmount = loop / 100f;
            loop++;
            yield return new WaitForSeconds(0.01f);
        }

        // Integer Random.Range returns 0 to 99. At level 1 every roll is under 100 and passes; at
        // level 8 only rolls 0 to 29 pass.
        if (Random.Range(0, 100) < 110 - (level * 10))
        {
            level++;
            if (9 < level) level = 9;
            // Saved immediately, so the new level survives even if the panel closes.
            PlayerPrefs.SetInt(param.Name + "Level", level);
            PlayerPrefs.Save();
            levelText.text = "Lv. " + level.ToString() + (level >= 9 ? " (MAX)" : string.Empty);
            GameManager.Instance.ShowTranslationMessage("PetUpgradeSuccess", Color.green);
            if (viewMode == PetViewerMode.UPGRADE_VIEW)
            {
                RefreshPetUpgradeViewer();
            }
            else if (viewMode == PetViewerMode.DETAIL_VIEW)
            {
                RefreshPetDetailViewer();
            }
        }
        else
        {
            GameManager.Instance.ShowTranslationMessage("PetUpgradeFail", Color.red);
        }

        // Runs after both success and failure and brings the detail panel back, while viewMode
        // keeps its current value.
        detailViewer.SetActive(true);
        upgradeViewer.SetActive(false);
    }


    // 왼쪽 버튼 ( 강화 / 취소 ) ( 디테일뷰 / 리스트뷰 ).
    public void OnCancelButtonClick()
    {
        // Does nothing in NONE; otherwise it switches between the detail and upgrade views and
        // relabels both buttons to match.
        if (viewMode == PetViewerMode.DETAIL_VIEW)
        {
            viewMode = PetViewerMode.UPGRADE_VIEW;
            RefreshPetUpgradeViewer();

            button1Text.text = DataManager.Instance.GetTranslation("PetEnchant");
            button1Text.color = Color.green;
            button2Text.text = DataManager.Instance.GetTranslation("Cancel");
            button2Text.color = new Color(0.9f, 0.9f, 0.9f, 1);
        }
        else if (viewMode == PetViewerMode.UPGRADE_VIEW)
        {
            viewMode = PetViewerMode.DETAIL_VIEW;
            RefreshPetDetailViewer();
            if (PetManager.Instance.IsSamePet(param.Name))
            {
                button1Text.text = DataManager.Instance.GetTranslation("UnsetParty");
                button1Text.color = Color.red;
            }
            else
            {
                button1Text.text = DataManager.Instance.GetTranslation("SetParty");
                button1Text.color = Color.green;
            }

            button2Text.text = DataManager.Instance.GetTranslation("Upgrade");
            button2Text.color = new Color(1, 0.8f, 0, 1);
        }
    }

    // 상단 뒤로가기 ( 디테일뷰 / 강화뷰 / 리스트뷰 ).
    public void OnTopCancelButtonClick()
    {
        // From the detail view it returns to the list and refreshes the slots so level and party
        // changes show; from the upgrade view it does the same as the left button.
        if (viewMode == PetViewerMode.DETAIL_VIEW)
        {
            viewMode = PetViewerMode.NONE;
            petViewer.SetActive(false);
            RefreshPets();
        }
        else if (viewMode == PetViewerMode.UPGRADE_VIEW)
        {
            viewMode = PetViewerMode.DETAIL_VIEW;
            RefreshPetDetailViewer();
            if (PetManager.Instance.IsSamePet(param.Name))
            {
                button1Text.text = DataManager.Instance.GetTranslation("UnsetParty");
                button1Text.color = Color.red;
            }
            else
            {
                button1Text.text = DataManager.Instance.GetTranslation("SetParty");
                button1Text.color = Color.green;
            }

            button2Text.text = DataManager.Instance.GetTranslation("Upgrade");
            button2Text.color = new Color(1, 0.8f, 0, 1);
        }
    }

    #endregion

    // 보상 하기.
    public void OnRewardButtonClick()
    {
        // Counts the pets at level 9 or above across the whole sheet, whether or not they are
        // unlocked.
        int maxLevelPets = 0;
        int count = DataManager.Instance.sheetPet.sheets[0].list.Count;
        for (int i = 0; i < count; i++)
        {
            if (9 <= PlayerPrefs.GetInt(DataManager.Instance.sheetPet.sheets[0].list[i].Name + "Level", 1))
            {
                maxLevelPets++;
            }
        }
        maxLvPetsText.text = maxLevelPets.ToString();

        System.TimeSpan elapsedTime = new System.TimeSpan(GetElapsedTime());
        // Hours are truncated, so 7 h 40 min counts as 7.
        elapsedHours = (int)elapsedTime.TotalHours;
        stringBuilder.Length = 0;
        stringBuilder.Append(elapsedHours.ToString("N0"));
        stringBuilder.Append(DataManager.Instance.GetTranslation("Hour"));
        stringBuilder.Append(" (");
        stringBuilder.Append((int)elapsedTime.TotalHours);
        stringBuilder.Append(":");
        // Minutes and seconds are appended without zero padding, so 7 h 5 min 3 s shows as 7:5:3.
        stringBuilder.Append(elapsedTime.Minutes);
        stringBuilder.Append(":");
        stringBuilder.Append(elapsedTime.Seconds);
        stringBuilder.Append(")");
        timeBonusText.text = stringBuilder.ToString();

        // For 2 max-level pets and 7 hours: 2 * 5 * 7 = 70 experience.
        totalExpRewards = maxLevelPets * 5 * elapsedHours;
        totalExpRewardsText.text = totalExpRewards.ToString("N0");

        rewardViewer.SetActive(true);
    }

    // 보상 받기.
    public void OnRewardAcceptButtonClick()
    {
        if (totalExpRewards > 0)
        {
            // Resetting the stamp to now discards the leftover partial hour. A zero reward skips
            // this branch and keeps the old stamp, so time keeps adding up.
            PlayerPrefs.SetString("PetExpRewardTime", System.DateTime.Now.Ticks.ToString());
            GameManager.Instance.GainExp((int)totalExpRewards);
            rewardViewer.SetActive(false);
            PlayerPrefs.Save();
        }
        else
        {
            GameManager.Instance.ShowTranslationMessage("PetsPresentNotReady");
        }
    }

    // 보상 취소.
    public void OnRewardCancelButtonClick()
    {
        // Only hides the popup; the stored reward time stays unchanged.
        rewardViewer.SetActive(false);
    }

    // 경과 시간 확인.
    long GetElapsedTime()
    {
        // Returns the ticks (100 ns units) since the stored reward time. The first call stores
        // now, so it returns about zero.
        string rewardTime = PlayerPrefs.GetString("PetExpRewardTime", string.Empty);
        if (rewardTime.Length == 0)
        {
            PlayerPrefs.SetString("PetExpRewardTime", System.DateTime.Now.Ticks.ToString());
            rewardTime = System.DateTime.Now.Ticks.ToString();
        }

        long rewardTicks = System.DateTime.Now.Ticks;
        // An unparsable stored value is treated as now, which gives an elapsed time of zero.
        if (!long.TryParse(rewardTime, out rewardTicks))
        {
            rewardTicks = System.DateTime.Now.Ticks;
        }

        return System.DateTime.Now.Ticks - rewardTicks;
    }
}
