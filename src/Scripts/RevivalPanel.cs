/*
 * Runs the choice shown when the player dies: go home or try for a revival. ShowRevivalPanel
 * pauses the game, hides the banner ad when ads are on and opens the choice view. Every exit path
 * ends in ExitRevivalPanel, which clears those flags and deactivates this component's object.
 * Going home costs 5% of coins and reloads the home scene. The chance view offers three chests:
 * one holds a ticket for a free revival and the others lead to a rewarded ad, and only a fully
 * watched ad restores full HP.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;


public class RevivalPanel : MonoBehaviour {

    public GameObject revivalPanel;
    public GameObject chancePanel;

    public Sprite chestBox;
    public Sprite chestTicket;
    public Sprite chestAds;
    public Button chestButton1;
    public Button chestButton2;
    public Button chestButton3;
    public Image chestImage1;
    public Image chestImage2;
    public Image chestImage3;

    public void ShowRevivalPanel() {
        GameManager.isPaused = true;
        GameManager.isUIOpen = true;
        if (HudManager.Instance.IsAdsOn()) {
            AdmobManager.instance.HideBannerView();
        }
        revivalPanel.SetActive(true);
        // Hides the chest view so each opening starts on the first choice; ShowChancePanel is the
        // only path that reveals it.
        chancePanel.SetActive(false);
    }

    public void ExitRevivalPanel() {
        GameManager.isPaused = false;
        GameManager.isUIOpen = false;
        if (HudManager.Instance.IsAdsOn()) {
            AdmobManager.instance.ShowBannerView();
        }
        gameObject.SetActive(false);
    }

    public void OnRevivalChanceClick() {
        ShowChancePanel();
    }

    public void OnRevivalHomeClick() {
        // The loss is truncated toward zero: 1,250 coins gives 62.5, which becomes 62, and under
        // 20 coins nothing is lost.
        float lostRate = 0.05f;
        int lostCoin = (int)(DataManager.Instance.playerData.coin * lostRate);
        GameManager.Instance.LostCoin(lostCoin);
        GameManager.Instance.player.RevivalPlayer();
        // The home scene and position are stored before loading, so the player data saved during
        // the scene switch already points home. LoadScene ignores the call while a fade is
        // running, but ExitRevivalPanel still runs afterwards.
        DataManager.Instance.playerData.startSceneName = Gate.MY_HOME;
        DataManager.Instance.playerData.startScenePosition = Gate.CENTRAL_ASIA;
        FindObjectOfType<SceneController>().LoadScene(DataManager.Instance.GetSceneNameFromGate(Gate.MY_HOME));
        ExitRevivalPanel();
    }

    private void ShowChancePanel() {
        // Resets all three chests to the closed sprite and re-enables them, because the last draw
        // left them disabled and showing the revealed sprites.
        chestImage1.sprite = chestBox;
        chestImage2.sprite = chestBox;
        chestImage3.sprite = chestBox;
        chestButton1.interactable = true;
        chestButton2.interactable = true;
        chestButton3.interactable = true;
        chancePanel.SetActive(true);
    }

    public void OnRevivalLastSavePoint() {
        // Plays the rewarded ad placement; its outcome arrives later in HandleShowResult, not when
        // this method returns.
        ShowOptions options = new ShowOptions();
        options.resultCallback = HandleShowResult;
        Advertisement.Show("respawnInPlace", options);
    }

    void HandleShowResult(ShowResult result) {
        // A finished ad refills HP to tMaxHp before reviving; any other result falls back to the
        // AdMob reward video. Either way the panel closes afterwards.
        if (result == ShowResult.Finished) {
            DataManager.Instance.playerData.hp = DataManager.Instance.playerData.tMaxHp;
            GameManager.Instance.player.RevivalPlayer();
        }
        else {
            AdmobManager.instance.ShowRewardVideoRevival();
        }
        ExitRevivalPanel();
    }

    private void GoFree() {
        DataManager.Instance.playerData.hp = DataManager.Instance.playerData.tMaxHp;
        GameManager.Instance.player.RevivalPlayer();
        ExitRevivalPanel();
    }

    private void ShowAds() {
        // Closes the panel before the ad plays, and HandleShowResult calls ExitRevivalPanel again
        // when the ad ends.
        ExitRevivalPanel();
        OnRevivalLastSavePoint();
    }

    public void OnChest1ButtonClick() {
        // All buttons are disabled first, so a second click can't start another draw during the
        // one-second reveal. Random.Range with int bounds returns 0, 1 or 2, which places the
        // ticket under one of the three chests, so the clicked chest wins one time in three.
        chestButton1.interactable = false;
        chestButton2.interactable = false;
        chestButton3.interactable = false;
        int rand = Random.Range(0, 3);
        if (rand == 0) {
            chestImage1.sprite = chestTicket;
            chestImage2.sprite = chestAds;
            chestImage3.sprite = chestAds;
            // Invoke looks the method up by its name, so renaming GoFree or ShowAds stops the
            // reveal from acting without any compile error.
            Invoke("GoFree", 1f);
        }
        else if (rand == 1) {
            chestImage1.sprite = chestAds;
            chestImage2.sprite = chestTicket;
            chestImage3.sprite = chestAds;
            Invoke("ShowAds", 1f);
        }
        else {
            chestImage1.sprite = chestAds;
            chestImage2.sprite = chestAds;
            chestImage3.sprite = chestTicket;
            Invoke("ShowAds", 1f);
        }
    }

    public void OnChest2ButtonClick() {
        // This is the same draw as the first chest, but here a result of 1 puts the ticket under
        // the clicked chest.
        chestButton1.interactable = false;
        chestButton2.interactable = false;
        chestButton3.interactable = false;
        int rand = Random.Range(0, 3);
        if (rand == 0) {
            chestImage1.sprite = chestTicket;
            chestImage2.sprite = chestAds;
            chestImage3.sprite = chestAds;
            Invoke("ShowAds", 1f);
        }
        else if (rand == 1) {
            chestImage1.sprite = chestAds;
            chestImage2.sprite = chestTicket;
            chestImage3.sprite = chestAds;
            Invoke("GoFree", 1f);
        }
        else {
            chestImage1.sprite = chestAds;
            chestImage2.sprite = chestAds;
            chestImage3.sprite = chestTicket;
            Invoke("ShowAds", 1f);
        }
    }

    public void OnChest3ButtonClick() {
        // Here only a result of 2 wins; the reveal sprites match the other chest buttons, and only
        // the winning outcome differs.
        chestButton1.interactable = false;
        chestButton2.interactable = false;
        chestButton3.interactable = false;
        int rand = Random.Range(0, 3);
        if (rand == 0) {
            chestImage1.sprite = chestTicket;
            chestImage2.sprite = chestAds;
            chestImage3.sprite = chestAds;
            Invoke("ShowAds", 1f);
        }
        else if (rand == 1) {
            chestImage1.sprite = chestAds;
            chestImage2.sprite = chestTicket;
            chestImage3.sprite = chestAds;
            Invoke("ShowAds", 1f);
        }
        else {
            chestImage1.sprite = chestAds;
            chestImage2.sprite = chestAds;
            chestImage3.sprite = chestTicket;
            Invoke("GoFree", 1f);
        }
    }
}
