using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The host's part of the engine: boots the first scene, builds every scene the game loads from
/// a table of that scene's own scripts, fills serialized references as a scene or prefab would
/// hold them, and presses keys. Program and the tests both use it.
/// </summary>
public static class GameHost
{
    /// <summary>Components the host put in a scene (placeholders too); Fill reuses them.</summary>
    private static readonly List<Component> m_built = new List<Component>();

    /// <summary>Placeholders below this many levels of filling are left null.</summary>
    private const int m_maxDepth = 3;

    private static readonly Assembly m_gameAssembly = typeof(GameManager).Assembly;
    private static readonly Assembly m_engineAssembly = typeof(GameObject).Assembly;

    /// <summary>
    /// Arrays whose field initializer is shorter than the count the code indexes.
    /// GameInitializer's cursor moves m_languageTrans[m_curIndex] up to index 7 (CheckLanguageState);
    /// the options' root menu has nine rows and its language menu four (Option.Language); the save
    /// menu has seven slots; the pause menu's right column five rows (UIWeaponSwitcher.menuIndex);
    /// Rikulau's skill raises three tornadoes (m_bossbulletTornadoList[0..2], one per platform spot);
    /// Dagula's skill reads its first left splash spot (m_splashPosLeftList[0]).
    /// </summary>
    private static readonly Dictionary<string, int> m_fixedCounts = new Dictionary<string, int>
    {
        { "GameInitializer.m_languageTrans", 8 },
        { "UIOptionMenu.m_rootLabels", 9 },
        { "UIOptionMenu.m_languageLabels", 4 },
        { "UISaveMenu.m_saveLabels", 7 },
        { "UIPlayMenu.m_menuItemRight", 5 },
        { "BossDagula.m_splashPosLeftList", 3 },
        { "BossDagula.m_splashPosRightList", 3 },
        { "BossRikulau.m_sandsplashPosList", 3 },
        { "BossRikulau.m_tornadoSpawnPosPlatformList", 3 },
        { "BossRikulau.m_tornadoSpawnPosDesertList", 3 },
    };

    /// <summary>
    /// Engine components a game class gets from its own object (GetComponent, collider2D,
    /// rigidbody2D) without a RequireComponent; added before it wherever the host makes one (a base
    /// class's too). An enemy's body is on its own object: bullets hit it by its transform
    /// (PlayDataCenter.enemyDictionary) and the engine sends it its trigger messages.
    /// </summary>
    private static readonly Dictionary<Type, Type[]> m_companions = new Dictionary<Type, Type[]>
    {
        { typeof(BossTrigger),   new[] { typeof(BoxCollider2D) } },
        { typeof(CameraTrigger), new[] { typeof(BoxCollider2D) } },
        { typeof(BossGate),      new[] { typeof(Animator) } },
        { typeof(DogController), new[] { typeof(Rigidbody2D) } },
        { typeof(Enemy),         new[] { typeof(Rigidbody2D), typeof(BoxCollider2D) } },
        { typeof(Item),          new[] { typeof(Rigidbody2D), typeof(BoxCollider2D) } },
        { typeof(ItemTreasure),  new[] { typeof(Rigidbody2D), typeof(BoxCollider2D) } },
    };

    /// <summary>The kind each item and treasure prefab sets on its script, by prefab name.</summary>
    private static readonly Dictionary<string, Enum> m_prefabKinds = new Dictionary<string, Enum>
    {
        { "ItemRecoverLittle", ItemType.LittleRecover }, { "ItemRecoverMore", ItemType.MoreRecover },
        { "ItemRecoverFull", ItemType.FullRecover }, { "ItemLife", ItemType.Life }, { "ItemZon", ItemType.Zon },
        { "ItemTreasurePants", TreasureType.Pants }, { "ItemTreasureBone", TreasureType.Bone },
        { "ItemTreasureGoldBone", TreasureType.GoldBone }, { "ItemTreasurePad", TreasureType.Pad },
    };

    /// <summary>
    /// The script a prefab or a scene-held object carries where its name doesn't lead to it: by prefab
    /// name (misspelt assets; the mussel's sub-shot is a plain shot) or by owner class and field.
    /// </summary>
    private static readonly Dictionary<string, Type> m_prefabScripts = new Dictionary<string, Type>
    {
        { "BossBulletRikulauSandTonendo", typeof(BossBulletRikulauSandTornado) },
        { "BossBulletShaodwCharge", typeof(BossBulletShadowCharge) }, { "EnemyBullet_MusselSub", typeof(EnemyBulletBasic) },
        { "EnemyCactus.m_enemybullet", typeof(EnemyBulletCactus) }, { "EnemyMussel.m_enemybullet", typeof(EnemyBulletMussel) },
        { "BulletAcidCharged.m_pillarPrefab", typeof(BulletAcidSplashPillar) },
    };

    /// <summary>The behaviours each boss leaves empty (their case 0 does nothing).</summary>
    private static readonly Dictionary<Type, string[]> m_emptyBehaviours = new Dictionary<Type, string[]>
    {
        { typeof(BossDula), new[] { "Move", "Jump" } }, { typeof(BossWasan), new[] { "Move", "Jump" } },
        { typeof(BossGanvan), new[] { "Attack" } }, { typeof(BossBabusa), new[] { "Skill" } },
    };

    /// <summary>Each stage's PlayCore subclass and its boss (PlayCore.m_boss), in StageType order.</summary>
    private static readonly Type[,] m_stages =
    {
        { typeof(PlayPrototypeStage), typeof(BossShadow) },
        { typeof(PlayIcefieldStage),  typeof(BossAsh) },
        { typeof(PlayWetlandStage),   typeof(BossDagula) },
        { typeof(PlayVolcanoStage),   typeof(BossGanvan) },
        { typeof(PlayWildnessStage),  typeof(BossPali) },
        { typeof(PlayTempleStage),    typeof(BossMikado) },
        { typeof(PlayCanyonStage),    typeof(BossDuma) },
        { typeof(PlayCaveStage),      typeof(BossTalaluki) },
        { typeof(PlayJungleStage),    typeof(BossLoton) },
        { typeof(PlayLakeStage),      typeof(BossWasan) },
        { typeof(PlayDesertStage),    typeof(BossRikulau) },
        { typeof(PlayRuinsStage),     typeof(BossBabusa) },
        { typeof(PlayMestryStage),    typeof(BossVari) },
    };

    /// <summary>The non-stage scenes' own scripts, one object each, in Awake order.</summary>
    private static readonly Dictionary<SceneType, Type[]> m_menus = new Dictionary<SceneType, Type[]>
    {
        { SceneType.Prologue,        new[] { typeof(CutscenePrologueController) } },
        { SceneType.FortnessEvent,   new[] { typeof(CutsceneFortnessController) } },
        { SceneType.EndingEvent,     new[] { typeof(CutsceneEndingController) } },
        { SceneType.CreditsEvent,    new[] { typeof(CutsceneCreditController) } },
        { SceneType.CreditsList,     new[] { typeof(UICredits) } },
        { SceneType.SecretEvent,     new[] { typeof(CutsceneSecretController) } },
        { SceneType.TitleMenu,       new[] { typeof(TitleCheat), typeof(UITitleMenu) } },
        { SceneType.SelectStageMenu, new[] { typeof(UISelectStageMenu) } },
        { SceneType.LoadMenu,        new[] { typeof(UILoadMenu) } },
        { SceneType.OptionMenu,      new[] { typeof(UIOptionMenu) } },
        { SceneType.SaveMenu,        new[] { typeof(UISaveMenu) } },
        { SceneType.GetForceMenu,    new[] { typeof(UIGetForce) } },
        { SceneType.ContinueMenu,    new[] { typeof(UIContinueMenu) } },
        { SceneType.FortnessMenu,    new[] { typeof(UIFortness) } },
        { SceneType.ResultMenu,      new[] { typeof(UIResultMenu) } },
        { SceneType.TrialMenu,       new[] { typeof(UITrialMenu) } },
    };

    /// <summary>
    /// Starts the game as the engine does: a clean engine, then scene 0 (SceneType.Initial).
    /// </summary>
    public static void Boot()
    {
        Engine.Reset();
        m_built.Clear();
        Engine.sceneBuilder = BuildScene;
        Engine.prepare = Fill;
        Engine.sceneIndex = (int)SceneType.Initial;
        BuildScene((int)SceneType.Initial);
    }

    /// <summary>
    /// Builds the scene with that build index (SceneType's order): its objects are made inactive,
    /// their serialized references filled, then they are activated in the order their Awake calls
    /// need.
    /// </summary>
    public static void BuildScene(int index)
    {
        var scene = (SceneType)index;
        Engine.Print("== scene " + index + " " + scene + " ==");
        m_built.RemoveAll(c => c == null);

        var objects = new List<GameObject>();
        if (scene == SceneType.Initial)
        {
            // Managers that live across scenes. GameDataCenter before SaveDataManager (whose Awake
            // saves GameDataCenter's values) and VibrationController before GameDataCenter's
            // enableVibration setter; InputController's bindings are saved by SaveDataManager too.
            foreach (var t in new[] { typeof(InputController), typeof(VibrationController), typeof(AchievementHandler),
                                      typeof(GameDataCenter), typeof(SaveDataManager), typeof(AudioManager),
                                      typeof(FadeController), typeof(SceneManager), typeof(GameManager),
                                      typeof(Debuger), typeof(FPS), typeof(GameInitializer) })
                objects.Add(Make(t.Name, t));
            AddLanguageMenu(objects[objects.Count - 1].GetComponent<GameInitializer>());
        }
        else if (m_menus.TryGetValue(scene, out var types))
        {
            foreach (var t in types)
                objects.Add(Make(t.Name, t));
        }
        else if (scene >= SceneType.PrototypeStage && scene <= SceneType.MysteryStage)
        {
            BuildStage(index - (int)SceneType.PrototypeStage, objects);
        }

        foreach (var go in objects)
            foreach (var c in go.GetComponents<Component>())
                Fill(c);
        // A stage's scene holds the player, with his parts, at his start: a fortress stage's
        // Initialize does not move him there, and the boss trigger stands at the origin.
        var player = objects.Find(o => o.name == "Player");
        if (player != null)
            player.transform.position = GameObject.Find("PlayerStartPoint").transform.position;
        // The boss stands on the arena's floor right of the boss trigger: its feet (m_bottomPos)
        // on the floor, its top above, its centre between and its shot point (the front that
        // isHitFrontGround probes for a wall) ahead of its centre.
        var boss = player == null ? null : objects.Select(o => o.GetComponent<Boss>()).FirstOrDefault(b => b != null);
        if (boss != null)
        {
            boss.transform.position = new Vector3(100f, -36f, 0f);
            foreach (var (field, x, y) in new[] { ("m_topPos", 0f, 24f), ("m_bottomPos", 0f, -24f), ("m_shotPos", 16f, 0f) })
                if (typeof(Enemy).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(boss) is Transform point)
                    point.localPosition = new Vector3(x, y, 0f);
            // The room's markers (m_roomLeftPos, m_roomTopPos, ...) are the scene's, not the boss's:
            // the room spans x -200..200 from the floor (y -60) up to y 100.
            foreach (var f in boss.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.Name.StartsWith("m_room") && f.FieldType == typeof(Transform)))
                if (f.GetValue(boss) is Transform mark)
                {
                    mark.parent = null;
                    mark.position = new Vector3(f.Name.Contains("Left") ? -200f : f.Name.Contains("Right") ? 200f : 0f,
                                                f.Name.Contains("Top") ? 100f : f.Name.Contains("Bottom") ? -60f : -36f, 0f);
                }
        }
        foreach (var go in objects)
            go.SetActive(true);
    }

    /// <summary>
    /// GameInitializer's language menu, hidden in the scene until its Start shows it on a first
    /// launch: one label a language in Option.Language's order, its text shown when it is.
    /// </summary>
    private static void AddLanguageMenu(GameInitializer initializer)
    {
        var menu = new GameObject("m_languageMenu");
        menu.SetActive(false);
        menu.transform.parent = initializer.transform;
        var labels = new Transform[m_fixedCounts["GameInitializer.m_languageTrans"]];
        for (int i = 0; i < labels.Length; i++)
        {
            var label = new GameObject("m_languageTrans");
            label.transform.parent = menu.transform;
            label.transform.localPosition = new Vector3(0f, -16f * i, 0f);
            label.AddComponent<UILabel>();
            label.AddComponent<SceneText>().text = Enum.GetName(typeof(Option.Language), i);
            labels[i] = label.transform;
        }
        var flags = BindingFlags.Instance | BindingFlags.NonPublic;
        typeof(GameInitializer).GetField("m_languageMenu", flags).SetValue(initializer, menu);
        typeof(GameInitializer).GetField("m_languageTrans", flags).SetValue(initializer, labels);
    }

    /// <summary>A scene label's fixed text, shown when its object first is.</summary>
    private sealed class SceneText : MonoBehaviour
    {
        public string text;

        private void OnEnable()
        {
            if (text != null)
                GetComponent<UILabel>().text = text;
        }
    }

    /// <summary>
    /// A stage scene: what PlayCore, the player, the camera and the HUD find on each other.
    /// PlayDataCenter, WeaponDataCenter and EffectManager wake before the player, who reads them;
    /// the camera after CameraAreaManager and before the player (Camera.main); the stage script last.
    /// </summary>
    private static void BuildStage(int stage, List<GameObject> objects)
    {
        // PlayDataCenter parents its pooled items under the active object named "Items".
        new GameObject("Items");

        // First: pooled bullets and effects reach CameraAreaManager.instance, which makes a blank
        // one when none is live.
        objects.Add(Make("CameraAreaManager", typeof(CameraAreaManager)));
        objects.Add(Make("PlayDataCenter", typeof(PlayDataCenter)));
        if (WeaponDataCenter.instance == null)
            objects.Add(Make("WeaponDataCenter", typeof(WeaponDataCenter)));
        if (EffectManager.instance == null)
            objects.Add(Make("EffectManager", typeof(EffectManager)));

        var camera = Make("Main Camera", typeof(Camera), typeof(BoxCollider2D), typeof(CameraController));
        camera.tag = Tag.MainCamera;
        camera.layer = Layer.Camera;
        camera.GetComponent<Camera>().orthographicSize = 100f;
        var view = camera.GetComponent<BoxCollider2D>();
        view.isTrigger = true;
        view.size = new Vector2(320f, 200f);
        objects.Add(camera);

        var player = Make("Player", typeof(BoxCollider2D), typeof(PlayerAttribute), typeof(PlayerColorController),
                          typeof(PlayerMovementController), typeof(PlayerWeaponController), typeof(PlayerMainController));
        player.tag = Tag.Player;
        player.layer = Layer.Player;
        // UIWeaponSwitcher finds "Player/ReferPoints/WeaponIconPosition".
        var refer = new GameObject("ReferPoints");
        refer.transform.parent = player.transform;
        new GameObject("WeaponIconPosition").transform.parent = refer.transform;
        AddPlayerProbes(player.GetComponent<PlayerMovementController>());
        objects.Add(player);
        objects.Add(Make("Dog", typeof(DogController)));
        AddDogProbes(objects[objects.Count - 1].GetComponent<DogController>());
        objects.Add(Make("Ema", typeof(EmaController)));
        // Ema's stage, whose Zon she throws (GameDataCenter.isZonGet holds the eight stages' only:
        // a fortress stage's Ema keeps the default).
        typeof(EmaController).GetField("scene", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(objects[objects.Count - 1].GetComponent<EmaController>(), stage < GameDataCenter.isZonGet.Length ? (StageType)stage : StageType.Prototype);

        objects.Add(Make(m_stages[stage, 1].Name, m_stages[stage, 1]));
        objects.Add(Make("UIPlayStatus", typeof(UIPlayStatus)));
        objects.Add(Make("UIWeaponSwitcher", typeof(UIWeaponSwitcher)));
        objects.Add(Make("UIPlayMenu", typeof(UIPlayMenu)));
        objects.Add(Make("UIPlayMainController", typeof(UIPlayMainController)));

        // The map is art the code does not hold: one camera area from the start point rightwards,
        // every checkpoint starting there, and a floor whose top the player's start (his feet) is on.
        var flags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
        var cameraStart = new GameObject("CameraStartPoint").transform;
        var cameraEnd = new GameObject("CameraEndPoint").transform;
        cameraEnd.position = new Vector3(2000f, 0f, 0f);
        var playerStart = new GameObject("PlayerStartPoint").transform;
        playerStart.position = new Vector3(-100f, -60f, 0f);
        var floor = new GameObject("Ground");
        floor.layer = Layer.Ground;
        var floorCollider = floor.AddComponent<BoxCollider2D>();
        floorCollider.size = new Vector2(4400f, 16f);
        floor.transform.position = new Vector3(900f, -68f, 0f);

        var areas = objects.Find(o => o.name == "CameraAreaManager").GetComponent<CameraAreaManager>();
        areas.m_CameraStartPoint = cameraStart;
        areas.m_CameraAreaDataList.Add(new CameraAreaData { m_Points = new[] { cameraStart, cameraEnd } });

        var core = Make(m_stages[stage, 0].Name, m_stages[stage, 0]);
        var play = core.GetComponent<PlayCore>();
        typeof(PlayCore).GetField("m_stage", flags).SetValue(play, (StageType)stage);
        typeof(PlayCore).GetField("m_boss", flags).SetValue(play, objects.Find(o => o.name == m_stages[stage, 1].Name).GetComponent<Boss>());
        foreach (var name in new[] { "m_areaStart", "m_areaFirst", "m_areaSecond", "m_areaThird", "m_areaGate" })
            typeof(PlayCore).GetField(name, flags).SetValue(play, new PlayCore.Area { cameraPosition = cameraStart, playerPosition = playerStart });
        objects.Add(core);
    }

    /// <summary>The dog prefab's probe points (its transform is its feet): centre, sole and back.</summary>
    private static void AddDogProbes(DogController dog)
    {
        AddProbes(dog, new Dictionary<string, Vector2>
        {
            { "m_centerPos", new Vector2(0f, 12f) }, { "m_bottomCenterPos", Vector2.zero },
            { "m_bottomLeftPos", new Vector2(-10f, 0f) }, { "m_bottomRightPos", new Vector2(10f, 0f) },
            { "m_topLeftPos", new Vector2(-10f, 24f) }, { "m_topRightPos", new Vector2(10f, 24f) },
        });
    }

    /// <summary>A prefab's probe points: a child at each offset, set in the field of its name.</summary>
    private static void AddProbes(Component owner, Dictionary<string, Vector2> probes)
    {
        foreach (var probe in probes)
        {
            var t = new GameObject(probe.Key).transform;
            t.parent = owner.transform;
            t.localPosition = probe.Value;
            owner.GetType().GetField(probe.Key, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(owner, t);
        }
    }

    /// <summary>
    /// The player prefab's probe points (the transform is his feet) and zone triggers: the feet
    /// probes on his sole, the wall and head probes clear of the floor he stands on, and one
    /// trigger a zone kind, named in its field (m_waterEventTrigger: Water), as big as his body.
    /// </summary>
    private static void AddPlayerProbes(PlayerMovementController movement)
    {
        var flags = BindingFlags.Instance | BindingFlags.NonPublic;
        AddProbes(movement, new Dictionary<string, Vector2>
        {
            { "m_bottomCheckLeftTrans", new Vector2(-5f, 0f) }, { "m_bottomCheckRightTrans", new Vector2(5f, 0f) },
            { "m_slideBottomCheckLeftTrans", new Vector2(-9f, 0f) }, { "m_playerCenterTrans", new Vector2(0f, 12f) },
            { "m_topCheckLeftTrans", new Vector2(-5f, 26f) }, { "m_topCheckRightTrans", new Vector2(5f, 26f) },
            { "m_frontWallCheckTopTrans", new Vector2(8f, 20f) }, { "m_frontWallCheckBottomTrans", new Vector2(8f, 4f) },
        });
        foreach (var f in typeof(PlayerMovementController).GetFields(flags).Where(f => f.FieldType == typeof(EventTrigger2D)))
        {
            var zone = new GameObject(f.Name);
            zone.transform.parent = movement.transform;
            var box = zone.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = new Vector2(12f, 24f);
            box.offset = new Vector2(0f, 12f);
            var trigger = zone.AddComponent<EventTrigger2D>();
            var kind = f.Name.Substring(2, f.Name.Length - 2 - "EventTrigger".Length);
            typeof(EventTrigger2D).GetField("type", flags).SetValue(trigger, Enum.Parse(typeof(EnvironmentType), kind, true));
            f.SetValue(movement, trigger);
        }
    }

    /// <summary>
    /// A scene object of that game class placed in the current scene, made, filled and woken as
    /// BuildScene makes a scene's own (an enemy that a stage's scene holds, whose map is art);
    /// values sets what the scene sets on it before it wakes.
    /// </summary>
    public static Component Place(Type type, Vector3 position, Action<Component> values = null)
    {
        var go = Make(type.Name, type);
        foreach (var c in go.GetComponents<Component>())
            Fill(c);
        go.transform.position = position;
        values?.Invoke(go.GetComponent(type));
        go.SetActive(true);
        return go.GetComponent(type);
    }

    /// <summary>An inactive scene object carrying these components (added in this order).</summary>
    private static GameObject Make(string name, params Type[] types)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        foreach (var t in types)
            AddComponent(go, t);
        return go;
    }

    private static Component AddComponent(GameObject go, Type t)
    {
        for (var b = t; b != null; b = b.BaseType)
            if (m_companions.TryGetValue(b, out var companions))
                foreach (var companion in companions)
                    if (go.GetComponent(companion) == null)
                        AddComponent(go, companion);
        var add = typeof(GameObject).GetMethods()
            .First(m => m.Name == "AddComponent" && m.IsGenericMethodDefinition && m.GetParameters().Length == 0);
        var c = (Component)add.MakeGenericMethod(t).Invoke(go, null);
        m_built.Add(c);
        return c;
    }

    /// <summary>
    /// Fills a component's serialized references as a scene would hold them, before its Awake:
    /// a null GameObject/Transform/Component field gets the scene's one live object of that game
    /// class, or else a blank child object named after the field carrying that component.
    /// </summary>
    public static void Fill(Component c)
    {
        // A prefab asset's components (from Engine.prepare) are not scene objects: neither they
        // nor their placeholders are offered for reuse.
        bool prefab = !m_built.Any(b => b != null && b.gameObject == c.gameObject);
        int count = m_built.Count;
        if (c is Transform && c.GetComponent<MonoBehaviour>() == null)
        {
            // Only a prefab asset comes here bare (scene objects carry their scripts). One named
            // after no game class (ItemZon, BossBulletLightMega, IceSpike) carries the class its
            // name starts with (Item, BossBulletLight), else the shortest one ending with its name
            // (BulletIceSpike), as the prefab would. An enemy's bullet (EnemyBullet_Turtle) is named
            // with an underscore; one with no class of its own (EnemyBullet_Anteater,
            // BossBulletShaodw) carries EnemyBulletBasic, EnemyBullet's behaviour unchanged.
            var name = c.gameObject.name.Replace("_", "");
            var scripts = m_gameAssembly.GetTypes()
                .Where(t => typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract && t.Name.Length >= 4).ToList();
            m_prefabScripts.TryGetValue(c.gameObject.name, out var script);
            script = script ?? scripts.Where(t => name.StartsWith(t.Name, StringComparison.Ordinal))
                                .OrderByDescending(t => t.Name.Length).FirstOrDefault() ??
                         scripts.Where(t => t.Name.EndsWith(name, StringComparison.Ordinal))
                                .OrderBy(t => t.Name.Length).FirstOrDefault() ??
                         (name.StartsWith("EnemyBullet", StringComparison.Ordinal) || name.StartsWith("BossBullet", StringComparison.Ordinal) ? typeof(EnemyBulletBasic) : null);
            if (script != null)
                c = AddComponent(c.gameObject, script);
        }
        if (prefab && c is Bullet && c.GetComponent<Collider2D>() == null)
        {
            // A bullet prefab carries its body and its trigger on itself, where the engine sends
            // the trigger messages its script handles (leaving the camera's view returns it).
            AddComponent(c.gameObject, typeof(Rigidbody2D));
            AddComponent(c.gameObject, c is BulletStand ? typeof(CircleCollider2D) : typeof(BoxCollider2D));
            c.GetComponent<Collider2D>().isTrigger = true;
        }
        if (prefab && c is BulletAcidCharged)
        {
            // The charged acid wave's probes (its transform on the floor's top): its sole just
            // below, its front ahead and clear of the floor.
            AddProbes(c, new Dictionary<string, Vector2>
            {
                { "m_bottomPositionLeft", new Vector2(-8f, -2f) }, { "m_bottomPositionRight", new Vector2(8f, -2f) },
                { "m_frontPositionUp", new Vector2(12f, 20f) }, { "m_frontPositionDown", new Vector2(12f, 4f) },
            });
        }
        if (prefab && c is EnemyBullet && c.GetComponent<Rigidbody2D>() == null)
        {
            // An enemy bullet prefab's body is on itself (BossLoton moves its clone by rigidbody2D).
            AddComponent(c.gameObject, typeof(Rigidbody2D));
        }
        if (prefab && m_prefabKinds.TryGetValue(c.gameObject.name, out var kind))
        {
            // The kind the prefab sets on its script (ItemZon's Item: type Zon).
            var field = c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                         .FirstOrDefault(f => f.FieldType == kind.GetType());
            field?.SetValue(c, kind);
        }
        Fill(c, c, c.gameObject, 0);
        if (prefab)
            m_built.RemoveRange(count, m_built.Count - count);
    }

    private static void Fill(object target, Component self, GameObject owner, int depth)
    {
        for (var t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
        {
            if (t.Assembly == m_engineAssembly)
                break;
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (f.IsInitOnly || f.IsNotSerialized)
                    continue;
                bool serialized = f.IsDefined(typeof(SerializeField), true) ||
                                  (f.IsPublic && !f.IsDefined(typeof(HideInInspector), true));
                if (!serialized)
                    continue;

                var ft = f.FieldType;
                if (ft.IsArray)
                {
                    var et = ft.GetElementType();
                    if (et.IsEnum && target is Boss && f.GetValue(target) == null)
                    {
                        // A boss's pattern (Boss.m_behaviourList) is scene data: each behaviour once
                        // but the ones it leaves empty, which never end (Dula's and Wasan's Move and
                        // Jump, Ganvan's Attack, Babusa's Skill).
                        m_emptyBehaviours.TryGetValue(target.GetType(), out var empty);
                        var values = Enum.GetNames(et).Skip(1).Where(n => empty == null || !empty.Contains(n))
                                         .Select(n => Enum.Parse(et, n)).ToArray();
                        var list = Array.CreateInstance(et, values.Length);
                        Array.Copy(values, list, list.Length);
                        f.SetValue(target, list);
                    }
                    if (!IsReference(et) && !IsPlain(et))
                        continue;
                    var array = (Array)f.GetValue(target);
                    if (array == null)
                    {
                        m_fixedCounts.TryGetValue(t.Name + "." + f.Name, out int count);
                        array = Array.CreateInstance(et, count);
                    }
                    else if (m_fixedCounts.TryGetValue(t.Name + "." + f.Name, out int count) && array.Length < count)
                    {
                        var longer = Array.CreateInstance(et, count);
                        Array.Copy(array, longer, array.Length);
                        array = longer;
                    }
                    for (int i = 0; i < array.Length; i++)
                    {
                        var v = array.GetValue(i);
                        if (IsReference(et) && IsNull(v))
                            array.SetValue(Placeholder(et, f.Name, self, owner, depth), i);
                        else if (IsPlain(et))
                            array.SetValue(FillPlain(v, et, self, owner, depth), i);
                    }
                    f.SetValue(target, array);
                }
                else if (IsReference(ft))
                {
                    if (IsNull(f.GetValue(target)))
                        f.SetValue(target, Placeholder(ft, f.Name, self, owner, depth));
                }
                else if (IsPlain(ft))
                {
                    f.SetValue(target, FillPlain(f.GetValue(target), ft, self, owner, depth));
                }
            }
        }
    }

    /// <summary>
    /// A serializable plain class or struct of the game's (PlayCore.Area, UIMenuItem, Music): a
    /// scene holds an instance with its references filled, so a null one is created.
    /// </summary>
    private static object FillPlain(object value, Type t, Component self, GameObject owner, int depth)
    {
        if (value == null)
            value = Activator.CreateInstance(t);
        if (depth < m_maxDepth)
            Fill(value, self, owner, depth + 1);
        return value;
    }

    private static bool IsReference(Type t)
    {
        return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);
    }

    private static bool IsPlain(Type t)
    {
        return t.Assembly == m_gameAssembly && t.IsDefined(typeof(SerializableAttribute), false) &&
               !t.IsEnum && !typeof(UnityEngine.Object).IsAssignableFrom(t);
    }

    private static bool IsNull(object v)
    {
        return v == null || (v is UnityEngine.Object o && o == null);
    }

    /// <summary>
    /// The scene's one live object of the field's game class, else a new blank child of the owner
    /// named after the field (a bullet always gets its own). An abstract field type (Boss m_bossVari)
    /// takes the game class named after the field when there is one.
    /// </summary>
    private static object Placeholder(Type ft, string fieldName, Component self, GameObject owner, int depth)
    {
        var want = ft;
        if (m_prefabScripts.TryGetValue(self.GetType().Name + "." + fieldName, out var script))
        {
            // A prefab the script instantiates (the acid wave's pillars) is loaded as one.
            if (ft == typeof(GameObject))
                return Resources.Load("Prefabs/Bullet/" + script.Name);
            want = script;
        }
        if (want.IsAbstract)
        {
            var named = m_gameAssembly.GetType(Capitalize(fieldName.StartsWith("m_") ? fieldName.Substring(2) : fieldName));
            if (named != null && !named.IsAbstract && ft.IsAssignableFrom(named))
                want = named;
            // A bullet of its own that the scene or prefab holds (BossPali's feathers, a rock's
            // fragments): the kind with EnemyBullet's behaviour unchanged.
            if (want == typeof(EnemyBullet))
                want = typeof(EnemyBulletBasic);
        }

        // An enemy's shield (m_shieldCollider, Mantis' m_sheildCollider) is a collider on a child
        // of its own: the Hermit's death turns off the shield's object, not the Hermit.
        bool shield = self is Enemy && (fieldName.Contains("hield") || fieldName.Contains("heild"));
        if (shield && want == typeof(Collider2D))
            want = typeof(BoxCollider2D);
        if ((self is Bullet || self is Enemy || self is EnemyBullet) && owner == self.gameObject && !shield && (want == typeof(Rigidbody2D) || typeof(Collider2D).IsAssignableFrom(want)) &&
            self.GetComponent(want) != null)
            return self.GetComponent(want);
        if (ft == typeof(GameObject) && self is WeaponDataCenter && fieldName.EndsWith("Prefab"))
        {
            // WeaponDataCenter's bullet prefabs (m_iceChargedPrefab: the BulletIceCharged prefab).
            return Resources.Load("Prefabs/Bullet/Bullet" + Capitalize(fieldName.Substring(2, fieldName.Length - 8)));
        }
        if (m_companions.TryGetValue(self.GetType(), out var own) && own.Any(ft.IsAssignableFrom) && self.GetComponent(ft) != null)
        {
            // The script's own companion (Item's m_collider2D: its own collider), as its prefab holds it.
            return self.GetComponent(ft);
        }
        if (want == typeof(GameObject) || want == typeof(Transform))
        {
            // A scene object named as the field is (m_player: "Player").
            var bare = fieldName.StartsWith("m_") ? fieldName.Substring(2) : fieldName;
            var named = m_built.Where(c => c != null && c.transform.parent == null &&
                                           string.Equals(c.gameObject.name, bare, StringComparison.OrdinalIgnoreCase))
                               .Select(c => c.gameObject).Distinct().ToList();
            if (named.Count == 1 && named[0] != self.gameObject)
                return want == typeof(GameObject) ? (object)named[0] : named[0].transform;
        }
        else if (want.Assembly != m_engineAssembly && !typeof(EnemyBullet).IsAssignableFrom(want) && want != typeof(AnimatorHandler))
        {
            // (An AnimatorHandler passes its own sprite's animation events: each holder has its own.)
            // Not a placeholder of the owner's other fields (WeaponDataCenter's nine BulletAttributes).
            var live = Live(want).Where(c => c != self && c.transform.parent != owner.transform).ToList();
            if (live.Count == 1)
                return live[0];
        }
        if (want.IsAbstract || depth >= m_maxDepth)
            return null;

        var go = new GameObject(fieldName);
        go.SetActive(false);
        go.transform.parent = owner.transform;
        Component made = null;
        if (want != typeof(GameObject) && want != typeof(Transform))
        {
            made = AddComponent(go, want);
            // The animator whose frame events BossShadow and BossBabusa take through its AnimatorHandler.
            if (want == typeof(Animator) && (self is BossShadow || self is BossBabusa))
                AddComponent(go, typeof(AnimatorHandler));
            if (want.Assembly == m_gameAssembly)
                Fill(made, made, go, depth + 1);
        }
        go.SetActive(true);
        if (ft == typeof(GameObject))
            return go;
        if (ft == typeof(Transform))
            return go.transform;
        return made;
    }

    private static List<Component> Live(Type t)
    {
        var found = m_built.Where(c => c != null && t.IsInstanceOfType(c)).ToList();
        var find = typeof(UnityEngine.Object).GetMethods()
            .FirstOrDefault(m => m.Name == "FindObjectsOfType" && m.IsGenericMethodDefinition && m.GetParameters().Length == 0);
        if (find != null)
            foreach (Component c in (Array)find.MakeGenericMethod(t).Invoke(null, null))
                if (!found.Contains(c))
                    found.Add(c);
        return found;
    }

    private static string Capitalize(string s)
    {
        return s.Length == 0 ? s : char.ToUpperInvariant(s[0]) + s.Substring(1);
    }

    /// <summary>Presses the key for one frame.</summary>
    public static void Press(KeyCode key)
    {
        Input.Press(key);
        Engine.Step();
        Input.Release(key);
    }

    /// <summary>Holds the key down for that many frames, then releases it.</summary>
    public static void Hold(KeyCode key, int frames)
    {
        Hold(new[] { key }, frames);
    }

    /// <summary>Holds the keys down together for that many frames, then releases them.</summary>
    public static void Hold(KeyCode[] keys, int frames)
    {
        foreach (var key in keys)
            Input.Press(key);
        Wait(frames);
        foreach (var key in keys)
            Input.Release(key);
    }

    /// <summary>Runs that many frames, stopping early once the game quits.</summary>
    public static void Wait(int frames)
    {
        for (int i = 0; i < frames && !Engine.quitRequested; i++)
            Engine.Step();
    }
}
