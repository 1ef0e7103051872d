// The mines of the Mine sheet, a small place with a mine entrance, the mine panel and HUD buttons of the game scene, and
// the prefabs of the monsters, their bullets, the traps, the minerals and the guns.
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using static Host.SceneKit;

namespace Host
{
    public static partial class Scenes
    {
        const float TileSize = 3.2f;

        // Each mine of the Mine sheet and the city where it lies (DataManager.SetDestination and SetEsacpeLocation).
        static readonly Gate[][] MineCities =
        {
            new[] { Gate.CENTRAL_ASIA_MINE, Gate.CENTRAL_ASIA },
            new[] { Gate.SMART_COMPANY, Gate.KOREA },
            new[] { Gate.MARS_SECTOR_A_MINE, Gate.MARS_SECTOR_A },
            new[] { Gate.MARS_SECTOR_D_MINE, Gate.MARS_SECTOR_D }
        };

        static void RegisterMines()
        {
            foreach (Gate[] pair in MineCities)
            {
                Add(SceneName(pair[0]), () => Mine(pair[0], pair[1]));
            }
        }

        // A mine: the maze builder with its tiles, the holders, the exit back to the city and the start at tile (1, 1).
        static void Mine(Gate mine, Gate city)
        {
            StartingPoint(city, new Vector3(TileSize, 0f, TileSize));
            Child("MineralHolder", null);

            var exit = ScriptableObject.CreateInstance<SceneReaction>();
            exit.sceneName = city;
            exit.startingPosition = mine;
            Interactable mineExit = Npc("MineExit", Vector3.zero, exit);
            mineExit.gameObject.AddComponent<PlayerReactionEvent>();

            var generator = new GameObject("Mine").AddComponent<BoxCollider>().gameObject.AddComponent<NavMeshSurface>().gameObject.AddComponent<MineGenerator>();
            generator.mineEnterance = mineExit.gameObject;
            generator.minePrefabs = new[] { Tile("Ground", "Ground"), Tile("Wall", "Wall"), Tile("WallBranch", "Wall"), Tile("WallCorner", "Wall"), Tile("WallStraight", "Wall"), Tile("WallT", "Wall"), Tile("WallL", "Wall"), Tile("WallCross", "Wall") };

            new GameObject("EnemyHolder").AddComponent<MineRespawner>();

            var missileCamera = new GameObject("MissileCamera").AddComponent<Camera>().gameObject.AddComponent<MissileCamera>();
            missileCamera.cam = missileCamera.GetComponent<Camera>();
        }

        // A maze tile: a ground slab below the floor or a wall block on it, 3.2 wide.
        static GameObject Tile(string name, string layer)
        {
            var tile = new GameObject(name);
            tile.layer = LayerMask.NameToLayer(layer);
            BoxCollider box = tile.AddComponent<BoxCollider>();
            box.size = new Vector3(TileSize, layer == "Wall" ? 3f : 1f, TileSize);
            box.center = new Vector3(0f, layer == "Wall" ? 1.5f : -0.5f, 0f);
            EngineLoop.MakeAsset(tile);
            return tile;
        }

        // The game scene's mine parts: the mine panel's slot and viewer, the stage HUD buttons, and the player's animation events.
        static void MineParts(GameManager game, HudManager hud)
        {
            MinePanel panel = game.minePanel;
            panel.scrollViewTransform.gameObject.AddComponent<GridLayoutGroup>();
            panel.slotMinePrefab = Slot<SlotMine>("SlotMine").gameObject;
            Closed(panel.mineViewer.gameObject);
            panel.mineViewer.enterButton.onClick.AddPersistentListener(panel, nameof(panel.OnMineEnterButtonClick));
            Button(nameof(panel.OnCancelButtonClick), panel.mineViewer.transform, panel, nameof(panel.OnCancelButtonClick));
            Button(nameof(panel.OnBackButtonClick), panel.transform, panel, nameof(panel.OnBackButtonClick));

            Listen(hud.stageNextHud, hud, nameof(hud.OnNextFloorHudClick));
            Listen(hud.stageClearHud, hud, nameof(hud.StageClearButtonClick));
            Listen(hud.stageRetryHud, hud, nameof(hud.StageRetryButtonClick));
            Listen(hud.swipeButton, hud, nameof(hud.OnSwipeButtonClick));

            BossChestPanel chest = game.bossChestPanel;
            chest.chestButton1.onClick.AddPersistentListener(chest, nameof(chest.OnChest1ButtonClick));
            chest.chestButton2.onClick.AddPersistentListener(chest, nameof(chest.OnChest2ButtonClick));
            chest.chestButton3.onClick.AddPersistentListener(chest, nameof(chest.OnChest3ButtonClick));
            Listen(chest.extraChanceButton, chest, nameof(chest.OnExtraChanceButtonClick));
            Button(nameof(chest.OnCloseBossChest), chest.transform, chest, nameof(chest.OnCloseBossChest));

            foreach (GameObject player in game.players)
            {
                player.AddComponent<PlayerEventReceiver>();
            }
            EngineLoop.AnimationEvents["ActionMining"] = new[] { nameof(PlayerEventReceiver.OnMining) };
            EngineLoop.AnimationEvents["ActionCombatMelee"] = new[] { nameof(PlayerEventReceiver.OnAttack) };
        }

        // DataManager's prefabs: a monster for each row of the Enemy sheet, the monsters' bullets, the traps; and the
        // minerals' (of the mines and fields) and guns' models made into Mineral and Gun prefabs.
        static void MinePrefabs(DataManager data)
        {
            data.enemyPrefabs = data.sheetEnemy.sheets[0].list.ConvertAll(row => EnemyPrefab(row.Name)).ToArray();
            data.enemyBulletPrefabs = new[] { EnemyBulletPrefab("Arrow"), EnemyBulletPrefab("Laser") };

            MineTrap trap = Prefab<MineTrap>("StoneTrap");
            trap.gameObject.AddComponent<BoxCollider>();
            trap.gameObject.AddComponent<Rigidbody>();
            trap.damage = 10;
            trap.trapVelocity = 50f;
            data.mineTrapPrefabs = new[] { trap };

            foreach (string minerals in data.sheetMine.sheets[0].list.Select(f => f.Minerals).Concat(data.sheetField.sheets[0].list.Select(f => f.Minerals)))
            {
                foreach (string name in minerals.Split(' '))
                {
                    GameObject model = System.Array.Find(data.items, item => item.name == name).model;
                    if (!model.GetComponent<Mineral>())
                    {
                        model.layer = LayerMask.NameToLayer("Mineral");
                        model.AddComponent<BoxCollider>();
                        model.AddComponent<PlayerTargetMineralEvent>();
                        Fill(model.AddComponent<Mineral>());
                    }
                }
            }

            Bullet bullet = BulletPrefab("Bullet");
            Bullet missile = BulletPrefab("Missile");
            missile.isCamFollowing = true;
            foreach (DataSheetWeapon.Param weapon in data.sheetWeapon.sheets[0].list)
            {
                if (weapon.bullet != "UNDEFINED")
                {
                    GameObject model = System.Array.Find(data.items, item => item.name == weapon.Name).model;
                    Gun gun = model.AddComponent<Gun>();
                    gun.muzzle = Child("Muzzle", model.transform).transform;
                    Child("Barrel", gun.muzzle);
                    gun.bullet = weapon.bullet == "Missile" ? missile : bullet;
                    EngineLoop.MakeAsset(model);
                }
            }
        }

        // A monster: its sheet name, tag and layer "Enemy", collider, agent, animator, the Enemy script and its image.
        static Enemy EnemyPrefab(string name)
        {
            var go = new GameObject(name);
            go.tag = "Enemy";
            go.layer = LayerMask.NameToLayer("Enemy");
            go.AddComponent<BoxCollider>();
            go.AddComponent<NavMeshAgent>();
            go.AddComponent<PlayerTargetEnemyEvent>();
            Enemy enemy = go.AddComponent<Enemy>();
            enemy.animator = go.AddComponent<Animator>();
            enemy.enemyImage = new Sprite { name = name };
            Fill(enemy);
            enemy.firePoint.localPosition = new Vector3(0f, 1f, 0f);
            EngineLoop.MakeAsset(go);
            return enemy;
        }

        static EnemyBullet EnemyBulletPrefab(string name)
        {
            EnemyBullet bullet = Missile(Prefab<EnemyBullet>(name));
            bullet.bulletVelocity = 10f;
            return bullet;
        }

        static Bullet BulletPrefab(string name)
        {
            Bullet bullet = Missile(Prefab<Bullet>(name));
            bullet.bulletVelocity = 20f;
            return bullet;
        }
    }
}
