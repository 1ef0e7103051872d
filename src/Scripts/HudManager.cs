/*
 * Drives the in-game heads-up display. It copies player data from DataManager into UI texts and
 * images, shows and hides HUD groups, and turns button clicks into calls on GameManager,
 * DialogPanel, PanelController and SceneController. Start sets the first visibility from saved
 * data and starts a coroutine that redraws coin, HP, experience and drone ammo every 0.1 seconds.
 * Other objects reach it through the lazily cached Instance and push counts and distances in
 * through the Refresh methods. Auto-healing is tied to the banner ad state: ToggleAds may first
 * probe the network, then flips isAdsOn, saves it under AdmobBanner and starts or stops the
 * AutoHealingSystem coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using System.Text;

public class HudManager : MonoBehaviour
{
    /// <summary>
    /// Cached by the Instance getter; null until the first access finds a HudManager in the loaded
    /// scenes.
    /// </summary>
    private static HudManager instance;
    /// <summary>
    /// Looks up the scene object with FindObjectOfType on first use and caches it; if none exists
    /// the getter returns null and searches again on the next access.
    /// </summary>
    public static HudManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<HudManager>();
            }

            return instance;
        }
    }

	public Text coinText;
    public Text hpText;
    public Text expText;
    public Text remainPotionText;    
    public Animator hpAnim;

    public Image autoHealingImage;
    public Sprite healOn;
    public Sprite healOff;

    public GameObject chestHud;
    public Text chestDistanceText;
    
    public GameObject doubleCoinHud;
    public Text doubleCoinText;
    /// <summary>
    /// Set when a double-coin bonus starts and cleared by DoubleCoinTimer when its countdown ends;
    /// it is public so callers can check whether the bonus applies.
    /// </summary>
    public bool isDoubleCoinActivated;
    /// <summary>
    /// Seconds left on the double-coin countdown; ActivateDoubleCoinHud resets it to 120 and
    /// DoubleCoinTimer lowers it once per second.
    /// </summary>
    private int doubleCoinPeroid;
    
    public GameObject doubleExpHud;
    public Text doubleExpText;
    public bool isDoubleExpActivated;
    private int doubleExpPeroid;
    
    public GameObject doubleMineralHud;
    public Text doubleMineralText;
    public bool isDoubleMineralActivated;
    private int doubleMineralPeroid;

    public GameObject ammoHud;
	public Text remainAmmoText;

    public GameObject enemyHud;
	public Text remainEnemyText;

    public GameObject mineralHud;
	public Text remainMineralText;

    public GameObject levelUpFlag;
    
    public GameObject exitDistanceHud;
    public Text exitDistanceText;

    public Text enemyDistanceText;
    public Text mineralDistanceText;

    public GameObject stageNextHud;
    public GameObject stageClearHud;
    public GameObject stageRetryHud;

    public GameObject stageBossExitHud;
    public GameObject stageBossRecall;

	public GameObject dictionaryHud;

    public GameObject dragonHud;
    public Text dragonText;
    
    public GameObject minerDroneHud;
    public Text droneAmmoText;

    public GameObject bossChanceHud;
    public Text bossChanceText;

	public GameObject menuGroup;
	public GameObject normalHudGroup;
    public GameObject bottomHudGroup;
	public Image toggleMenuButton;

	public GameObject swipeButton;
	public GameObject worldmapButton;
    public GameObject autoPlayButton;

    public Image swordSlot;
    public Image gunSlot;
    public Image swordButton;
    public Image gunButton;
    public GameObject tutorialSkipButton;
    public Text autoPlayText;
    public GameObject autoPlayFloatingText;

    public GameObject personalTaxiButton;

    public GameObject bombButton;
    public Text bombText;

    /// <summary>
    /// Whether the banner ad and auto-healing are on; only Start and ToggleAds change it.
    /// </summary>
    private bool isAdsOn = false;
    /// <summary>
    /// Set only by CheckInternetConnection after its request succeeds or fails; while it is false
    /// and no in-app banner is owned, ToggleAds probes the network instead of toggling.
    /// </summary>
    private bool isNetConnectionOn = false;
    
    /// <summary>
    /// Visibility state of the normal and bottom HUD groups, flipped by OnToggleMenuButtonClick.
    /// </summary>
    private bool toggleMenu = false;
    
    /// <summary>
    /// Shared buffer that the HP and experience refreshes reuse, so the 0.1 second redraw builds no
    /// strings by concatenation; each user clears it before writing.
    /// </summary>
    private StringBuilder stringBuilder = new StringBuilder();

	/// <summary>
	/// Sets every HUD part from saved data when the scene starts. SetMinerDrone and SetDragon also
	/// call GameManager, so a GameManager instance must be reachable at this point.
	/// </summary>
	void Start()
	{
        if (DataManager.Instance.playerData.remainPoints > 0)
        {
            ToggleLevelUpFlag(true);
        }
        else
        {
            ToggleLevelUpFlag(false);
        }

        toggleMenu = false;

        // Both flags are cleared before ToggleAds, so the call either probes the network or, when
        // the in-app banner is owned, switches straight to the on state.
        isNetConnectionOn = false;
        isAdsOn = false;        
        ToggleAds();

        remainPotionText.text = DataManager.Instance.playerData.remainPotion.ToString();

        // Drone and dragon ownership are stored as 1 or 0; any value other than 1 counts as not
        // owned.
        if (DataManager.Instance.minerDroneData.hasDrone == 1)
        {
            SetMinerDrone(true);
        }
        else
        {
            SetMinerDrone(false);
        }

        if (DataManager.Instance.dragonData.hasDragon == 1)
        {
            SetDragon(true);
        }
        else
        {
            SetDragon(false);
        }

        // Runs for the lifetime of this component; Unity stops its coroutines when the object is
        // disabled or destroyed.
        StartCoroutine("RefreshHud");

        // The taxi button depends only on the TaxiCompleted preference and stays hidden when the
        // key is absent.
        if (PlayerPrefs.GetInt("TaxiCompleted", 0) == 1)
        {
            TurnOnPersonalTaxi(true);
        }
        else
        {
            TurnOnPersonalTaxi(false);
        }

        RefreshGunSlot();
        RefreshSwordSlot();
	}
    
    /// <summary>
    /// Polls instead of reacting to changes: coin, HP, experience and drone ammo are rewritten
    /// every 0.1 seconds whether or not they changed. The WaitForSeconds is created once outside
    /// the loop and reused for every yield.
    /// </summary>
    private IEnumerator RefreshHud()
    {
        WaitForSeconds waits = new WaitForSeconds(0.1f);
        while (true)
        {
            RefreshCoin();
            RefreshHpBar();
            RefreshExpBar();
            RefreshDrone();

            yield return waits;
        }
    }

    private void RefreshCoin()
    {
        coinText.text = Services.GetCommaString(DataManager.Instance.playerData.coin);
    }


    private void RefreshHpBar()
    {
        // Clearing with Length = 0 keeps the buffer's capacity; without it this text would be
        // appended to the previous refresh's content. For example, hp 45 and tMaxHp 120 produce
        // 45/120.
        stringBuilder.Length = 0;
        stringBuilder.Append(DataManager.Instance.playerData.hp.ToString());
        stringBuilder.Append("/");
        stringBuilder.Append(DataManager.Instance.playerData.tMaxHp.ToString());
        hpText.text = stringBuilder.ToString();        
    }

    private void RefreshExpBar()
    {
        // Same reset as in RefreshHpBar, which is needed because both methods write into the one
        // shared buffer.
        stringBuilder.Length = 0;
        stringBuilder.Append(DataManager.Instance.playerData.exp.ToString());
        stringBuilder.Append("/");
        stringBuilder.Append(DataManager.Instance.playerData.maxExp.ToString());
        expText.text = stringBuilder.ToString();   
    }
    
    /// <summary>
    /// Returns at once when no drone is owned. While the drone is switched off nothing is written,
    /// so the text set by OnDroneActivateHudClick stays on screen. While it is on, the text shows
    /// the static ammo count, or the translated reloading text once ammo is zero or below.
    /// </summary>
    private void RefreshDrone()
    {
        if (DataManager.Instance.minerDroneData.hasDrone == 0)
        {
            return;
        }
        
        if (MinerDrone.droneActivate)
        {
            if (MinerDrone.ammo > 0)
            {
                droneAmmoText.text = MinerDrone.ammo.ToString();
            }
            else
            {
                droneAmmoText.text = DataManager.Instance.GetTranslation("Reloading");
            }
        }
    }

    /// <summary>
    /// Shows or hides the dragon panel and passes the same state to GameManager, which keeps the
    /// HUD and the game side in step.
    /// </summary>
    public void SetDragon(bool hasDragon)
    {
        if (hasDragon)
        {
            dragonHud.SetActive(true);
            GameManager.Instance.ActivateDragon();
        }
        else
        {
            dragonHud.SetActive(false);
            GameManager.Instance.DeactiveDragon();
        }
    }

    public void SetMinerDrone(bool hasDrone)
    {
        if (hasDrone)
        {
            minerDroneHud.SetActive(true);
            GameManager.Instance.ActivateMinerDrone();
        }
        else
        {
            minerDroneHud.SetActive(false);
            GameManager.Instance.DeactiveMinerDrone();
        }
    }

    /// <summary>
    /// Finds the scene's Dragon, lets it flip its own active state and labels the HUD with the
    /// state it returns.
    /// </summary>
    public void OnDragonActivateHudClick()
    {
        Dragon dragon = FindObjectOfType<Dragon>();
        bool isActive = dragon.ToggleActivate();
        if (isActive)
        {
            dragonText.text = "ON";
        }
        else
        {
            dragonText.text = "OFF";
        }
    }

    /// <summary>
    /// Works like the dragon handler, but an active drone shows its ammo or the reloading text, and
    /// an inactive one shows the translated DroneOff text, which RefreshDrone then leaves in place.
    /// </summary>
    public void OnDroneActivateHudClick()
    {
        MinerDrone drone = FindObjectOfType<MinerDrone>();
        bool isActive = drone.ToggleDroneActivate();
        if (isActive)
        {
            if (MinerDrone.ammo > 0)
            {
                droneAmmoText.text = MinerDrone.ammo.ToString();
            }
            else
            {
                droneAmmoText.text = DataManager.Instance.GetTranslation("Reloading");
            }
        }
        else
        {
            droneAmmoText.text = DataManager.Instance.GetTranslation("DroneOff");
        }
    }

    public void MaxHpUp()
    {
        hpAnim.SetTrigger("MaxHpUp");
    }

    /// <summary>
    /// Sends a request with the legacy WWW class and treats any non-null error as no connection. On
    /// failure it reports that auto-healing needs the internet and leaves the flag false. On
    /// success it sets the flag and calls ToggleAds only if the AdmobBanner preference is 1; that
    /// call now passes the connection check and switches ads on.
    /// </summary>
    private IEnumerator CheckInternetConnection()
    {
        WWW www = new WWW("http://google.com");
        yield return www;
        if (www.error != null)
        {
            GameManager.Instance.ShowTranslationMessage("InternetDisconnectedAutoHealing");
            isNetConnectionOn = false;            
        }
        else
        {
            isNetConnectionOn = true;
            if (PlayerPrefs.GetInt("AdmobBanner", 0) == 1)
            {
                ToggleAds();                
            }
        }
    }

    /// <summary>
    /// Called from Start, from the connection probe, from OnDisableToggleMenu and by the HUD
    /// button. Without a connection and without the in-app banner, it restarts the probe and
    /// returns with no state change; stopping before starting keeps a single probe running.
    /// Otherwise it flips isAdsOn, saves AdmobBanner to match, starts or stops auto-healing and
    /// shows or hides the banner.
    /// </summary>
    public void ToggleAds()
    {
        if (isNetConnectionOn == false && IAPManager.Instance.inappBanner == false)
        {
            StopCoroutine("CheckInternetConnection");
            StartCoroutine("CheckInternetConnection");
            return;
        }

        isAdsOn = !isAdsOn;
        if (isAdsOn == true)
        {
            PlayerPrefs.SetInt("AdmobBanner", 1);
            PlayerPrefs.Save();

            // Started by name so that StopCoroutine in the off branch can find it by the same
            // name.
            StartCoroutine("AutoHealingSystem");

            autoHealingImage.sprite = healOn;
            string message = DataManager.Instance.GetTranslation("ActivateAutoHealingSystem");
            GameManager.Instance.ShowMessage(message, Color.green);

            AdmobManager.instance.ShowBannerView();

            // StartCoroutine has already run the healing loop up to its first yield, which may
            // have set the fill to 0; this line sets the icon back to full until the loop's next
            // step redraws it.
            autoHealingImage.fillAmount = 1.0f;
        }
        else
        {
            PlayerPrefs.SetInt("AdmobBanner", 0);
            PlayerPrefs.Save();

            StopCoroutine("AutoHealingSystem");

            autoHealingImage.sprite = healOff;
            string message = DataManager.Instance.GetTranslation("DeactivateAutoHealingSystem");
            GameManager.Instance.ShowMessage(message, Color.red);

            AdmobManager.instance.HideBannerView();

            autoHealingImage.fillAmount = 1.0f;
        }
    }

    public bool IsAdsOn()
    {
        return this.isAdsOn;
    }

    /// <summary>
    /// Heals in cycles. Each step adds fillRate to a progress value shown on the icon, and when
    /// progress reaches 1 the player gains healAmount HP and progress starts again at 0. The amount
    /// is computed once when the coroutine starts, so later changes to max HP or gemRecovery take
    /// effect only after ads are toggled off and on again.
    /// </summary>
    private IEnumerator AutoHealingSystem()
    {
        // Example: tMaxHp 350 gives 3 by integer division, and gemRecovery 1 makes it 4; tMaxHp
        // 150 with no gemRecovery gives 1, which is raised to the minimum of 2.
        int healAmount = DataManager.Instance.playerData.tMaxHp / 100;
        healAmount = healAmount + DataManager.Instance.playerData.gemRecovery;

        if (healAmount <= 2)
        {
            healAmount = 2;
        }

        float fill = 0.0f;
        // Owners of the in-app banner fill twice as fast: at 0.015 per step a cycle takes 67
        // steps, at 0.03 about 34. Each step waits at least 0.01 seconds and never less than one
        // frame, so at 60 frames per second a cycle lasts roughly 1.1 or 0.6 seconds.
        float fillRate = IAPManager.Instance.inappBanner ? 0.03f : 0.015f;

        WaitForSeconds waits = new WaitForSeconds(0.01f);
        WaitForSeconds maxWaits = new WaitForSeconds(1.0f);

        while (true)
        {
            // At full HP the loop only sleeps one second at a time and keeps its partial fill, so
            // healing resumes mid-cycle after damage.
            if (DataManager.Instance.playerData.hp == DataManager.Instance.playerData.tMaxHp)
            {
                yield return maxWaits;
            }
            else
            {
                // The icon shows progress from before this step's increment, so it drops to 0
                // right after a heal.
                autoHealingImage.fillAmount = fill / 1.0f;

                fill += fillRate;
                if (fill >= 1.0f)
                {
                    fill = 0.0f;
                    GameManager.Instance.GainHp(healAmount);
                }

                yield return waits;
            }
        }
    }

    public void TurnOffExitHud()
    {
        exitDistanceHud.SetActive(false);
    }

    public void TurnOnExitHud()
    {
        exitDistanceHud.SetActive(true);
    }
    
    public void TurnOnChestHud()
    {
        chestHud.SetActive(true);
    }
    
    public void TurnOffChestHud()
    {
        chestHud.SetActive(false);
    }
    
    /// <summary>
    /// Calling again while the bonus runs only resets the counter to 120, which extends the bonus;
    /// the HUD is already active, so no second timer starts.
    /// </summary>
    public void ActivateDoubleCoinHud()
    {
        isDoubleCoinActivated = true;
        doubleCoinPeroid = 120;
        if (doubleCoinHud.activeSelf == false)
        {
            doubleCoinHud.SetActive(true);
            StartCoroutine("DoubleCoinTimer");
        }
    }
    
    /// <summary>
    /// Counts down once per second and writes the value before lowering it, so the display runs
    /// from 120 to 0 and the bonus lasts about 121 seconds. When the counter goes below zero, the
    /// flag is cleared and the HUD hidden, which lets the next activation start a new timer.
    /// </summary>
    private IEnumerator DoubleCoinTimer()
    {
        WaitForSeconds waits = new WaitForSeconds(1.0f);
        while (doubleCoinPeroid >= 0)
        {
            doubleCoinText.text = doubleCoinPeroid.ToString();
            doubleCoinPeroid--;
            yield return waits;
        }

        isDoubleCoinActivated = false;
        doubleCoinHud.SetActive(false);
    }
    
    /// <summary>
    /// Same pattern as the double-coin bonus, with its own counter, flag and timer coroutine.
    /// </summary>
    public void ActivateDoubleExpHud()
    {
        isDoubleExpActivated = true;
        doubleExpPeroid = 120;
        if (doubleExpHud.activeSelf == false)
        {
            doubleExpHud.SetActive(true);
            StartCoroutine("DoubleExpTimer");     
        }   
    }
    
    private IEnumerator DoubleExpTimer()
    {
        WaitForSeconds waits = new WaitForSeconds(1.0f);
        while (doubleExpPeroid >= 0)
        {
            doubleExpText.text = doubleExpPeroid.ToString();
            doubleExpPeroid--;
            yield return waits;
        }
        
        isDoubleExpActivated = false;
        doubleExpHud.SetActive(false);
    }

    /// <summary>
    /// Same pattern again for minerals; the three bonuses run independently of one another.
    /// </summary>
    public void ActivateDoubleMineralHud()
    {
        isDoubleMineralActivated = true;
        doubleMineralPeroid = 120;
        if (doubleMineralHud.activeSelf == false)
        {
            doubleMineralHud.SetActive(true);
            StartCoroutine("DoubleMineralTimer");     
        }   
    }
    
    private IEnumerator DoubleMineralTimer()
    {
        WaitForSeconds waits = new WaitForSeconds(1.0f);
        while (doubleMineralPeroid >= 0)
        {
            doubleMineralText.text = doubleMineralPeroid.ToString();
            doubleMineralPeroid--;
            yield return waits;
        }
        
        isDoubleMineralActivated = false;
        doubleMineralHud.SetActive(false);
    }

    /// <summary>
    /// Writes only while the exit HUD is visible. N1 gives one decimal with the current culture's
    /// group separators, so 1234.56 becomes 1,234.6m under an English culture.
    /// </summary>
    public void RefreshExitDistance(float distance)
    {
        if (exitDistanceHud.activeSelf)
        {
            exitDistanceText.text = distance.ToString("N1") + "m";
        }
    }

    /// <summary>
    /// Same formatting as RefreshExitDistance, written only while the enemy HUD is visible, and
    /// RefreshEnemy controls that visibility from the count.
    /// </summary>
    public void RefreshEnemyLocation(float distance)
    {
        if (enemyHud.activeSelf)
        {
            enemyDistanceText.text = distance.ToString("N1") + "m";
        }
    }

    public void RefreshMineralLocation(float distance)
    {
        if (mineralHud.activeSelf)
        {
            mineralDistanceText.text = distance.ToString("N1") + "m";
        }
    }
    
    public void RefreshChestLocation(float distance)
    {
        if (chestHud.activeSelf)
        {
            chestDistanceText.text = distance.ToString("N1") + "m";
        }
    }    

    /// <summary>
    /// The count is written even while the HUD is hidden. Zero hides the HUD and a positive count
    /// shows it; a negative count changes the text but leaves visibility as it was.
    /// </summary>
    public void RefreshEnemy(int count)
    {
        remainEnemyText.text = count.ToString();
        if (count == 0)
        {            
            enemyHud.SetActive(false);
        }
        else
        {
            if (count > 0 && enemyHud.activeSelf == false)
            {
                enemyHud.SetActive(true);
            }
        }       
    }

    /// <summary>
    /// Same visibility rule as RefreshEnemy, which also decides whether RefreshMineralLocation
    /// writes anything.
    /// </summary>
    public void RefreshMineral(int count)
    {
        remainMineralText.text = count.ToString();
        if (count == 0)
        {
            mineralHud.SetActive(false);
        }
        else 
        {
            if (count > 0 && mineralHud.activeSelf == false)
            {
                mineralHud.SetActive(true);
            }
        }
    }

	/// <summary>
	/// Same rule for ammo: zero hides the ammo HUD and a positive count shows it.
	/// </summary>
	public void RefreshAmmo(int count)
	{
		remainAmmoText.text = count.ToString();
        
		if (count == 0)
		{
			ammoHud.SetActive(false);
		}
        else
        {
            if (count > 0 && ammoHud.activeSelf == false)
            {
                ammoHud.SetActive(true);
            }
        }
	}

    public void ToggleLevelUpFlag(bool lvUp)
    {
        if (lvUp == true)
        {
            levelUpFlag.SetActive(true);
        }
        else
        {
            levelUpFlag.SetActive(false);
        }
    }

	/// <summary>
	/// Moves one floor deeper only while the current floor is below the mine's floor count; at the
	/// limit the click does nothing. The mine scene is only stored through SetDestination, while
	/// the scene actually loaded is the one for the start-scene gate.
	/// </summary>
	public void OnNextFloorHudClick()
	{
		int maxFloors = DataManager.Instance.GetMaxFloors(DataManager.Instance.playerData.mineType);
		if (DataManager.Instance.playerData.currentFloor < maxFloors)
		{
			DataManager.Instance.playerData.currentFloor++;
			string sceneName = DataManager.Instance.GetSceneNameFromGate(DataManager.Instance.playerData.mineType);
			DataManager.Instance.SetDestination(sceneName);

			string scene = DataManager.Instance.GetSceneNameFromGate(DataManager.Instance.playerData.startSceneName);
			FindObjectOfType<SceneController>().LoadScene(scene);
		}
	}

    /// <summary>
    /// Clear and retry buttons always appear. In a mine the next-floor button appears only when
    /// currentFloor + 1 is below the floor count: with 5 floors, floor 3 shows it (4 &lt; 5) and
    /// floor 4 does not. A boss exit HUD that is still showing is swapped for the recall button.
    /// </summary>
    public void TurnOnStageCleaHud(bool isMine = false)
    {
        stageClearHud.SetActive(true);
        stageRetryHud.SetActive(true);
        if (isMine)
        {
            int maxFloors = DataManager.Instance.GetMaxFloors(DataManager.Instance.playerData.mineType);
		    if (DataManager.Instance.playerData.currentFloor + 1 < maxFloors)
		    {
                stageNextHud.SetActive(true);
            }
        }
        if (stageBossExitHud.activeSelf)
        {
            stageBossRecall.SetActive(true);        
            stageBossExitHud.SetActive(false);
        }
    }

    /// <summary>
    /// Hides all four stage-end buttons, including the next-floor button, which only
    /// TurnOnStageCleaHud can show.
    /// </summary>
    public void TurnOffStageCleaHud()
    {
        stageNextHud.SetActive(false);
        stageClearHud.SetActive(false);
        stageRetryHud.SetActive(false);
        stageBossRecall.SetActive(false);
    }

    public void TurnOnRetryHud()
    {
        stageRetryHud.SetActive(true);
    }

    /// <summary>
    /// Field version of the stage-clear HUD: it shows only retry, plus recall when the boss exit
    /// HUD is on, and unlike the stage version it leaves the boss exit HUD visible.
    /// </summary>
    public void TurnOnFieldClearHud()
    {
        stageRetryHud.SetActive(true);
        if (stageBossExitHud.activeSelf)        
        {
            stageBossRecall.SetActive(true);
        }
    }

    public void TurnOffFieldClearHud()
    {
        stageRetryHud.SetActive(false);
        stageBossRecall.SetActive(false);
    }

    public void TurnOnBossExitHud()
    {
        SoundManager.Instance.PlayVibrate();
        stageBossExitHud.SetActive(true);
    }

    public void OnBossRecallHudButtonClick()
    {
        DialogPanel.Instance.ShowRecallBoss();
    }

    /// <summary>
    /// Reverses the stage-end state for a recalled boss: the end buttons go away and the boss exit
    /// HUD comes back.
    /// </summary>
    public void TurnBossRecall()
    {
        stageClearHud.SetActive(false);
        stageRetryHud.SetActive(false);
        stageBossRecall.SetActive(false);
        stageBossExitHud.SetActive(true);
    }

    public void OnEscapeBossButtonClick()
    {
        DialogPanel.Instance.ShowEscapeBoss();
    }

    /// <summary>
    /// With escape true it asks the mine respawner, or the field designer when no respawner exists,
    /// to leave the boss fight; with false it only hides the boss HUDs. The HUDs are hidden even
    /// when neither object is in the scene.
    /// </summary>
    public void TurnOffBossExitHud(bool escape = true)
    {
        if (escape == true)
        {
            MineRespawner mineRespawner = FindObjectOfType<MineRespawner>();
            if (mineRespawner != null)
            {
                mineRespawner.EscapeBoss();
            }
            else
            {
                FieldDesigner fieldDesigner = FindObjectOfType<FieldDesigner>();
                if (fieldDesigner != null)
                {
                    fieldDesigner.EscapeBoss();
                }
            }
        }
        
        stageBossExitHud.SetActive(false);
        stageBossRecall.SetActive(false);
    }

    /// <summary>
    /// Random.Range with int bounds excludes the upper bound, so adsRage is 0, 1 or 2 and a
    /// full-screen ad shows on one click in three. The escape location is set to the start scene
    /// before that scene is loaded, and the stage-end HUD is hidden after the load request.
    /// </summary>
    public void StageClearButtonClick()
    {
        stageBossRecall.SetActive(false);
        stageBossExitHud.SetActive(false);
        
        int adsRage = UnityEngine.Random.Range(0, 3);
        if (adsRage == 0)
        {
            AdmobManager.instance.ShowFullAds(false);
        }
        
        DataManager.Instance.SetEsacpeLocation(DataManager.Instance.playerData.startSceneName);

        string sceneName = DataManager.Instance.GetSceneNameFromGate(DataManager.Instance.playerData.startSceneName);
        FindObjectOfType<SceneController>().LoadScene(sceneName);        
        TurnOffStageCleaHud();            
    }

    /// <summary>
    /// Returns to the start scene like StageClearButtonClick but sets no escape location, then
    /// adjusts bossChance. Field data is checked first and mine data only when no field matches.
    /// Where the boss percentage is above zero the chance grows by 5, so 10 becomes 15; otherwise
    /// it resets to 0, as it also does when neither lookup finds data.
    /// </summary>
    public void StageRetryButtonClick()
    {
        stageBossRecall.SetActive(false);
        stageBossExitHud.SetActive(false);
        
        int adsRage = UnityEngine.Random.Range(0, 3);
        if (adsRage == 0)
        {
            AdmobManager.instance.ShowFullAds(false);
        }

        string sceneName = DataManager.Instance.GetSceneNameFromGate(DataManager.Instance.playerData.startSceneName);
        FindObjectOfType<SceneController>().LoadScene(sceneName); 

        TurnOffStageCleaHud();

        DataSheetField.Param field = DataManager.Instance.GetFieldData(DataManager.Instance.playerData.startSceneName);
        if (field != null)
        {
            if (field.BossPercent > 0.0f)
            {
                DataManager.Instance.playerData.bossChance += 5;
            }
            else
            {
                DataManager.Instance.playerData.bossChance = 0;
            }
        }
        else
        {
            DataSheetMine.Param mine = DataManager.Instance.GetMineData(DataManager.Instance.playerData.mineType, DataManager.Instance.playerData.currentFloor);
            if (mine != null)
            {
                if (mine.BossPercent > 0.0f)
                {
                    DataManager.Instance.playerData.bossChance += 5;
                }
                else
                {
                    DataManager.Instance.playerData.bossChance = 0;
                }
            }
            else
            {
                DataManager.Instance.playerData.bossChance = 0;
            }
        }
    }

	/// <summary>
	/// The banner is hidden while the bag is open only for players without the in-app banner who
	/// have ads on. The pause and UI flags are set before the panel shows, and
	/// OnMinerCloseButtonClick undoes each step.
	/// </summary>
	public void OnMinerOpenButtonClick()
	{
        if (IAPManager.Instance.inappBanner == false)
        {
            if (isAdsOn)
            {
                AdmobManager.instance.HideBannerView();
            }
        }
        
		GameManager.isPaused = true;
        GameManager.isUIOpen = true;
		GameManager.Instance.minerBagPanel.SetActive(true);
	}

	public void OnMinerCloseButtonClick()
	{
        if (IAPManager.Instance.inappBanner == false)
        {
            if (isAdsOn)
            {
                AdmobManager.instance.ShowBannerView();
            }
        }
        
		GameManager.isPaused = false;
        GameManager.isUIOpen = false;
        GameManager.Instance.minerBagPanel.SetActive(false);
	}

    public void TurnOnWorldMapHud()
    {
        worldmapButton.SetActive(true);
    }

    public void TurnOffWorldMapHud()
    {
        worldmapButton.SetActive(false);
    }

	/// <summary>
	/// Planet id 0 opens the world map and 1 opens the Mars map; any other id does nothing.
	/// </summary>
	public void OnWorldMapButtonClick()
	{
        int planetId = DataManager.Instance.GetScenePlanetId();
        if (planetId == 0)
        {
            GameManager.Instance.OpenWorldMapPanel();
        }
        else if (planetId == 1)
        {
            GameManager.Instance.OpenMarsMapPanel();
        }
	}

	public void OnBagButtonClick()
	{
		GameManager.Instance.OpenBagPanel(false);
	}
    
    public void OnMineralButtonClick()
	{
        GameManager.Instance.OpenBagPanel(true);
    }

    public void OnStatButtonClick()
    {
		GameManager.Instance.OpenStatPanel();
	}

	public void OnDictionaryButtonClick()
	{
		PanelController.Instance.LoadScene("UIDictionaryPanel");
	}

    public void OnMinerDroneButtonClick()
    {
        PanelController.Instance.LoadScene("UIMineDronePanel");
    }

    /// <summary>
    /// Without an awakened dragon only a message is shown, and the panel scene is not loaded.
    /// </summary>
    public void OnDragonButtonClick()
    {
        if (DataManager.Instance.dragonData.hasDragon == 0)
        {
            GameManager.Instance.ShowTranslationMessage("DragonIsNotAwaken");
            return;
        }
        
        PanelController.Instance.LoadScene("UIDragonPanel");
    }

	public void OnMyHomeButtonClick()
	{
		DialogPanel.Instance.ShowDialog(DialogEventType.BACK_TO_MYHOME);
	}

	public void OnExitGameButtonClick()
	{
		DialogPanel.Instance.ShowDialog(DialogEventType.BACK_TO_MAINSCENE);
	}

	public void ToggleSwipeButton(bool enable)
	{
		swipeButton.SetActive(enable);
	}

    /// <summary>
    /// A positive chance such as 15 is shown as 15%; zero or below hides the HUD and clears the
    /// text.
    /// </summary>
    public void ToggleBossChance(int chance)
    {
        if (chance > 0)
        {
            bossChanceHud.SetActive(true);
            bossChanceText.text = chance.ToString() + "%";
        }
        else
        {
            bossChanceHud.SetActive(false);
            bossChanceText.text = string.Empty;
        }
    }
   
	public void OnSwipeButtonClick()
	{
		CameraController camera = FindObjectOfType<CameraController>();
		camera.SwipeCamera();
	}

    public void OnEnableToggleMenu()
    {
        menuGroup.SetActive(true);
    }

    /// <summary>
    /// Closing the menu also calls ToggleAds when ads are on, which switches auto-healing and the
    /// banner off.
    /// </summary>
    public void OnDisableToggleMenu()
    {
        if (isAdsOn)
        {
            ToggleAds();
        }
        menuGroup.SetActive(false);
    }

    /// <summary>
    /// The flag starts false, so the first click shows both HUD groups and turns the button green;
    /// the next click hides them again.
    /// </summary>
    public void OnToggleMenuButtonClick()
    {
        toggleMenu =! toggleMenu;
        if (toggleMenu == true)
        {
            normalHudGroup.SetActive(true);
            bottomHudGroup.SetActive(true);
            toggleMenuButton.color = Color.green;
        }
        else
        {
			normalHudGroup.SetActive(false);
            bottomHudGroup.SetActive(false);
            toggleMenuButton.color = Color.white;
        }        
    }

    public void OnFactoryManagerPDAButtonClick()
    {
        GameManager.Instance.OpenFactoryManagerPanel();      
    }

    /// <summary>
    /// Does nothing when no item data is found for the equipped gun name. With equip true the gun
    /// button is highlighted light blue and the sword button reset, the reverse of
    /// RefreshSwordSlot.
    /// </summary>
    public void RefreshGunSlot(bool equip = false)
    {
        ItemData gun = DataManager.Instance.GetItemData(DataManager.Instance.playerData.gun);
        if (gun)
        {
            gunSlot.sprite = gun.image;
            gunSlot.color = Color.white;
            if (equip)
            {
                swordButton.color = Color.white;
                gunButton.color = new Color(0.0f, 0.8f, 1.0f, 1.0f);
            }
        }
    }

    public void RefreshSwordSlot(bool equip = false)
    {
        ItemData sword = DataManager.Instance.GetItemData(DataManager.Instance.playerData.sword);
        if (sword)
        {
            swordSlot.sprite = sword.image;
            swordSlot.color = Color.white;
            if (equip)
            {
                swordButton.color = new Color(0.0f, 0.8f, 1.0f, 1.0f);
                gunButton.color = Color.white;
            }
        }
    }

    /// <summary>
    /// Three outcomes. With a bullet set, it equips the sword when its item data exists and
    /// otherwise opens the sword bag. With no bullet and no weapon, it opens the sword bag. With no
    /// bullet but a weapon set, it does nothing. UNDEFINED is compared as an exact string.
    /// </summary>
    public void OnSwordSlotButtonClick()
    {
        if (DataManager.Instance.playerData.bullet.CompareTo("UNDEFINED") != 0)
        {
            ItemData item = DataManager.Instance.GetItemData(DataManager.Instance.playerData.sword);
            if (item)
            {
                GameManager.Instance.player.EquipWeapon(item);
            }
            else
            {
                GameManager.isUIOpen = true;
                GameManager.Instance.minerBagPanel.SetActive(true);
                GameManager.Instance.OpenBagSwordPanel();
            }
        }
        else
        {
            if (DataManager.Instance.playerData.bullet.CompareTo("UNDEFINED") == 0 && DataManager.Instance.playerData.weapon.CompareTo("UNDEFINED") == 0)
            {
                GameManager.isUIOpen = true;                     
                GameManager.Instance.minerBagPanel.SetActive(true);
                GameManager.Instance.OpenBagSwordPanel();                
            }
        }
    }

    /// <summary>
    /// Acts only when no bullet is set: it equips the stored gun when its item data exists, and
    /// otherwise opens the gun bag with the UI-open flag set.
    /// </summary>
    public void OnGunSlotButtonClick()
    {
        if (DataManager.Instance.playerData.bullet.CompareTo("UNDEFINED") == 0)
        {
            ItemData item = DataManager.Instance.GetItemData(DataManager.Instance.playerData.gun);
            if (item)
            {
                GameManager.Instance.player.EquipWeapon(item);
            }
            else
            {
                GameManager.isUIOpen = true;        
                GameManager.Instance.minerBagPanel.SetActive(true);
                GameManager.Instance.OpenBagGunPanel();
            }
        }
    }

    public void OnUnlimitedRevivalButtonClick()
    {
        // Owners of the unlimited revival purchase get its panel; everyone else gets a dialog
        // asking for the package.
        if (IAPManager.Instance.inappUnlimitedRevival)
        {
            GameManager.Instance.unlimitedRevivalPanel.SetActive(true);
        }
        else
        {
            DialogPanel.Instance.ShowDialog(DialogEventType.UNLIMITED_REVIVAL_PACKAGE_REQUIRED);
        }
    }

    public void TurnOnTutorialSkipButton()
    {
        tutorialSkipButton.SetActive(true);
    }

    public void TurnOffTutorialSkipButton()
    {
        tutorialSkipButton.SetActive(false);
    }

    /// <summary>
    /// Gives the player one wooden pickaxe and one wooden stick, records them as equipped both in
    /// playerData and in PlayerPrefs, equips them on the player, deactivates the player and sends
    /// it to the home scene.
    /// </summary>
    public void OnTutorialSkipButtonClick()    
    {
        TurnOffTutorialSkipButton();
        GameManager.isUIOpen = false;

        DataManager.Instance.GetItemData("WoodPickax").amount = 1;
		DataManager.Instance.GetItemData("WoodStick").amount = 1;        

        DataManager.Instance.playerData.tool = "WoodPickax";
        DataManager.Instance.playerData.weapon = "WoodStick";

        PlayerPrefs.SetInt(DataManager.Instance.GetItemData("WoodPickax").name, 1);
		PlayerPrefs.SetString("EquipTool", "WoodPickax");

		PlayerPrefs.SetInt(DataManager.Instance.GetItemData("WoodStick").name, 1);
		PlayerPrefs.SetString("EquipWeapon", "WoodStick");

		GameManager.Instance.player.EquipTool(DataManager.Instance.GetItemData("WoodPickax"));
		GameManager.Instance.player.EquipWeapon(DataManager.Instance.GetItemData("WoodStick"));

		Player player = FindObjectOfType<Player>();
		player.DeactivatePlayer();

        // Home is stored as the start scene and the Central Asia gate as the start position before
        // the home scene loads.
        DataManager.Instance.playerData.startSceneName = Gate.MY_HOME;
        DataManager.Instance.playerData.startScenePosition = Gate.CENTRAL_ASIA;
		FindObjectOfType<SceneController>().LoadScene(DataManager.Instance.GetSceneNameFromGate(Gate.MY_HOME));        
    }

    /// <summary>
    /// A potion restores half of max HP, truncated to an int: tMaxHp 351 gives 175. The new count
    /// is written to PlayerPrefs under PlayerPotion; with no potions left, a refill dialog opens
    /// instead.
    /// </summary>
    public void OnTakePotionButtonClick()
    {
        if (DataManager.Instance.playerData.remainPotion > 0)
        {            
            DataManager.Instance.playerData.remainPotion -= 1;
            remainPotionText.text = DataManager.Instance.playerData.remainPotion.ToString();
            int gainHp = (int)(DataManager.Instance.playerData.tMaxHp * 0.5f);
            GameManager.Instance.GainHp(gainHp);
            GameManager.Instance.ShowTranslationMessage("TakePotionToHeal");
            GameManager.Instance.player.Heal();

            PlayerPrefs.SetInt("PlayerPotion", DataManager.Instance.playerData.remainPotion);
        }
        else
        {
            DialogPanel.Instance.ShowDialog(DialogEventType.REFILL_HP_POTION);
        }        
    }

    /// <summary>
    /// Resets the supply to 9 in memory, on the HUD and in PlayerPrefs, and saves the preferences
    /// at once.
    /// </summary>
    public void OnRefillHealingPotion()
    {
        DataManager.Instance.playerData.remainPotion = 9;
        remainPotionText.text = DataManager.Instance.playerData.remainPotion.ToString();

        PlayerPrefs.SetInt("PlayerPotion", 9);
        PlayerPrefs.Save();
    }

    public void OnRefreshHealingPotionAmount()
    {
        remainPotionText.text = DataManager.Instance.playerData.remainPotion.ToString();
    }

    /// <summary>
    /// Reads the player's current mode and switches to the opposite one, so the label and floating
    /// text stay in step with the player.
    /// </summary>
    public void OnToggleAutoPlay()
    {
        bool mode = GameManager.Instance.player.autoPlayMode;
        if (mode == true)
        {
            TurnOffAutoPlay();
        }
        else
        {
            TurnOnAutoPlay();
        }
    }

    public void ToggleAutoPlayButton(bool enable)
    {
        autoPlayButton.SetActive(enable);
    }

    public void TurnOffAutoPlay()
    {
        autoPlayFloatingText.SetActive(false);
        autoPlayText.text = "OFF";
        autoPlayText.color = Color.red;
        GameManager.Instance.player.DeactivateAutoPlay();
    }

    public void TurnOnAutoPlay()
    {
        autoPlayFloatingText.SetActive(true);
        GameManager.Instance.player.ActivateAutoPlay();
        autoPlayText.text = "ON";
        autoPlayText.color = Color.green;
    }

    public void TurnOnPersonalTaxi(bool enable)
    {
        personalTaxiButton.SetActive(enable);
    }

    public void OnCallPersonalTaxiButtonClick()
    {
        GameManager.Instance.OpenTrainStation();
    }
    
    /// <summary>
    /// Re-enables the bomb button after its cooldown, but only while the slot is shown; a hidden
    /// slot is re-enabled by EnableBombSlot instead.
    /// </summary>
    public void BombCoolTimeDone()
    {
        if (bombButton.activeSelf)
        {
            bombButton.GetComponent<Button>().interactable = true;
        }
    }

    /// <summary>
    /// The button shows only when enable is true and at least one MarsBomb is held; with none, the
    /// interactable state and count text are left unchanged.
    /// </summary>
    public void EnableBombSlot(bool enable)
    {
        int bombCount = DataManager.Instance.GetItemData("MarsBomb").amount;
        if (bombCount > 0)
        {
            bombButton.GetComponent<Button>().interactable = true;
            bombText.text = bombCount.ToString();
        }        
        bombButton.SetActive(enable && bombCount > 0);
    }

    /// <summary>
    /// Disables the button until BombCoolTimeDone, calls GameManager.DestroyMineral and uses up one
    /// bomb. The amount is checked again after use, so using the last bomb hides the slot.
    /// </summary>
    public void UseBombButtonClick()
    {
        ItemData bomb = DataManager.Instance.GetItemData("MarsBomb");
        if (bomb.amount > 0)
        {
            bombButton.GetComponent<Button>().interactable = false;

            GameManager.Instance.DestroyMineral();
            GameManager.Instance.UseItem(bomb, 1);

            bombText.text = bomb.amount.ToString();

        }

        if (bomb.amount <= 0)
        {
            EnableBombSlot(false);
        }
    }

    public void OnMissionPanelOpenClick()
    {
        PanelController.Instance.LoadScene("UIMissionPanel");
    }
}
