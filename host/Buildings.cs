// The city's buildings and services: the Kingdom's service panels and NPCs, the game scene's drone, dragon and taxi parts,
// the scenes that PanelController loads additively (bank, spacecraft center, taxi engineer, dragon lab, drone workshop),
// the title's coupon panel and ShareRating, and the store sample's own scene.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using static Host.SceneKit;

namespace Host
{
    public static partial class Scenes
    {
        // The Kingdom's research, dragon lab, donation center and drone workshop NPCs, and the panels its buildings open.
        static void KingdomServices(Transform canvas, List<(string Name, Reaction Reaction, Gate Start)> places)
        {
            // Each of the four dialog types becomes a place named by its enum member, with a
            // DialogReaction carrying that type and no starting gate.
            foreach (DialogEventType type in new[] { DialogEventType.PURE_WATER_TECH_NPC, DialogEventType.BACTERIAL_EXTRACT_TECH_NPC, DialogEventType.DRAGON_LAB, DialogEventType.DONATION_CENTER })
            {
                // The lambda captures the foreach variable, which C# makes new on each pass, so
                // each reaction keeps its own type rather than the last one.
                places.Add((type.ToString(), React<DialogReaction>(r => r.eventType = type), Gate.UNDEFINED));
            }
            places.Add((PanelMode.MINER_DRONE_PANEL.ToString(), React<InventoryReaction>(r => r.mode = PanelMode.MINER_DRONE_PANEL), Gate.UNDEFINED));

            // The setup gives the market a CanvasGroup, an exchanger child with a second
            // CanvasGroup kept as exchangeViewer, and four stock slots named Slot0 to Slot3, each
            // calling OnStockItemSlotClick on the market.
            MineralMarketPanel market = Make<MineralMarketPanel>("MineralMarketPanel", canvas, p =>
            {
                p.canvasGroup = p.gameObject.AddComponent<CanvasGroup>();
                p.exchanger = Make<ViewerExchange>("exchanger", p.transform);
                p.exchangeViewer = p.exchanger.gameObject.AddComponent<CanvasGroup>();
                p.slots = new MineralMarketSlot[4];
                for (int i = 0; i < p.slots.Length; i++)
                {
                    p.slots[i] = Make<MineralMarketSlot>("Slot" + i, p.transform);
                    Listen(p.slots[i].gameObject, p, nameof(MineralMarketPanel.OnStockItemSlotClick));
                }
            });
            // Exchange wires the exchanger's confirm button, slider and step buttons and then
            // deactivates it, so the exchanger starts hidden.
            Exchange(market.exchanger);
            // The wait panel is drawn over the stock slots and takes their taps while the market waits.
            Under(market.mineralNextTimePanel, market.nextAvaliableText);
            market.mineralNextTimePanel.AddComponent<Image>();
            var wait = (RectTransform)market.mineralNextTimePanel.transform;
            (wait.anchorMin, wait.anchorMax) = (Vector2.zero, new Vector2(1f, 1f));
            // The refresh dialog holds the coin amount text and the accept button, and it also
            // gets a cancel button. The refresh and exit buttons sit on the market itself.
            Under(market.dialogPanel, market.citCoinAmountText, market.acceptButton);
            Listen(market.acceptButton, market, nameof(market.OnRefreshAcceptButtonClick));
            Button("CancelButton", market.dialogPanel.transform, market, nameof(market.OnRefreshCancelButtonClick));
            Button("RefreshButton", market.transform, market, nameof(market.OnRefreshStockItemButtonClick));
            Button("ExitButton", market.transform, market, nameof(market.OnExitButtonClick));

            // Each of these three crafting panels gets a CanvasGroup and a SlotAssemble template
            // from AssembleSlot as its mineral slot prefab. Assemble then wires its craft, confirm
            // and exit buttons.
            MedicalCenterPanel medical = Make<MedicalCenterPanel>("MedicalCenterPanel", canvas, p => { p.canvasGroup = p.gameObject.AddComponent<CanvasGroup>(); p.slotMineralPrefab = AssembleSlot(); });
            Assemble(medical, medical.craftButton, nameof(medical.OnCraftButtonClick), medical.craftPanel, nameof(medical.OnAcceptCraftButtonClick), nameof(medical.OnCancelCraftButtonClick));
            PureWaterCraftPanel water = Make<PureWaterCraftPanel>("PureWaterCraftPanel", canvas, p => { p.canvasGroup = p.gameObject.AddComponent<CanvasGroup>(); p.slotMineralPrefab = AssembleSlot(); });
            Assemble(water, water.craftButton, nameof(water.OnCraftSpaceShipButtonClick), water.craftPanel, nameof(water.OnAcceptCraftSpaceshipButtonClick), nameof(water.OnCancelCraftSpaceshipButtonClick));
            BacterialExtractTechPanel bacterial = Make<BacterialExtractTechPanel>("BacterialExtractTechPanel", canvas, p => { p.canvasGroup = p.gameObject.AddComponent<CanvasGroup>(); p.slotMineralPrefab = AssembleSlot(); });
            Assemble(bacterial, bacterial.craftButton, nameof(bacterial.OnCraftSpaceShipButtonClick), bacterial.craftPanel, nameof(bacterial.OnAcceptCraftSpaceshipButtonClick), nameof(bacterial.OnCancelCraftSpaceshipButtonClick));

            DonationCenterPanel donation = Make<DonationCenterPanel>("DonationCenterPanel", canvas, p =>
            {
                p.canvasGroup = p.gameObject.AddComponent<CanvasGroup>();
                // The reward slot is made without a parent and given a Button, then handed to
                // EngineLoop.MakeAsset as the panel's reward slot template.
                p.rewardSlotPrefab = Make<DonateRewardSlot>("DonateRewardSlot", null, s => s.slotButton = s.gameObject.AddComponent<Button>());
                EngineLoop.MakeAsset(p.rewardSlotPrefab.gameObject);
            });
            Under(donation.centerPanel, donation.totalDonateText);
            Button("DonateButton", donation.centerPanel.transform, donation, nameof(donation.OnDonateButtonClick));
            Button("RewardButton", donation.centerPanel.transform, donation, nameof(donation.OnRewardButtonClick));
            Button("RankingButton", donation.centerPanel.transform, donation, nameof(donation.OnRankingButtonClick));
            Under(donation.rewardPanel, donation.scrollViewTransform);
            Button("BackButton", donation.rewardPanel.transform, donation, nameof(donation.OnCancelButtonClick));
            // The donate dialog holds the texts, the amount slider, and its confirm and cancel
            // buttons.
            Under(donation.dialogPanel, donation.donateText, donation.amountText, donation.maxText, donation.exchangeSlider, donation.confirmButton, donation.cancelButton);
            Listen(donation.confirmButton, donation, nameof(donation.OnConfirmButtonClick));
            Listen(donation.cancelButton, donation, nameof(donation.OnCancelButtonClick));
            // A null cancel parent makes Amount skip its own cancel button, since cancelButton
            // above already calls OnCancelButtonClick.
            Amount(donation, donation.exchangeSlider, donation.dialogPanel.transform, null);
            Button("ExitButton", donation.transform, donation, nameof(donation.OnExitButtonClick));
        }

        // The HUD's drone workshop and personal taxi buttons.
        static void BuildingParts(HudManager hud)
        {
            Listen(hud.personalTaxiButton, hud, nameof(hud.OnCallPersonalTaxiButtonClick));
            // The drone workshop button is made under the HUD's menu group.
            Button("MinerDroneButton", hud.menuGroup.transform, hud, nameof(hud.OnMinerDroneButtonClick));
        }

        // The title's coupon panel, opened by its button, and the sharing and ranking buttons of the options.
        static void TitleServices(Transform canvas, TitlePanel title)
        {
            // The coupon panel starts closed and is opened by a CouponButton on the title, which
            // calls its OpenCouponPanel.
            CouponPanel coupon = Make<CouponPanel>("CouponPanel", canvas);
            Closed(coupon.gameObject);
            Button("CouponButton", title.transform, coupon, nameof(coupon.OpenCouponPanel));
            Button("AcceptButton", coupon.transform, coupon, nameof(coupon.OnAcceptButtonClick));
            Button("CancelButton", coupon.transform, coupon, nameof(coupon.OnCancelButtonClick));

            ShareRating share = Make<ShareRating>("ShareRating", title.config.transform);
            // Each button is named after its handler, so the button OpenBlog calls OpenBlog on the
            // ShareRating.
            foreach (string handler in new[] { nameof(share.OpenBlog), nameof(share.OpenFacebook), nameof(share.OpenNaverCafe), nameof(share.ShareButton), nameof(share.RatingButton), nameof(share.OnRankingButtonClick) })
            {
                Button(handler, share.transform, share, handler);
            }
        }

        /// <summary>
        /// Each crafting panel calls this for its own mineral slot template.
        /// </summary>
        static GameObject AssembleSlot()
        {
            return Prefab<SlotAssemble>("SlotAssemble").gameObject;
        }

        // A panel that lists its parts in SlotAssemble slots and asks before it crafts: its craft, confirm and exit buttons.
        static void Assemble(MonoBehaviour panel, Button craft, string craftHandler, GameObject confirm, string accept, string cancel)
        {
            // The confirm panel gets the accept and cancel buttons. The exit handler is a plain
            // string, so every panel passed here needs an OnExitButtonClick method that the
            // compiler does not check.
            Listen(craft, panel, craftHandler);
            Button("AcceptButton", confirm.transform, panel, accept);
            Button("CancelButton", confirm.transform, panel, cancel);
            Button("ExitButton", panel.transform, panel, "OnExitButtonClick");
        }

        static void UIBankPanel()
        {
            // No parent is passed here, unlike the Kingdom panels, which are made under the city
            // canvas.
            BankPanel bank = Make<BankPanel>("BankPanel");
            Listen(bank.depositButton.gameObject, bank, nameof(bank.OnDepositButtonClick));
            Listen(bank.withdrawButton.gameObject, bank, nameof(bank.OnWithdrawButtonClick));
            // The cashier panel holds the accept button, the mode text, the slider and the balance
            // text; Amount also puts the step buttons and a cancel button on it.
            Under(bank.casherPanel, bank.acceptButton, bank.casherModeText, bank.exchangeSlider, bank.casherBalanceText);
            Listen(bank.acceptButton, bank, nameof(bank.OnAcceptButtonClick));
            Amount(bank, bank.exchangeSlider, bank.casherPanel.transform, bank.casherPanel.transform);
            Button("ExitButton", bank.transform, bank, nameof(bank.OnExitButtonClick));
        }

        static void UISpaceCraftPanel()
        {
            // Like the taxi engineer panel below, it lists its parts in a SlotAssemble template
            // and gets a cancel button for its launch panel.
            SpaceCraftPanel space = Make<SpaceCraftPanel>("SpaceCraftPanel", null, p => p.slotMineralPrefab = AssembleSlot());
            Assemble(space, space.craftButton, nameof(space.OnCraftSpaceShipButtonClick), space.craftSpaceshipPanel, nameof(space.OnAcceptCraftSpaceshipButtonClick), nameof(space.OnCancelCraftSpaceshipButtonClick));
            Button("CancelLaunchButton", space.launchPanel.transform, space, nameof(space.OnCancelLaunchButtonClick));
        }

        static void UITaxiEngineer()
        {
            TaxiEngineerPanel taxi = Make<TaxiEngineerPanel>("TaxiEngineerPanel", null, p => p.slotMineralPrefab = AssembleSlot());
            Assemble(taxi, taxi.craftButton, nameof(taxi.OnCraftTaxiButtonClick), taxi.craftPanel, nameof(taxi.OnAcceptCraftTaxiButtonClick), nameof(taxi.OnCancelCraftTaxiButtonClick));
            Button("CancelLaunchButton", taxi.launchPanel.transform, taxi, nameof(taxi.OnCancelLaunchButtonClick));
        }

        static void UIDragonPanel()
        {
            // The dragon lab adds a scroll view, an upgrade panel of stat texts, an enchant
            // progress panel, and a result panel holding the success and fail images and a
            // ResultButton.
            DragonLabPanel dragon = Make<DragonLabPanel>("DragonLabPanel", null, p => { p.canvasGroup = p.gameObject.AddComponent<CanvasGroup>(); p.slotMineralPrefab = AssembleSlot(); });
            Assemble(dragon, dragon.craftButton, nameof(dragon.OnCraftButtonClick), dragon.craftPanel, nameof(dragon.OnAcceptCraftButtonClick), nameof(dragon.OnCancelCraftButtonClick));
            Under(dragon.scrollViewPanel, dragon.scrollViewTransform);
            Under(dragon.upgradePanel, dragon.levelText, dragon.powerText, dragon.rateText, dragon.rangeText, dragon.priceText);
            Under(dragon.enchantPanel, dragon.progressingText, dragon.progressBar);
            Under(dragon.resultPanel, dragon.resultText, dragon.successImage.transform, dragon.failImage.transform);
            Button("ResultButton", dragon.resultPanel.transform, dragon, nameof(dragon.OnEnchantResultButtonClick));
        }

        static void UIMineDronePanel()
        {
            MineDronePanel drone = Make<MineDronePanel>("MineDronePanel");
            Listen(drone.purchaseButton, drone, nameof(drone.OnPurchaseDroneButtonClick));
            Listen(drone.upgradeButton, drone, nameof(drone.OnDroneUpgradeButtonClick));
            // The upgrade button starts hidden, while the purchase button stays shown.
            drone.upgradeButton.SetActive(false);
            // Every public Text field of MineDronePanel except the coin amount, progressing and
            // result texts moves under upgradePanel, so a new Text field joins the upgrade panel
            // with no change here. Each such field must already hold a Text, because a null one
            // throws at .transform.
            foreach (FieldInfo f in typeof(MineDronePanel).GetFields())
            {
                if (f.FieldType == typeof(Text) && f.Name != nameof(drone.coinAmountText) && f.Name != nameof(drone.progressingText) && f.Name != nameof(drone.resultText))
                {
                    ((Text)f.GetValue(drone)).transform.SetParent(drone.upgradePanel.transform, false);
                }
            }
            // The excluded progressing and result texts go to the enchant and result panels
            // instead.
            Under(drone.enchantPanel, drone.progressingText, drone.progressBar);
            Under(drone.resultPanel, drone.resultText, drone.resultImage);
            Button("ResultButton", drone.resultPanel.transform, drone, nameof(drone.OnEnchantResultButtonClick));
            Button("BackButton", drone.transform, drone, nameof(drone.OnBackButtonClick));
        }

        // Unity IAP's store sample, in a scene of its own that no script of the game loads.
        static void UnityIAPFree()
        {
            Purchaser purchaser = Make<Purchaser>("Purchaser");
            // Each button is named after the Purchaser method it calls, for example
            // RestorePurchases.
            foreach (string handler in new[] { nameof(purchaser.BuyConsumable), nameof(purchaser.BuyNonConsumable), nameof(purchaser.BuySubscription), nameof(purchaser.RestorePurchases) })
            {
                Button(handler, purchaser.transform, purchaser, handler);
            }
        }
    }
}
