// The mini-game scenes: those that DialogPanel opens (GameMath, GameRemember, GameCurling, GameSniper at build index 5,
// GameSpaceship) and the older ones that no script opens, reached with `load` (GameWater, GamePirate).
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using static Host.SceneKit;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Each Add takes the next build index from Count, so the order of these calls fixes the
        /// indices of these scenes. GameSniper is missing here because Register adds it earlier,
        /// right after DataCenterScene. That gives it index 5: MainScene 0, LoadingScene 1,
        /// GameScene 2, LanguageScene 3, DataCenterScene 4, GameSniper 5.
        /// </summary>
        static void RegisterMiniGames()
        {
            Add("GameMath", GameMath);
            Add("GameRemember", GameRemember);
            Add("GameWater", GameWater);
            Add("GameCurling", GameCurling);
            Add("GamePirate", GamePirate);
            Add("GameSpaceship", GameSpaceship);
        }

        // Buttons named after the target's handlers, under the parent.
        static void Buttons(MonoBehaviour target, Transform parent, params string[] methods)
        {
            // Each button is named after its handler and is made through SceneKit.Button, so it
            // gets an Image and a persistent listener that calls the handler of that name on the
            // target.
            foreach (string method in methods)
            {
                Button(method, parent, target, method);
            }
        }

        // The keypad of the memory games: blocks with a button, an animator and their index.
        static void Blocks(Transform holder, int count)
        {
            // The blocks are named Block0 to Block(count-1), and each idx equals its creation
            // order. A count of 0 makes no blocks.
            for (int i = 0; i < count; i++)
            {
                GameObject block = Child("Block" + i, holder);
                block.AddComponent<Image>();
                block.AddComponent<Button>();
                block.AddComponent<Animator>();
                block.AddComponent<Block>().idx = i;
            }
        }

        static void GameMath()
        {
            // Make fills every public field that is still null with a child of the field's type.
            // So the panels, texts and animators below already exist when Under moves them into
            // place.
            GameMath math = Make<GameMath>("GameMath");
            Under(math.gamePanel, math.questionText, math.remainTimeText);
            Under(math.rewardPanel, math.rewardText);
            // CloseRememberGame is the intro's way out. It is a handler on GameMath and is called
            // by that name.
            Buttons(math, math.introPanel.transform, nameof(math.OnStartGameButtonClick), nameof(math.CloseRememberGame));
            Buttons(math, math.gamePanel.transform, nameof(math.OnCorrectButtonClick), nameof(math.OnWrongButtonClick));
            Buttons(math, math.rewardPanel.transform, nameof(math.OnRewardButtonClick));
        }

        static void GameRemember()
        {
            GameRemember game = Make<GameRemember>("GameRemember");
            // This CanvasGroup keeps its default settings, so unlike in GameWater the game panel
            // is not built hidden.
            game.gamePanel.AddComponent<CanvasGroup>();
            Under(game.gamePanel, game.blockHolder, game.digitCodeText, game.remainTimeText, game.prizeText, game.correctAnim, game.wrongAnim);
            Under(game.rewardPanel, game.rewardText);
            // Ten blocks, Block0 to Block9, where the water game builds nine.
            Blocks(game.blockHolder, 10);
            Buttons(game, game.introPanel.transform, nameof(game.OnStartGameButtonClick));
            Buttons(game, game.rewardPanel.transform, nameof(game.OnRewardPanelCloseButtonClick));
        }

        // The water game calls GameManager, so its scene holds the game scene's objects too. Its intro has the way out.
        static void GameWater()
        {
            // The game scene's builder runs inside this same build, so its objects join the scene
            // being loaded next to the water game's.
            GameScene();
            GameWater game = Make<GameWater>("GameWater");
            // The root's CanvasGroup keeps its defaults. The game and reward panels start Closed
            // (alpha 0, no raycasts), which leaves the intro as the only panel that shows and
            // takes taps.
            game.gameObject.AddComponent<CanvasGroup>();
            Closed(game.gamePanel);
            Closed(game.rewardPanel);
            Under(game.gamePanel, game.blockHolder, game.digitCodeText, game.remainTimeText, game.prizeText, game.correctAnim, game.wrongAnim);
            Under(game.rewardPanel, game.rewardText);
            Blocks(game.blockHolder, 9);
            Buttons(game, game.introPanel.transform, nameof(game.OnStartGameButtonClick), nameof(game.HideRememberGame));
            Buttons(game, game.rewardPanel.transform, nameof(game.OnRewardPanelCloseButtonClick));
        }

        static void GameCurling()
        {
            GameCurling curling = Make<GameCurling>("GameCurling");
            Buttons(curling, curling.transform, nameof(curling.OnStartGameButtonClick), nameof(curling.CloseGameButtonClick));
            // The set action runs before Fill, so throwForce is 1000 on a stone that has no
            // parent.
            CurlingStone stone = Make<CurlingStone>("CurlingStone", null, s => s.throwForce = 1000f);
            // This body is not kinematic, so physics moves the stone. A drag of 1 makes its speed
            // decay on each step, so a throw comes to rest.
            stone.gameObject.AddComponent<Rigidbody>().drag = 1f;
            GameObject cam = Child("CurlingCamera", null);
            // The camera sits 3 up and 5 behind the origin, and CurlingStoneCam gets the stone's
            // transform to work with.
            cam.AddComponent<Camera>().transform.position = new Vector3(0f, 3f, -5f);
            cam.AddComponent<CurlingStoneCam>().curlingStone = stone.transform;
        }

        // A body that moves along z toward the player and collides with it.
        static Rigidbody Body(Component runner)
        {
            // The body is added to the runner's own object, not to a child, and it shares that
            // object with this BoxCollider.
            runner.gameObject.AddComponent<BoxCollider>();
            Rigidbody body = runner.gameObject.AddComponent<Rigidbody>();
            // Kinematic means code moves the body, not forces or gravity.
            body.isKinematic = true;
            return body;
        }

        // Build index 5: the player stands at the origin; monsters and obstacles come from z -20 and -22.
        static void GameSniper()
        {
            Sniper sniper = Make<Sniper>("Sniper");
            // The player carries the Player tag and its own box, which makes it the object the
            // moving bodies meet at the origin.
            sniper.tag = "Player";
            sniper.gameObject.AddComponent<BoxCollider>();
            // rb is set inside set, before Fill runs. Fill then sees it as non-null and adds no
            // child Rigidbody, so the body stays on the monster's own object.
            SniperMonster monster = Make<SniperMonster>("Monster", null, m => m.rb = Body(m));
            SniperObstacle obstacle = Make<SniperObstacle>("Obstacle", null, o => o.rb = Body(o));
            // Both built objects become templates. The scene keeps them only as the manager's
            // monsterPrefab and obstaclePrefab.
            EngineLoop.MakeAsset(monster.gameObject);
            EngineLoop.MakeAsset(obstacle.gameObject);
            SniperManager manager = Make<SniperManager>("SniperManager", null, m =>
            {
                m.monsterPrefab = monster;
                m.obstaclePrefab = obstacle;
            });
            // The sniper area's centre is z -12 and its depth 10, so it spans z -17 to -7. The
            // mining area's centre is -3 and its depth 4, so it spans -5 to -1, closer to the
            // player.
            manager.sniperArea.center = new Vector3(0f, 0f, -12f);
            manager.sniperArea.size = new Vector3(1f, 1f, 10f);
            manager.miningArea.center = new Vector3(0f, 0f, -3f);
            manager.miningArea.size = new Vector3(1f, 1f, 4f);
            // Two ground pieces are built, at z 0 and z -20.
            for (int i = 0; i < 2; i++)
            {
                GameObject ground = Child("Ground" + i, null);
                ground.transform.position = new Vector3(0f, -1f, -20f * i);
                // The 90° turn about y lays the collider's 20-unit x side along z. The pieces then
                // run end to end: z 10 to -10 and z -10 to -30.
                ground.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
                ground.AddComponent<BoxCollider>().size = new Vector3(20f, 0.1f, 4f);
                ground.AddComponent<SniperMoveGround>();
                ground.AddComponent<SniperRepeatGround>();
            }

            // sniperManager is set before Fill, so GameSniper uses the manager built above and not
            // a placeholder child.
            GameSniper game = Make<GameSniper>("GameSniper", null, g => g.sniperManager = manager);
            Under(game.rewardPanel, game.rewardText);
            Buttons(game, game.introPanel.transform, nameof(game.OnStartGameButtonClick));
            // The game panel's two buttons call the manager's handlers, not GameSniper's.
            // OnSinperButtonClick is the manager's own name.
            Buttons(manager, game.gamePanel.transform, nameof(manager.OnSinperButtonClick), nameof(manager.OnMiningButtonClick));
            Buttons(game, game.rewardPanel.transform, nameof(game.OnRewardButtonClick));
        }

        // The pirate ship on a ground of 20 by 20 centred 10 ahead: a tap on the ground sails there.
        static void GamePirate()
        {
            // An empty root object. PirateManager gets it as enemyHolder before Fill runs.
            Transform enemies = Child("EnemyHolder", null).transform;
            Make<PirateManager>("PirateManager", null, m => m.enemyHolder = enemies);
            GameObject cam = Child("Main Camera", null);
            // The camera sits 10 up and 10 behind the origin.
            cam.AddComponent<Camera>().transform.position = new Vector3(0f, 10f, -10f);
            cam.AddComponent<PirateCamera>();
            // The pointer sits at the root with its SpriteRenderer on the same object.
            new GameObject("DestinationPointer").AddComponent<SpriteRenderer>().gameObject.AddComponent<DestinationPointer>();
            // The agent is set in set, so Fill leaves it alone and the NavMeshAgent lives on the
            // player's own object.
            Make<PiratePlayer>("PiratePlayer", null, p => p.agent = p.gameObject.AddComponent<NavMeshAgent>());
            GameObject ground = Child("Ground", null);
            // With its centre at z 10 and a 20 by 20 box, the ground spans x -10 to 10 and z 0 to
            // 20.
            ground.transform.position = new Vector3(0f, 0f, 10f);
            ground.AddComponent<BoxCollider>().size = new Vector3(20f, 0.1f, 20f);
            ground.AddComponent<PiratePlayerMoveEvent>();
        }

        // The flight: an obstacle in the middle lane at z 20, a tunnel at z 40 to the second road, the gate to Mars at z 130.
        static void GameSpaceship()
        {
            Spaceship ship = Make<Spaceship>("Spaceship", null, s =>
            {
                // There are two road starts, the origin and z 100, the second road that the tunnel
                // leads to.
                s.roadPosition = new[] { Vector3.zero, new Vector3(0f, 0f, 100f) };
                s.runSpeed = 10f;
                // Body adds the ship's kinematic body and box. The box is then narrowed to 0.8,
                // the same width as the obstacle.
                Body(s);
                s.GetComponent<BoxCollider>().size = new Vector3(0.8f, 1f, 1f);
            });
            Buttons(ship, ship.gameoverPanel.transform, nameof(ship.OnAcceptButtonClick), nameof(ship.OnCancelButtonClick));
            // These buttons sit directly under the ship, and the accept and cancel buttons under
            // its game-over panel.
            Buttons(ship, ship.transform, nameof(ship.MoveLeft), nameof(ship.MoveRight), nameof(ship.OnBackButtonClick));
            // Each tag names its object and is set on it through the collider. "Turnel" is the tag
            // as written.
            foreach ((string tag, float z) in new[] { ("Obstacle", 20f), ("Turnel", 40f), ("MarsGate", 130f) })
            {
                BoxCollider c = Child(tag, null).AddComponent<BoxCollider>();
                c.tag = tag;
                c.transform.position = new Vector3(0f, 0f, z);
                // Only the obstacle is solid. The tunnel and the gate are triggers 5 wide, so
                // passing through them raises trigger contacts instead of blocking the ship.
                c.isTrigger = tag != "Obstacle";
                c.size = new Vector3(c.isTrigger ? 5f : 0.8f, 1f, 1f);
            }
        }
    }
}
