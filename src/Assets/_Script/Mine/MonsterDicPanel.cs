/*
 * Shows a scrollable grid with one image slot for each enemy prefab, and a detail panel for the
 * slot the player clicks. Each slot stores its enemy's name in a MineralDic component. The click
 * handler reads that name back from the EventSystem's selected object, then fills the stats,
 * rewards and appearance locations from DataManager. The location texts are collected into the
 * shared locations list and stringBuilder, so RefreshLocationViewer and GetEnemyLocationInMine
 * must run in the order RefreshLocationViewer calls them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Text;

public class MonsterDicPanel : MonoBehaviour
{
    public RectTransform scrollViewTransform;
    public GameObject detailViewPanel;
    public Transform outputMinerals;

    public GameObject monsterImagePrefab;

    // 몬스터 세부-상세 보기
    public Image monsterImg;
    public Text monsterText;
    public Text levelText;
    public Text powerText;
    public Text defenceText;
    public Text weaponText;
    public Text monsterLocationText;

    private DataSheetEnemy.Param monsterParam;
    private List<string> locations = new List<string>();
    /// <summary>
    /// Reused for every text built here; each user resets Length to 0 before appending.
    /// </summary>
    private StringBuilder stringBuilder = new StringBuilder();
    private MonsterNameComparaer comparaer = new MonsterNameComparaer();

    void Start()
    {
        detailViewPanel.SetActive(false);
        LoadMonsterDictionary();
    }

    // 몬스터 사전 전용창을 닫음
    public void OnCloseButtonClick()
    {
        gameObject.SetActive(false);
    }

    // 몬스터 세부 정보 보기창 닫기
    public void OnDetailViewCloseButtonClick()
    {
        detailViewPanel.SetActive(false);
    }

    /// <summary>
    /// Called once from Start, so slots are built only the first time the panel starts.
    /// </summary>
    private void LoadMonsterDictionary()
    {
        List<string> enemyNames = new List<string>();
        int size = DataManager.Instance.enemyPrefabs.Length;

        for (int i = 0; i < size; i++)
        {
            enemyNames.Add(DataManager.Instance.enemyPrefabs[i].name);
        }

        for (int i = 0; i < enemyNames.Count; i++)
        {
            GameObject slot = Instantiate(monsterImagePrefab, scrollViewTransform);
            // The index is looked up again by name, so a prefab whose name maps to a different
            // index gets that prefab's image.
            int idx = DataManager.Instance.GetEnemyPrefabIdx(enemyNames[i]);
            Enemy enemy = DataManager.Instance.enemyPrefabs[idx];
            
            slot.GetComponent<Image>().sprite = enemy.enemyImage;
            // The MineralDic component is used only to carry the enemy name and its translated
            // alias on the slot.
            slot.GetComponent<MineralDic>().mineralName = enemyNames[i];
            slot.GetComponent<MineralDic>().SetMineralAlias(DataManager.Instance.GetTranslation(enemyNames[i]));
            // All slots share one listener; it finds out which slot was clicked from the
            // EventSystem.
            slot.GetComponent<Button>().onClick.AddListener(OnMonsterClickEventListener);
        }

        // 아이템 세트에 따라 스크롤뷰 크기 재지정 - 자동 재지정
        int scrollViewSize = (scrollViewTransform.childCount + 6) / 7; // 한행에 7개씩 배치하므로 7로 나눈다.

        // The row count rounds up for seven slots per row. Example: 15 slots give (15 + 6) / 7 = 3
        // rows, 660 units; 30 slots give 5 rows, 1100 units. Heights under three rows are raised
        // to 660, and with no slots the size is left unchanged.
        if (scrollViewSize > 0)
        {
            int viewHeight = scrollViewSize * 220; // 한행의 세로 길이 220
            if (viewHeight < 660)
                viewHeight = 660;

            scrollViewTransform.sizeDelta = new Vector2(scrollViewTransform.sizeDelta.x, viewHeight);
        }
    }

    // 각 몬스터 이미지 클릭시 발생 이벤트 - 자식은 몬스터와 매칭됨
    public void OnMonsterClickEventListener()
    {
        // 클릭 버튼 사운드
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK_POP);

        // A null selection, such as a click that left nothing selected, skips the whole detail
        // update.
        GameObject selectedGameObject = EventSystem.current.currentSelectedGameObject;

        if (selectedGameObject)
        {
            string idName = selectedGameObject.GetComponent<MineralDic>().mineralName;
            int idx = DataManager.Instance.GetEnemyPrefabIdx(idName);
            Enemy enemy = DataManager.Instance.enemyPrefabs[idx];

            // 몬스터 스프라이트 띄우기
            monsterImg.sprite = enemy.enemyImage;
            // 몬스터 파라미터 맵핑
            monsterParam = DataManager.Instance.GetEnemyData(idName);

            // 몬스터 세부 내용
            monsterText.text = DataManager.Instance.GetTranslation(idName);
            levelText.text = monsterParam.Level.ToString("N0");
            powerText.text = monsterParam.Power.ToString("N0");
            defenceText.text = monsterParam.Defence.ToString("N0");
            // Only the exact string "Melee" counts as the sword type; any other value shows the
            // gun type.
            weaponText.text = (monsterParam.Weapon.CompareTo("Melee") == 0) ? DataManager.Instance.GetTranslation("WeaponSwordType") : DataManager.Instance.GetTranslation("WeaponGunType");

            RefreshRewardViewer();
            RefreshLocationViewer(idName);

            // 몬스터 상세 정보창 활성화
            detailViewPanel.SetActive(true);
        }
    }

    // 몬스터 공개 보상 정보 보기
    private void RefreshRewardViewer()
    {
        // Empty reward slots marked "UNDEFINED" are skipped, so later rewards move forward. If
        // only Reward1 and Reward3 are set, they fill display slots 0 and 1.
        List<RewardItem> rewardItemList = new List<RewardItem>();

        if(monsterParam.Reward1.CompareTo("UNDEFINED") != 0)
        {
            rewardItemList.Add(Services.GetRewardItem(monsterParam.Reward1));
        }
        if (monsterParam.Reward2.CompareTo("UNDEFINED") != 0)
        {
            rewardItemList.Add(Services.GetRewardItem(monsterParam.Reward2));
        }
        if (monsterParam.Reward3.CompareTo("UNDEFINED") != 0)
        {
            rewardItemList.Add(Services.GetRewardItem(monsterParam.Reward3));
        }
        if (monsterParam.Reward4.CompareTo("UNDEFINED") != 0)
        {
            rewardItemList.Add(Services.GetRewardItem(monsterParam.Reward4));
        }
        if (monsterParam.Reward5.CompareTo("UNDEFINED") != 0)
        {
            rewardItemList.Add(Services.GetRewardItem(monsterParam.Reward5));
        }

        // Needs at least five children under outputMinerals, each with an Image as child 0 and a
        // Text as child 1.
        for (int i = 0; i < 5; i++)
        {
            Image img = outputMinerals.GetChild(i).GetChild(0).GetComponent<Image>();
            Text txt = outputMinerals.GetChild(i).GetChild(1).GetComponent<Text>();

            if (i < rewardItemList.Count)
            {
                ItemData itemData = DataManager.Instance.GetItemData(rewardItemList[i].itemName);

                img.gameObject.SetActive(true);
                img.sprite = itemData.image;

                // The amount is shown only for guaranteed drops; any chance other than 100 shows
                // "?".
                if (rewardItemList[i].chance != 100)
                {
                    txt.text = "?";
                }
                else
                {
                    txt.text = rewardItemList[i].reward.ToString();
                }
            }
            else
            {
                img.gameObject.SetActive(false);
                txt.text = string.Empty;
            }
        }
    }

    // 몬스터 출현 장소 보기
    private void RefreshLocationViewer(string enemyName)
    {
        // Cleared first, so if no location matches, the text stays empty.
        locations.Clear();
        monsterLocationText.text = string.Empty;

        // 보물섬에서 출현여부 확인
        int size = DataManager.Instance.sheetField.sheets[0].list.Count;

        // Field entries are stored under their translated names; a name already present is not
        // added twice.
        for (int i = 0; i < size; i ++)
        {
            string[] monsters = DataManager.Instance.sheetField.sheets[0].list[i].Enemies.Split(' ');

            for (int j = 0; j < monsters.Length; j++)
            {
                if (monsters[j].CompareTo(enemyName) == 0)
                {
                    string location = DataManager.Instance.GetTranslation(DataManager.Instance.sheetField.sheets[0].list[i].Name);

                    if (!locations.Contains(location))
                    {
                        locations.Add(location);
                    }
                }
            }
        }

        // Mines are searched in this order, which is also the order they appear in the text.
        GetEnemyLocationInMine(Gate.CENTRAL_ASIA_MINE, enemyName);
        GetEnemyLocationInMine(Gate.MAPIA_BUILDING, enemyName);
        GetEnemyLocationInMine(Gate.SIBERIA, enemyName);
        GetEnemyLocationInMine(Gate.EMPEROR_TOMB, enemyName);
        GetEnemyLocationInMine(Gate.TAJ_MAHAL, enemyName);
        GetEnemyLocationInMine(Gate.EIFFEL_TOWER, enemyName);
        GetEnemyLocationInMine(Gate.OIL_FIELD, enemyName);
        GetEnemyLocationInMine(Gate.PYRAMID, enemyName);
        GetEnemyLocationInMine(Gate.DIAMOND_MINE, enemyName);
        GetEnemyLocationInMine(Gate.GOLD_MINE, enemyName);
        GetEnemyLocationInMine(Gate.STEEL_MINE, enemyName);
        GetEnemyLocationInMine(Gate.NUCLEAR_PLANT, enemyName);
        GetEnemyLocationInMine(Gate.SMART_COMPANY, enemyName);
        GetEnemyLocationInMine(Gate.CAR_FACTORY, enemyName);
        GetEnemyLocationInMine(Gate.NASA, enemyName);

        if (locations.Count > 0)
        {
            // Reset here because GetEnemyLocationInMine has already used the shared builder.
            stringBuilder.Length = 0;

            for (int i = 0; i < locations.Count; i++)
            {
                stringBuilder.Append(locations[i]);
                if (i != locations.Count - 1)
                {
                    stringBuilder.Append(", ");
                }
            }

            // The joined list ends with a newline; for example, two places give "A, B\n".
            stringBuilder.Append("\n");
            monsterLocationText.text = stringBuilder.ToString();
        }
    }

    /// <summary>
    /// Adds one "title floor" entry for each floor of the mine whose enemy list contains enemyName.
    /// </summary>
    private void GetEnemyLocationInMine(Gate mine, string enemyName)
    {
        string floorSuffix = DataManager.Instance.GetTranslation("Floor");
        int mineFloors = DataManager.Instance.GetMaxFloors(mine);
        string mineTitle = DataManager.Instance.GetTranslation(DataManager.Instance.GetSceneNameFromGate(mine));

        for (int i = 0; i < mineFloors; i++)
        {
            DataSheetMine.Param mineMap = DataManager.Instance.GetMineData(mine, i);
            string[] monsterList = mineMap.Enemies.Split(' ');

            for (int j = 0; j < monsterList.Length; j++)
            {
                if (monsterList[j].CompareTo(enemyName) == 0)
                {
                    stringBuilder.Length = 0;
                    stringBuilder.Append(mineTitle);
                    stringBuilder.Append(" ");
                    // Floors are stored from 0 but shown from 1; floor index 2 appears as the mine
                    // title, a space, then "3" followed by the translated floor suffix.
                    stringBuilder.Append((i + 1).ToString());
                    stringBuilder.Append(floorSuffix);
                    string location = stringBuilder.ToString();

                    // An enemy listed more than once on a floor builds the same string again; this
                    // check keeps one copy.
                    if (!locations.Contains(location))
                    {
                        locations.Add(location);
                    }
                }
            }
        }
    }
}
