// The game scene's parts for levels, stats, hp, death and revival, and the reset scenes that PanelController loads additively.
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using static Host.SceneKit;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Maps each reset scene name to the method that builds it; a name with no entry here has
        /// no builder.
        /// </summary>
        static void RegisterStats()
        {
            Add("UIResetStatPanel", UIResetStatPanel);
            Add("UIResetCharacterPanel", UIResetCharacterPanel);
        }

        // A CanvasGroup panel, hidden until its script shows it.
        static T Overlay<T>(string name, Transform parent) where T : Component
        {
            T panel = Make<T>(name, parent);
            // Closed hides the new panel, so the panel's own script decides when to show it.
            Closed(panel.gameObject);
            return panel;
        }

        static void StatsParts(GameManager game, HudManager hud, Transform canvas)
        {
            LevelUpPanel levelUp = Overlay<LevelUpPanel>("LevelUpPanel", canvas);
            // nameof keeps these method names checked by the compiler, unlike the string names
            // built in ResetSteps and in the chest loop.
            Listen(hud.levelUpFlag, levelUp, nameof(levelUp.ShowLevelUpPanel));
            Listen(levelUp.hpButton, levelUp, nameof(levelUp.OnHpUpButtonClick));
            Listen(levelUp.strengthButton, levelUp, nameof(levelUp.OnStrengthUpButtonClick));
            Listen(levelUp.defenceButton, levelUp, nameof(levelUp.OnDefenceUpButtonClick));
            Listen(levelUp.miningButton, levelUp, nameof(levelUp.OnMiningUpButtonClick));
            Listen(levelUp.avoidButton, levelUp, nameof(levelUp.OnAvoidUpButtonClick));
            Listen(levelUp.luckButton, levelUp, nameof(levelUp.OnLuckUpButtonClick));
            Button("CloseButton", levelUp.transform, levelUp, nameof(levelUp.HideLevelUpPanel));

            // The stat panel, in the miner menu, opens its quick slider for each stat: the Inspector's toggle is on.
            StatPanel stat = game.statPanel;
            // SetParent with false keeps the panel's local position and scale under its new
            // parent.
            stat.transform.SetParent(game.minerBagPanel.transform, false);
            stat.toggleQuickSlider.isOn = true;
            Listen(stat.healthButton, stat, nameof(stat.OnHpUpButtonClick));
            Listen(stat.strengthButton, stat, nameof(stat.OnStrengthUpButtonClick));
            Listen(stat.defenseButton, stat, nameof(stat.OnDefenceUpButtonClick));
            Listen(stat.miningButton, stat, nameof(stat.OnMiningUpButtonClick));
            Listen(stat.avoidButton, stat, nameof(stat.OnAvoidUpButtonClick));
            Listen(stat.luckButton, stat, nameof(stat.OnLuckUpButtonClick));
            Button("StatTabButton", stat.transform, stat, nameof(stat.OnStatButtonClick));
            Button("StatDetailTabButton", stat.transform, stat, nameof(stat.OnStatDetailButtonClick));
            Button("BackButton", stat.transform, stat, nameof(stat.OnBackButtonClick));
            // Reflection moves each public Text field whose name ends in Stat, Equip, Inc or Total
            // into the detail panel, so a new field with one of these endings moves there without
            // code changes, and any other Text stays on the stat panel.
            foreach (FieldInfo f in typeof(StatPanel).GetFields())
            {
                if (f.FieldType == typeof(Text) && (f.Name.EndsWith("Stat") || f.Name.EndsWith("Equip") || f.Name.EndsWith("Inc") || f.Name.EndsWith("Total")))
                {
                    ((Text)f.GetValue(stat)).transform.SetParent(stat.statDetailPanel.transform, false);
                }
            }
            StatSlider slider = stat.sliderStatPanel;
            // The slider is parented first and its holder is hidden after, so the slider shows
            // only when the quick slider object is activated.
            slider.transform.SetParent(stat.quickSliderObject.transform, false);
            stat.quickSliderObject.SetActive(false);
            Listen(slider.confirmButton, slider, nameof(slider.OnConfirmButtonClick));
            Amount(slider, slider.exchangeSlider, slider.transform, slider.transform);

            RevivalPanel revival = game.revivalPanel;
            Button("AdButton", revival.revivalPanel.transform, revival, nameof(revival.OnRevivalLastSavePoint));
            Button("ChanceButton", revival.revivalPanel.transform, revival, nameof(revival.OnRevivalChanceClick));
            Button("HomeButton", revival.revivalPanel.transform, revival, nameof(revival.OnRevivalHomeClick));
            // The two arrays pair each chest button with its image by index.
            Button[] chests = { revival.chestButton1, revival.chestButton2, revival.chestButton3 };
            Image[] chestImages = { revival.chestImage1, revival.chestImage2, revival.chestImage3 };
            for (int i = 0; i < 3; i++)
            {
                chests[i].transform.SetParent(revival.chancePanel.transform, false);
                chestImages[i].transform.SetParent(revival.chancePanel.transform, false);
                // Builds OnChest1ButtonClick to OnChest3ButtonClick; a renamed handler is not
                // caught by the compiler.
                Listen(chests[i], revival, "OnChest" + (i + 1) + "ButtonClick");
            }

            // The component is added here, so the game object itself needs no
            // UnlimitedRevivalPanel beforehand.
            UnlimitedRevivalPanel unlimited = game.unlimitedRevivalPanel.AddComponent<UnlimitedRevivalPanel>();
            Button("CharacterChangeButton", unlimited.transform, unlimited, nameof(unlimited.OnCharacterChangeButtonClick));
            Button("StatResetButton", unlimited.transform, unlimited, nameof(unlimited.OnCharacterStatResetButtonClick));
            Button("BackButton", unlimited.transform, unlimited, nameof(unlimited.OnBackButtonClick));

            game.healthPotionPrefab = Prefab<HealthPotion>("HealthPotion").gameObject;
            // A trigger collider reports overlaps without blocking movement.
            game.healthPotionPrefab.AddComponent<BoxCollider>().isTrigger = true;

            CriticalPanel critical = Overlay<CriticalPanel>("CriticalPanel", canvas);
            Button("HitButton", critical.transform, critical, nameof(critical.OnHitButtonClick));
        }

        // The intro, the five questions, the result and the waiting time of a reset scene.
        static void ResetSteps(MonoBehaviour panel, GameObject intro, GameObject dialog, GameObject result, GameObject homework, Text exam, Text next)
        {
            // Handlers are bound by string name, so ResetStatPanel and ResetCharacterPanel can
            // share this method as long as both keep these method names.
            Button("AcceptButton", intro.transform, panel, "OnAcceptButtonClick");
            Button("CancelButton", intro.transform, panel, "OnCancelButtonClick");
            exam.transform.SetParent(dialog.transform, false);
            Button("YesButton", dialog.transform, panel, "OnYesButtonClick");
            Button("NoButton", dialog.transform, panel, "OnNoButtonClick");
            Button("CompleteButton", result.transform, panel, "OnCompleteButtonClick");
            next.transform.SetParent(homework.transform, false);
            Button("BackButton", homework.transform, panel, "OnBackButtonClick");
            // Every step starts hidden, so the panel's script chooses the first step to show.
            foreach (GameObject step in new[] { intro, dialog, result, homework })
            {
                step.SetActive(false);
            }
        }

        static void UIResetStatPanel()
        {
            // Made with no parent, at the root of the reset scene.
            ResetStatPanel panel = Make<ResetStatPanel>("ResetStatPanel");
            ResetSteps(panel, panel.introPanel, panel.dialogPanel, panel.resultPanel, panel.homeworkPanel, panel.examText, panel.nextAvaliableText);
        }

        static void UIResetCharacterPanel()
        {
            ResetCharacterPanel panel = Make<ResetCharacterPanel>("ResetCharacterPanel");
            ResetSteps(panel, panel.introPanel, panel.dialogPanel, panel.resultPanel, panel.homeworkPanel, panel.examText, panel.nextAvaliableText);
            // The four class buttons move under the selector panel, which is hidden at the end and
            // shown later by the panel's script.
            foreach (Button button in new[] { panel.minerButton, panel.explorerButton, panel.soliderButton, panel.sniperButton })
            {
                button.transform.SetParent(panel.selectorPanel.transform, false);
            }
            Listen(panel.minerButton, panel, nameof(panel.OnMinerButtonClick));
            Listen(panel.explorerButton, panel, nameof(panel.OnExplorerButtonClick));
            Listen(panel.soliderButton, panel, nameof(panel.OnSoliderButtonClick));
            Listen(panel.sniperButton, panel, nameof(panel.OnSniperButtonClick));
            panel.selectorPanel.SetActive(false);
        }
    }
}
