/*
 * Wraps the sniper minigame in intro, play and reward panels. The start button stores the start
 * time in PlayerPrefs and hands play to SniperManager. GameOver, called when a monster or obstacle
 * touches the player, turns the kill count into coins. Closing adds those coins straight to
 * playerData.coin and loads scene 2 through LoadingScreenManager.
 */
using System;
using System.Text;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GameSniper : MonoBehaviour
{
    public SniperManager sniperManager;
    public GameObject introPanel;
    public GameObject gamePanel;
    public GameObject rewardPanel;

    public Text rewardText;

    private int rewardCoin;
    StringBuilder stringBuilder = new StringBuilder();

    void Start()
    {
        ShowSniperGame();
    }

    public void ShowSniperGame()
    {
        introPanel.SetActive(true);
        gamePanel.SetActive(false);
        rewardPanel.SetActive(false);
    }

    public void CloseSniperGame()
    {
        // Nothing is added when there were no kills. Closing before GameOver also adds nothing,
        // because rewardCoin is set only there.
        if (rewardCoin > 0) {
            DataManager.Instance.playerData.coin += rewardCoin;
        }
        
        LoadingScreenManager.LoadScene(2);
    }

    public void OnStartGameButtonClick()
    {
        PlayerPrefs.SetString("GameSniper", DateTime.Now.Ticks.ToString());
        PlayerPrefs.Save();
        
        introPanel.SetActive(false);
        gamePanel.SetActive(true);

        sniperManager.StartGame();
    }

    public void GameOver()
    {
        gamePanel.SetActive(false);
        
        // Each kill is worth 1000: 7 kills give 7000, which is shown as "$7000" with no
        // separators.
        rewardCoin = sniperManager.killMonsters * 1000;
        rewardText.text = "$" + rewardCoin.ToString();

        rewardPanel.SetActive(true);
    }

    public void OnRewardButtonClick() {
        CloseSniperGame();
    }
}
