/*
 * Runs a mineral market overlay that is shown and hidden through CanvasGroup alpha and raycast
 * blocking. Start gathers the mineral sheet rows whose Factor is 0 as the stock pool and fills
 * four slots at random. Players can pay 5 CitCoin to reroll the slots, or click a slot to open the
 * exchange viewer. Confirming an exchange saves the current time in PlayerPrefs, which starts a
 * ten-minute wait; CheckAvaliableTime reads it and shows the countdown panel when the market is
 * closed.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class MineralMarketPanel : MonoBehaviour
{
    public GameObject mineralNextTimePanel;
    public Text nextAvaliableText;
    public CanvasGroup canvasGroup;
    public CanvasGroup exchangeViewer;
    public ViewerExchange exchanger;
    public GameObject dialogPanel;
    public Button acceptButton;
    public Text citCoinAmountText;
    public Text coinAmountText;
    public MineralMarketSlot[] slots;

    /// <summary>
    /// These hold sheet row indexes, not item data, and RefreshMineralMarketPanel passes them to
    /// the slots.
    /// </summary>
    private List<int> stocks = new List<int>();
    private StringBuilder stringBuilder = new StringBuilder();

    // Use this for initialization
    void Start()
    {
        canvasGroup.alpha = 0f;
        canvasGroup.blocksRaycasts = false;

        stocks.Clear();

        int size = DataManager.Instance.sheetMineral.sheets[0].list.Count;
        for(int i = 0; i < size; ++i)
        {
            if(DataManager.Instance.sheetMineral.sheets[0].list[i].Factor == 0)
            {
                stocks.Add(i);
            }
        }

        RefreshMineralMarketPanel();
    }

    public void ShowMineralMarketPanel()
    {
        canvasGroup.alpha = 1f;
        canvasGroup.blocksRaycasts = true;

        // Opening sets the pause, UI and scene flags, and OnExitButtonClick clears all three.
        GameManager.isPaused = true;
        GameManager.isUIOpen = true;
        GameManager.isSceneOpen = true;

        if(HudManager.Instance.IsAdsOn())
           AdmobManager.instance.HideBannerView();

        dialogPanel.SetActive(false);

        if(CheckAvaliableTime())
        {
            exchangeViewer.alpha = 0f;
            exchangeViewer.interactable = false;
            exchangeViewer.blocksRaycasts = false;

            // Removing before adding leaves exactly one subscription per handler, however many
            // times the panel is opened.
            exchanger.OnConfirmButtonEvent -= OnExchangeConfirmButtonClick;
            exchanger.OnConfirmButtonEvent += OnExchangeConfirmButtonClick;
            exchanger.OnCancelButtonEvent -= OnExchangeCancelButtonClick;
            exchanger.OnCancelButtonEvent += OnExchangeCancelButtonClick;
        }
    }

    void Update()
    {
        // Escape closes the reroll dialog first and only closes the panel on a later press.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if(dialogPanel.activeSelf == true)
            {
                dialogPanel.SetActive(false);
            }
            else if (canvasGroup.alpha == 1f)
            {
                OnExitButtonClick();
            }
        }
    }

    public void OnExitButtonClick()
    {
        if (HudManager.Instance.IsAdsOn())
            AdmobManager.instance.ShowBannerView();

        GameManager.isUIOpen = false;
        GameManager.isPaused = false;
        GameManager.isSceneOpen = false;
        canvasGroup.alpha = 0f;
        canvasGroup.blocksRaycasts = false;
    }

    public void RefreshMineralMarketPanel()
    {
        dialogPanel.SetActive(false);
        // Four independent random picks, so one mineral can fill more than one slot. This needs at
        // least four slots and a non-empty stock pool.
        for(int i = 0; i < 4; ++i)
        {
            int rndStock = UnityEngine.Random.Range(0, stocks.Count);

            slots[i].SetAttributes(stocks[rndStock]);
        }
      
    }

    public void OnRefreshStockItemButtonClick()
    {
        dialogPanel.SetActive(true);
        citCoinAmountText.text = (DataManager.Instance.GetItemData("CitCoin").amount).ToString() + " (-5)";
        if(DataManager.Instance.GetItemData("CitCoin").amount >= 5)
        {
            acceptButton.interactable = true;
        }
        else
        {
            acceptButton.interactable = false;
        }
    }

    public void OnRefreshAcceptButtonClick()
    {
        // The balance is checked again here, because it may have changed since the dialog opened.
        if(DataManager.Instance.GetItemData("CitCoin").amount >= 5)
        {
            RefreshMineralMarketPanel();
            GameManager.Instance.UseItem(DataManager.Instance.GetItemData("CitCoin"), 5);
            // Reopening the panel reruns the availability check and the event setup after the
            // reroll.
            ShowMineralMarketPanel();
        }
        else
        {
            GameManager.Instance.ShowTranslationMessage("NotEnoughCitCoin");
        }

        dialogPanel.SetActive(false);
    }

    public void OnRefreshCancelButtonClick()
    {
        dialogPanel.SetActive(false);
    }

    public void OnStockItemSlotClick()
    {
        GameObject selected = EventSystem.current.currentSelectedGameObject;
        if (selected)
        {
            MineralMarketSlot slot = selected.GetComponent<MineralMarketSlot>();

            exchangeViewer.alpha = 1f;
            exchangeViewer.interactable = true;
            exchangeViewer.blocksRaycasts = true;

            exchanger.gameObject.SetActive(true);
            exchanger.ShowMineralExchanger(slot.itemData, slot.quanity, slot.buyPrice);
        }
    }

    public void OnExchangeConfirmButtonClick()
    {
        // Saves now as ticks, and GetNextAvaliableTime measures the wait from this value.
        PlayerPrefs.SetString("MineralMarketNextTime", DateTime.Now.Ticks.ToString());

        exchangeViewer.alpha = 0f;
        exchangeViewer.interactable = false;
        exchangeViewer.blocksRaycasts = false;

        mineralNextTimePanel.SetActive(true);

        // Right after saving, about 600 s remain, so TotalSeconds is just under 600 and the panel
        // shows 9 minutes 59 seconds.
        CheckAvaliableTime();
    }

    public void OnExchangeCancelButtonClick()
    {
        exchangeViewer.alpha = 0f;
        exchangeViewer.interactable = false;
        exchangeViewer.blocksRaycasts = false;
    }

    bool CheckAvaliableTime()
    {
        TimeSpan span = new TimeSpan(GetNextAvaliableTime());

        if (span.TotalSeconds > 0)
        {
            stringBuilder.Length = 0;
            stringBuilder.Append(DataManager.Instance.GetTranslation("NextStockMarketOpen"));
            stringBuilder.Append('\n');
            // Minutes and Seconds are the span's parts, not totals, which suits a wait under ten
            // minutes.
            stringBuilder.Append(span.Minutes.ToString());
            stringBuilder.Append(DataManager.Instance.GetTranslation("Minute"));
            stringBuilder.Append(' ');
            stringBuilder.Append(span.Seconds.ToString());
            stringBuilder.Append(DataManager.Instance.GetTranslation("Second"));

            nextAvaliableText.text = stringBuilder.ToString();
            mineralNextTimePanel.SetActive(true);
            return false;
        }
        else
        {
            mineralNextTimePanel.SetActive(false);
            return true;
        }
    }

    long GetNextAvaliableTime()
    {
        string value = PlayerPrefs.GetString("MineralMarketNextTime", "0");
        long lastTicks = 0;

        if (!long.TryParse(value, out lastTicks))
        {
            lastTicks = 0;
        }

        // 60·10·1000·1000·10 ticks of 100 ns is 600 s, or ten minutes, and the result is the time
        // left. If the key is missing or cannot be parsed, lastTicks is 0, the result is far below
        // zero, and the market counts as open.
        return 60L*10* 1000 * 1000 * 10 - (DateTime.Now.Ticks - lastTicks);
    }

}
