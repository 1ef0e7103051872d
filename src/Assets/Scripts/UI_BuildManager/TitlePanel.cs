/*
 * Runs the title screen. Start sets the two button labels from translations and shows the continue
 * button only when PlayerPrefs holds a saved Level above zero. Each character button goes through
 * StartNewGame, which plays a click, creates player data for that type, loads it and opens scene 2
 * through the loading screen. Continue does the same but skips the creation step.
 */
using UnityEngine;
using UnityEngine.UI;

// MainScene 의 타이틀 화면 : 새 게임, 이어하기, 설정
public class TitlePanel : MonoBehaviour
{
    public Config config;

    public GameObject continueButton;
    public Text newGameText;
    public Text continueText;

    void Start()
    {
        newGameText.text = DataManager.Instance.GetTranslation("NewGame");
        continueText.text = DataManager.Instance.GetTranslation("Continue");

        // 저장된 게임이 있을때만 이어하기
        continueButton.SetActive(PlayerPrefs.GetInt("Level", 0) > 0);
    }

    void StartNewGame(PlayerType playerType)
    {
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);

        DataManager.Instance.NewGameWithPlayer(playerType);
        DataManager.Instance.LoadPlayerData();

        LoadingScreenManager.LoadScene(2);
    }

    public void OnSoliderButtonClick()
    {
        StartNewGame(PlayerType.SOLIDER);
    }

    public void OnMinerButtonClick()
    {
        StartNewGame(PlayerType.MINER);
    }

    public void OnExplorerButtonClick()
    {
        StartNewGame(PlayerType.EXPLORER);
    }

    public void OnSniperButtonClick()
    {
        StartNewGame(PlayerType.SNIPER);
    }

    public void OnContinueButtonClick()
    {
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);

        DataManager.Instance.LoadPlayerData();

        LoadingScreenManager.LoadScene(2);
    }

    public void OnConfigButtonClick()
    {
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);

        config.OpenConfigPanel();
    }
}
