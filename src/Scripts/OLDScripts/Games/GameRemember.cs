/*
 * Runs a memory-code minigame: blocks under blockHolder light up in a random order, and the player
 * must press them in the same order before a timer runs out. Start opens the intro. The start
 * button runs NextStage, which calls ShowStage and GeneratePattern, and PatternGenerator then
 * plays the sequence and starts the timer. CheckPattern grades each press against patternList at
 * answerIdx. A full match runs PrizeCounter and schedules DelayNextStage, while a miss or a
 * timeout leads to GameOver. Coins gather in rewardCoin and are paid out, with a full-screen ad,
 * in HideRememberGame.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class GameRemember : MonoBehaviour
{
    public GameObject introPanel;
    public GameObject gamePanel;
    public GameObject rewardPanel;
    public Animator correctAnim;
    public Animator wrongAnim;

    public Transform blockHolder;
    public Text digitCodeText;
    public Text remainTimeText;
    public Text prizeText;
    public Text rewardText;

    private int stage;
    private List<int> patternList;

    private int answerIdx;
    private bool isReady;
    private float remainTime;
    
    private int step;
    private int rewardCoin;

    void Start()
    {
        if(HudManager.Instance.IsAdsOn()) {
            AdmobManager.instance.HideBannerView();
        }
        
        GameManager.isUIOpen = true;
        GameManager.isSceneOpen = true;
        
        ShowRememberGame();
    }

    public void OnPasswordClickEvent()
    {
        // Reads which button the EventSystem has just selected, so one listener serves every
        // block. If nothing is selected, nothing happens.
        GameObject eventBlock = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
        if (eventBlock) {
            eventBlock.GetComponent<Block>().BlockClicked();
        }
    }

    void ShowRememberGame()
    {
        digitCodeText.text = "WAIT";
        remainTimeText.text = string.Empty;

        isReady = false;
        patternList = new List<int>();
        stage = 0;
        step = 0;

        rewardCoin = 0;
        
        // Each child of blockHolder needs a Button component, because GetComponent returns null
        // otherwise and AddListener then throws.
        for (int i=0; i < blockHolder.childCount; i++) {
            Button blockButton = blockHolder.GetChild(i).GetComponent<Button>();
            blockButton.onClick.AddListener(OnPasswordClickEvent);
        }

        introPanel.SetActive(true);
        gamePanel.SetActive(false);
        rewardPanel.SetActive(false);
    }

    public void HideRememberGame() {
        SoundManager.Instance.StopTicTokMusic();
        
        // rewardCoin is above zero only after at least one PrizeCounter has finished. It is zeroed
        // after payment, so a second call pays nothing.
        if(rewardCoin > 0) {
			GameManager.Instance.GainCoinExp(rewardCoin, 0);
            AdmobManager.instance.ShowFullAds(false);
            rewardCoin = 0;
        }

        GameManager.isUIOpen = false;
        
        if(HudManager.Instance.IsAdsOn()) {
            AdmobManager.instance.ShowBannerView();
        }
        
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);
        // UnloadSceneAsync only starts the unload, so the line after it still runs on this object.
        SceneManager.UnloadSceneAsync("GameRemember");
        
        GameManager.isSceneOpen = false;
    }

    void Update()
    {
        if (isReady)
        {
            // The countdown runs only while isReady is true. PatternGenerator sets it once the
            // sequence has shown, and any answer outcome clears it.
            remainTime -= Time.deltaTime;
            remainTimeText.text = remainTime.ToString("N1");

            if (remainTime <= 0f)
            {
                // The timer is clamped so the display reads 0.0 and never a negative time.
                remainTime = 0;
                remainTimeText.text = remainTime.ToString("N1");

                SoundManager.Instance.EfxPlayer(PlayerClip.DEAD);

                isReady = false;
                GameOver();
            }
        }

        // Escape leaves the minigame at any moment and pays whatever rewardCoin holds at that
        // point.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            HideRememberGame();
        }
    }

    /// <summary>
    /// Waits 2 s, raises stage through ShowStage, then builds and plays a pattern. step only ever
    /// rises: in the first round the last wait ends when PatternGenerator lifts step to 2. In later
    /// rounds step is already past 2, so both waits pass at once.
    /// </summary>
    IEnumerator NextStage()
    {
        yield return new WaitForSeconds(2f);
        
        ShowStage();

        yield return new WaitWhile(() => step < 1);

        GeneratePattern();

        yield return new WaitWhile(() => step < 2);
    }

    void ShowStage()
    {
        stage++;
        step++;

        // Shows the banked total. The prize just won is already included, because PrizeCounter
        // takes about 2.5 s and this runs about 3.3 s after the last correct press (1.3 s invoke
        // plus the 2 s wait).
        prizeText.text = "$" + Services.GetCommaString(rewardCoin);
    }

    public void GeneratePattern()
    {
        isReady = false;

        answerIdx = 0;
        // Pattern length equals stage, and the time allowed is stage + 2 seconds: stage 4 gives
        // four digits and 6.0 s.
        remainTime = stage + 2;
        remainTimeText.text = remainTime.ToString("N1");
        patternList.Clear();

        for (var i = 0; i < stage; i++)
        {
            // The int overload excludes 10, so digits run from 0 to 9, matching the ten blocks
            // that BlockFlip walks through.
            patternList.Add(UnityEngine.Random.Range(0, 10));
        }

        StartCoroutine("PatternGenerator");
    }

    IEnumerator PatternGenerator()
    {
        digitCodeText.text = string.Empty;

        int nbOfPattern = patternList.Count;

        for (int i = 0; i < nbOfPattern; i++)
        {
            int pattern = patternList[i];
            // The digit is used directly as a child index, so the child order in blockHolder
            // decides which block stands for which digit.
            blockHolder.GetChild(pattern).GetComponent<Block>().LightOn();

            // Adds one underscore per digit; CheckPattern later overwrites these slots in place.
            digitCodeText.text += "_";

            yield return new WaitForSeconds(0.2f);
        }

        answerIdx = 0;
        isReady = true;

        step++;

        // Input on the game panel opens only after the whole sequence has played. A completed
        // answer closes it again.
        gamePanel.GetComponent<CanvasGroup>().blocksRaycasts = true;
        
        SoundManager.Instance.PlayTicTokMusic();
    }

    public bool CheckPattern(int idx)
    {
        bool isOK = false;

        // idx is the pressed block's digit, and it must equal the digit expected at answerIdx.
        if (patternList[answerIdx] == idx)
        {
            char[] digits = digitCodeText.text.ToCharArray();
            // idx is between 0 and 9, so its first character is the whole digit. For example, with
            // pattern 3,7, the text "__" and a press of 3, the text becomes "3_".
            digits[answerIdx] = idx.ToString().ToCharArray()[0];
            string digitString = new string(digits);

            digitCodeText.text = digitString;

            answerIdx++;

            SoundManager.Instance.EfxEnviroment(EnviromentClip.PASSWORD);

            isOK = true;

            // Once the last digit matches, input and the timer stop, the prize counts up, and 1.3
            // s later the blocks flip and the next stage begins.
            if (patternList.Count == answerIdx)
            {
                isReady = false;
                
                SoundManager.Instance.StopTicTokMusic();

                gamePanel.GetComponent<CanvasGroup>().blocksRaycasts = false;
                correctAnim.SetTrigger("Show");

                StartCoroutine("PrizeCounter");

                digitCodeText.text = "WAIT";
                remainTimeText.text = string.Empty;

                Invoke("DelayNextStage", 1.3f);
            }
        }
        else
        {
            // A wrong press ends the run at once, and GameOver follows 1 s later, after the wrong
            // animation has started.
            SoundManager.Instance.StopTicTokMusic();
            isOK = false;

            wrongAnim.SetTrigger("Show");
            SoundManager.Instance.EfxPlayer(PlayerClip.DEAD);

            isReady = false;
            Invoke("GameOver", 1f);
        }
        return isOK;
    }
    
    void DelayNextStage()
    {
        StartCoroutine("BlockFlip");
        StartCoroutine("NextStage");
    }

    IEnumerator BlockFlip()
    {
        // Flips blocks 0 to 9 one after another, 0.05 s apart.
        for (int i = 0; i < 10; i++) {
            blockHolder.GetChild(i).GetComponent<Block>().BlockFlip();
            yield return new WaitForSeconds(0.05f);
        }        
    }

    IEnumerator PrizeCounter()
    {
        // Counts up in 50 steps of 0.05 s. For stage 3 at level 5, the prize is 3000 + 500 = 3500,
        // inc is 70, and the text shows rewardCoin + 70 up to rewardCoin + 3500. Both terms are
        // multiples of 50, so the division is exact.
        int inc = ((stage * 1000) + (DataManager.Instance.playerData.level * 100)) / 50;
        var waits = new WaitForSeconds(0.05f);

        for (int i = 1; i <= 50; i++)
        {
            prizeText.text = "$" + Services.GetCommaString(rewardCoin + (inc * i));
            yield return waits;
        }

        // The prize joins rewardCoin only after all 50 steps, about 2.5 s after the last correct
        // press.
        rewardCoin += (stage * 1000) + (DataManager.Instance.playerData.level * 100);
    }

    void GameOver()
    {
        // Shows the banked total. It is paid in HideRememberGame, which the reward panel's close
        // button calls.
        rewardText.text = "$" + Services.GetCommaString(rewardCoin);

        gamePanel.SetActive(false);
        rewardPanel.SetActive(true);
        
        SoundManager.Instance.StopTicTokMusic();
    }

    public void OnStartGameButtonClick()
    {
        // Resets the round counters. rewardCoin is reset elsewhere, in ShowRememberGame and after
        // a payout.
        digitCodeText.text = "WAIT";
        remainTimeText.text = string.Empty;
        prizeText.text = "$0";

        step = 0;
        stage = 0;
        
        StartCoroutine("NextStage");
        introPanel.SetActive(false);

        gamePanel.SetActive(true);
        
        // Stores the current time, as a tick count string, under the key GameRemember.
        PlayerPrefs.SetString("GameRemember", DateTime.Now.Ticks.ToString());
        PlayerPrefs.Save();
    }

    public void OnRewardPanelCloseButtonClick()
    {
        HideRememberGame();
    }
}
