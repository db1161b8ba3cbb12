using H.Games.Ski2D;
using H.Games.Ski2D.Effects;
using H.Games.Ski2D.Enums;
using H.Games.Ski2D.Gameconfig;
using H.Games.Ski2D.Gameplay.Cameras;
using H.Games.Ski2D.Gameplay.Characters;
using H.Games.Ski2D.Gameplay.Characters.Enemy;
using H.Games.Ski2D.Gameplay.Characters.Player;
using H.Games.Ski2D.Gameplay.Characters.Player.Items;
using H.Games.Ski2D.Gameplay.Characters.Player.Respawn;
using H.Games.Ski2D.Gameplay.Characters.Player.View;
using H.Games.Ski2D.Gameplay.Colliders;
using H.Games.Ski2D.Gameplay.Colliders.Groups;
using H.Games.Ski2D.Gameplay.Colliders.Objects;
using H.Games.Ski2D.Gameplay.Colliders.Objects.BonusGate;
using H.Games.Ski2D.Gameplay.Extras;
using H.Games.Ski2D.Gameplay.Map;
using H.Games.Ski2D.Gameplay.Score;
using H.Games.Ski2D.Gameplay.Sounds;
using H.Games.Ski2D.Auxiliaries;
using H.Games.Ski2D.Loading;
using H.Games.Ski2D.Prefabs;
using H.Games.Ski2D.Prefabs.Items;
using H.Games.Ski2D.Serializable;
using H.Games.Ski2D.Translations;
using H.Games.Ski2D.UserInterface;
using H.Games.Ski2D.UserInterface.Buttons;
using H.Games.Ski2D.UserInterface.Windows;
using UnityEngine;
using UnityEngine.UI;
using static Host.SceneKit;

namespace Host
{
    /// <summary>The game's part of the startup scene: what the Ski2D scene would hold.</summary>
    public static class SkiScene
    {
        /// <summary>
        /// NameToLayer returns -1 when a name is missing, so these layer names must exist in the
        /// project.
        /// </summary>
        static int TopCollider => LayerMask.NameToLayer("Layer1");
        static int PlayerLayer => LayerMask.NameToLayer("Layer2");
        static int SkiLayer => LayerMask.NameToLayer("Layer3");
        static int EnemyLayer => LayerMask.NameToLayer("Layer4");
        static int IgnoredCollision => LayerMask.NameToLayer("Layer5");

        public static void Build()
        {
            // Sets the global layer matrix before any object is made.
            CollisionMatrix();

            // ---------- prefabs ----------
            GameObject player = PlayerPrefab();
            GameObject coin = CoinPrefab();
            GameObject tree = Obstacle("Tree", CollisionType.Tree, 0.4f);
            GameObject stone = Obstacle("Stone", CollisionType.Stone, 0.35f);
            GameObject crack = Obstacle("Crack", CollisionType.Crack, 0.4f);
            GameObject ice = IceAreaPrefab();
            GameObject[] groups =
            {
                GroupPrefab("TreesGroup", tree),
                GroupPrefab("TreesAndStonesGroup", tree, stone),
                GroupPrefab("MixedGroup", tree, stone, crack, ice),
            };

            // ---------- the gameplay camera ----------
            GameObject cameraObject = Obj("GameplayCamera");
            cameraObject.tag = "MainCamera";
            // At z -10 the camera looks along +z at the z 0 plane. Orthographic size 8 shows 16
            // units of height.
            cameraObject.transform.position = new Vector3(0f, -5f, -10f);
            Camera camera = cameraObject.AddComponent<Camera>();
            camera.orthographic = true;
            camera.orthographicSize = 8f;
            GameObject playerCameraObject = Obj("PlayerCamera", cameraObject.transform, typeof(Camera));
            PlayerCamera playerCamera = playerCameraObject.AddComponent<PlayerCamera>();
            Add<GameplayCamera>(cameraObject, "maxDriftRotation", 5f, "driftRotationSpeed", 3f, "collisionForce", 10f,
                "collisionDuration", 0.5f, "playerCamera", playerCamera, "yDistance", 0.5f, "borderSizeFactor", 0.2f);

            // ---------- the gameplay root: prefabs, map, score and the controllers ----------
            GameObject gameplay = Obj("Gameplay");
            Add<GameplayPrefabs>(gameplay, "player", player, "personalRecordPrefab", PersonalRecordPrefab(), "colliders", groups,
                "maxSpawnedColliders", 4, "spawnsCountToIncreaseDifficult", 3, "maxObjectsSpawnPerFrame", 5, "maxObjectsProcessedPerFrame", 10,
                "scarfs", Scarfs(), "suitsTextures", new[] { Texture("Suit0"), Texture("Suit1"), Texture("Suit2") });
            Add<MapController>(Obj("Map", gameplay.transform), "mapSizeFactor", 1.2f);
            Add<ScoreController>(Obj("Score", gameplay.transform), "bonusGatePrefabs", new[] { BonusGatePrefab() },
                "bonusGateSpawningChance", 25f, "coinPrefab", coin, "coinSpawningChance", 70f);
            Add<WallsCreator>(Obj("Walls", gameplay.transform), "prefabs", new[] { WallPrefab() }, "storedWallsBufferSize", 4,
                "spawningDeviationRange", new MinMaxRange(0.05f, 0.2f));
            // Each rect is x, y, width, height, all within 0 to 1. For example, the left strip
            // spans x 0 to 0.02 and y 0.4 to 0.7, and the top one spans x 0.2 to 0.8 and y 0.98 to
            // 1.
            Add<EnemiesController>(Obj("Enemies", gameplay.transform),
                "spawningRanges", new[]
                {
                    Range(new Rect(0f, 0.4f, 0.02f, 0.3f), DirectionType.Left),
                    Range(new Rect(0.98f, 0.4f, 0.02f, 0.3f), DirectionType.Right),
                    Range(new Rect(0.2f, 0.98f, 0.6f, 0.02f), DirectionType.Top),
                },
                "spawningChance", 30f, "spawningDelay", 1.5f, "enemiesPrefabs", new[] { RivalPrefab() },
                "velocityFactorDeviation", new MinMaxRange(0.8f, 1.1f));
            GameObject respawn = Obj("Respawn", gameplay.transform);
            Add<PlayerRespawnController>(respawn, "respawningTime", 1f, "respawnPlow", RespawnPlowPrefab());
            // A single respawn cost of 0, set on the public field after Add.
            respawn.GetComponent<PlayerRespawnController>().respawnCosts = new[] { 0 };
            Obj("Gamestate", gameplay.transform, typeof(SkiGamestateController), typeof(SkiGameConfigController));
            Obj("SceneLoader", gameplay.transform, typeof(SceneLoader));
            Obj("Translations", gameplay.transform, typeof(TranslationsController));
            Obj("Ski2DAnalytics", gameplay.transform, typeof(Ski2DAnalyticsController));
            Sounds(gameplay.transform);

            // ---------- the game's UI ----------
            GameplayUI();
        }

        // The project's Physics2D settings: the jumping player, the skis and the crashed player pass through.
        static void CollisionMatrix()
        {
            // Layer 0 is Default. Layers not listed keep their current settings.
            foreach (int layer in new[] { 0, PlayerLayer, EnemyLayer, IgnoredCollision, TopCollider, SkiLayer })
            {
                // TopCollider ignores every listed layer, itself included, except
                // IgnoredCollision. The plow, on TopCollider, therefore meets only the group
                // bands.
                Physics2D.IgnoreLayerCollision(TopCollider, layer, layer != IgnoredCollision);
                // Skis collide with none of the listed layers, themselves included.
                Physics2D.IgnoreLayerCollision(SkiLayer, layer, true);
            }
        }

        static EnemiesController.EnemiesSpawningRange Range(Rect rect, DirectionType direction) =>
            new EnemiesController.EnemiesSpawningRange { range = rect, direction = direction };

        static Texture2D Texture(string name) => new Texture2D(1, 1) { name = name };

        // ---------- the game UI canvas ----------
        static void GameplayUI()
        {
            GameObject ui = UI("GameplayUI", null, typeof(Canvas));
            ((RectTransform)ui.transform).sizeDelta = new Vector2(1080f, 1920f);
            GameObject bonusInfo = UI("BonusInfo", ui.transform, typeof(Text));
            // Starts hidden. The controller holds it as bonusInfoObject.
            bonusInfo.SetActive(false);
            GameObject arrow = EngineHost.Prefab("Arrow");
            arrow.AddComponent<RectTransform>().sizeDelta = new Vector2(80f, 80f);
            arrow.AddComponent<Image>();

            // The full-screen area that steering presses and the tap that starts a respawned player go to.
            GameObject inputArea = UI("InputArea", ui.transform, typeof(Image), typeof(InputController));
            ((RectTransform)inputArea.transform).sizeDelta = new Vector2(1080f, 1920f);

            Obj("PauseController", ui.transform, typeof(PauseController));

            Button pauseButton = SceneKit.Button("PauseButton", ui.transform);
            // The hub's PauseButton, named in full so that another PauseButton in scope cannot be
            // picked.
            var hubPause = pauseButton.gameObject.AddComponent<H.Internal.Windows.PauseButton>();
            pauseButton.gameObject.AddComponent<GameplayButtonBehaviour>();
            // nameof ties the listener to the method, so renaming PauseGame breaks the build
            // instead of leaving the click unwired.
            EngineHost.AddPersistentListener(pauseButton.onClick, hubPause, nameof(H.Internal.Windows.PauseButton.PauseGame));

            GameObject resultObject = UI("ResultWindow", ui.transform);
            GameObject resultContent = UI("ResultContent", resultObject.transform);
            // The result content starts hidden. ResultWindow holds it as content.
            resultContent.SetActive(false);
            ResultWindow result = Add<ResultWindow>(resultObject, "content", resultContent);

            Add<GameplayUIController>(ui, "bonusInfoObject", bonusInfo, "arrowPrefab", arrow, "resultWindow", result);
        }

        static void Sounds(Transform parent)
        {
            var sounds = new SerializableSounds();
            // Every SoundType gets an entry, its clip named after the type at volume 1, so no type
            // is left without a sound.
            foreach (SoundType type in System.Enum.GetValues(typeof(SoundType)))
                sounds.Add(new SoundsKey(type), new SoundsInfo { clip = new AudioClip { name = type.ToString() }, volume = 1f });
            GameObject soundsObject = Obj("Sounds", parent);
            AudioSource music = Obj("GameplayMusic", soundsObject.transform).AddComponent<AudioSource>();
            AudioSource menuMusic = Obj("MenuMusic", soundsObject.transform).AddComponent<AudioSource>();
            music.clip = new AudioClip { name = "GameplayMusic" };
            menuMusic.clip = new AudioClip { name = "MenuMusic" };
            music.loop = menuMusic.loop = true;
            // Both music sources loop and play through the music group.
            music.outputAudioMixerGroup = menuMusic.outputAudioMixerGroup = Boot.MusicGroup;
            Add<SoundsController>(soundsObject, "sounds", sounds, "musicSource", music, "menuMusicSource", menuMusic,
                "tweenDuration", 0.5f, "gameplayMusicVolume", 0.5f, "menuMusicVolume", 1f);
        }

        // ---------- the skiers ----------
        static void SetLayer(GameObject go, int layer)
        {
            // Recursive, so the whole subtree takes the layer. A later call on a subtree overrides
            // it.
            go.layer = layer;
            foreach (Transform child in go.transform) SetLayer(child.gameObject, layer);
        }

        // The model: "View" > "Body", and the skis root with two skis; returns the view the CharacterView holds.
        static CharacterView Model(GameObject root, out MeshRenderer body, bool skisOfPlayer)
        {
            GameObject view = Obj("View", root.transform);
            GameObject bodyObject = Obj("Body", view.transform);
            body = bodyObject.AddComponent<MeshRenderer>();
            // The suit material is named after the root, for example "PlayerSuit".
            body.sharedMaterial = new Material { name = root.name + "Suit" };
            GameObject skis = Obj("SkisRoot", view.transform);
            foreach (string name in new[] { "LeftSki", "RightSki" })
            {
                GameObject ski = Obj(name, skis.transform);
                // Only the player's skis get SkiBehaviour; a rival's skis are bare objects.
                if (skisOfPlayer)
                    Add<SkiBehaviour>(ski, "onDisconnectRotation", 30f, "disconnectedForceValue", 50f, "forceDrag", 2f);
            }
            var parts = new SerializablePlayerParts();
            parts.Add(new PlayerPartKey(PlayerPartType.Body), bodyObject);
            parts.Add(new PlayerPartKey(PlayerPartType.SkisRoot), skis);

            GameObject hitStars = Obj("HitStars", root.transform);
            // The hit stars start hidden.
            hitStars.SetActive(false);

            var characterView = new CharacterView();
            Set(characterView, "view", view, "parts", parts, "snowSpawningDelay", 0.2f, "snowEffectPrefab", EffectPrefab("SnowEffect"),
                "iceEffectPrefab", EffectPrefab("IceEffect"), "iceTrailPrefab", IceTrailPrefab(), "iceSpawningDelay", new MinMaxRange(0.1f, 0.3f),
                "hitStars", hitStars, "fightPrefab", EngineHost.Prefab("Fight"), "iceAngularSpeed", 360f);
            return characterView;
        }

        static void Movement(CharacterMovement movement)
        {
            // Vertical speed ranges from 3 to 8, horizontal speed is capped at 3.
            movement.verticalSpeedRange = new MinMaxRange(3f, 8f);
            movement.maxHorizontalSpeed = 3f;
            Set(movement, "verticalSpeedChangeFactor", 0.05f, "boostIncreasingSpeedFactor", 1.5f, "minHorizontalChangeSpeed", 0.05f,
                "horizontalSpeedChangeFactor", 2f, "velocityDecreasingOnDrift", 0.02f, "iceHorizontalVelocityFactor", 0.5f);
        }

        static GameObject PlayerPrefab()
        {
            GameObject player = EngineHost.Prefab("Player");
            player.tag = "Player";
            // Zero gravity: the characters move only by their own movement, not by falling.
            player.AddComponent<Rigidbody2D>().gravityScale = 0f;
            player.AddComponent<CircleCollider2D>().radius = 0.4f;
            Animator animator = player.AddComponent<Animator>();
            animator.SetDefaultState("Idle");
            // The plow drops the new player: the first jump's clip lifts it over the slope, then lands it.
            animator.AddEvent("firstJump", 0f, "OnStartFirstJump");
            animator.AddEvent("firstJump", 0.5f, "OnEndFirstJump");
            PlayerMovement movement = player.AddComponent<PlayerMovement>();
            Movement(movement);
            Set(movement, "horizontalSpeedIncreasingFactor", 0.5f, "velocityIncreaseFactorMaxValue", 1.5f, "velocityIncreaseFactorStepValue", 0.05f);
            player.AddComponent<PlayerCollisionController>();
            // A skier to the rivals, as they are to it: a rival that the player runs into crashes as well.
            Add<BasicCollider>(player, "collisionType", CollisionType.Character, "getOverlapedCollidersOnStart", false);

            CharacterView view = Model(player, out MeshRenderer body, true);
            GameObject snow = Obj("Snow", player.transform);
            snow.SetActive(false);
            GameObject checker = Obj("MapChecker", player.transform, typeof(SpriteRenderer));
            checker.AddComponent<PlayerOutsideMapChecker>();

            PlayerBehaviour behaviour = player.AddComponent<PlayerBehaviour>();
            // Marks this behaviour as the player's.
            behaviour.isPlayerBehaviour = true;
            behaviour.view = view;
            Set(behaviour, "input", new PlayerInput(), "snowPrefab", snow, "bodyRenderer", body);
            SetLayer(player, PlayerLayer);
            // Runs after the player's layer is set, so the two skis end on SkiLayer while SkisRoot
            // and the rest stay on PlayerLayer.
            foreach (Transform ski in player.transform.Find("View/SkisRoot")) SetLayer(ski.gameObject, SkiLayer);
            return player;
        }

        static GameObject RivalPrefab()
        {
            GameObject rival = EngineHost.Prefab("Rival");
            rival.tag = "Tag6";
            rival.AddComponent<Rigidbody2D>().gravityScale = 0f;
            rival.AddComponent<CircleCollider2D>().radius = 0.4f;
            // The near-miss area: the player leaving it gets the bonus.
            CircleCollider2D nearMiss = rival.AddComponent<CircleCollider2D>();
            nearMiss.radius = 1.2f;
            nearMiss.isTrigger = true;
            rival.AddComponent<Animator>().SetDefaultState("Idle");
            Movement(rival.AddComponent<CharacterMovement>());
            rival.AddComponent<CharacterCollisionController>();
            Add<BasicCollider>(rival, "collisionType", CollisionType.Character, "getOverlapedCollidersOnStart", false);
            // A rival's body renderer is not kept.
            CharacterView view = Model(rival, out _, false);
            EnemyBehaviour enemy = rival.AddComponent<EnemyBehaviour>();
            enemy.view = view;
            Set(enemy, "timeToChangeDirection", 1.5f, "bonusCoinsSpawnDistance", 3f, "bonusCoinsSpawnRange", 1f, "bonusCoinsSpawnAmount", 3);
            SetLayer(rival, EnemyLayer);
            return rival;
        }

        static GameObject EffectPrefab(string name)
        {
            GameObject effect = EngineHost.Prefab(name);
            ParticleSystem particles = effect.AddComponent<ParticleSystem>();
            var main = particles.main;
            main.loop = false;
            main.duration = 0.3f;
            main.startLifetimeMultiplier = 0.5f;
            // Non-looping with a duration of 0.3 and a lifetime multiplier of 0.5, so the last
            // particles fade by about 0.8 seconds. The effect goes back to a pool.
            Add<AutoDestructShuriken>(effect, "storedInPool", true);
            return effect;
        }

        static GameObject IceTrailPrefab()
        {
            GameObject trail = EngineHost.Prefab("IceTrail");
            trail.tag = "Tag5";
            trail.AddComponent<TrailRenderer>();
            trail.AddComponent<IceTrail>();
            return trail;
        }

        static ScarfPrefabs Scarfs()
        {
            GameObject basic = EngineHost.Prefab("BasicScarf");
            Obj("Trail", basic.transform, typeof(TrailRenderer));
            GameObject colored = EngineHost.Prefab("ColoredScarf");
            Obj("Trail", colored.transform).AddComponent<TrailRenderer>().sharedMaterial = new Material { name = "ScarfMaterial" };
            var scarfs = new ScarfPrefabs();
            Set(scarfs, "basicScarf", basic, "coloredScarf", colored);
            scarfs.scarfSprites = new[]
            {
                new ScarfPrefabs.ScarfSprite { texture = Texture("Scarf0") },
                new ScarfPrefabs.ScarfSprite { texture = Texture("Scarf1") },
                new ScarfPrefabs.ScarfSprite { texture = Texture("Scarf2") },
            };
            return scarfs;
        }

        // ---------- the track ----------
        static GameObject Obstacle(string name, CollisionType type, float radius)
        {
            GameObject obstacle = EngineHost.Prefab(name);
            // Tag2 is shared by the obstacles, the ice area and the wall.
            obstacle.tag = "Tag2";
            obstacle.AddComponent<CircleCollider2D>().radius = radius;
            // Obstacles are pooled and may be removed on spawning; the wall is neither.
            Add<BasicCollider>(obstacle, "canBeDestroyedOnSpawning", true, "collisionType", type,
                "getOverlapedCollidersOnStart", true, "isStoredInPool", true);
            Obj("Sprite", obstacle.transform, typeof(SpriteRenderer));
            return obstacle;
        }

        static GameObject IceAreaPrefab()
        {
            GameObject ice = EngineHost.Prefab("IceArea");
            ice.tag = "Tag2";
            BoxCollider2D area = ice.AddComponent<BoxCollider2D>();
            area.size = new Vector2(2f, 3f);
            area.isTrigger = true;
            Add<IceArea>(ice, "getOverlapedCollidersOnStart", true);
            Obj("Sprite", ice.transform, typeof(SpriteRenderer));
            return ice;
        }

        // A band of the slope, 20 long, hanging below its pivot; its width is set to the map's.
        static GameObject GroupPrefab(string name, params GameObject[] objects)
        {
            GameObject group = EngineHost.Prefab(name);
            // The band sits on IgnoredCollision, the one listed layer that TopCollider meets.
            group.layer = IgnoredCollision;
            BoxCollider2D band = group.AddComponent<BoxCollider2D>();
            band.isTrigger = true;
            // Size 10 by 20 with offset -10 puts the band's top edge at the pivot and its bottom
            // 20 below.
            band.size = new Vector2(10f, 20f);
            band.offset = new Vector2(0f, -10f);
            // Each group places between 2 and 5 of its objects.
            Add<GeneratedColliderGroup>(group, "objectPrefabs", objects, "minObjectsCount", 2, "maxObjectsCount", 5,
                "sidesObjectsCount", 0, "rowsToSpawn", 0, "colsToSpawn", 0);
            return group;
        }

        static GameObject WallPrefab()
        {
            GameObject wall = EngineHost.Prefab("Wall");
            wall.tag = "Tag2";
            // 20 high and centred on the pivot, from y -10 to 10. The spawner sits at the bottom
            // edge.
            wall.AddComponent<BoxCollider2D>().size = new Vector2(1f, 20f);
            Add<BasicCollider>(wall, "canBeDestroyedOnSpawning", false, "collisionType", CollisionType.Wall,
                "getOverlapedCollidersOnStart", true, "isStoredInPool", false);
            GameObject spawner = Obj("Spawner", wall.transform);
            spawner.transform.localPosition = new Vector3(0f, -10f, 0f);
            spawner.AddComponent<WallSpawner>();
            return wall;
        }

        static GameObject CoinPrefab()
        {
            GameObject coin = EngineHost.Prefab("Coin");
            CircleCollider2D area = coin.AddComponent<CircleCollider2D>();
            area.radius = 0.3f;
            area.isTrigger = true;
            Add<CoinBehaviour>(coin, "collisionType", CollisionType.Coin, "isStoredInPool", true);
            Obj("Sprite", coin.transform, typeof(SpriteRenderer));
            return coin;
        }

        // Three flags one under the other, two poles each, and the places the prize coins drop at.
        static GameObject BonusGatePrefab()
        {
            GameObject gate = EngineHost.Prefab("BonusGate");
            BoxCollider2D area = gate.AddComponent<BoxCollider2D>();
            area.size = new Vector2(2f, 3f);
            area.isTrigger = true;
            var points = new BonusGatePoint[3];
            for (int i = 0; i < points.Length; i++)
            {
                GameObject flag = Obj("Flag" + i, gate.transform);
                // Flags at local y 1, 0 and -1, each with poles at x -0.5 and 0.5.
                flag.transform.localPosition = new Vector3(0f, 1f - i, 0f);
                BoxCollider2D flagArea = flag.AddComponent<BoxCollider2D>();
                flagArea.size = new Vector2(1f, 0.4f);
                flagArea.isTrigger = true;
                SpriteRenderer sprite = Obj("FlagSprite", flag.transform).AddComponent<SpriteRenderer>();
                points[i] = Add<BonusGatePoint>(flag, "flagSprites", new[] { sprite });
                foreach (float x in new[] { -0.5f, 0.5f })
                {
                    GameObject pole = Obj(x < 0 ? "LeftPole" : "RightPole", flag.transform);
                    pole.transform.localPosition = new Vector3(x, 0f, 0f);
                    BoxCollider2D poleArea = pole.AddComponent<BoxCollider2D>();
                    poleArea.size = new Vector2(0.1f, 0.4f);
                    poleArea.isTrigger = true;
                    pole.AddComponent<Animator>();
                    pole.AddComponent<BonusGatePole>();
                }
            }
            GameObject coinSpawners = Obj("CoinSpawners", gate.transform);
            // Coin spawners sit at local y -2.5 - 0.6 * i, from -2.5 down to -6.7 for i = 7, all
            // below the gate's area from -1.5 to 1.5.
            coinSpawners.transform.localPosition = new Vector3(0f, -2.5f, 0f);
            for (int i = 0; i < 8; i++)
                Obj("CoinSpawner" + i, coinSpawners.transform).transform.localPosition = new Vector3(0f, -0.6f * i, 0f);
            Add<BonusGate>(gate, "points", points, "coinSpawnersContainer", coinSpawners.transform, "activateDelay", 0.15f,
                "getOverlapedCollidersOnStart", true, "isStoredInPool", false);
            return gate;
        }

        static GameObject PersonalRecordPrefab()
        {
            GameObject record = EngineHost.Prefab("PersonalRecord");
            LineRenderer line = Obj("Line", record.transform).AddComponent<LineRenderer>();
            // Two points in local space, so the line moves with the record.
            line.useWorldSpace = false;
            line.positionCount = 2;
            Obj("Title", record.transform).AddComponent<TextMesh>();
            record.AddComponent<PersonalRecordBehaviour>();
            record.AddComponent<ObjectHiderAfterPlayerMove>();
            return record;
        }

        // The plow carries the crashed player; its clip releases a new player, then ends.
        static GameObject RespawnPlowPrefab()
        {
            GameObject plow = EngineHost.Prefab("RespawnPlow");
            GameObject placeholder = Obj("PlayerPlaceholder", plow.transform);
            GameObject blade = Obj("Blade", plow.transform);
            BoxCollider2D bladeArea = blade.AddComponent<BoxCollider2D>();
            bladeArea.size = new Vector2(3f, 3f);
            bladeArea.isTrigger = true;
            Add<RespawnPlowBehaviour>(plow, "playerPlaceholder", placeholder, "colliderParent", blade);
            Animator animator = plow.AddComponent<Animator>();
            animator.SetDefaultState("Plowing");
            // A new player is released at 1 second and the clip ends at 2.
            animator.AddEvent("Plowing", 1f, "UnlockPlayer");
            animator.AddEvent("Plowing", 2f, "OnAnimationEnd");
            // The whole plow, blade included, goes on TopCollider, so among the matrix's layers it
            // meets only the group bands.
            SetLayer(plow, TopCollider);
            return plow;
        }
    }
}
