/*
 * Central scene controller that spawns the chosen character, routes gains and losses of coin,
 * experience, HP and items into DataManager's player data, and queues feedback text for them.
 * Every Show* call fills a recycled template and pushes it onto a pending queue capped at ten. The
 * ActivateMessageScreen coroutine started in Awake shows one entry every 0.4 seconds on a rotating
 * pool of ten text objects, while damage numbers come from three more rotating pools of fifteen.
 * Escape presses are filtered in Update through the open-panel flags, and each Open* method
 * activates a panel object before asking its script to show itself. The static isUIOpen and
 * isSceneOpen flags are reset in Awake and also set by other scripts such as GameMath.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Cached on first access to Instance; stays null until then.
    /// </summary>
    private static GameManager instance = null;

    public static GameManager Instance
    {
        get
        {
            // Resolves the instance by finding the scene object named GameManager; if no such
            // object exists, Find returns null and the GetComponent call throws.
            if (instance == null)
            {
                instance = GameObject.Find("GameManager").GetComponent<GameManager>();
            }

            return instance;
        }
    }

    public GameObject[] players;
    public bool isChallengeMode;
    [HideInInspector]
    public GameObject playerObject;
    [HideInInspector]
    public Player player;
    /// <summary>
    /// Static, so they outlive this component; Awake resets them, and Update reads isSceneOpen and
    /// isUIOpen to decide whether Escape is ignored.
    /// </summary>
    public static bool isPaused;
    public static bool isUIOpen;
    public static bool isSceneOpen;

    public GameObject healthPotionPrefab;
    public GameObject minerDronePrefab; // 광부 드론
    /// <summary>
    /// Live drone instance, created by ActivateMinerDrone and destroyed by DeactiveMinerDrone.
    /// </summary>
    private GameObject minerDrone;

    public GameObject dragonPrefab; // 소환형 몬스터 드래곤
    private GameObject dragon;

    public ParticleSystem levelUpParticle;

    public MessageText fabMessageText;
    /// <summary>
    /// Ring of ten MessageText objects built in Awake; GetMessageText rotates through them, so the
    /// eleventh displayed message reuses the first object.
    /// </summary>
    private Queue<MessageText> queueMessageText;// 재활용 구현
    public class MessageTemplete
    {
        public Vector3 location;
        public string message;
        public Color textColor;
    }
    /// <summary>
    /// Ring of ten reusable templates. Because the pool size equals the pending-queue cap of ten,
    /// the template handed out is always the one given out ten calls earlier, which has either been
    /// shown already or is the head entry the cap is about to drop.
    /// </summary>
    private Queue<MessageTemplete> queueMessageTemplete;
    // 메세지 출력 대기 구현
    private Queue<MessageTemplete> messageQueue;
    public Transform messageHolder;
    [HideInInspector]
    public Transform originMsgHolder;
    public Transform floatingMessageHolder;

    public DamageText fabEnemyDamageText;
    public DamageText fabMineralDamageText;
    public DamageText fabPlayerDamageText;

    /// <summary>
    /// One rotating pool of fifteen per damage-text prefab, all parented under
    /// floatingMessageHolder.
    /// </summary>
    private Queue<DamageText> queueEnemyDamageText;
    private Queue<DamageText> queueMineralDamageText;
    private Queue<DamageText> queuePlayerDamageText;

    [Header("UI Panel")]
    public GameObject minerBagPanel;

    public GameObject unlimitedRevivalPanel;

    public GameObject marsMapPanelObject;
    public MarsMapPanel marsMapPanel;

    public GameObject worldMapPanelObject;
    public WorldMapPanel worldMapPanel;

    public GameObject bagPanelObject;
    public BagPanel bagPanel;

    public GameObject statPanelObject;
    public StatPanel statPanel;

    public GameObject minePanelObject;
    public MinePanel minePanel;

    public GameObject buyPanelObject;
    public BuyPanel buyPanel;

    public GameObject craftPanelObject;
    public CrafterPanel craftPanel;

    public GameObject meltingPanelObject;
    public MeltingPanel meltingPanel;

    public GameObject sellPanelObject;
    public SellPanel sellPanel;

    public GameObject trainStationPanelObject;
    public TrainStation trainStationPanel;

    public GameObject revivalPanelObject;
    public RevivalPanel revivalPanel;

    public GameObject factoryPanelObject;
    public FactoryPanel factoryPanel;

    public GameObject recyclePanelObject;
    public RecyclePanel recyclePanel;

    public GameObject factoryManagerObject;
    public FactoryManagerPanel factoryManagerPanel;

    public GameObject bossChestObject;
    public BossChestPanel bossChestPanel;

    public GameObject petPanelObject;
    public PetPanel petPanel;

    /// <summary>
    /// Cached 0.4-second wait reused on every coroutine iteration.
    /// </summary>
    WaitForSeconds waitNextMessage;

    /// <summary>
    /// Shared by every message-building method; each resets Length to 0 first, so a build must not
    /// be interrupted by another method that also uses it.
    /// </summary>
    StringBuilder stringBuilder = new StringBuilder();

    void Awake()
    {
        originMsgHolder = messageHolder;

        // The queue must exist before the coroutine starts, because StartCoroutine runs the body
        // up to its first yield at once, and that first pass reads messageQueue.Count.
        messageQueue = new Queue<MessageTemplete>();
        waitNextMessage = new WaitForSeconds(0.4f);
        StartCoroutine("ActivateMessageScreen");

        isChallengeMode = false;
        isUIOpen = false;
        isPaused = false;
        isSceneOpen = false;

        // The character type is cast to int and offset by one, so type value 1 picks players[0]; a
        // value of 0, or one above players.Length, throws IndexOutOfRangeException.
        playerObject = Instantiate(players[(int)DataManager.Instance.playerData.characterType - 1]);
        player = playerObject.GetComponent<Player>();

        queueMessageText = new Queue<MessageText>();

        // Ten message texts are created up front under messageHolder; nothing else adds to this
        // pool.
        for (int i = 0; i < 10; i++)
        {
            queueMessageText.Enqueue(Instantiate(fabMessageText, messageHolder));
        }

        queueMessageTemplete = new Queue<MessageTemplete>(10);

        for (int i = 0; i < 10; i++)
        {
            queueMessageTemplete.Enqueue(new MessageTemplete());
        }

        queueEnemyDamageText = new Queue<DamageText>(15);

        for (int i = 0; i < 15; i++)
        {
            queueEnemyDamageText.Enqueue(Instantiate(fabEnemyDamageText, floatingMessageHolder));
        }

        queueMineralDamageText = new Queue<DamageText>(15);

        for (int i = 0; i < 15; i++)
        {
            queueMineralDamageText.Enqueue(Instantiate(fabMineralDamageText, floatingMessageHolder));
        }

        queuePlayerDamageText = new Queue<DamageText>(15);

        for (int i = 0; i < 15; i++)
        {
            queuePlayerDamageText.Enqueue(Instantiate(fabPlayerDamageText, floatingMessageHolder));
        }
    }

    void Start()
    {
        // The daily stat reward check runs only when the everyday-stat purchase flag is set.
        if (IAPManager.Instance.inappEverydayStat)
        {
            InappEverydayStatReward();
        }
    }

    public DamageText GetPlayerDamageText()
    {
        // Round-robin: the object is dequeued and immediately requeued, so the pool never shrinks
        // and the sixteenth call returns the same object as the first, in whatever state it is.
        DamageText damageText = queuePlayerDamageText.Dequeue();
        queuePlayerDamageText.Enqueue(damageText);

        return damageText;
    }

    public DamageText GetEnemyDamageText()
    {
        DamageText damageText = queueEnemyDamageText.Dequeue();
        queueEnemyDamageText.Enqueue(damageText);

        return damageText;
    }

    public DamageText GetMineralDamageText()
    {
        DamageText damageText = queueMineralDamageText.Dequeue();
        queueMineralDamageText.Enqueue(damageText);

        return damageText;
    }

    /// <summary>
    /// Same rotation as the damage pools, over ten templates.
    /// </summary>
    MessageTemplete GetMessageTemplete()
    {
        MessageTemplete template = queueMessageTemplete.Dequeue();
        queueMessageTemplete.Enqueue(template);

        return template;
    }

    MessageText GetMessageText()
    {
        MessageText messageText = queueMessageText.Dequeue();
        queueMessageText.Enqueue(messageText);

        return messageText;
    }

    public void ActivatePlayer()
    {
        player.ActivatePlayer();
    }

    public void DeactivatePlayer()
    {
        player.DeactivatePlayer();
    }

    /// <summary>
    /// Subtracts the amount from the coin total, then announces it as head text, amount and tail
    /// text, e.g. 50 gives the LostCoinHead text, " 50 ", then the LostCoinTail text.
    /// </summary>
    public void LostCoin(int amount)
    {
        DataManager.Instance.playerData.coin -= amount;

        stringBuilder.Length = 0;
        stringBuilder.Append(DataManager.Instance.GetTranslation("LostCoinHead"));
        stringBuilder.Append(" ");
        stringBuilder.Append(amount.ToString());
        stringBuilder.Append(" ");
        stringBuilder.Append(DataManager.Instance.GetTranslation("LostCoinTail"));

        this.ShowMessage(stringBuilder.ToString());
    }

    /// <summary>
    /// With the video purchase flag set, HP is refilled to tMaxHp and the player revived at once;
    /// otherwise the revival panel opens.
    /// </summary>
    public void GameOver()
    {
        if (IAPManager.Instance.inappVideo)
        {
            DataManager.Instance.playerData.hp = DataManager.Instance.playerData.tMaxHp;
            player.RevivalPlayer();
        }
        else
        {
            OpenRevivalPanel();
        }
    }

    public void Update()
    {
        // Escape is handled in priority order: an open sub-scene swallows it, then an open text
        // box is advanced, then panel states decide.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (isSceneOpen)
            {
                return;
            }

            if (TextManager.isOpened)
            {
                TextManager.Instance.OnTextBoxClick();

                return;
            }

            // While the miner bag panel is up, the bag, stat, factory manager and unlimited
            // revival panels swallow Escape; otherwise an open dialog is cancelled, or the miner
            // panel is closed.
            if (minerBagPanel.activeSelf)
            {
                if (bagPanel.isBagOpened)
                {
                    return;
                }

                if (statPanel.isStatOpened)
                {
                    return;
                }

                if (factoryManagerPanel.isFactoryOpened)
                {
                    return;
                }

                if (unlimitedRevivalPanel.activeSelf)
                {
                    return;
                }
                if (DialogPanel.Instance.isOpened)
                {
                    DialogPanel.Instance.OnCancelButtonClick();
                } else
                {
                    HudManager.Instance.OnMinerCloseButtonClick();
                }
            }
            else
            {
                // Outside the miner bag, any of these open shop, station, mine or pet panels makes
                // Escape do nothing here.
                if (buyPanelObject.activeSelf)
                {
                    return;
                }

                if (craftPanelObject.activeSelf)
                {
                    return;
                }

                if (meltingPanelObject.activeSelf)
                {
                    return;
                }

                if (sellPanelObject.activeSelf)
                {
                    return;
                }

                if (revivalPanelObject.activeSelf)
                {
                    return;
                }

                if (trainStationPanelObject.activeSelf)
                {
                    return;
                }

                if (factoryPanelObject.activeSelf)
                {
                    return;
                }

                if (recyclePanelObject.activeSelf)
                {
                    return;
                }

                if (minePanelObject.activeSelf)
                {
                    return;
                }

                if (petPanelObject.activeSelf)
                {
                    return;
                }

                // An open dialog is cancelled before isUIOpen is checked, so Escape still
                // dismisses a dialog while other UI is flagged open.
                if (DialogPanel.Instance.isOpened)
                {
                    DialogPanel.Instance.OnCancelButtonClick();
                    return;
                }

                if (isUIOpen)
                {
                    return;
                }

                if (DialogPanel.Instance.isOpened)
                {
                    DialogPanel.Instance.OnCancelButtonClick();
                }
                else
                {
                    // With nothing else open, Escape asks for confirmation to return to the main
                    // scene.
                    DialogPanel.Instance.ShowDialog(DialogEventType.BACK_TO_MAINSCENE);
                }
            }
        }
    }

    /// <summary>
    /// Consumes one unit and returns true when the stack is empty afterwards or was already empty:
    /// amount 1 becomes 0 and returns true, amount 3 becomes 2 and returns false.
    /// </summary>
    public bool UseItem(ItemData data)
    {
        if (data.amount <= 0)
        {
            return true;
        }

        data.amount -= 1;

        if (data.amount <= 0)
        {
            data.amount = 0;

            return true;
        }
        
        return false;
    }

    /// <summary>
    /// Already-empty stacks return true without a message. Otherwise the red message is queued
    /// before subtracting, and an overdraw is clamped: amount 5 minus 7 gives -2, stored as 0,
    /// returning true.
    /// </summary>
    public bool UseItem(ItemData data, int amount)
    {
        if (data.amount <= 0)
        {
            return true;
        }

        stringBuilder.Length = 0;
        stringBuilder.Append(data.itemAlias);
        stringBuilder.Append(" -");
        stringBuilder.Append(amount.ToString());
        stringBuilder.Append(" ");
        stringBuilder.Append(DataManager.Instance.GetTranslation("UseItem"));

        this.ShowMessage(stringBuilder.ToString(), Color.red);

        data.amount -= amount;

        if (data.amount <= 0)
        {
            data.amount = 0;

            return true;
        }

        return false;
    }

    /// <summary>
    /// Variant with no message and no return value; the result is clamped at 0.
    /// </summary>
    public void UseBullet(ItemData data, int amount)
    {
        data.amount -= amount;

        if (data.amount <= 0)
        {
            data.amount = 0;
        }
    }

    /// <summary>
    /// Builds one combined message for both gains; either part is skipped when its value is not
    /// positive.
    /// </summary>
    public void GainCoinExp(double coin, int exp)
    {
        stringBuilder.Length = 0;

        if (coin > 0)
        {
            double bonusCoin = 0;
            // The purchase bonus is half the coin with a floor of 2: coin 3 gives 1.5, raised to
            // 2, so 5 is added; coin 7 gives 3.5, shown as (+3.5).
            if (IAPManager.Instance.inappPassiveCoinExp)
            {
                bonusCoin = coin * 0.5f;
                bonusCoin = (bonusCoin < 2.0f) ? 2.0f : bonusCoin;
            }

            stringBuilder.Append("<color=#ffa500ff>");
            stringBuilder.Append(DataManager.Instance.GetTranslation("Coin"));
            stringBuilder.Append(" +");
            stringBuilder.Append(coin.ToString());
            if (bonusCoin > 0)
            {
                stringBuilder.Append(" (+");
                stringBuilder.Append(bonusCoin.ToString());
                stringBuilder.Append(")");
            }
            stringBuilder.Append(" ");
            stringBuilder.Append(DataManager.Instance.GetTranslation("Gain"));
            stringBuilder.Append("</color>");
            stringBuilder.Append(" ");

            // GainCoin doesn't touch stringBuilder, so the partly built text survives this call.
            this.GainCoin(coin + bonusCoin);
        }

        if (exp > 0)
        {
            int bonusExp = 0;
            if (IAPManager.Instance.inappPassiveCoinExp)
            {
                // Bonus exp is half, truncated to int, with a floor of 2: exp 5 gives 2, exp 1
                // gives 0 raised to 2, exp 9 gives 4.
                bonusExp = (int)(exp * 0.5f);
                bonusExp = (bonusExp < 2) ? 2 : bonusExp;
            }

            stringBuilder.Append("<color=#00ff00ff>");
            stringBuilder.Append(DataManager.Instance.GetTranslation("Exp"));
            stringBuilder.Append(" +");
            stringBuilder.Append(exp.ToString());
            if (bonusExp > 0)
            {
                stringBuilder.Append(" (+");
                stringBuilder.Append(bonusExp.ToString());
                stringBuilder.Append(")");
            }
            stringBuilder.Append(" ");
            stringBuilder.Append(DataManager.Instance.GetTranslation("Gain"));
            stringBuilder.Append("</color>");
            stringBuilder.Append(" ");

            // GainExp does not use stringBuilder, but it may queue the LevelUp message here, so
            // that message reaches the pending queue, and the screen, ahead of this gain message.
            this.GainExp(exp + bonusExp);
        }

        // Queued even when both values are non-positive, in which case the text is empty.
        this.ShowMessage(stringBuilder.ToString());
    }

    public void GainExp(int amount)
    {
        DataManager.Instance.playerData.exp += amount;

        if (DataManager.Instance.playerData.maxExp <= DataManager.Instance.playerData.exp)
        {
            // Each pass spends maxExp, raises the next threshold by 50, grants 3 stat points and
            // refills HP. Example: exp 0, maxExp 100, gain 260 gives level+1, exp 160, maxExp 150,
            // then level+1, exp 10, maxExp 200, which ends the loop with two levels and 6 points.
            while (DataManager.Instance.playerData.maxExp <= DataManager.Instance.playerData.exp)
            {
                DataManager.Instance.playerData.level++;
                DataManager.Instance.playerData.exp = DataManager.Instance.playerData.exp - DataManager.Instance.playerData.maxExp;

                DataManager.Instance.playerData.maxExp = DataManager.Instance.playerData.maxExp + 50;

                if (DataManager.Instance.playerData.exp < 0)
                {
                    DataManager.Instance.playerData.exp = 0;
                }

                DataManager.Instance.playerData.remainPoints += 3;

                DataManager.Instance.playerData.hp = DataManager.Instance.playerData.tMaxHp;
            }

            // The flag, LevelUp message and particle fire once per call, however many levels were
            // gained.
            HudManager.Instance.ToggleLevelUpFlag(true);

            this.ShowTranslationMessage("LevelUp");

            // The particle copy is spawned at the Player found in the scene and destroyed after
            // one second.
            Destroy(Instantiate(levelUpParticle, FindObjectOfType<Player>().transform.position, levelUpParticle.transform.rotation), 1.0f);
        }
    }

    /// <summary>
    /// Adds without any message; callers that want feedback, like GainCoinExp, show their own.
    /// </summary>
    public void GainCoin(double amount)
    {
        DataManager.Instance.playerData.coin += amount;
    }

    public void UseCoin(double amount)
    {
        DataManager.Instance.playerData.coin -= amount;

        stringBuilder.Length = 0;
        stringBuilder.Append(DataManager.Instance.GetTranslation("Coin"));
        stringBuilder.Append(" -");
        stringBuilder.Append(amount.ToString());
        stringBuilder.Append(" ");
        stringBuilder.Append(DataManager.Instance.GetTranslation("UseCoin"));

        ShowMessage(stringBuilder.ToString(), Color.yellow);
    }

    /// <summary>
    /// Clamps at the top, to tMaxHp.
    /// </summary>
    public void GainHp(int amount)
    {
        DataManager.Instance.playerData.hp += amount;

        if (DataManager.Instance.playerData.hp > DataManager.Instance.playerData.tMaxHp)
        {
            DataManager.Instance.playerData.hp = DataManager.Instance.playerData.tMaxHp;
        }
    }

    /// <summary>
    /// No upper cap; the gain message uses the item's alias.
    /// </summary>
    public void GainItem(ItemData data, int amount)
    {
        data.amount += amount;

        stringBuilder.Length = 0;
        stringBuilder.Append(data.itemAlias);
        stringBuilder.Append(" +");
        stringBuilder.Append(amount.ToString());
        stringBuilder.Append(" ");
        stringBuilder.Append(DataManager.Instance.GetTranslation("Gain"));

        ShowMessage(stringBuilder.ToString());
    }

    /// <summary>
    /// The four Show* methods differ only in text source and colour; each recycles a template and,
    /// once more than ten entries wait, drops the oldest.
    /// </summary>
    public void ShowTranslationMessage(string code)
    {
        string message = DataManager.Instance.GetTranslation(code);

        MessageTemplete template = GetMessageTemplete();
        template.message = message;
        template.textColor = Color.white;

        messageQueue.Enqueue(template);

        if (messageQueue.Count > 10)
        {
            messageQueue.Dequeue();
        }
    }

    public void ShowTranslationMessage(string code, Color textClr)
    {
        string message = DataManager.Instance.GetTranslation(code);

        MessageTemplete template = GetMessageTemplete();
        template.message = message;
        template.textColor = textClr;

        messageQueue.Enqueue(template);

        if (messageQueue.Count > 10)
        {
            messageQueue.Dequeue();
        }
    }

    public void ShowMessage(string message)
    {
        MessageTemplete template = GetMessageTemplete();
        template.message = message;
        template.textColor = Color.white;

        messageQueue.Enqueue(template);

        if (messageQueue.Count > 10)
        {
            messageQueue.Dequeue();
        }
    }

    public void ShowMessage(string msg, Color textClr)
    {
        MessageTemplete template = GetMessageTemplete();
        template.message = msg;
        template.textColor = textClr;

        messageQueue.Enqueue(template);

        if (messageQueue.Count > 10)
        {
            messageQueue.Dequeue();
        }
    }

    /// <summary>
    /// Runs for the component's lifetime, showing at most one message per 0.4 seconds, so a burst
    /// of ten messages takes about four seconds to drain.
    /// </summary>
    IEnumerator ActivateMessageScreen()
    {
        while (true)
        {
            if (messageQueue.Count > 0)
            {
                MessageTemplete template = messageQueue.Dequeue();

                MessageText target = GetMessageText();

                // Unity's null check is also true for a destroyed object, so a removed holder
                // falls back to the original one.
                if (null == messageHolder)
                {
                    messageHolder = originMsgHolder;
                }

                // Reparenting each time lets a reused text object follow whichever holder is
                // current.
                target.transform.SetParent(messageHolder);
                target.ShowMessage(template.message, template.textColor);
            }

            yield return waitNextMessage;
        }
    }

    /// <summary>
    /// Only one dragon exists at a time; it is parented to the player with a fixed local offset so
    /// it moves with them. Once DeactiveDragon's Destroy has taken effect, the field compares equal
    /// to null and a new one can be spawned.
    /// </summary>
    public void ActivateDragon()
    {
        if (null == dragon)
        {
            dragon = Instantiate(dragonPrefab, player.transform, false);
            dragon.transform.localPosition = new Vector3(0.3f, 2.0f, 0.3f);
        }
    }

    public void DeactiveDragon()
    {
        if (null != dragon)
        {
            Destroy(dragon);
        }
    }

    /// <summary>
    /// Same single-instance pattern as the dragon, offset to the opposite side of the player.
    /// </summary>
    public void ActivateMinerDrone()
    {
        if (null == minerDrone)
        {
            minerDrone = Instantiate(minerDronePrefab, player.transform, false);
            minerDrone.transform.localPosition = new Vector3(-0.3f, 2.0f, -0.3f);
        }
    }

    public void DeactiveMinerDrone()
    {
        if (null != minerDrone)
        {
            Destroy(minerDrone);
        }
    }

    /// <summary>
    /// Each Open* method activates the panel object first, then calls its script's show method.
    /// </summary>
    public void OpenBagPanel(bool isMineral)
    {
        bagPanelObject.SetActive(true);
        bagPanel.ShowBagPanel(isMineral);
    }

    public void OpenBagSwordPanel()
    {
        bagPanelObject.SetActive(true);
        bagPanel.ShowBagSwordPanel();
    }

    public void OpenBagGunPanel()
    {
        bagPanelObject.SetActive(true);
        bagPanel.ShowBagGunPanel();
    }

    public void OpenBagToolPanel()
    {
        bagPanelObject.SetActive(true);
        bagPanel.ShowBagToolPanel();
    }

    public void OpenStatPanel()
    {
        statPanelObject.SetActive(true);
        statPanel.ShowStatPanel();
    }

    /// <summary>
    /// World and Mars maps both receive the saved start scene name.
    /// </summary>
    public void OpenWorldMapPanel()
    {
        worldMapPanelObject.SetActive(true);
        worldMapPanel.ShowWorldMap(DataManager.Instance.playerData.startSceneName);
    }

    public void OpenMarsMapPanel()
    {
        marsMapPanelObject.SetActive(true);
        marsMapPanel.ShowWorldMap(DataManager.Instance.playerData.startSceneName);
    }

    public void OpenMinePanel(Gate map)
    {
        minePanelObject.SetActive(true);
        minePanel.ShowMinePanel(map);
    }

    public void OpenBuyPanel()
    {
        buyPanelObject.SetActive(true);
        buyPanel.ShowBuyPanel();
    }

    public void OpenCraftPanel(bool isAll = false)
    {
        craftPanelObject.SetActive(true);
        craftPanel.ShowCraftPanel(isAll);
    }

    public void OpenMeltingPanel()
    {
        meltingPanelObject.SetActive(true);
        meltingPanel.ShowMeltingPanel();
    }

    public void OpenSellPanel()
    {
        sellPanelObject.SetActive(true);
        sellPanel.ShowSellPanel();
    }

    public void OpenTrainStation()
    {
        trainStationPanelObject.SetActive(true);
        trainStationPanel.ShowTrainStation();
    }

    public void OpenRevivalPanel()
    {
        revivalPanelObject.SetActive(true);
        revivalPanel.ShowRevivalPanel();
    }

    public void OpenFactoryPanel()
    {
        factoryPanelObject.SetActive(true);
        factoryPanel.ShowFactoryPanel();
    }

    public void OpenRecyclePanel()
    {
        recyclePanelObject.SetActive(true);
        recyclePanel.ShowRecyclePanel();
    }

    public void OpenPetPanel()
    {
        petPanelObject.SetActive(true);
        petPanel.ShowPetPanel();
    }

    public void OpenFactoryManagerPanel()
    {
        factoryManagerObject.SetActive(true);
        factoryManagerPanel.ShowFactoryReport();
    }

    public void OpenBossChestPanel(DataSheetEnemy.Param enemy)
    {
        bossChestObject.SetActive(true);
        bossChestPanel.ShowBossCheast(enemy);
    }

    /// <summary>
    /// The stored value is a tick count kept as a string, default "0"; a non-numeric value makes
    /// long.Parse throw FormatException. Only the read happens here.
    /// </summary>
    void InappEverydayStatReward()
    {
        string lastRewardTime = PlayerPrefs.GetString("EverydayStatLastRewardTime", "0");
        long lastReward = long.Parse(lastRewardTime);

        // No stored time yet offers one day's reward.
        if (0 == lastReward)
        {
            DialogPanel.Instance.ShowEverydayStatRewardPanel(1);
        } 
        else
        {
            // Whole elapsed days decide the reward: 2.5 days since the last reward gives 2, and
            // under one day gives nothing.
            long diff = System.DateTime.Now.Ticks - lastReward;
            System.TimeSpan diffSpan = new System.TimeSpan(diff);

            if (diffSpan.Days > 0)
            {
                DialogPanel.Instance.ShowEverydayStatRewardPanel(diffSpan.Days);
            }
        }
    }

    public void DropHealthPotion(Transform holder, Vector3 location)
    {
        Instantiate(healthPotionPrefab, location, Quaternion.identity, holder);
    }

    /// <summary>
    /// Only acts in challenge mode: re-enables the menu, clears the flag and re-equips the saved
    /// gear from PlayerPrefs.
    /// </summary>
    public void DisableSummonMode()
    {
        if (isChallengeMode)
        {
            HudManager.Instance.OnEnableToggleMenu();

            isChallengeMode = false;

            // The EquipWeapon entry's type decides which slot is restored: a SWORD re-equips
            // EquipSword, anything else EquipGun; with no item data the weapon is unequipped.
            ItemData weaponData = DataManager.Instance.GetItemData(PlayerPrefs.GetString("EquipWeapon"));
            if(weaponData)
            {
                if(weaponData.WeaponParam.Type.CompareTo("SWORD") == 0)
                {
                    player.EquipWeapon(DataManager.Instance.GetItemData(PlayerPrefs.GetString("EquipSword")));
                }
                else
                {
                    player.EquipWeapon(DataManager.Instance.GetItemData(PlayerPrefs.GetString("EquipGun")));
                }
            }
            else
            {
                player.EquipWeapon(null);
            }

            player.EquipArmor(DataManager.Instance.GetItemData(PlayerPrefs.GetString("EquipArmor")));
            player.EquipTool(DataManager.Instance.GetItemData(PlayerPrefs.GetString("EquipTool")));
            player.EquipHelmet(DataManager.Instance.GetItemData(PlayerPrefs.GetString("EquipHelmet")));
            player.EquipGem(DataManager.Instance.GetItemData(PlayerPrefs.GetString("EquipGem")));
        }
    }

    /// <summary>
    /// Hits each mineral under MineralHolder one at a time, then ends the bomb cooldown.
    /// </summary>
    public void DestroyMineral()
    {
        StartCoroutine("DestroyMineralInOrder");
    }

    IEnumerator DestroyMineralInOrder()
    {
        WaitForSeconds waits = new WaitForSeconds(0.2f);

        GameObject mineralHolder = GameObject.Find("MineralHolder");
        if (mineralHolder)
        {
            Transform holder = mineralHolder.transform;

            // Only child 0 is hit each pass, with 100000 damage and false as the second argument,
            // so progress depends on TakeDamage removing that child from the holder.
            while (holder.childCount > 0)
            {
                if (holder.GetChild(0))
                {
                    Mineral mineral = holder.GetChild(0).GetComponent<Mineral>();
                    if (mineral)
                    {

                        mineral.TakeDamage(100000, false);
                    }
                }
                yield return waits;
            }
        }
        // Also reached when no MineralHolder exists, ending the cooldown right away.
        HudManager.Instance.BombCoolTimeDone();
    }
}
