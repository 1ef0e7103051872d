/*
 * Runs a paid variant of the memory-code game. It stays loaded and is shown or hidden through
 * CanvasGroup alpha and raycast settings rather than by activating panels. Starting costs 5000
 * coins. NextStage, ShowStage, GeneratePattern and PatternGenerator then play a growing random
 * sequence on nine blocks, and CheckPattern grades each press against patternList at answerIdx. A
 * completed sequence counts up the prize and schedules DelayNextStage, while a miss or timeout
 * shows GameOver. The prize is stage × 1000 and is paid, with a full-screen ad, when the reward
 * panel closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class GameWater : MonoBehaviour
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
    
    void Start()
    {
        // This setup runs once, when the object loads. ShowRememberGame only changes visibility,
        // so reopening the game does not add the listeners again.
        digitCodeText.text = "WAIT";
        remainTimeText.text = string.Empty;

        isReady = false;
        patternList = new List<int>();
        stage = 0;
        step = 0;

        for (int i=0; i < blockHolder.childCount; i++)
        {
            Button blockButton = blockHolder.GetChild(i).GetComponent<Button>();
            blockButton.onClick.AddListener(OnPasswordClickEvent);
        }
    }

    public void OnPasswordClickEvent()
    {
            // Reads which button the EventSystem has just selected, so one listener serves every
            // block.
            GameObject eventBlock = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
            if (eventBlock) {
                    eventBlock.GetComponent<Block>().BlockClicked();
            }
    }

    public void ShowRememberGame()
    {
        if(HudManager.Instance.IsAdsOn()) {
            AdmobManager.instance.HideBannerView();
        }
        
        introPanel.SetActive(true);

        // Panels stay active but get alpha 0 and stop blocking raycasts, so they neither show nor
        // take input.
        gamePanel.GetComponent<CanvasGroup>().alpha = 0f;
        gamePanel.GetComponent<CanvasGroup>().blocksRaycasts = false;

        rewardPanel.GetComponent<CanvasGroup>().alpha = 0f;
        rewardPanel.GetComponent<CanvasGroup>().blocksRaycasts = false;

        // The component's own CanvasGroup makes the whole minigame visible and clickable.
        GetComponent<CanvasGroup>().alpha = 1f;
        GetComponent<CanvasGroup>().blocksRaycasts = true;
    }

    public void HideRememberGame()
    {
        if(HudManager.Instance.IsAdsOn()) {
            AdmobManager.instance.ShowBannerView();
        }
        
        SoundManager.Instance.StopTicTokMusic();
        GetComponent<CanvasGroup>().alpha = 0f;
        GetComponent<CanvasGroup>().blocksRaycasts = false;

        // StopCoroutine with a name stops only coroutines that were started by name, which is how
        // this class starts all of its coroutines.
        StopCoroutine("PatternGenerator");
        StopCoroutine("BlockFlip");
        StopCoroutine("NextStage");
        isReady = false;
        // Cancels any pending GameOver, DelayNextStage or DelayGamePanelEnable call on this
        // component.
        CancelInvoke();
    }

    void Update()
    {
        // Counts down only between the end of PatternGenerator and an answer outcome. Reaching
        // zero shows GameOver at once, without the 1 s delay a wrong press gets.
        if(isReady) {
            remainTime -= Time.deltaTime;
            remainTimeText.text = remainTime.ToString("N1");

            if ( remainTime <= 0f) {
                remainTime = 0;
                remainTimeText.text = remainTime.ToString("N1");

                SoundManager.Instance.EfxPlayer(PlayerClip.DEAD);

                isReady = false;
                
                GameOver();
            }
        }
    }

    IEnumerator NextStage()
    {
        // Waits 3 s, then sets up the stage and the pattern. step only rises: in the first round
        // the last wait ends when PatternGenerator lifts step to 2. After that, step is already
        // past 2, so both waits pass at once.
        yield return new WaitForSeconds(3f);
        
        ShowStage();

        yield return new WaitWhile(() => step < 1);

        GeneratePattern();

        yield return new WaitWhile(() => step < 2);
    }

    void ShowStage()
    {
        stage++;
        step++;

        // Shows the prize for clearing this stage, so stage 2 shows 2000.
        prizeText.text = "$" + Services.GetCommaString(stage*1000);
    }

    public void GeneratePattern()
    {
        isReady = false;

        answerIdx = 0;
        // Stage n gives n digits and n + 2 seconds, so stage 4 has four digits and 6.0 s.
        remainTime = stage + 2;
        remainTimeText.text = remainTime.ToString("N1");
        patternList.Clear();

        for (var i = 0; i < stage; i++)
        {
            // The int overload excludes 9, so digits run from 0 to 8 and index the nine blocks.
            patternList.Add(UnityEngine.Random.Range(0, 9));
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
            // The digit is a child index, so the child order in blockHolder fixes each block's
            // digit.
            blockHolder.GetChild(pattern).GetComponent<Block>().LightOn();

            digitCodeText.text += "_";

            // Lights are spaced 0.35 s apart.
            yield return new WaitForSeconds(0.35f);
        }

        answerIdx = 0;
        isReady = true;

        step++;
        
        gamePanel.GetComponent<CanvasGroup>().blocksRaycasts = true;
        
        SoundManager.Instance.PlayTicTokMusic();
    }

    public bool CheckPattern(int idx)
    {
            bool isOK = false;

            if (patternList[answerIdx] == idx)
            {
                    char[] digits = digitCodeText.text.ToCharArray();
                    // Writes idx + 1 into the underscore at answerIdx, so blocks 0 to 8 show as 1
                    // to 9. With pattern 4,0, the text "__" and a press of 4, the text becomes
                    // "5_".
                    digits[answerIdx] = (idx+1).ToString().ToCharArray()[0];
                    string digitString = new string(digits);

                    digitCodeText.text = digitString;

                    answerIdx++;

                    SoundManager.Instance.EfxEnviroment(EnviromentClip.PASSWORD);

                    isOK = true;

                    // Once the whole sequence matches, input and the timer stop, the prize counts
                    // up, and 1.5 s later the blocks flip and the next stage begins.
                    if (patternList.Count == answerIdx)
                    {
                            isReady = false;
                        
                            SoundManager.Instance.StopTicTokMusic();

                            gamePanel.GetComponent<CanvasGroup>().blocksRaycasts = false;
                            correctAnim.SetTrigger("Show");

                            StartCoroutine("PrizeCounter");

                            digitCodeText.text = "WAIT";
                            remainTimeText.text = string.Empty;

                            Invoke("DelayNextStage", 1.5f);
                    }
            }
            else
            {
                // A wrong press ends the run, and GameOver follows 1 s after the wrong animation
                // starts.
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
        // Flips blocks 0 to 8 one after another, 0.05 s apart.
        for (int i = 0; i < 9; i++)
        {
            blockHolder.GetChild(i).GetComponent<Block>().BlockFlip();
            yield return new WaitForSeconds(0.05f);
        }        
    }

    IEnumerator PrizeCounter()
    {
        // Counts from stage × 1000 in 50 steps of 20, ending 1000 higher. After stage 2 it stops
        // at 3000, the same figure ShowStage shows for stage 3.
        int reward = stage * 1000;
        int inc = 20;
        var waits = new WaitForSeconds(0.05f);

        for (int i = 1; i <= 50; i++)
        {
            prizeText.text = "$" + Services.GetCommaString(reward + (inc * i));
            yield return waits;
        }
    }

    void GameOver()
    {
        // stage counts stages started, including the one just lost, so failing during stage 3
        // shows 3000.
        rewardText.text = "$" + Services.GetCommaString(stage*1000);
        
        rewardPanel.GetComponent<CanvasGroup>().alpha = 1f;
        rewardPanel.GetComponent<CanvasGroup>().blocksRaycasts = true;
        gamePanel.GetComponent<CanvasGroup>().alpha = 0f;
        gamePanel.GetComponent<CanvasGroup>().blocksRaycasts = false;
        
        SoundManager.Instance.StopTicTokMusic();
    }

    public void OnStartGameButtonClick()
    {
	    // แจ้งเตือนก่อนเล่น Water Game ถ้าเหรียญไม่พอ
	    if (DataManager.Instance.playerData.coin >= 5000) {
		    introPanel.SetActive(false);
		    
		    // The 5000-coin fee is deducted as soon as the run is accepted.
		    GameManager.Instance.UseCoin(5000);
		    
		    // The game panel appears in 2 s, while NextStage's 3 s wait brings the first pattern
		    // about 1 s after that.
		    Invoke("DelayGamePanelEnable", 2f);

		    digitCodeText.text = "WAIT";
		    remainTimeText.text = string.Empty;
		    prizeText.text = "$0";
		    
		    step = 0;
		    stage = 0;
		    
		    StartCoroutine("NextStage");
	    }
	    else {
		    // When the player has fewer than 5000 coins, only a message is shown and nothing is
		    // deducted.
		    GameManager.Instance.ShowTranslationMessage("NotEnoughCoin");
	    }
    }

    void DelayGamePanelEnable()
    {
        // Restores the game panel's visibility and input after the 2 s delay set at start.
        gamePanel.GetComponent<CanvasGroup>().alpha = 1f;
        gamePanel.GetComponent<CanvasGroup>().blocksRaycasts = true;
    }

    public void OnRewardPanelCloseButtonClick()
    {
        introPanel.SetActive(true);

        // Pays stage × 1000 and shows a full-screen ad on every close. stage is reset only when
        // the next run starts.
        GameManager.Instance.GainCoinExp(stage * 1000, 0);
        AdmobManager.instance.ShowFullAds(false);
        
        rewardPanel.GetComponent<CanvasGroup>().alpha = 0f;
        rewardPanel.GetComponent<CanvasGroup>().blocksRaycasts = false;
    }
}
