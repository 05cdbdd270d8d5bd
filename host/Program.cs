// The start: does the engine's part for the game's one scene and no more. It builds the scene's
// objects with the game's own components, registers the prefabs and art the game loads through
// Resources, and runs frames of 1/60 s, delivering the player's device from standard input and the
// intro's two animation events. It holds no game logic.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's one scene, as the engine's scene loader would build it. A null serialized field of an
/// engine type gets a blank child object carrying that component (or blank art); one of a game
/// component type gets the scene's object of that type, or a blank child of its own when the scene
/// holds none. Serialized lists, arrays and [Serializable] classes start empty, as the engine's
/// serializer gives them. Only arrays and values the code needs are set by hand.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// Only types from this assembly are walked by Wire, and only components from this assembly are
    /// looked up among the scene's objects in Blank rather than given a fresh child.
    /// </summary>
    static readonly Assembly GameCode = typeof(GameManager).Assembly;
    /// <summary>
    /// Components from this assembly are never looked up in the scene: a null field of such a type
    /// always gets a new child carrying that component.
    /// </summary>
    static readonly Assembly Engine = typeof(GameObject).Assembly;
    /// <summary>
    /// DeclaredOnly makes each class in Wire's base-type walk yield only its own fields, so none is
    /// visited twice. NonPublic lets [SerializeField] private fields be found. SetField uses the
    /// same flags, so it finds only fields declared on the target's exact runtime type.
    /// </summary>
    const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    /// <summary>The screens in ScreenManager.screens; those after the first BaseScreen are its children.</summary>
    public static readonly Type[] Screens =
    {
        typeof(IntroScreen), typeof(MenuScreen), typeof(TutorialScreen), typeof(HUDScreen), typeof(StreakScreen),
        typeof(SpeechBubblesScreen), typeof(BackgroundPopupScreen), typeof(PauseScreen), typeof(ContinueScreen),
        typeof(ProcessingScreen), typeof(NotifierScreen), typeof(EnemyTutorialScreen), typeof(PowerUpTutorialScreen),
        typeof(NGPromoScreen), typeof(PopupManager), typeof(BaseScreen),
        typeof(OverlaySubScreen), typeof(SummaryScreen), typeof(OptionsScreen), typeof(AchievementsScreen),
        typeof(TankpediaScreen), typeof(CustomizationScreen), typeof(TankProgressScreen), typeof(PowerupsScreen),
        typeof(ScoresScreen), typeof(BoostModeScreen),
    };

    /// <summary>
    /// Several enemy types share one class; for example BIG_TANK, SPIKES, MEGAHOG and MINI_TANK all
    /// use EnemyTank. Each key still gets its own prefab, named after the enum value and registered
    /// under the path from EnemyPrefabName.
    /// </summary>
    static readonly Dictionary<EnemyManager.EnemyType, Type> EnemyClasses = new Dictionary<EnemyManager.EnemyType, Type>
    {
        { EnemyManager.EnemyType.TANK, typeof(EnemyTank) }, { EnemyManager.EnemyType.HELI, typeof(EnemyHeli) },
        { EnemyManager.EnemyType.BULDOGER, typeof(EnemyBuldozer) }, { EnemyManager.EnemyType.BIG_TANK, typeof(EnemyTank) },
        { EnemyManager.EnemyType.JUMPING_TRUCK, typeof(EnemyJumpingTruck) }, { EnemyManager.EnemyType.MOVING_HELI, typeof(EnemyMovingHeli) },
        { EnemyManager.EnemyType.SPIKES, typeof(EnemyTank) }, { EnemyManager.EnemyType.SHOOTING_TANK, typeof(EnemyShootingTank) },
        { EnemyManager.EnemyType.MINER_HELI, typeof(EnemyMinerHeli) }, { EnemyManager.EnemyType.LONGNOSE, typeof(EnemyShootingTank) },
        { EnemyManager.EnemyType.MEGAHOG, typeof(EnemyTank) }, { EnemyManager.EnemyType.HELI_BULDOGER, typeof(EnemyHeli) },
        { EnemyManager.EnemyType.MINI_TANK, typeof(EnemyTank) }, { EnemyManager.EnemyType.MINI_SHOOTING_TANK, typeof(EnemyShootingTank) },
        { EnemyManager.EnemyType.ADHD_TANK, typeof(EnemyADHDTank) }, { EnemyManager.EnemyType.MOLE_TANK, typeof(EnemyMoleTank) },
        { EnemyManager.EnemyType.MINI_JUMPING_PACK, typeof(EnemyJumpingTruck) }, { EnemyManager.EnemyType.MISSILE_TANK, typeof(EnemyMissileTank) },
        { EnemyManager.EnemyType.TELEPORT_TANK, typeof(EnemyTeleportTank) }, { EnemyManager.EnemyType.POISON_TANK, typeof(EnemyPoisonTank) },
    };

    /// <summary>
    /// Each name is registered as a blank AudioClip of the same name under "Sounds/" plus the name.
    /// For example, "std_jump" becomes "Sounds/std_jump".
    /// </summary>
    static readonly string[] Sounds =
    {
        "checkpoint_reached", "enemy_helicopter", "enemy_helicopter_bomb", "enemy_jumping_jump", "enemy_missile_launch",
        "enemy_mole_tank", "enemy_poison_tank", "enemy_teleport_in", "explosion_ground", "game_new", "game_summary",
        "kill_streak_bonus", "land_on_ground", "land_on_ground_big", "new_highscore", "player_death", "powerup_balloons_pop",
        "powerup_balloons_use", "powerup_bombardment_bomb", "powerup_dash_use", "powerup_double_jump", "powerup_forcefield_break",
        "powerup_forcefield_hit", "powerup_mass_effect_charge", "powerup_mass_effect_shoot", "powerup_rapidfire_shell",
        "powerup_smash_crush", "powerup_smash_crush_lvl2", "powerup_smash_use", "powerup_timeout", "shoot_std_shell", "show_hint",
        "smd_tank_ceiling_collider", "smdt_intro_splash", "std_jump", "tank_engine", "ui_btn_press", "ui_btn_restart",
        "ui_change_page", "ui_change_sub_page", "ui_pause", "unlock_powerup",
    };

    #region Resources

    /// <summary>Registers under their Resources paths the prefabs and art that the game loads.</summary>
    public static void RegisterResources()
    {
        // Each clip carries only its name and holds no audio data.
        foreach (var sound in Sounds) EngineHost.Register("Sounds/" + sound, new AudioClip { name = sound });
        // The trigger collider makes Contact deliver OnTriggerEnter2D to both sides when an
        // explosion is one of them.
        var explosion = Prefab("Explosion", typeof(ParticleSystem), typeof(PolygonCollider2D), typeof(Explosion));
        explosion.GetComponent<PolygonCollider2D>().isTrigger = true;
        EngineHost.Register("Explosion", explosion);
        // The chests prefab carries no components beyond its own transform.
        EngineHost.Register("BackGround/chests", Prefab("chests"));
        var scorePole = Prefab("player_foto_frame", typeof(SpriteRenderer), typeof(PolygonCollider2D), typeof(ScorePole));
        scorePole.GetComponent<PolygonCollider2D>().isTrigger = true;
        EngineHost.Register("BackGround/player_foto_frame", scorePole);

        // One prefab is registered per key, which gives twenty enemy paths, even where keys share
        // a class.
        foreach (var pair in EnemyClasses)
            EngineHost.Register("Enemy/" + EnemyPrefabName(pair.Key), EnemyPrefab(pair.Key.ToString(), pair.Value));
        EngineHost.Register("Enemy/Rubble", Prefab("Rubble", typeof(Rigidbody2D), typeof(PolygonCollider2D)));

        // Column 4 of each PowerUpsData row is used as the sprite's file name under the power-up
        // texture folder.
        foreach (var row in SheetManager.Dictionaries["PowerUpsData"].Values)
            Sprite("Textures/smdt_powerups/" + row[4]);
        // Every achievement name gets a medal sprite except None, COUNT and Sonic.
        foreach (var medal in Enum.GetNames(typeof(Achievements.AchievementType)).Except(new[] { "None", "COUNT", "Sonic" }))
            Sprite("Textures/medals/medal_" + medal);
        // Rider previews are keyed the same way, by column 4 of each TankRidersData row.
        foreach (var row in SheetManager.Dictionaries["TankRidersData"].Values)
            Sprite("Textures/TankRiderPreviews/" + row[4]);
    }

    /// <summary>
    /// Maps an enemy type to the name its prefab is registered under. The names do not always echo
    /// the enum: BULDOGER maps to EnemyBuldogerObj, LONGNOSE to EnemyLongnoseTankObj and
    /// MINI_JUMPING_PACK to EnemyMiniJumpingTruckObj.
    /// </summary>
    static string EnemyPrefabName(EnemyManager.EnemyType type)
    {
        switch (type)
        {
            case EnemyManager.EnemyType.TANK: return "EnemyTankObj";
            case EnemyManager.EnemyType.HELI: return "EnemyHeliObj";
            case EnemyManager.EnemyType.BULDOGER: return "EnemyBuldogerObj";
            case EnemyManager.EnemyType.BIG_TANK: return "EnemyBigTankObj";
            case EnemyManager.EnemyType.JUMPING_TRUCK: return "EnemyJumpingTruckObj";
            case EnemyManager.EnemyType.MOVING_HELI: return "EnemyMovingHeliObj";
            case EnemyManager.EnemyType.SPIKES: return "EnemySpikesObj";
            case EnemyManager.EnemyType.SHOOTING_TANK: return "EnemyShootingTankObj";
            case EnemyManager.EnemyType.MINER_HELI: return "EnemyMinerHeliObj";
            case EnemyManager.EnemyType.LONGNOSE: return "EnemyLongnoseTankObj";
            case EnemyManager.EnemyType.MEGAHOG: return "EnemyMegahogObj";
            case EnemyManager.EnemyType.HELI_BULDOGER: return "EnemyHeliBuldogerObj";
            case EnemyManager.EnemyType.MINI_TANK: return "EnemyMiniTankObj";
            case EnemyManager.EnemyType.MINI_SHOOTING_TANK: return "EnemyMiniShootingTankObj";
            case EnemyManager.EnemyType.ADHD_TANK: return "EnemyADHDTankObj";
            case EnemyManager.EnemyType.MOLE_TANK: return "EnemyMoleTankObj";
            case EnemyManager.EnemyType.MINI_JUMPING_PACK: return "EnemyMiniJumpingTruckObj";
            case EnemyManager.EnemyType.MISSILE_TANK: return "EnemyMissileTankObj";
            case EnemyManager.EnemyType.TELEPORT_TANK: return "EnemyTeleportTankObj";
            // POISON_TANK, and any value not listed above, lands here.
            default: return "EnemyPoisonTankObj";
        }
    }

    /// <summary>
    /// Builds one enemy prefab with a body, a collider, CollisionInfo and the given enemy class,
    /// placed on the ENEMY layer. Parts that only some classes read are added as named children.
    /// Wire then fills the rest.
    /// </summary>
    static GameObject EnemyPrefab(string name, Type enemyClass)
    {
        var enemy = Prefab(name, typeof(Rigidbody2D), typeof(PolygonCollider2D), typeof(CollisionInfo), enemyClass);
        enemy.layer = LayerMask.NameToLayer("ENEMY");
        // This is a rectangle 2 wide and 1.6 tall, centred on the enemy's origin.
        enemy.GetComponent<PolygonCollider2D>().points = new[] { new Vector2(-1, -0.8f), new Vector2(1, -0.8f), new Vector2(1, 0.8f), new Vector2(-1, 0.8f) };
        var shooter = enemy.GetComponent<EnemyShootingTank>();
        // GetComponent also matches subclasses, so any class deriving from EnemyShootingTank gets
        // exactly one bullet spawner. The bare if relies on the engine's bool conversion of a
        // missing component.
        if (shooter) shooter.bulletSpawners = new[] { NewChild(shooter, "BulletSpawner") };
        var teleport = enemy.GetComponent<EnemyTeleportTank>();
        // A teleport tank's spawn list holds only MINI_TANK.
        if (teleport) teleport.spawnedEnemies = new List<EnemyManager.EnemyType> { EnemyManager.EnemyType.MINI_TANK };
        if (enemy.GetComponent<EnemyMinerHeli>()) NewChild(enemy.transform, "MineSpawner");
        // Wiring with an empty scene list means no scene object can match. Every game-component
        // field therefore gets its own fresh child, so the prefab holds no references into the
        // scene.
        Wire(enemy, new List<Component>());
        return enemy;
    }

    static void Sprite(string path)
    {
        // The sprite is named after the last path segment. For example, "Textures/medals/medal_X"
        // is named "medal_X".
        EngineHost.Register(path, new Sprite { name = path.Substring(path.LastIndexOf('/') + 1) });
    }

    /// <summary>A prefab asset: a plain object with the given components, outside the scene.</summary>
    public static GameObject Prefab(string name, params Type[] components)
    {
        // Components are added in the order given.
        var go = EngineHost.Asset(new GameObject(name));
        foreach (var t in components) go.AddComponent(t);
        return go;
    }

    #endregion

    #region Scene

    /// <summary>Builds the scene's objects; pass it to EngineHost.LoadScene, which also calls it on each reload.</summary>
    public static void Build()
    {
        // Collects every root object that make creates. Near the end of Build these roots supply
        // the scene's component list, and each is then wired.
        var built = new List<GameObject>();
        // Creates a root object with the given components in order and records it in built.
        Func<string, Type[], GameObject> make = (name, types) =>
        {
            var go = new GameObject(name);
            foreach (var t in types) go.AddComponent(t);
            built.Add(go);
            return go;
        };

        // Persistent managers first: their Awake loads what the others read.
        make("GameDataManager", new[] { typeof(GameDataManager) });
        make("GlobalSettings", new[] { typeof(GlobalSettings) });
        make("PlayerData", new[] { typeof(PlayerData) });
        var levelManager = make("LevelManager", new[] { typeof(LevelManager) });
        make("GameManager", new[] { typeof(GameManager) });
        var audio = make("AudioManager", new[] { typeof(AudioManager) });
        var effects = make("EffectsManager", new[] { typeof(EffectsManager) });
        var resources = make("ResourcesManager", new[] { typeof(ResourcesManager) });
        var transitions = make("TransitionManager", new[] { typeof(TransitionManager) });
        make("SocialManager", new[] { typeof(SocialManager) });
        make("IAPManager", new[] { typeof(IAPManager) });
        make("UnityAdsManager", new[] { typeof(UnityAdsManager) });
        make("Achievements", new[] { typeof(Achievements) });

        // The screens.
        var canvas = make("Canvas", new[] { typeof(Canvas), typeof(ScreenManager) });
        // The list follows the order of Screens, and that order becomes ScreenManager.screens.
        var screens = new List<UIScreen>();
        BaseScreen baseScreen = null;
        foreach (var type in Screens)
        {
            var go = new GameObject(type.Name);
            // Passing false keeps the object's local position, so each screen sits at its canvas's
            // origin.
            go.transform.SetParent(canvas.transform, false);
            var screen = (UIScreen)go.AddComponent(type);
            // The intro reads its animator every frame; the summary's open animation lets its values
            // be filled before OnShown starts counting them up.
            if (type == typeof(IntroScreen) || type == typeof(SummaryScreen)) go.AddComponent<Animator>();
            // baseScreen is still null for the screens before it, and the BaseScreen itself is
            // assigned only after this check. So only the screens after it get it as parent.
            if (baseScreen != null) screen.parentScreen = baseScreen;
            if (type == typeof(BaseScreen)) baseScreen = (BaseScreen)screen;
            screens.Add(screen);
        }
        // The base screen hides its child screens automatically, except the overlay sub-screen
        // exempted on the next line.
        baseScreen.AutoHideChildren = true;
        screens.OfType<OverlaySubScreen>().First().ignoreAutoHideChildren = true;
        // Every screen that is a BaseScreen gets its own summaryButton child, holding a Button.
        foreach (var owner in screens.OfType<BaseScreen>()) owner.summaryButton = Child<Button>(owner.gameObject, "summaryButton").gameObject;
        var notifier = screens.OfType<NotifierScreen>().First();
        notifier.powerupIcon = Child<Image>(notifier.gameObject, "powerupIcon").gameObject;
        // This is assigned only after all screens exist, so the array is complete and in list
        // order.
        canvas.GetComponent<ScreenManager>().screens = screens.ToArray();

        // The camera, the player's tank and the run's managers.
        var camera = make("Main Camera", new[] { typeof(Camera), typeof(UnityEngine.PostProcessing.PostProcessingBehaviour), typeof(CameraScript), typeof(PoisonImageEffect) });
        // The MainCamera tag is what the engine's Camera.main looks for. The z of -10 places the
        // camera in front of the 2D scene.
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        make("Statistics", new[] { typeof(Statistics) });
        make("PowerUpsManager", new[] { typeof(PowerUpsManager) });
        make("ProjectileManager", new[] { typeof(ProjectileManager) });
        make("WorldSpacePopupManager", new[] { typeof(WorldSpacePopupManager) });
        make("StreakManager", new[] { typeof(StreakManager) });
        make("InteractablesManager", new[] { typeof(InteractablesManager) });
        // The tank rig is built by its own method, so it is added to built by hand to be wired and
        // listed with the rest.
        built.Add(PlayerTankRig());
        make("TankInputManager", new[] { typeof(TankInputManager) });
        var ground = make("GroundGenerator", new[] { typeof(GroundGenerator) });
        var enemyManager = make("EnemyManager", new[] { typeof(EnemyManager) }).GetComponent<EnemyManager>();
        var background = make("Background", new[] { typeof(BackgroundGenerator) }).GetComponent<BackgroundGenerator>();
        // The background gets two detail layers, named DetailLayer0 and DetailLayer1.
        background.detailObjects = Enumerable.Range(0, 2).Select(i => NewChild(background, "DetailLayer" + i).gameObject).ToArray();

        // Prefabs that scene fields point at, each a plain object with the game's component for it.
        var em = effects.GetComponent<EffectsManager>();
        // Every public GameObject field of EffectsManager is overwritten with a particle prefab
        // named after the field, whether or not it already held a value.
        foreach (var f in typeof(EffectsManager).GetFields(BindingFlags.Instance | BindingFlags.Public).Where(f => f.FieldType == typeof(GameObject)))
            f.SetValue(em, Prefab(f.Name, typeof(ParticleSystem)));
        // ForceFieldObject and LaserLineRenderer are expected to be among the fields just filled.
        // The force field gets a trigger body on the FORCE_FIELD layer, and the laser gets its
        // LaserPart.
        em.ForceFieldObject.AddComponent<Rigidbody2D>();
        em.ForceFieldObject.AddComponent<PolygonCollider2D>().isTrigger = true;
        em.ForceFieldObject.layer = LayerMask.NameToLayer("FORCE_FIELD");
        em.LaserLineRenderer.AddComponent<LaserPart>();

        var am = audio.GetComponent<AudioManager>();
        am.audioSourceBaseObject = Prefab("AudioSource", typeof(AudioSource)).GetComponent<AudioSource>();
        // Each clip list holds exactly one named clip.
        am.AmbientClips = new List<AudioClip> { new AudioClip { name = "ambient" } };
        am.EnemyExplosionClips = new List<AudioClip> { new AudioClip { name = "enemy_explosion" } };
        am.GunbladeHitClips = new List<AudioClip> { new AudioClip { name = "gunblade_hit" } };

        var rm = resources.GetComponent<ResourcesManager>();
        // Prefabs assigned by name here are no longer null, so the reflective loop below leaves
        // them alone.
        rm.TrajectoryLine = Prefab("TrajectoryLine", typeof(LineRenderer)).GetComponent<LineRenderer>();
        rm.WorldSpacePopupPrefab = PrefabOf<WorldSpacePopup>("WorldSpacePopup");
        rm.PowerupPickup = Prefab("PowerupPickup", typeof(PolygonCollider2D), typeof(PowerUpPickup));
        rm.Checkpoint = PrefabOf<Checkpoint>("Checkpoint");
        rm.FinishLine = PrefabOf<Checkpoint>("FinishLine");
        rm.FinishLine.IsFinishLine = true;
        rm.PowerupPickup.GetComponent<PolygonCollider2D>().isTrigger = true;
        rm.Checkpoint.gameObject.AddComponent<PolygonCollider2D>().isTrigger = true;
        rm.FinishLine.gameObject.AddComponent<PolygonCollider2D>().isTrigger = true;
        rm.IntelParticle = PrefabOf<IntelParticle>("IntelParticle");
        rm.SmashAfterShock = PrefabOf<AfterShock>("SmashAfterShock");
        rm.PowerupEndAnimation = PrefabOf<PowerUpEndAnimation>("PowerupEndAnimation");
        // One rider prefab is made for each TankRidersData row, typed by the row's column 0.
        rm.tankRiders = SheetManager.Dictionaries["TankRidersData"].Values.Select(row => TankRiderPrefab(row[0])).ToList();
        // Fills every public GameObject field of ResourcesManager that is still null, except
        // explosion. Fields ending in HintPrefab get an Image prefab. massEffectProjectile gets a
        // prefab named MSLaser. All others get a projectile prefab whose class comes from
        // BulletClass.
        foreach (var f in typeof(ResourcesManager).GetFields(BindingFlags.Instance | BindingFlags.Public)
                     .Where(f => f.FieldType == typeof(GameObject) && f.GetValue(rm) == null && f.Name != "explosion"))
            f.SetValue(rm, f.Name.EndsWith("HintPrefab") ? Prefab(f.Name, typeof(Image))
                : Prefab(f.Name == "massEffectProjectile" ? "MSLaser" : f.Name, typeof(Rigidbody2D), typeof(PolygonCollider2D), BulletClass(f.Name)));
        // The enemy bullet prefab, filled by the loop above, gets a Trail child carrying a
        // ParticleSystem.
        Child<ParticleSystem>(rm.enemyBullet, "Trail");

        // Level tiles are asset prefabs with a 20-by-5 GROUND collider.
        rm.LevelTiles = new List<GameObject> { GroundTilePrefab("GroundTile", true) };
        // Three art sets are built, for indices 0 to 2. Each has materials named by its index and
        // one decoration prefab.
        var levelArt = Enumerable.Range(0, 3).Select(i => new LevelResources
        {
            GroundTileMaterial = new Material { name = "ground_" + i },
            GroundTopMaterial = new Material { name = "ground_top_" + i },
            ForegroundElements = new List<GroundDecorationElement> { PrefabOf<GroundDecorationElement>("Decoration_" + i) },
        }).ToList();
        // levelResources is set through SetField because it is not reached as a public field here.
        // The field must be declared on LevelManager itself.
        SetField(levelManager.GetComponent<LevelManager>(), "levelResources", levelArt);

        var tm = transitions.GetComponent<TransitionManager>();
        // The three transition prefabs are bare objects.
        tm.FadeInObject = Prefab("FadeIn");
        tm.FadeOutObject = Prefab("FadeOut");
        tm.CrossFadeObject = Prefab("CrossFade");

        var gg = ground.GetComponent<GroundGenerator>();
        // Unlike the other tiles, the starting tile is a scene object under the generator. It is
        // tagged StartingPlatform on both the root and its collider, and Physics skips colliders
        // with that tag when choosing ground to land the tank on.
        gg.startingTile = GroundTilePrefab("StartingTile", false);
        gg.startingTile.transform.SetParent(ground.transform, false);
        gg.startingTile.tag = "StartingPlatform";
        gg.startingTile.GetComponentInChildren<PolygonCollider2D>().tag = "StartingPlatform";
        gg.MenuTilePrefab = GroundTilePrefab("MenuTile", true);
        gg.cameraTransform = camera.transform;

        var hud = screens.OfType<HUDScreen>().First();
        // The HUD gets three power-up timers and a distance counter of five digit images, Digit0
        // to Digit4.
        hud.powerupTimers = Enumerable.Range(0, 3).Select(i => Child<Image>(hud.gameObject, "powerupTimer" + i)).ToArray();
        hud.distanceCounter = Child<OldschoolCounter>(hud.gameObject, "distanceCounter");
        hud.distanceCounter.rawImages = Enumerable.Range(0, 5).Select(i => Child<RawImage>(hud.distanceCounter.gameObject, "Digit" + i)).ToArray();
        hud.PowerUpIconPrefab = Prefab("PowerUpIcon", typeof(Image), typeof(Animator)).GetComponent<Image>();
        var streakPrefab = Prefab("Streak");
        // The streak prefab's Label child carries StreakElement, Text and Animator on a single
        // object.
        Child<StreakElement>(streakPrefab, "Label").gameObject.AddComponent<Text>().gameObject.AddComponent<Animator>();
        screens.OfType<StreakScreen>().First().streak = streakPrefab;
        // transform.parent leads back from the Text child to the SpeechBubble prefab root, so the
        // root is what gets stored.
        screens.OfType<SpeechBubblesScreen>().First().speechBubblePrefab = Child<Text>(Prefab("SpeechBubble"), "Text").transform.parent.gameObject;
        var popups = screens.OfType<PopupManager>().First();
        popups.popupPrefab = PrefabOf<GenericPopup>("GenericPopup");
        var button = Prefab("Button", typeof(Button));
        // The button prefab gets a Label child holding a Text, which the press action matches
        // buttons by.
        Child<Text>(button, "Label");
        popups.popupPrefab.buttonPrefab = button.GetComponent<Button>();
        var achievements = screens.OfType<AchievementsScreen>().First();
        // Adds a Grid child with a GridLayoutGroup to the achievements screen.
        Child<GridLayoutGroup>(achievements.gameObject, "Grid");
        achievements.medalPrefab = PrefabOf<AchievementIcon>("Medal").gameObject;
        popups.genericContentPrefab = PrefabOf<GenericContentScreen>("GenericContent");

        // Pages supplies two InfoPage children, InfoPage0 and InfoPage1.
        screens.OfType<PowerupsScreen>().First().infoPages = Pages(screens.OfType<PowerupsScreen>().First());
        var tankpedia = screens.OfType<TankpediaScreen>().First();
        tankpedia.InfoPages = Pages(tankpedia);
        Child<GridLayoutGroup>(tankpedia.gameObject, "Grid");
        tankpedia.TankpediaIconPrefab = PrefabOf<TankpediaIcon>("TankpediaIcon");
        var scores = screens.OfType<ScoresScreen>().First();
        // ScoresScreen gets two top tabs and three bottom tabs as child transforms, set through
        // SetField.
        SetField(scores, "TopTabs", Enumerable.Range(0, 2).Select(i => NewChild(scores, "TopTab" + i)).ToList());
        SetField(scores, "BottomTabs", Enumerable.Range(0, 3).Select(i => NewChild(scores, "BottomTab" + i)).ToList());
        SetField(scores, "lbElementPrefab", PrefabOf<LeaderboardsElement>("LeaderboardsElement"));
        var progress = screens.OfType<TankProgressScreen>().First();
        progress.ProjectCardPrefab = PrefabOf<ProjectCard>("ProjectCard");
        progress.tankProgressPage = Child<TankProgressPage>(progress.gameObject, "tankProgressPage");
        // The slot count is the largest column-0 number across the TankTiersData rows. For
        // example, rows with 1, 2 and 3 give 3 slots. An empty sheet makes Max throw.
        int slots = SheetManager.Dictionaries["TankTiersData"].Values.Max(row => int.Parse(row[0]));
        progress.tankProgressPage.PowerupSlots = Enumerable.Range(0, slots).Select(i => NewChild(progress.tankProgressPage, "PowerupSlot" + i)).ToArray();
        var menu = screens.OfType<MenuScreen>().First();
        menu.SimplifiedMapPanel = Child<SimplifiedMapPanel>(menu.gameObject, "SimplifiedMapPanel");
        // The menu's single map is sized for the level with the most checkpoints.
        MapContent(menu.SimplifiedMapPanel, Enum.GetValues(typeof(Level)).Cast<Level>().Max(MapCheckpoints));
        var summary = screens.OfType<SummaryScreen>().First();
        // One panel is built for each Level value, each sized to that level's own checkpoint
        // count.
        summary.MapPanels = Enum.GetValues(typeof(Level)).Cast<Level>().Select(level =>
        {
            var panel = Child<MapPanel>(summary.gameObject, "MapPanel" + level);
            panel.Level = level;
            MapContent(panel, MapCheckpoints(level));
            panel.gameObject.SetActive(false); // the summary shows the current level's
            return panel;
        }).ToList();
        // Select passes each index to PromoPrefab, giving Promo0 and Promo1.
        SetField(screens.OfType<NGPromoScreen>().First(), "contentPrefabs", Enumerable.Range(0, 2).Select(PromoPrefab).ToList());
        var options = screens.OfType<OptionsScreen>().First();
        options.contentElements = new List<GameObject> { Child<VideoOptionsContent>(options.gameObject, "VideoOptions").gameObject };
        options.DisableOnAndroid = new List<GameObject> { NewChild(options, "NotOnAndroid").gameObject };

        // This list is taken before any wiring, including components on inactive objects. Children
        // that Wire adds later are therefore never candidates for a lookup.
        var scene = built.SelectMany(g => g.GetComponentsInChildren<Component>(true)).ToList();
        // Each root is wired against the shared list. A game-component field gets the scene's
        // single object of its type; if two or more objects match, the field stays null.
        foreach (var go in built) Wire(go, scene);
        // This has to come after Wire, which fills every null serialized field.
        enemyManager.enemyParent = null; // pooled enemies stay at the root: the game finds them by transform.root

        // The three option sliders, which Wire gave as blank children, are set to run from 0 to
        // 100.
        foreach (var slider in new[] { options.bgmSlider, options.sfxSlider, options.ambientSlider }) slider.maxValue = 100;
        // Each listener ignores the new value and passes the slider itself to the options screen.
        options.bgmSlider.onValueChanged.AddListener(v => options.OnSlider_MusicVolume(options.bgmSlider));
        options.sfxSlider.onValueChanged.AddListener(v => options.OnSlider_EffectsVolume(options.sfxSlider));
        options.ambientSlider.onValueChanged.AddListener(v => options.OnSlider_AmbientVolume(options.ambientSlider));
        // Wire names each child after its field, so a replacer's object name is the name of the
        // field that holds it. That name is what ReplacerEntries switches on.
        foreach (var replacer in canvas.GetComponentsInChildren<NGTextReplacer>(true))
            replacer.entries = new List<string>(ReplacerEntries(replacer.name));
    }

    /// <summary>The texts the scene's NGTextReplacers switch between, by the field that holds each.</summary>
    static string[] ReplacerEntries(string field)
    {
        switch (field)
        {
            case "HeaderReplacer": return new[] { "Processing", "Error" };
            case "FooterReplacer": return new[] { "Please wait...", "Something went wrong. Try again later." };
            case "infoTextReplacer": return new[] { "New power-up unlocked!", "New level unlocked!", "Collect intel to unlock power-ups.", "Watch an ad to boost your tank." };
            case "TutorialsOnOffReplacer": return new[] { "On", "Off" };
            case "PriceTextReplacer": return new[] { "Buy for {0}", "Store unavailable" };
            case "ActivationTimerTextReplacer": return new[] { "Boost for {0} minutes" };
            case "ActivatedTimeTextReplacer": return new[] { "Boosted for {0} minutes" };
            case "ReviveInfoText": return new[] { "{0} m to the next checkpoint" };
            case "nextPowerupStatusText": return new[] { "{0} intel to go" };
            // Any replacer not listed gets the two entries Low and High.
            default: return new[] { "Low", "High" };
        }
    }

    static InfoPage[] Pages(UIScreen screen)
    {
        // The two info pages are new children named InfoPage0 and InfoPage1.
        return new[] { Child<InfoPage>(screen.gameObject, "InfoPage0"), Child<InfoPage>(screen.gameObject, "InfoPage1") };
    }

    static void SetField(object target, string field, object value)
    {
        // GetField returns null for a name not declared on the exact runtime type, and SetValue on
        // that null throws.
        target.GetType().GetField(field, InstanceFields).SetValue(target, value);
    }

    /// <summary>
    /// Gives the game's class for a projectile prefab by the ResourcesManager field that holds it.
    /// Any field not listed gets PlayerTankBullet.
    /// </summary>
    static Type BulletClass(string field)
    {
        switch (field)
        {
            case "enemyBullet": return typeof(EnemyTankBullet);
            case "massEffectProjectile": return typeof(MELaser);
            case "playerBomb": return typeof(DropBomb);
            case "mine": return typeof(EnemyBomb);
            case "enemyMissile": return typeof(EnemyMissile);
            default: return typeof(PlayerTankBullet);
        }
    }

    /// <summary>
    /// Makes a standalone prefab carrying one T. Its own fields are wired with an empty scene list,
    /// so they get fresh children.
    /// </summary>
    static T PrefabOf<T>(string name) where T : Component
    {
        var go = Prefab(name, typeof(T));
        Wire(go, new List<Component>());
        return go.GetComponent<T>();
    }

    /// <summary>A promo prefab: three blank screenshots (no art) that its promoShowScreenshot shows in turn.</summary>
    static GameObject PromoPrefab(int index)
    {
        var promo = Prefab("Promo" + index, typeof(promoShowScreenshot));
        // Adds three Image children, Screenshot0 to Screenshot2.
        for (int i = 0; i < 3; i++) Child<Image>(promo, "Screenshot" + i);
        return promo;
    }

    /// <summary>A rider prefab of the given type: its body, welded to the tank when it rides, and the pointer that follows the barrel.</summary>
    static TankRider TankRiderPrefab(string type)
    {
        var rider = Prefab("TankRider_" + type, typeof(Rigidbody2D), typeof(TankRider)).GetComponent<TankRider>();
        // Enum.Parse is case-sensitive here. A column-0 value that is not a TankRider.Type name
        // throws and stops Build.
        rider.riderType = (TankRider.Type)Enum.Parse(typeof(TankRider.Type), type);
        rider.mainRigidbody = rider.GetComponent<Rigidbody2D>();
        rider.targetPointerObject = NewChild(rider, "TargetPointer");
        return rider;
    }

    static int MapCheckpoints(Level level)
    {
        // Counts the CheckpointData rows whose column 0 is the level's name. For example, four
        // such rows give 4.
        return SheetManager.Dictionaries["CheckpointData"].Values.Count(row => row[0] == level.ToString());
    }

    /// <summary>A map's content: a MapCheckpoint for each of the level's checkpoints and a road of dots from each on (the last one's to the endless stretch).</summary>
    static void MapContent(Component map, int checkpoints)
    {
        // For each checkpoint index i, adds MapCheckpoint i and MapRoad i, and gives each road
        // five Image dots. A count of 0 adds nothing.
        for (int i = 0; i < checkpoints; i++)
        {
            Child<MapCheckpoint>(map.gameObject, "MapCheckpoint" + i).CheckpointIndex = i;
            var road = Child<MapRoad>(map.gameObject, "MapRoad" + i);
            road.CheckpointIndex = i;
            for (int dot = 0; dot < 5; dot++) Child<Image>(road.gameObject, "Dot" + dot);
        }
    }

    /// <summary>
    /// When asset is true the tile is a prefab outside the scene; otherwise it is a live scene
    /// object. Either way it gets a GROUND collider child whose top edge lies at y = 0 and which
    /// reaches 20 wide and 5 deep.
    /// </summary>
    static GameObject GroundTilePrefab(string name, bool asset)
    {
        var go = asset ? Prefab(name) : new GameObject(name);
        var tile = go.AddComponent<GroundTile>();
        var collider = new GameObject("Collider");
        collider.transform.SetParent(go.transform, false);
        collider.layer = LayerMask.NameToLayer("GROUND");
        collider.AddComponent<PolygonCollider2D>().points = new[] { new Vector2(0, 0), new Vector2(20, 0), new Vector2(20, -5), new Vector2(0, -5) };
        Wire(go, new List<Component>());
        return go;
    }

    static GameObject PlayerTankRig()
    {
        // The tank is tagged Player on the PLAYER layer, and its body has a mass of 100.
        var tank = new GameObject("PlayerTank") { tag = "Player", layer = LayerMask.NameToLayer("PLAYER") };
        tank.AddComponent<Rigidbody2D>().mass = 100f;
        tank.AddComponent<PolygonCollider2D>();
        // Each wheel is a hinge-joint child tagged Wheel, with the wheel object, its collider,
        // body and PlayerWheel, nested under the joint.
        foreach (var side in new[] { "WheelBack", "WheelFront" })
        {
            var joint = Child<HingeJoint2D>(tank, side + "Joint");
            joint.tag = "Wheel";
            var wheel = new GameObject(side);
            wheel.transform.SetParent(joint.transform, false);
            wheel.AddComponent<PolygonCollider2D>();
            wheel.AddComponent<Rigidbody2D>();
            wheel.AddComponent<PlayerWheel>();
        }
        // Body and Chassis get trigger colliders, so contacts naming them go to OnTriggerEnter2D.
        Child<CollisionInfo>(tank, "Body").gameObject.AddComponent<PolygonCollider2D>().isTrigger = true;
        Child<Chassis>(tank, "Chassis").gameObject.AddComponent<PolygonCollider2D>().isTrigger = true;

        var barrel = Child<Barrel>(tank, "Barrel");
        barrel.gameObject.AddComponent<PolygonCollider2D>();
        var balloons = Child<Balloons>(tank, "Balloons");
        // Balloons start disabled. Their prefab is a body on a distance joint, drawn with a sprite
        // and a line.
        balloons.enabled = false;
        balloons.playerTransform = tank.transform;
        balloons.balloonPrefab = Prefab("Balloon", typeof(Rigidbody2D), typeof(DistanceJoint2D), typeof(SpriteRenderer), typeof(LineRenderer));
        balloons.balloonPrefab.GetComponent<LineRenderer>().positionCount = 2; // the string's two ends
        // PlayerTank is added only after every part it might look up already exists.
        tank.AddComponent<PlayerTank>().doubleJumpCaterpillar = Child<SkinnedMeshRenderer>(tank, "doubleJumpCaterpillar").transform;
        return tank;
    }

    /// <summary>
    /// Creates a named child that keeps its local position and returns the component added to it.
    /// </summary>
    static T Child<T>(GameObject parent, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }

    /// <summary>Fills the null serialized fields of the game's components under <paramref name="root"/>.</summary>
    public static void Wire(GameObject root, List<Component> scene, int depth = 0)
    {
        // The component list is copied with ToList because Blank adds children during the loop.
        // The type walk climbs base classes only while they belong to the game's assembly, so
        // engine base classes are never touched.
        foreach (var component in root.GetComponentsInChildren<MonoBehaviour>(true).ToList())
            for (var type = component.GetType(); type != null && type.Assembly == GameCode; type = type.BaseType)
                foreach (var field in type.GetFields(InstanceFields))
                {
                    // A field is treated as serialized only if it is not NonSerialized, not
                    // readonly, and either public or marked SerializeField.
                    if (field.IsNotSerialized || field.IsInitOnly || (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)) continue;
                    // Fields already set are never overwritten, so values assigned by hand before
                    // wiring survive.
                    if (field.GetValue(component) != null) continue;
                    var value = Blank(component, field, scene, depth);
                    if (value != null) field.SetValue(component, value);
                }
    }

    /// <summary>
    /// Produces the blank value for one null field, and the order of checks decides it. Lists and
    /// arrays come out empty. A plain class gets a new instance only when it is [Serializable] with
    /// a parameterless constructor. Hidden or abstract engine objects stay null. GameObject and
    /// Transform become a named child. Other non-component objects are constructed directly.
    /// Components are handled last.
    /// </summary>
    static object Blank(Component owner, FieldInfo field, List<Component> scene, int depth)
    {
        var t = field.FieldType;
        bool hidden = field.GetCustomAttribute<HideInInspector>() != null;
        if (t == typeof(string)) return "";
        if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
        if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
        if (!typeof(UnityEngine.Object).IsAssignableFrom(t))
            return t.IsClass && t.GetCustomAttribute<SerializableAttribute>() != null && t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : null;
        // Value types never get here, because Wire only fills fields whose value is null.
        if (hidden || t.IsAbstract) return null;
        if (t == typeof(GameObject)) return NewChild(owner, field.Name).gameObject;
        if (t == typeof(Transform)) return NewChild(owner, field.Name);
        // Reached by non-component engine objects such as sprites, clips and materials. nonPublic
        // true lets a non-public constructor be used.
        if (!typeof(Component).IsAssignableFrom(t)) return Activator.CreateInstance(t, true);
        if (t.Assembly != Engine)
        {
            // Exactly one matching scene object is reused. Two or more leave the field null. None
            // falls through to a fresh child, unless depth is past 2, which leaves it null.
            var matches = scene.Where(c => t.IsInstanceOfType(c)).ToList();
            if (matches.Count == 1) return matches[0];
            if (matches.Count > 1 || depth > 2) return null;
        }
        var child = NewChild(owner, field.Name).gameObject;
        var added = child.AddComponent(t);
        // A fresh game component is wired one level deeper. For example, depth 0, 1 and 2 may each
        // create children, while depth 3 returns null when nothing matches, which ends the
        // recursion.
        if (t.Assembly != Engine) Wire(child, scene, depth + 1);
        return added;
    }

    static Transform NewChild(Component owner, string name)
    {
        // The child is named after the field it fills and keeps its local position under the
        // owner.
        var go = new GameObject(name);
        go.transform.SetParent(owner.transform, false);
        return go.transform;
    }

    #endregion
}

/// <summary>
/// Runs the game: the intro plays, then each line of standard input is one action of the player's
/// device (see README), and the game ends on Application.Quit or at the end of input.
/// </summary>
public static class Program
{
    /// <summary>
    /// Every frame advances game time by exactly this step, one sixtieth of a second.
    /// </summary>
    const float FrameTime = 1f / 60f;

    public static void Main(string[] args)
    {
        // Invariant culture makes parsed and printed numbers use a period as the decimal mark.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Start();
        // One frame runs first so every object's start-up code has run before the first report.
        Run(FrameTime);
        Report();
        PlayIntro();
        Report();

        string line;
        while (!EngineHost.QuitRequested && (line = System.Console.In.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with # are skipped without being echoed or reported.
            if (line.Length == 0 || line.StartsWith("#")) continue;
            System.Console.Out.WriteLine("> " + line);
            // Reflection calls wrap a thrown exception, so the inner one is printed when present.
            // A failed action still ends in a report.
            try { Act(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)); }
            catch (Exception e) { System.Console.Out.WriteLine("? " + (e.InnerException ?? e)); }
            Report();
        }
        System.Console.Out.WriteLine("Game ended.");
    }

    /// <summary>Loads the game's one scene with the prefabs and art it loads.</summary>
    public static void Start()
    {
        // The airborne timer is cleared so that a second Start does not inherit a landing
        // countdown.
        airborneSince = -1f;
        GameScene.RegisterResources();
        // Build is passed as a delegate, so each reload rebuilds the scene from scratch.
        EngineHost.LoadScene(GameScene.Build);
    }

    /// <summary>The intro's animation raises its crossfade and end events after its length.</summary>
    public static void PlayIntro()
    {
        var intro = ScreenManager.GetScreen<IntroScreen>();
        // Runs up to one second before the intro's length, then sends the crossfade event. For
        // example, with a Duration of 5, the crossfade comes at about 4 s and the end event at
        // about 5 s.
        Run(intro.Duration - 1f);
        if (intro) intro.uiIntroRunCrossFade();
        Run(1f);
        if (intro) intro.uiIntroEnd();
        Run(1f);
    }

    static void Act(string[] words)
    {
        // The first word picks the action; the remaining words are its arguments.
        switch (words[0])
        {
            case "key":
                // Key names are parsed ignoring case. The key is held for a single frame,
                // released, and followed by 0.25 s to settle.
                var key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1], true);
                EngineHost.Key(key, true);
                Run(FrameTime);
                EngineHost.Key(key, false);
                Run(0.25f);
                break;
            case "hold":
                var held = (KeyCode)Enum.Parse(typeof(KeyCode), words[1], true);
                EngineHost.Key(held, true);
                // The hold time defaults to 0.5 s.
                Run(Seconds(words, 2, 0.5f));
                EngineHost.Key(held, false);
                Run(FrameTime);
                break;
            case "tap":
                // Seconds also serves to parse coordinates. A tap defaults to three quarters of
                // the screen's width and half its height.
                var at = new Vector2(Seconds(words, 1, Screen.width * 0.75f), Seconds(words, 2, Screen.height / 2f));
                Touch(at, at);
                break;
            case "swipe":
                // Coordinates left out of a swipe default to 0.
                Touch(new Vector2(Seconds(words, 1, 0), Seconds(words, 2, 0)), new Vector2(Seconds(words, 3, 0), Seconds(words, 4, 0)));
                break;
            case "mouse":
                var point = new Vector3(Seconds(words, 1, Screen.width * 0.75f), Seconds(words, 2, Screen.height / 2f), 0);
                EngineHost.Mouse(0, true, point);
                Run(FrameTime);
                EngineHost.Mouse(0, false, point);
                Run(0.25f);
                break;
            case "click":
                Click(words[1], words.Length > 2 ? words[2] : null);
                Run(0.5f);
                break;
            case "press":
                // The label is the rest of the line joined with single spaces. Last throws when no
                // button's Text matches, and Main prints the error.
                var label = string.Join(" ", words.Skip(1));
                UnityEngine.Object.FindObjectsOfType<Button>().Last(b => b.GetComponentInChildren<Text>() && b.GetComponentInChildren<Text>().text == label).onClick.Invoke();
                Run(0.5f);
                break;
            case "slide":
                // Setting value raises onValueChanged, which reaches the options screen's handlers
                // wired in Build.
                UnityEngine.Object.FindObjectsOfType<Slider>().First(b => b.name == words[1]).value = Seconds(words, 2, 0f);
                Run(FrameTime);
                break;
            case "touch":
                // Contact names either a part of the tank or a game component type, as ColliderOf
                // resolves them.
                Contact(words[1], words[2]);
                Run(0.25f);
                break;
            case "show":
                // Showing a value runs no frames.
                Show(words[1]);
                break;
            case "wait":
                // A wait without a number lasts one second.
                Run(Seconds(words, 1, 1f));
                break;
            default:
                System.Console.Out.WriteLine("? unknown action: " + words[0]);
                break;
        }
    }

    /// <summary>Prints a value the game holds, e.g. GameManager.settings, as the engine's inspector shows it: one line for each object in play that holds it.</summary>
    static void Show(string target)
    {
        // The text before the last dot names the type: the game's type by full name first, else an
        // engine type by short name.
        int dot = target.LastIndexOf('.');
        var type = typeof(GameManager).Assembly.GetType(target.Substring(0, dot)) ?? typeof(GameObject).Assembly.GetTypes().First(t => t.Name == target.Substring(0, dot));
        // The engine's FindObjectsOfType returns only active objects, so inactive holders are not
        // printed.
        var owners = UnityEngine.Object.FindObjectsOfType(type);
        var member = type.GetMember(target.Substring(dot + 1), BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).First();
        // A static member with no live holder is still printed, once, with a null owner.
        if (owners.Length == 0 && !(member is FieldInfo field && field.IsStatic) && !(member is PropertyInfo property && property.GetMethod.IsStatic))
            System.Console.Out.WriteLine("? nothing in play is a " + type.Name);
        else foreach (var owner in owners.Length == 0 ? new UnityEngine.Object[] { null } : owners)
        {
            var value = member is FieldInfo f ? f.GetValue(owner) : ((PropertyInfo)member).GetValue(owner);
            // For a struct that is neither primitive nor enum, such as a Vector3, each public
            // field and property is listed by name and value. Every other value prints as itself.
            var parts = value == null || !value.GetType().IsValueType || value.GetType().IsPrimitive || value.GetType().IsEnum ? new string[0]
                : value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public).Select(x => x.Name + " " + x.GetValue(value))
                    .Concat(value.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public).Select(x => x.Name + " " + x.GetValue(value))).ToArray();
            // A GameObject prints as its name with its active state; anything else is left as it
            // is.
            Func<object, object> shown = x => x is GameObject go ? go.name + (go.activeSelf ? " (active)" : " (inactive)") : x;
            // For a component whose type has a public field named text, the value printed is that
            // text in quotes.
            var text = value is Component ? value.GetType().GetField("text") : null;
            if (text != null) value = "\"" + text.GetValue(value) + "\"";
            // Collections other than strings print as a comma-separated list, with each item shown
            // the same way.
            if (value is IEnumerable items && !(value is string)) value = string.Join(", ", items.Cast<object>().Select(shown));
            value = shown(value);
            // The holder's name is added only when more than one object holds the value.
            System.Console.Out.WriteLine(target + (owners.Length > 1 ? " (" + owner.name + ")" : "") + ": " + (parts.Length == 0 ? value + "" : string.Join(", ", parts)));
        }
    }

    /// <summary>
    /// The contact the physics engine would report between two objects, each the live object nearest
    /// the tank that holds the game's component of that name, or the tank's own part of that name.
    /// Both get OnTriggerEnter2D when either collider is a trigger, else OnCollisionEnter2D.
    /// </summary>
    static void Contact(string a, string b)
    {
        var first = ColliderOf(a);
        var second = ColliderOf(b);
        // If either name resolves to nothing, ColliderOf has already printed why and no contact is
        // sent.
        if (!first || !second) return;
        if (first.isTrigger || second.isTrigger)
        {
            EngineHost.Send(first.gameObject, "OnTriggerEnter2D", second);
            EngineHost.Send(second.gameObject, "OnTriggerEnter2D", first);
        }
        else
        {
            // Both collision reports use the first object's position as the contact point and an
            // upward normal.
            EngineHost.Send(first.gameObject, "OnCollisionEnter2D", Collision(second, first.transform.position));
            EngineHost.Send(second.gameObject, "OnCollisionEnter2D", Collision(first, first.transform.position));
        }
    }

    static Collider2D ColliderOf(string name)
    {
        // Transform.Find with a plain name searches only the tank's direct children, so a part
        // wins over a game type of the same name.
        var tank = GameManager.Instance.Player.transform;
        var part = tank.Find(name);
        var type = typeof(GameManager).Assembly.GetType(name);
        // Among live objects of the type, the one closest to the tank is chosen.
        var holder = part ? part.gameObject : type == null || !typeof(Component).IsAssignableFrom(type) ? null
            : UnityEngine.Object.FindObjectsOfType(type).Cast<Component>().OrderBy(c => Vector3.Distance(c.transform.position, tank.position)).Select(c => c.gameObject).FirstOrDefault();
        // GetComponentInChildren checks the holder itself first, then its children.
        var collider = holder ? holder.GetComponentInChildren<Collider2D>() : null;
        if (!collider) System.Console.Out.WriteLine("? nothing in play is a " + name);
        return collider;
    }

    static Collision2D Collision(Collider2D other, Vector2 at)
    {
        // The collision carries a single contact point with an upward normal.
        return new Collision2D { collider = other, contacts = new[] { new ContactPoint2D { point = at, normal = Vector2.up } } };
    }

    /// <summary>One finger goes down at <paramref name="from"/>, moves to <paramref name="to"/> and lifts.</summary>
    public static void Touch(Vector2 from, Vector2 to)
    {
        // Finger 0 goes down and is held for one frame. A move phase is sent only when the end
        // point differs from the start. The finger then lifts, followed by 0.25 s.
        EngineHost.Touches(new Touch { fingerId = 0, position = from, phase = TouchPhase.Began });
        Run(FrameTime);
        if (to != from)
        {
            EngineHost.Touches(new Touch { fingerId = 0, position = to, deltaPosition = to - from, phase = TouchPhase.Moved });
            Run(FrameTime);
        }
        EngineHost.Touches(new Touch { fingerId = 0, position = to, phase = TouchPhase.Ended });
        Run(0.25f);
    }

    static float Seconds(string[] words, int index, float fallback)
    {
        // A missing word gives the fallback. A malformed one throws FormatException, which Main
        // prints.
        return words.Length > index ? float.Parse(words[index], CultureInfo.InvariantCulture) : fallback;
    }

    /// <summary>A click on a screen's button calls the method the scene's button is bound to, e.g. MenuScreen.OnButton_Play, with the number the button passes if it has one; a screen's own buttons can't be clicked while it is hidden, as its canvas group then lets no click through.</summary>
    static void Click(string target, string number)
    {
        int dot = target.LastIndexOf('.');
        // The true argument makes GetType throw for an unknown type name.
        var type = typeof(GameManager).Assembly.GetType(target.Substring(0, dot), true);
        // Hidden screens are inactive and so are not found by FindObjectsOfType; they are taken
        // from ScreenManager's list instead.
        var component = UnityEngine.Object.FindObjectsOfType(type).FirstOrDefault()
            ?? ScreenManager.Instance.screens.FirstOrDefault(type.IsInstanceOfType);
        var method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .First(m => m.Name == target.Substring(dot + 1) && (number == null || m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsPrimitive));
        // Only OnButton_ methods of a UIScreen are blocked. Other methods run even on a hidden
        // screen.
        if (component is UIScreen screen && method.Name.StartsWith("OnButton_") && !(screen.gameObject.activeInHierarchy && screen.GetComponentsInParent<CanvasGroup>().All(g => g.blocksRaycasts)))
        {
            System.Console.Out.WriteLine("? " + type.Name + " is not shown");
            return;
        }
        // A given number is converted to the parameter's type. Without one, optional parameters
        // take their defaults and the rest get null.
        var args = number != null ? new[] { Convert.ChangeType(number, method.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) }
            : method.GetParameters().Select(p => p.HasDefaultValue ? p.DefaultValue : null).ToArray();
        method.Invoke(component, args);
    }

    /// <summary>Runs frames of 1/60 s for the given game time, with the physics engine's part.</summary>
    public static void Run(float seconds)
    {
        // Frames run while elapsed time is below the target, stopping early on quit. For example,
        // Run(0.25f) runs 15 frames, Run(FrameTime) runs one, and zero or less runs none.
        for (float t = 0; t < seconds && !EngineHost.QuitRequested; t += FrameTime)
        {
            EngineHost.Frame(FrameTime);
            Physics();
        }
    }

    /// <summary>
    /// A value of -1 means the tank is on the ground or no landing countdown has started yet.
    /// </summary>
    static float airborneSince = -1f;

    /// <summary>
    /// The physics engine's part that the game can't do without: the ground carries the tank
    /// forward at its body's speed, and half a second after the tank leaves the ground it touches
    /// the ground again and the engine reports that contact.
    /// </summary>
    static void Physics()
    {
        var player = GameManager.Instance ? GameManager.Instance.Player : null;
        if (!player) return;
        // The tank is moved along x by its body's horizontal speed. For example, at 6 units per
        // second one frame moves it 0.1.
        player.transform.position += new Vector3(player.GetComponent<Rigidbody2D>().velocity.x * Time.deltaTime, 0f, 0f);
        if (!player.isInTheAir) { airborneSince = -1f; return; }
        // The first airborne frame only records the time; the countdown starts from there.
        if (airborneSince < 0f) { airborneSince = Time.time; return; }
        if (Time.time - airborneSince < 0.5f) return;
        var ground = UnityEngine.Object.FindObjectsOfType<PolygonCollider2D>()
            .FirstOrDefault(c => c.gameObject.layer == LayerMask.NameToLayer("GROUND") && !c.CompareTag("StartingPlatform"));
        if (ground) EngineHost.Send(player.gameObject, "OnCollisionEnter2D", Collision(ground, player.transform.position));
        // The countdown is cleared even when no ground was found, so a new half second starts on
        // the next frame.
        airborneSince = -1f;
    }

    /// <summary>
    /// Holds the last printed report, so an unchanged state prints nothing.
    /// </summary>
    static string lastReport;

    static void Report()
    {
        var gm = GameManager.Instance;
        var screen = ScreenManager.Instance ? ScreenManager.Instance.CurrentScreen : null;
        // A dash stands in for a missing game manager or screen.
        string report = "[state " + (gm ? gm.state.ToString() : "-") + ", screen " + (screen ? screen.GetType().Name : "-");
        var hud = ScreenManager.GetScreen<HUDScreen>();
        // Details are added only while the game is in the GAME state with a player. The boost time
        // appears only while the HUD and its booster timer are shown.
        if (gm && gm.Player && gm.state == GameManager.GameState.GAME)
            report += (hud.IsVisible ? ", HUD" : "") + (hud.IsVisible && hud.boosterTimerParent.activeSelf ? ", boost " + hud.boosterTimerText.text : "") + ", distance " + PlayerData.currentDistance + ", HP " + gm.Player.HP + (gm.Player.isInTheAir ? ", in the air" : "")
                + ", shells " + UnityEngine.Object.FindObjectsOfType<PlayerTankBullet>().Length
                + ", enemies " + UnityEngine.Object.FindObjectsOfType<Enemy>().Length
                + ", checkpoints " + UnityEngine.Object.FindObjectsOfType<Checkpoint>().Length
                + ", pickups " + UnityEngine.Object.FindObjectsOfType<PowerUpPickup>().Length;
        report += "]";
        if (report != lastReport) System.Console.Out.WriteLine(report);
        lastReport = report;
    }
}
