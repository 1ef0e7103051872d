/*
 * Runs a short timed tap challenge: ActivateCriticalPanel shows the panel and rolls hit points and
 * a time limit, the ActivateCounter coroutine counts the time down, OnHitButtonClick lowers the
 * hit points and the bar, and reaching zero before time runs out calls GetRewards with a
 * level-scaled amount.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class CriticalPanel : MonoBehaviour
{
    public Sprite mineralBar;
    public Sprite enemyBar;    
    public Image bar;
    public Text remainTimeText;

    private int hp;
    private int maxHp;
    private float remainTime;
    
    public void ActivateCriticalPanel(bool isMineral)
    {
        if(isMineral)
            bar.sprite = mineralBar;
        else
            bar.sprite = enemyBar;

        GetComponent<CanvasGroup>().alpha = 1.0f;
        GetComponent<CanvasGroup>().blocksRaycasts = true;

        // Integer Random.Range excludes its upper bound, so maxHp is 5 to 9 taps.
        maxHp = Random.Range(5,10);
        hp = maxHp;

        remainTime = Random.Range(1.0f,3.0f);

        remainTimeText.text = remainTime.ToString("N1");

        bar.fillAmount = 1.0f;

        StartCoroutine("ActivateCounter");
    }

    IEnumerator ActivateCounter()
    {
        var waits = new WaitForSeconds(0.1f);

        while(remainTime > 0.0f)
        {
            remainTime -= 0.1f;

            remainTimeText.text = remainTime.ToString("N1");

            // A win is only noticed on the next 0.1 s tick, and it pays out once because the loop
            // then ends and the panel hides.
            if(hp <= 0)
            {
                GetRewards();
                break;
            }

            yield return waits;
        }

        GetComponent<CanvasGroup>().alpha = 0.0f;
        GetComponent<CanvasGroup>().blocksRaycasts = false;
    }

    private void GetRewards()
    {
        var amount = DataManager.Instance.playerData.level * Random.Range(10,500);            

        GameManager.Instance.GainCoinExp(amount,0);
    }

    public void OnHitButtonClick()
    {
        hp--;
        // Example: with maxHp 8, two taps leave hp 6 and a fill of 0.75.
        bar.fillAmount = (float)hp / (float) maxHp;
    }
}
