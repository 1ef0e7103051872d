/*
 * Runs a 20-second true-or-false arithmetic quiz in its own scene: the intro panel waits for the
 * start button, and each question shows an equation that is either right or off by 1 to 8, which
 * the player must judge. A wrong judgement or the timer running out ends the round and turns the
 * correct-answer count into a coin reward, paid through GameManager when the scene closes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Text;

public class GameMath : MonoBehaviour {

	public GameObject introPanel;						// 인트로 판넬
	public GameObject gamePanel;						// 게임 판넬
	public GameObject rewardPanel;						// 결과 판넬

	public Text questionText;							// 문제
	public Text remainTimeText;							// 남은 시간
	public Text rewardText;

	float remainTime;									// 남은 시간	
	int correctAnswers = 0;                             // 주어진 시간 동안 푼 문제
	bool isCorrect;										// 정답 여부
    int rewardCoin;                                     // getting sum of coin

    StringBuilder stringBuilder = new StringBuilder();

    void Start() {
        ShowRememberGame();
	}

	public void ShowRememberGame() {
		if(HudManager.Instance.IsAdsOn())
			AdmobManager.instance.HideBannerView();

		// Both flags make GameManager ignore Escape while this scene is loaded.
		GameManager.isUIOpen = true;
		GameManager.isSceneOpen = true;
		introPanel.SetActive(true);
		gamePanel.SetActive(false);
		rewardPanel.SetActive(false);
	}

    public void CloseRememberGame()
    {
        // Pays the reward once and zeroes it; closing with Escape before a round ends pays
        // nothing, since rewardCoin is set only in GameOver.
        if (rewardCoin > 0)
        {
            AdmobManager.instance.ShowFullAds(false);
            GameManager.Instance.GainCoinExp(rewardCoin, 0);
            rewardCoin = 0;
        }

        GameManager.isUIOpen = false;
        if (HudManager.Instance.IsAdsOn())
            AdmobManager.instance.ShowBannerView();

        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);
        SceneManager.UnloadSceneAsync("GameMath");
        GameManager.isSceneOpen = false;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            this.CloseRememberGame();
        }
    }

    public void OnStartGameButtonClick() {
        // Records the start time as a tick string under the GameMath key and saves it immediately.
        PlayerPrefs.SetString("GameMath", System.DateTime.Now.Ticks.ToString());
        PlayerPrefs.Save();

        introPanel.SetActive(false);
        gamePanel.SetActive(true);

        correctAnswers = 0;
        remainTime = 20f;

        StartCoroutine("StartTimer");

		GetQuestion();
	}

	void GetQuestion() {
		// Integer Range excludes the upper bound, so each of the four operations has a one-in-four
		// chance.
		int random = Random.Range(0, 4);

		if ( random == 0 ) {
			GetQuestionMultiplex();
		} else if ( random == 1 ) {
			GetQuestionDivision();
		} else if ( random == 2 ) { 
			GetQuestionPlus();
		} else {
			GetQuestionMinus();
		}
	}

	void GetQuestionMultiplex() {
        stringBuilder.Length = 0;
        
        // Difficulty rises every three correct answers: operands are 1 to 8 at first and 1 to 10
        // after six correct.
        int addValue = correctAnswers / 3;
		int one = Random.Range(1, 9 + addValue);
		int two = Random.Range(1, 9 + addValue);
		int result = one * two;

		if ( Random.Range(0, 2) == 0 ) {
			isCorrect = true;
		} else {
			isCorrect = false;

			// Adding 1 to 8 guarantees the shown result differs from the true one.
			result += Random.Range(1, 9);
		}

        stringBuilder.Append(one);
        stringBuilder.Append(" X ");
        stringBuilder.Append(two);
        stringBuilder.Append(" = ");
        stringBuilder.Append(result);

		questionText.text = stringBuilder.ToString();
	}

    void GetQuestionPlus()
    {
        stringBuilder.Length = 0;

        int addValue = correctAnswers / 3;
        int one = Random.Range(1, 9 + addValue);
        int two = Random.Range(1, 9 + addValue);
        int result = one + two;

        if (Random.Range(0, 2) == 0)
        {
            isCorrect = true;
        }
        else
        {
            isCorrect = false;

            result += Random.Range(1, 9);
        }

        stringBuilder.Append(one);
        stringBuilder.Append(" + ");
        stringBuilder.Append(two);
        stringBuilder.Append(" = ");
        stringBuilder.Append(result);

        questionText.text = stringBuilder.ToString();
    }

    void GetQuestionMinus()
    {
        stringBuilder.Length = 0;

        int addValue = correctAnswers / 3;
        int one = Random.Range(1, 9 + addValue);
        int two = Random.Range(1, 9 + addValue);

        // Swapping keeps the larger operand first, so the true result is never negative.
        if (one < two)
        {
            int temp = two;
            two = one;
            one = temp;
        }

        int result = one - two;

        if (Random.Range(0, 2) == 0)
        {
            isCorrect = true;
        }
        else
        {
            isCorrect = false;

            result += Random.Range(1, 9);
        }

        stringBuilder.Append(one);
        stringBuilder.Append(" - ");
        stringBuilder.Append(two);
        stringBuilder.Append(" = ");
        stringBuilder.Append(result);

        questionText.text = stringBuilder.ToString();
    }

    void GetQuestionDivision() {
        stringBuilder.Length = 0;

        int addValue = correctAnswers / 3;
		int one = Random.Range(1, 9 + addValue);
		int two = Random.Range(1, 9 + addValue);
		// Building the dividend from a product keeps the true quotient whole: 3 and 4 show 12 ÷ 4
		// = 3, while a false question offset by 5 shows 17 ÷ 4 = 3.
		int result = one * two;

		if ( Random.Range(0, 2) == 0 ) {
			isCorrect = true;
		} else {
			isCorrect = false;
			result += Random.Range(1, 9);
		}

        stringBuilder.Append(result);
        stringBuilder.Append(" ÷ ");
        stringBuilder.Append(two);
        stringBuilder.Append(" = ");
        stringBuilder.Append(one);

        questionText.text = stringBuilder.ToString();
	}

	/// <summary>
	/// Both answer buttons score and continue on a right judgement and end the round on a wrong
	/// one.
	/// </summary>
	public void OnCorrectButtonClick() {
		if ( isCorrect ) {
			correctAnswers++;
			GetQuestion();
		} else {
			GameOver(); 
		}
	}

	public void OnWrongButtonClick() {
		if ( !isCorrect ) {
			correctAnswers++;
			GetQuestion();
		} else {
			GameOver(); 
		}
	}
		
	IEnumerator StartTimer() {
        WaitForSeconds waits = new WaitForSeconds(0.1f);
		// Counts down in 0.1-second steps until remainTime drops below zero, about 200 ticks, then
		// ends the round.
		while ( remainTime >= 0 ) {
			remainTime -= 0.1f;
			remainTimeText.text = remainTime.ToString("N1");

            yield return waits;
		}

        GameOver();
    }

    void GameOver() {
        // Stops the timer by name, matching how it was started; the timer itself also calls this
        // when it runs out.
        StopCoroutine("StartTimer");

        gamePanel.SetActive(false);

		int level = DataManager.Instance.playerData.level;
        rewardCoin = 0;
		// Each correct answer pays by tier and level: at level 2 with 7 correct, five pay 40 each
		// and two pay 120 each, for 440 in total.
		for(int i=0; i<correctAnswers; i++) {
			if( 0 <= i && i < 5  ) {
                rewardCoin += 20 + (level * 10);
			} else if ( 5 <= i && i < 10 ) {
                rewardCoin += 40 + (level * 40);
			} else if ( 10 <= i && i < 15 ) {
                rewardCoin += 60 + (level * 70);
			} else {
                rewardCoin += 80 + (level * 100);
			}
		}

		rewardText.text = "$" + rewardCoin.ToString();
		rewardPanel.SetActive(true);
	}

	public void OnRewardButtonClick() {
        CloseRememberGame();
	}
}
