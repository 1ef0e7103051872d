// The scenes that the game's scripts load, built in code as the Unity editor's scenes would hold them.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Host.SceneKit;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// The number of scenes registered so far, which is also the next build index.
        /// </summary>
        public static int Count { get; private set; }

        static void Add(string name, Action builder)
        {
            // The index is Count before the increment: the first Add gets 0, the second gets 1.
            SceneManager.Register(name, Count++, builder);
        }

        public static void Register()
        {
            // Count is reset so that each Register call numbers from 0 again. The order of the
            // calls below fixes every build index, and the indices after GameSniper's 5 depend on
            // how many scenes each Register group adds.
            Count = 0;
            Add("MainScene", MainScene);
            Add("LoadingScene", LoadingScene);
            Add("GameScene", GameScene);
            Add("LanguageScene", LanguageScene);
            Add("DataCenterScene", DataCenterScene);
            Add("GameSniper", GameSniper);
            RegisterPlaces();
            RegisterStats();
            RegisterCities();
            Add("UIDictionaryPanel", UIDictionaryPanel);
            Add("UIMinerDictionaryPanel", UIMinerDictionaryPanel);
            RegisterMiniGames();
            RegisterMines();
            Add("UIFactoryManagerPanel", UIFactoryManagerPanel);
            Add("UIMissionPanel", UIMissionPanel);
            Add("UIBankPanel", UIBankPanel);
            Add("UISpaceCraftPanel", UISpaceCraftPanel);
            Add("UITaxiEngineer", UITaxiEngineer);
            Add("UIDragonPanel", UIDragonPanel);
            Add("UIMineDronePanel", UIMineDronePanel);
            Add("UnityIAPFree", UnityIAPFree);
            RegisterFields();
        }

        static AudioClip[] Clips(string prefix, int count)
        {
            var clips = new AudioClip[count];
            for (int i = 0; i < count; i++)
            {
                // The clips are named prefix0 to prefix(count-1). A count of 0 gives an empty
                // array.
                clips[i] = new AudioClip { name = prefix + i };
            }
            return clips;
        }

        // The title, where DataManager, the sound, ads and store managers live.
        static void MainScene()
        {
            // DataManager is made without Make, so Fill does not run on it. Its fields are left to
            // DataAssets.Fill and MinePrefabs.
            var dataManager = new GameObject("DataManager").AddComponent<DataManager>();
            DataAssets.Fill(dataManager);
            MinePrefabs(dataManager);

            SoundManager sound = Make<SoundManager>("SoundManager");
            // Fill skips array fields, so each clip array is set here. Except for the four enemy
            // clips, the sizes follow the enum counts: one clip per enum value.
            sound.enemyClips = Clips("enemy", 4);
            sound.playerClips = Clips("player", Enum.GetValues(typeof(PlayerClip)).Length);
            sound.enviromentClips = Clips("enviroment", Enum.GetValues(typeof(EnviromentClip)).Length);
            sound.weaponClips = Clips("weapon", Enum.GetValues(typeof(WeaponClip)).Length);
            sound.bgm = Clips("bgm", Enum.GetValues(typeof(BgmClip)).Length);

            Make<AdmobManager>("AdmobManager");
            Make<IAPManager>("IAPManager");

            // A plain object named Canvas with no components, used as a parent only.
            GameObject canvas = new GameObject("Canvas");
            Config config = Make<Config>("Config", canvas.transform);
            // Config and its credits panel start Closed: hidden and taking no taps.
            Closed(config.gameObject);
            Closed(config.creditsPanel.gameObject);
            Buttons(config, config.transform, nameof(config.OnSoundToggleButtonClick), nameof(config.OnMusicToggleButtonClick),
                nameof(config.OnVibrateToggleButtonClick), nameof(config.OnCameraToggleButtonClick), nameof(config.OnQualityToggleButtonClick),
                nameof(config.OnCreditsButtonClick), nameof(config.OnLanguageButtonClick), nameof(config.OnDataCenterButtonClick), nameof(config.OnCloseButtonClick));
            CreditsPanel credits = config.creditsPanel;
            Button(nameof(credits.CloseCreditsPanel), credits.transform, credits, nameof(credits.CloseCreditsPanel));

            // config is set before Fill, so the title panel uses the Config built above and gets
            // no placeholder child.
            TitlePanel title = Make<TitlePanel>("TitlePanel", canvas.transform, t => t.config = config);
            Button(nameof(title.OnSoliderButtonClick), title.transform, title, nameof(title.OnSoliderButtonClick));
            Button(nameof(title.OnMinerButtonClick), title.transform, title, nameof(title.OnMinerButtonClick));
            Button(nameof(title.OnExplorerButtonClick), title.transform, title, nameof(title.OnExplorerButtonClick));
            Button(nameof(title.OnSniperButtonClick), title.transform, title, nameof(title.OnSniperButtonClick));
            // continueButton is a Button child that Make created, so the listener is added to that
            // existing button.
            Listen(title.continueButton, title, nameof(title.OnContinueButtonClick));
            Button(nameof(title.OnConfigButtonClick), title.transform, title, nameof(title.OnConfigButtonClick));

            InappPanel inapp = Make<InappPanel>("InappPanel", canvas.transform);
            Closed(inapp.gameObject);
            // The button that opens the in-app panel sits on the title panel, because the in-app
            // panel itself starts Closed.
            Button("InappButton", title.transform, inapp, nameof(inapp.OpenInappPanel));
            // Each purchase button field was filled by Make as a Button. The pairs are
            // deconstructed and each one is given its own handler.
            foreach (var (button, handler) in new[]
            {
                (inapp.bannerButton, nameof(inapp.OnPurchaseBannerButtonClick)), (inapp.taxiRevivalButton, nameof(inapp.OnPurchaseTaxiRevivalButtonClick)),
                (inapp.passiveCoinExpButton, nameof(inapp.OnPurchasePassiveCoinExpButtonClick)), (inapp.unlimitedRevivalButton, nameof(inapp.OnPurchaseUnlimitedRevivalButtonClick)),
                (inapp.maxMinerDroneButton, nameof(inapp.OnPurchaseMaxMinerDroneButtonClick)), (inapp.billion5Button, nameof(inapp.OnPurchase5BillionButtonClick)),
                (inapp.billionButton, nameof(inapp.OnPurchaseBillionButtonClick)), (inapp.halfBillionButton, nameof(inapp.OnPurchaseHalfBillionButtonClick)),
                (inapp.millionButton, nameof(inapp.OnPurchaseMillionButtonClick)), (inapp.donateButton, nameof(inapp.OnPurchaseDonateButtonClick)),
                (inapp.donateBeerChipsButton, nameof(inapp.OnPurchaseDonateBeerChipsButtonClick)), (inapp.donateHappyMealButton, nameof(inapp.OnPurchaseDonateHappyMealButtonClick)),
                (inapp.everydayStatButton, nameof(inapp.OnPurchaseEverydayStatButtonClick)), (inapp.maxDragonButton, nameof(inapp.OnPurchaseMaxDragonButtonClick)),
            })
            {
                Listen(button, inapp, handler);
            }
            // The message text moves under the result panel, which the confirm button shares.
            Under(inapp.inappResultPanel, inapp.messageText);
            Button(nameof(inapp.OnConfirmButtonClick), inapp.inappResultPanel.transform, inapp, nameof(inapp.OnConfirmButtonClick));
            Button(nameof(inapp.OnCloseButtonClick), inapp.transform, inapp, nameof(inapp.OnCloseButtonClick));
            TitleServices(canvas.transform, title);
        }

        // Build index 1: LoadingScreenManager loads LoadingScreenManager.sceneToLoad.
        static void LoadingScene()
        {
            LoadingScreenManager loading = Make<LoadingScreenManager>("LoadingScreenManager");
            // Single mode means the loaded scene takes the place of those that are open.
            loading.loadSceneMode = LoadSceneMode.Single;
        }

        static void DataCenterScene()
        {
            DataCenterPanel panel = Make<DataCenterPanel>("DataCenterPanel");
            // The three button objects are turned into Buttons by Listen, each wired to its
            // handler.
            Listen(panel.loginButtonObj, panel, nameof(panel.OnLoginButtonClick));
            Listen(panel.uploadButtonObj, panel, nameof(panel.OnUploadToServerButtonClick));
            Listen(panel.downloadButtonObj, panel, nameof(panel.OnDownloadToLocalButtonClick));
            // The alert text and the accept and cancel buttons live under the alert panel, and the
            // exit button under the panel itself.
            Under(panel.alertPanel, panel.alertText);
            Button(nameof(panel.OnDialogAcceptButtonClick), panel.alertPanel.transform, panel, nameof(panel.OnDialogAcceptButtonClick));
            Button(nameof(panel.OnDialogCancelButtonClick), panel.alertPanel.transform, panel, nameof(panel.OnDialogCancelButtonClick));
            Button(nameof(panel.OnExitCloudPanelButtonClick), panel.transform, panel, nameof(panel.OnExitCloudPanelButtonClick));

            TestJson test = Make<TestJson>("TestJson");
            // TestJson's two buttons sit under its own object.
            Buttons(test, test.transform, nameof(test.OnTestButtonClick), nameof(test.OnMakeButtonClick));
        }

        static void LanguageScene()
        {
            LanguagePanel language = Make<LanguagePanel>("LanguagePanel");
            // The colours set here are the green and the gray that LanguagePanel's selected and
            // unselected fields hold.
            language.selected = Color.green;
            language.unselected = Color.gray;
            Button(nameof(language.OnKoreanButtonClick), language.transform, language, nameof(language.OnKoreanButtonClick));
            Button(nameof(language.OnEnglishButtonClick), language.transform, language, nameof(language.OnEnglishButtonClick));
            Button(nameof(language.CloseLanguagePanel), language.transform, language, nameof(language.CloseLanguagePanel));
        }
    }
}
