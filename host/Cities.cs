// The cities (the COUNTRY rows of the scene-level sheet) that SceneController loads additively into the game scene: their
// stores, quest givers, buildings, mine and field entrances and station, as the sheets place them; and the game scene's
// store panels.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Host.SceneKit;
using Object = UnityEngine.Object;

namespace Host
{
    public static partial class Scenes
    {
        // The stores that a city has when it sells (or has the recipe of) an item of their kind; a null type is any type.
        static readonly (PanelMode Mode, ItemCategory Category, string Type)[] ItemStores =
        {
            (PanelMode.WEAPON_STORE, ItemCategory.WEAPON, null),
            (PanelMode.ARMOR_STORE, ItemCategory.ARMOR, null),
            (PanelMode.TOOL_STORE, ItemCategory.TOOL, null),
            (PanelMode.CRAFT_SWORD_STORE, ItemCategory.WEAPON, "SWORD"),
            (PanelMode.CRAFT_GUN_STORE, ItemCategory.WEAPON, "GUN"),
            (PanelMode.CRAFT_ARMOR_STORE, ItemCategory.ARMOR, null),
            (PanelMode.CRAFT_HELMET_STORE, ItemCategory.HELMET, null),
            (PanelMode.CRAFT_TOOL_STORE, ItemCategory.TOOL, null),
            (PanelMode.CRAFT_MINERAL_STORE, ItemCategory.MINERAL, null),
            (PanelMode.CRAFT_BULLET_STORE, ItemCategory.BULLET, null),
        };

        /// <summary>
        /// Each COUNTRY row of the scene-level sheet registers a scene under the row's Name, and
        /// that scene's builder is City with that name. MINE and FIELD rows are placed inside their
        /// city by City instead.
        /// </summary>
        static void RegisterCities()
        {
            foreach (DataSheetSceneLevel.Param row in DataAssets.Load<DataSheetSceneLevel>().sheets[0].list.Where(r => r.Type == "COUNTRY"))
            {
                // Add keeps the builder for later, so the lambda holds the name string itself.
                string name = row.Name;
                Add(name, () => City(name));
            }
        }

        /// <summary>
        /// Creates the reaction as a ScriptableObject instance and lets the caller fill in its
        /// fields before it is given to an NPC.
        /// </summary>
        static T React<T>(Action<T> set) where T : Reaction
        {
            T reaction = ScriptableObject.CreateInstance<T>();
            set(reaction);
            return reaction;
        }

        // Every place stands on a ring of radius 6 around the middle, where a player without a starting position stays.
        static void City(string name)
        {
            // Collects one entry per place: its NPC name, its reaction, and the gate whose
            // starting point it marks, or UNDEFINED. It then lays the places out and builds only
            // the panels that the Kingdom or quest cities need.
            DataManager data = DataManager.Instance;
            Gate city = data.GetAccessCity(name);
            var places = new System.Collections.Generic.List<(string Name, Reaction Reaction, Gate Start)>();

            foreach (var store in ItemStores)
            {
                // Relies on PanelMode's values. Modes below the _____________CRAFT_STORES member
                // are buying stores, so WEAPON_STORE needs an item with a price above zero, while
                // CRAFT_SWORD_STORE needs one with at least one entry in InMinerals.
                bool buy = store.Mode < PanelMode._____________CRAFT_STORES;
                // A store appears only when at least one item of its category has this city as its
                // accessCity. A null Type short-circuits the last test, so WeaponParam is read
                // only for the sword and gun craft stores. For example, a city whose only weapon
                // is a priced gun with no recipe gets WEAPON_STORE but neither craft weapon store.
                if (data.items.Any(i => i.category == store.Category && i.accessCity == city && (buy ? i.price > 0 : i.InMinerals.Count > 0)
                    && (store.Type == null || i.WeaponParam.Type == store.Type)))
                {
                    places.Add((store.Mode.ToString(), React<InventoryReaction>(r => { r.mode = store.Mode; r.city = city; }), Gate.UNDEFINED));
                }
            }
            // These three stores are added in every city, whatever its items.
            foreach (PanelMode mode in new[] { PanelMode.MINERAL_STORE, PanelMode.MELTING_STORE, PanelMode.RECYCLE_STORE })
            {
                places.Add((mode.ToString(), React<InventoryReaction>(r => r.mode = mode), Gate.UNDEFINED));
            }
            // Each quest row of this country adds an NPC named after its Quester.
            foreach (DataSheetQuest.Param quest in data.sheetQuest.sheets[0].list.Where(q => q.Country == name))
            {
                places.Add((quest.Quester, React<QuestReaction>(r => r.quester = quest.Quester), Gate.UNDEFINED));
            }
            // Rows located in this city become places. A MINE opens the mine entrance for that
            // mine's gate, and a FIELD loads the field's scene with this city as the starting
            // position. Both pass their gate as Start, and rows of any other type add nothing.
            foreach (DataSheetSceneLevel.Param row in data.sheetSceneLevel.sheets[0].list.Where(r => r.Location == name))
            {
                Gate gate = data.GetAccessCity(row.Name);
                if (row.Type == "MINE")
                {
                    places.Add((row.Name, React<InventoryReaction>(r => { r.mode = PanelMode.MINE_ENTERANCE; r.city = gate; }), gate));
                }
                else if (row.Type == "FIELD")
                {
                    places.Add((row.Name, React<SceneReaction>(r => { r.sceneName = gate; r.startingPosition = city; }), gate));
                }
            }
            // The station gate is found by name: the city's Gate member name plus _STATION. A city
            // with no such member gets no TrainStation.
            if (Enum.TryParse(city + "_STATION", out Gate station))
            {
                places.Add(("TrainStation", React<InventoryReaction>(r => r.mode = PanelMode.TRAIN_STATION), station));
            }

            // A plain GameObject that parents the city's dialog panels. It gets no child here in a
            // city other than the Kingdom that has no quest givers.
            GameObject canvas = new GameObject("CityCanvas");
            if (name == "Kingdom")
            {
                // Kingdom starts with an empty lockedBuildings array. Each building row of the
                // sheet appends one new object named after the building, in sheet order, and gets
                // an NPC whose BuildingReaction holds that object as locked.
                Kingdom kingdom = Make<Kingdom>("Kingdom", null, k => k.lockedBuildings = new GameObject[0]);
                foreach (DataSheetBuilding.Param building in data.sheetBuilding.sheets[0].list)
                {
                    GameObject locked = new GameObject(building.Building);
                    kingdom.lockedBuildings = kingdom.lockedBuildings.Append(locked).ToArray();
                    places.Add((building.Building, React<BuildingReaction>(r => { r.builder = building.Building; r.locked = locked; }), Gate.UNDEFINED));
                }
                // The building dialog and the Kingdom's service places are added before the layout
                // below, so they take their share of the ring.
                Dialog(Make<BuildingPanel>("BuildingPanel", canvas.transform), p => p.acceptButton, nameof(BuildingPanel.OnCompleteButtonClick));
                KingdomServices(canvas.transform, places);
            }
            // The quest dialog is built only when some place in this city is a quest giver.
            if (places.Any(p => p.Reaction is QuestReaction))
            {
                Dialog(Make<QuestPanel>("QuestPanel", canvas.transform), p => p.acceptButton, nameof(QuestPanel.OnCompleteButtonClick));
            }

            for (int i = 0; i < places.Count; i++)
            {
                // Places are spread at equal angles in list order. With four places, i = 1 gives
                // an angle of π/2 and the position (6, 0, 0), and i = 2 gives π and (0, 0, -6).
                // The three fixed stores make Count at least 3, so the division never meets zero.
                double angle = i * 2 * Math.PI / places.Count;
                Interactable npc = Npc(places[i].Name, new Vector3(6f * (float)Math.Sin(angle), 0f, 6f * (float)Math.Cos(angle)), places[i].Reaction);
                if (places[i].Reaction is BuildingReaction building)
                {
                    // The locked object becomes the NPC's child with its local placement kept, so
                    // it sits at the building's NPC.
                    building.locked.transform.SetParent(npc.transform, false);
                }
                if (places[i].Start != Gate.UNDEFINED)
                {
                    // Only mines, fields and the station carry a Start gate, so only they place a
                    // starting point, at their NPC's interaction location.
                    StartingPoint(places[i].Start, npc.interactionLocation.position);
                }
            }
            Npcs(name);
            CityTravel(name);
        }

        // A dialog panel of a city: hidden by its CanvasGroup until shown, its accept button set to the handler.
        static void Dialog<T>(T panel, Func<T, Button> accept, string handler) where T : Component
        {
            // The CanvasGroup is added before the listeners. The back handler is a plain string,
            // so both BuildingPanel and QuestPanel must have an OnBackButtonClick method.
            panel.gameObject.AddComponent<CanvasGroup>();
            accept(panel).onClick.AddPersistentListener(panel, handler);
            Button("BackButton", panel.transform, panel, "OnBackButtonClick");
        }

        // The game scene's store panels: slot templates, the viewers' CanvasGroups (closed), the viewers' own buttons, the
        // panels' tabs, lock, sell-all and melt-all buttons with their warnings, and their back buttons.
        static void StorePanels(GameManager game, Transform canvas)
        {
            BagPanel bag = game.bagPanel;
            // One lockable mineral slot template, with an empty Locked child, is shared by the
            // sell and melting panels; the other stores reuse the bag's slot templates.
            GameObject lockable = Slot<SlotMineral>("SlotMineralLockable").gameObject;
            Child("Locked", lockable.transform);

            BuyPanel buy = game.buyPanel;
            Grid(buy.scrollViewTransform);
            buy.slotWeaponPrefab = bag.slotWeaponPrefab;
            buy.slotArmorPrefab = bag.slotArmorPrefab;
            buy.slotToolPrefab = bag.slotToolPrefab;
            Closed(buy.buyViewer);
            Button("CloseButton", buy.buyViewer.transform, buy, nameof(BuyPanel.OnBuyViewerCloseButtonClick));
            // The buy button calls the buying viewer itself, not the buy panel, and the progress
            // text and bar go under the viewer's progress object.
            Listen(buy.buyingViewer.buyButton, buy.buyingViewer, nameof(ViewerBuy.OnBuyConfirmButtonClick));
            Under(buy.buyingViewer.progress, buy.buyingViewer.progressingText, buy.buyingViewer.progressBar);
            Button("BackButton", buy.transform, buy, nameof(BuyPanel.OnBackButtonClick));

            SellPanel sell = game.sellPanel;
            Grid(sell.scrollViewTransform);
            sell.slotMineralPrefab = lockable;
            Closed(sell.sellViewer);
            Button("CloseButton", sell.sellViewer.transform, sell, nameof(SellPanel.OnSellViewerCloseButtonClick));
            // Selling is confirmed through the mineral viewer's accept button. Exchange then wires
            // and hides the exchange viewer, and the mineral viewer is hidden after it gets its
            // cancel button.
            Listen(sell.mineralViewer.acceptButton, sell, nameof(SellPanel.OnSellButtonClick));
            Exchange(sell.exchangeViewer);
            CancelButtons(sell.mineralViewer);
            sell.mineralViewer.gameObject.SetActive(false);
            Listen(sell.lockButton.gameObject, sell, nameof(SellPanel.OnToggleLockedMode));
            Listen(sell.sellAllButton.gameObject, sell, nameof(SellPanel.OnSellAllButtonClick));
            // The accept and cancel buttons for selling all minerals sit on the warning viewer.
            Buttons(sell, sell.sellWarningViewer.transform, nameof(SellPanel.OnAcceptSellAllMinerals), nameof(SellPanel.OnCancelSellAllMinerals));
            Button("BackButton", sell.transform, sell, nameof(SellPanel.OnBackButtonClick));

            MeltingPanel melt = game.meltingPanel;
            Grid(melt.scrollViewTransform);
            melt.slotMineralPrefab = lockable;
            Closed(melt.meltViewer);
            Button("CloseButton", melt.meltViewer.transform, melt, nameof(MeltingPanel.OnMeltViewerCloseButtonClick));
            Listen(melt.mineralViewer.acceptButton, melt, nameof(MeltingPanel.OnMeltButtonClick));
            Exchange(melt.exchangeViewer);
            CancelButtons(melt.mineralViewer);
            melt.mineralViewer.gameObject.SetActive(false);
            Listen(melt.allViewButton.gameObject, melt, nameof(MeltingPanel.SetAllItemViewMode));
            Listen(melt.meltableViewButton.gameObject, melt, nameof(MeltingPanel.SetMeltableItemViewMode));
            Listen(melt.lockButton.gameObject, melt, nameof(MeltingPanel.OnToggleLockedMode));
            Button(nameof(MeltingPanel.OnMeltAllItemButtonClick), melt.transform, melt, nameof(MeltingPanel.OnMeltAllItemButtonClick));
            // The melt-all confirm panel gets its two buttons and starts hidden.
            Buttons(melt, melt.meltAllPanel.transform, nameof(MeltingPanel.OnMeltAllConfirmButtonClick), nameof(MeltingPanel.OnMeltAllCancelButtonClikc));
            melt.meltAllPanel.SetActive(false);
            Button("BackButton", melt.transform, melt, nameof(MeltingPanel.OnBackButtonClick));

            CrafterPanel craft = game.craftPanel;
            Grid(craft.scrollViewTransform);
            craft.slotWeaponPrefab = bag.slotWeaponPrefab;
            craft.slotArmorPrefab = bag.slotArmorPrefab;
            craft.slotHelmetPrefab = bag.slotHelmetPrefab;
            craft.slotToolPrefab = bag.slotToolPrefab;
            craft.slotMineralPrefab = bag.slotMineralPrefab;
            Closed(craft.equipmentViewer);
            Button("CloseButton", craft.equipmentViewer.transform, craft, nameof(CrafterPanel.OnEquipmentCloseButtonClick));
            Listen(craft.craftingViewer.craftButton, craft.craftingViewer, nameof(ViewerCraft.OnCraftConfirmButtonClick));
            Button(nameof(CrafterPanel.OnViewButtonClick), craft.craftingViewer.craftMenuBar.transform, craft, nameof(CrafterPanel.OnViewButtonClick));
            Under(craft.craftingViewer.progress, craft.craftingViewer.progressingText, craft.craftingViewer.progressBar);
            // The crafting viewer's exchange viewer is moved out to the craft panel itself before
            // Exchange wires and hides it.
            craft.craftingViewer.exchangeViewer.transform.SetParent(craft.transform, false);
            Exchange(craft.craftingViewer.exchangeViewer);
            CancelButtons(craft.weaponViewer, craft.armorViewer, craft.helmetViewer, craft.toolViewer, craft.mineralViewer);
            Hide(craft.weaponViewer, craft.armorViewer, craft.helmetViewer, craft.toolViewer, craft.mineralViewer);
            Listen(craft.allViewButton.gameObject, craft, nameof(CrafterPanel.SetAllItemViewMode));
            Listen(craft.craftableViewButton.gameObject, craft, nameof(CrafterPanel.SetCraftableItemViewMode));
            Button("BackButton", craft.transform, craft, nameof(CrafterPanel.OnBackButtonClick));

            RecyclePanel recycle = game.recyclePanel;
            Grid(recycle.scrollViewTransform);
            recycle.slotWeaponPrefab = bag.slotWeaponPrefab;
            recycle.slotArmorPrefab = bag.slotArmorPrefab;
            recycle.slotToolPrefab = bag.slotToolPrefab;
            recycle.slotHelmetPrefab = bag.slotHelmetPrefab;
            Closed(recycle.equipmentViewer);
            Button("CloseButton", recycle.equipmentViewer.transform, recycle, nameof(RecyclePanel.OnEquipmentCloseButtonClick));
            ViewerRecycle recycler = recycle.recycleViewer;
            // The viewer's own exchanger and panel are destroyed, and its fields are pointed at
            // the recycle panel's reycleExchanger, so the viewer and the panel drive one
            // exchanger. Destroy takes effect at the end of the frame, and the fields are replaced
            // at once so nothing below reaches the old objects.
            Object.Destroy(recycler.recycleExchanger.gameObject);
            Object.Destroy(recycler.recyclePanel);
            recycler.recycleExchanger = recycle.reycleExchanger;
            recycler.recyclePanel = recycle.reycleExchanger.gameObject;
            Listen(recycler.sellButton, recycler, nameof(ViewerRecycle.OnRecycleConfirmButtonClick));
            Button(nameof(RecyclePanel.OnViewButtonClick), recycler.transform, recycle, nameof(RecyclePanel.OnViewButtonClick));
            Listen(recycle.reycleExchanger.confirmButton, recycle.reycleExchanger, nameof(RecycleExchanger.OnConfirmButtonClick));
            Under(recycle.reycleExchanger.progress, recycle.reycleExchanger.progressingText, recycle.reycleExchanger.progressBar);
            // The step buttons go on the exchanger's information object and the cancel button on
            // the exchanger itself.
            Amount(recycle.reycleExchanger, recycle.reycleExchanger.exchangeSlider, recycle.reycleExchanger.information.transform, recycle.reycleExchanger.transform);
            CancelButtons(recycle.weaponViewer, recycle.armorViewer, recycle.helmetViewer, recycle.toolViewer);
            // The recycle viewer and the shared exchanger are hidden along with the equipment
            // viewers, after all their buttons are wired.
            Hide(recycle.weaponViewer, recycle.armorViewer, recycle.helmetViewer, recycle.toolViewer, recycler, recycle.reycleExchanger);
            Listen(recycle.weaponViewButton.gameObject, recycle, nameof(RecyclePanel.OnWeaponViewModeButtonClick));
            Listen(recycle.armorViewButton.gameObject, recycle, nameof(RecyclePanel.OnArmorViewModeButtonClick));
            Listen(recycle.toolViewButton.gameObject, recycle, nameof(RecyclePanel.OnToolViewModeButtonClick));
            Listen(recycle.helmetViewButton.gameObject, recycle, nameof(RecyclePanel.OnHelmetViewModeButtonClick));
            Button("BackButton", recycle.transform, recycle, nameof(RecyclePanel.OnBackButtonClick));

            Make<CoinViewer>("CoinViewer", canvas);
        }

        static void Grid(RectTransform scrollView)
        {
            // Unity's GridLayoutGroup lays out the scroll view's children in a grid.
            scrollView.gameObject.AddComponent<GridLayoutGroup>();
        }

        static void Exchange(ViewerExchange exchange)
        {
            Listen(exchange.confirmButton, exchange, nameof(ViewerExchange.OnConfirmButtonClick));
            Under(exchange.progress, exchange.progressingText, exchange.progressBar);
            Amount(exchange, exchange.exchangeSlider, exchange.information.transform, exchange.transform);
            // Deactivation comes last, after the confirm button, the progress parts and the amount
            // controls are wired.
            exchange.gameObject.SetActive(false);
        }

        // An amount chooser: its slider's change, the increase and decrease buttons, and its cancel button (none if no
        // parent is given, where the panel has a cancel button of its own).
        static void Amount(MonoBehaviour exchanger, Slider slider, Transform steps, Transform cancel)
        {
            // The handler names are strings, so each exchanger passed in needs OnSliderMove,
            // OnIncreaseButtonClick and OnDecreaseButtonClick, plus OnCancelButtonClick when
            // cancel is set. The compiler does not check these names.
            slider.onValueChanged.AddPersistentListener(exchanger, "OnSliderMove");
            Button("IncreaseButton", steps, exchanger, "OnIncreaseButtonClick");
            Button("DecreaseButton", steps, exchanger, "OnDecreaseButtonClick");
            if (cancel != null)
            {
                Button("CancelButton", cancel, exchanger, "OnCancelButtonClick");
            }
        }

        // The item viewers of a store, each with a cancel button back to the store's own viewer.
        static void CancelButtons(params Component[] viewers)
        {
            foreach (Component viewer in viewers)
            {
                // Every viewer passed in must have an OnCancelButtonClick method of its own.
                Button("CancelButton", viewer.transform, viewer, "OnCancelButtonClick");
            }
        }

        // The progress texts and bars belong to their progress object, which the viewers show and hide.
        static void Hide(params Component[] viewers)
        {
            foreach (Component viewer in viewers)
            {
                // SetActive(false) hides the whole GameObject, with all its components and
                // children, not only the component passed.
                viewer.gameObject.SetActive(false);
            }
        }
    }
}
