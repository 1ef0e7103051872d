/*
 * Runs AdMob ads from one persistent object: a hidden banner, an interstitial that can grant a
 * random potion, and a rewarded video whose reward depends on which Show method asked for it. A
 * Show call plays a loaded ad, or else sets a pending flag and requests a load, and the load
 * callback plays the ad once that flag is set. Closing or rewarding clears the flags and requests
 * the next ad. When IAPManager.inappBanner is set, no banner is built and interstitial rewards are
 * granted without an ad.
 */
using UnityEngine;
using System;
using GoogleMobileAds.Api;

public class AdmobManager : MonoBehaviour
{
    public static AdmobManager instance;
    private static string bannerAdsCode = "YOUR_ADMOB_BANNER_AD_UNIT_ID";
    private static string fullAdsCode = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID";
    private static string rewardVideo = "YOUR_ADMOB_REWARDED_AD_UNIT_ID";

    /// <summary>
    /// Created only in RequestBanner when inappBanner is false, so otherwise it stays null.
    /// </summary>
    private BannerView bannerView;
    private InterstitialAd interstitial;
    private RewardBasedVideoAd rewardBasedVideo;

    /// <summary>
    /// Whether closing the interstitial (or skipping it when inappBanner is set) grants a
    /// TakePotion reward; it is stored so that the deferred show from OnAdLoaded reuses the
    /// caller's choice.
    /// </summary>
    private bool isRewardContained = false;
    private bool isFullAdsReady = false;
    /// <summary>
    /// True when ShowFullAds ran before an interstitial had loaded, so OnAdLoaded shows the ad as
    /// soon as loading finishes.
    /// </summary>
    private bool isFullAdsNotReady = false;
    private string trainStation;

    private bool isRewardVideoReady = false;
    /// <summary>
    /// True when a rewarded video was asked for before one had loaded, so
    /// HandleRewardBasedVideoLoaded shows it when it arrives.
    /// </summary>
    private bool isRewardVideoNotReady = false;
    /// <summary>
    /// Which reward the current video grants; it is NONE when no rewarded video is in progress, and
    /// the close handler checks for that.
    /// </summary>
    private RewardVideo rewardVideoType;

    void Awake()
    {
        // The first instance becomes the shared one, and a later duplicate's GameObject is
        // destroyed so that only one set of ad objects exists.
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }

        isRewardContained = false;
        isFullAdsReady = false;
        isFullAdsNotReady = false;
        isRewardVideoReady = false;
        isRewardVideoNotReady = false;
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        // Order matters: the banner is built first because RequestRewardVideo may hide it, and
        // each Init call creates the ad object that its Request call then loads.
        RequestBanner();
        InitInterstitial();
        RequestInterstitial();
        InitRewardVideo();
        RequestRewardVideo();
    }

    void OnDestroy()
    {
        // Releases the banner and the interstitial; rewardBasedVideo is the shared
        // RewardBasedVideoAd.Instance and is not destroyed here.
        if (bannerView != null)
        {
            bannerView.Destroy();
        }

        if (interstitial != null)
        {
            interstitial.Destroy();
        }
    }

    private void RequestRewardVideo()
    {
        // Checks that a HudManager exists before asking it, then hides the banner ahead of the
        // rewarded video.
        if (HudManager.Instance && HudManager.Instance.IsAdsOn())
        {
            bannerView.Hide();
        }

        AdRequest request = new AdRequest.Builder().Build();
        rewardBasedVideo.LoadAd(request, rewardVideo);
    }

    public void ShowExtraChanceVideo()
    {
        // Each reward entry point records its reward type first, so the rewarded handler knows
        // what to grant whether the video plays now or after a deferred load.
        rewardVideoType = RewardVideo.EXTRA_CHANCE;
        if (isRewardVideoReady)
        {
            rewardBasedVideo.Show();
        }
        else
        {
            isRewardVideoNotReady = true;
            RequestRewardVideo();
        }
    }

    public void ShowHealingPotionVideo()
    {
        rewardVideoType = RewardVideo.HEALING_POTION;
        if (isRewardVideoReady)
        {
            rewardBasedVideo.Show();
        }
        else
        {
            isRewardVideoNotReady = true;
            RequestRewardVideo();
        }
    }

    public void ShowRewardVideo(string destination)
    {
        rewardVideoType = RewardVideo.TRAIN_STATION;
        trainStation = destination;
        if (isRewardVideoReady)
        {
            rewardBasedVideo.Show();
        }
        else
        {
            isRewardVideoNotReady = true;
            RequestRewardVideo();
        }
    }

    public void ShowRewardVideoRevival()
    {
        rewardVideoType = RewardVideo.REVIVAL;
        if (isRewardVideoReady)
        {
            rewardBasedVideo.Show();
        }
        else
        {
            isRewardVideoNotReady = true;
            RequestRewardVideo();
        }
    }

    public void ShowRewardVideoDroneRepair()
    {
        rewardVideoType = RewardVideo.DRONE_REPAIR;
        if (isRewardVideoReady)
        {
            rewardBasedVideo.Show();
        }
        else
        {
            isRewardVideoNotReady = true;
            RequestRewardVideo();
        }
    }

    /// <summary>
    /// With inappBanner set, the ad is skipped and any potion is granted at once. Otherwise a
    /// loaded ad is shown with the banner hidden, and an unloaded one is requested and marked
    /// pending, so OnAdLoaded calls back here with the stored isRewardContained.
    /// </summary>
    public void ShowFullAds(bool isReward = true)
    {
        isRewardContained = isReward;
        if (IAPManager.Instance.inappBanner)
        {
            if (isRewardContained)
            {
                TakePotion();
            }
        }
        else if (isFullAdsReady)
        {
            isRewardContained = isReward;
            if (HudManager.Instance.IsAdsOn())
            {
                bannerView.Hide();
            }
            interstitial.Show();
            // Both flags drop after showing, so a later call waits for a fresh load instead of
            // replaying the same ad.
            isFullAdsReady = false;
            isFullAdsNotReady = false;
        }
        else
        {
            isFullAdsNotReady = true;
            RequestInterstitial();
        }         
    }
    private void InitInterstitial()
    {
        interstitial = new InterstitialAd(fullAdsCode);
        interstitial.OnAdLoaded += OnAdLoaded;
        interstitial.OnAdClosed += OnFullAdClosed;
        interstitial.OnAdFailedToLoad += OnFullAdFailedToLoad;
    }

    private void InitRewardVideo()
    {
        // RewardBasedVideoAd is one shared instance, so handlers are attached once here and serve
        // every reward type.
        rewardBasedVideo = RewardBasedVideoAd.Instance;

        rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
        rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;
    }

    private void RequestInterstitial()
    {
        AdRequest request = new AdRequest.Builder().Build();
        interstitial.LoadAd(request);
    }

    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        // Shows the video at once if a Show call is waiting; the pending flag is cleared in the
        // rewarded, closed and left-application handlers.
        isRewardVideoReady = true;
        if (isRewardVideoNotReady)
        {
            rewardBasedVideo.Show();
        }                 
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        // Closed before the reward: the shown video is used up, so load the next one.
        if (rewardVideoType != RewardVideo.NONE)
        {
            isRewardVideoReady = false;
            isRewardVideoNotReady = false;
            rewardVideoType = RewardVideo.NONE;
            RequestRewardVideo();
        }

        // Brings back the banner that was hidden for the video, but only while ads are on.
        if (HudManager.Instance.IsAdsOn())
        {
            bannerView.Show();
        }
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        // After a failed load is reported, reward types that leave the game waiting are settled
        // without the reward: REVIVAL still revives the player and sends them to MY_HOME, and
        // EXTRA_CHANCE re-enables the boss chest panel.
        GameManager.Instance.ShowTranslationMessage("RewardChestBoxFailed");

        if (rewardVideoType == RewardVideo.REVIVAL)
        {
            GameManager.Instance.player.RevivalPlayer();
            DataManager.Instance.playerData.startSceneName = Gate.MY_HOME;
            DataManager.Instance.playerData.startScenePosition = Gate.CENTRAL_ASIA;
            FindObjectOfType<SceneController>().LoadScene(DataManager.Instance.GetSceneNameFromGate(Gate.MY_HOME));
        }
        else if (rewardVideoType == RewardVideo.EXTRA_CHANCE)
        {
            FindObjectOfType<BossChestPanel>().ExtraChanceReady();
        }

        // Clearing the type makes any later close skip its reset-and-reload step.
        rewardVideoType = RewardVideo.NONE;
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        // The next video is requested before the reward is applied; rewardVideoType is read
        // afterwards and reset to NONE at the end, so the close that follows skips its own reload.
        isRewardVideoReady = false;
        isRewardVideoNotReady = false;
        RequestRewardVideo();

        if (rewardVideoType == RewardVideo.TRAIN_STATION)
        {
            TrainStationComplete();
        }
        else if (rewardVideoType == RewardVideo.REVIVAL)
        {
            GameManager.Instance.player.RevivalPlayer();
        }
        else if (rewardVideoType == RewardVideo.EXTRA_CHANCE)
        {
            FindObjectOfType<BossChestPanel>().ExtraChanceReady();
        }
        else if (rewardVideoType == RewardVideo.HEALING_POTION)
        {
            HudManager.Instance.OnRefillHealingPotion();
        }

        rewardVideoType = RewardVideo.NONE;
    }

    private void TrainStationComplete()
    {
        // Sets the chosen destination, then loads the scene named by playerData.startSceneName as
        // it stands after SetDestination.
        DataManager.Instance.SetDestination(trainStation);
        string sceneName = DataManager.Instance.GetSceneNameFromGate(DataManager.Instance.playerData.startSceneName);
        FindObjectOfType<SceneController>().LoadScene(sceneName);

        // Stores the current time in ticks under FreeTrainStationTicket in PlayerPrefs.
        PlayerPrefs.SetString("FreeTrainStationTicket", DateTime.Now.Ticks.ToString());
        GameManager.Instance.ShowTranslationMessage("FreeTicketActivated");
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        // Leaving the app counts the loaded video as used, so the next Show call requests a new
        // one.
        isRewardVideoReady = false;
        isRewardVideoNotReady = false;
    }

    public void OnAdLoaded(object sender, EventArgs args)
    {
        // Re-enters ShowFullAds when a show was pending, and that call now takes the ready branch.
        isFullAdsReady = true;
        if (isFullAdsNotReady)
        {
            ShowFullAds(isRewardContained);
        }
    }

    public void OnFullAdClosed(object sender, EventArgs args)
    {
        // Grants the potion only after the player closes the ad, then reloads so the next
        // interstitial is preloaded.
        if (isRewardContained)
        {
            TakePotion();
        }
        isFullAdsNotReady = false;
        isFullAdsReady = false;

        if (HudManager.Instance.IsAdsOn())
        {
            bannerView.Show();
        }

        RequestInterstitial();
    }

    public void OnFullAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        // Leaves isFullAdsNotReady as it was, so a pending show still runs if a later load
        // succeeds.
        isFullAdsReady = false;
        GameManager.Instance.ShowTranslationMessage("RewardChestBoxFailed");
    }

    private void RequestBanner()
    {
        if (!IAPManager.Instance.inappBanner)
        {
            // The banner loads hidden at the top right and appears only through ShowBannerView or
            // the ad-closed handlers.
            this.bannerView = new BannerView(bannerAdsCode, AdSize.Banner, AdPosition.TopRight);
            AdRequest request = new AdRequest.Builder().Build();
            this.bannerView.LoadAd(request);
            this.bannerView.Hide();
        }
    }

    /// <summary>
    /// Both banner toggles do nothing when inappBanner is set, since no banner was built in that
    /// case.
    /// </summary>
    public void ShowBannerView()
    {
        if (!IAPManager.Instance.inappBanner)
        {
            this.bannerView.Show();
        }
    }

    public void HideBannerView()
    {
        if (!IAPManager.Instance.inappBanner)
        {
            this.bannerView.Hide();
        }
    }

    public void TakePotion()
    {
        // Rolls 0 to 109 (110 values). Six common effects take 15 values each up to 89, six rarer
        // ones take 2 values each up to 101, and 102 to 109 fall back to HP_RECOVERY, which gives
        // it 23 of the 110 values in all.
        PotionType potion = PotionType.COIN_UP;
        int potionRandomValue = UnityEngine.Random.Range(0, 110);
        if (potionRandomValue >= 0 && potionRandomValue < 15)
        {
            potion = PotionType.HP_RECOVERY;
        }
        else if (potionRandomValue >= 15 && potionRandomValue < 30)
        {
            potion = PotionType.COIN_UP;
        }
        else if (potionRandomValue >= 30 && potionRandomValue < 45)
        {
            potion = PotionType.EXP_UP;
        }
        else if (potionRandomValue >= 45 && potionRandomValue < 60)
        {
            potion = PotionType.DOUBLE_COIN;
        }
        else if (potionRandomValue >= 60 && potionRandomValue < 75)
        {
            potion = PotionType.DOUBLE_EXP;
        }
        else if (potionRandomValue >= 75 && potionRandomValue < 90)
        {
            potion = PotionType.DOUBLE_MINERAL;
        }
        else if (potionRandomValue >= 90 && potionRandomValue < 92)
        {
            potion = PotionType.PWR_UP;
        }
        else if (potionRandomValue >= 92 && potionRandomValue < 94)
        {
            potion = PotionType.MAXHP_UP;
        }
        else if (potionRandomValue >= 94 && potionRandomValue < 96)
        {
            // LUK_UP and DEX_UP are granted only while that stat is below 40; at 40 or more the
            // roll becomes EXP_UP, so a roll of 95 with luck 40 gives experience.
            if (DataManager.Instance.playerData.luck < 40)
            {
                potion = PotionType.LUK_UP;
            }
            else
            {
                potion = PotionType.EXP_UP;
            }
        }
        else if (potionRandomValue >= 96 && potionRandomValue < 98)
        {
            potion = PotionType.DIG_UP;
        }
        else if (potionRandomValue >= 98 && potionRandomValue < 100)
        {
            if (DataManager.Instance.playerData.avoid < 40)
            {
                potion = PotionType.DEX_UP;
            }
            else
            {
                potion = PotionType.EXP_UP;
            }
        }
        else if (potionRandomValue >= 100 && potionRandomValue < 102)
        {
            potion = PotionType.DEF_UP;
        }
        else
        {
            potion = PotionType.HP_RECOVERY;
        }

        switch (potion)
        {
            case PotionType.DOUBLE_COIN:
                HudManager.Instance.ActivateDoubleCoinHud();
                GameManager.Instance.ShowTranslationMessage("DoubleCoinActivated");
                break;
            case PotionType.DOUBLE_EXP:
                HudManager.Instance.ActivateDoubleExpHud();
                GameManager.Instance.ShowTranslationMessage("DoubleExpActivated");
                break;
            case PotionType.DOUBLE_MINERAL:
                HudManager.Instance.ActivateDoubleMineralHud();
                GameManager.Instance.ShowTranslationMessage("DoubleMineralActivated");
                break;
            case PotionType.HP_RECOVERY:
                DataManager.Instance.playerData.hp = DataManager.Instance.playerData.tMaxHp;
                GameManager.Instance.ShowTranslationMessage("HpFullyRecovered");
                break;
            case PotionType.MAXHP_UP:
                DataManager.Instance.playerData.maxHp += 10;
                GameManager.Instance.ShowTranslationMessage("MaxHp10PointsIncreased");
                break;
            case PotionType.PWR_UP:
                DataManager.Instance.playerData.strength += 1;
                GameManager.Instance.ShowTranslationMessage("StrengthLvUp");
                break;
            case PotionType.DEF_UP:
                DataManager.Instance.playerData.defence += 1;
                GameManager.Instance.ShowTranslationMessage("DefenceLvUp");
                break;
            case PotionType.DIG_UP:
                DataManager.Instance.playerData.mining += 1;
                GameManager.Instance.ShowTranslationMessage("MiningLvUp");
                break;
            case PotionType.DEX_UP:
                DataManager.Instance.playerData.avoid += 1;
                GameManager.Instance.ShowTranslationMessage("AvoidLvUp");
                break;
            case PotionType.LUK_UP:
                DataManager.Instance.playerData.luck += 1;
                GameManager.Instance.ShowTranslationMessage("LuckLvUp");
                break;
            case PotionType.COIN_UP:
                // The integer Range excludes its upper bound, so at level 2 the coins fall between
                // 2 and 299.
                int coin = UnityEngine.Random.Range(DataManager.Instance.playerData.level, DataManager.Instance.playerData.level * 150);
                GameManager.Instance.GainCoinExp(coin, 0);
                break;
            case PotionType.EXP_UP:
                // At level 3 the experience is 1 to 59.
                int exp = UnityEngine.Random.Range(1, DataManager.Instance.playerData.level * 20);
                GameManager.Instance.GainCoinExp(0, exp);
                break;
            default:
                break;
        }
    }
}
