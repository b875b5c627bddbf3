/*
 * Builds the battle scene for the tests on top of the menu boot. Boot registers a builder for
 * build index 2; when it runs, that builder limits which layers drops collide with, registers
 * prefab factories for enemies, projectiles, drops, effects and UI forms under resource paths,
 * then builds the camera, player, joystick, managers, map tiles and tutorial by hand. BuildScene
 * stores each of those objects in a public static field that the tests read. Each Boot overwrites
 * these fields, so they always point at the most recently built scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static TestGame;

// The battle scene (build index 2) as the scene file holds it, the prefabs its pools and forms load, and the
// layers and collision matrix of the project's physics settings. The exp collector and the drag colliders carry
// their own kinematic body so their overlaps reach only their own scripts.
public static class BattleScene
{
    /// <summary>
    /// Physics layers used by the scene objects; the drop collision rule in Boot relies on
    /// PlayerLayer and CollectorLayer, and Rock drops are left on layer 0.
    /// </summary>
    public const int PlayerLayer = 8, CollectorLayer = 9, EnemyLayer = 10, ShotLayer = 11, DropLayer = 12, BoxLayer = 13, DragLayer = 14;

    /// <summary>
    /// Set by BuildScene on each boot and never cleared, so after a scene change they still refer
    /// to the last battle's objects.
    /// </summary>
    public static Player Hero;
    public static PlayerCtrl Ctrl;
    public static DynamicJoystick Stick;
    public static Camera Cam;
    public static WorldManager World;
    public static EnemySpawner Spawner;
    public static DropManager Drops;
    public static ProjectileManager Projectiles;
    public static VFXManager Vfx;
    public static InGameTutorial Tutorial;
    public static Transform[] Tiles;

    /// <summary>
    /// RegisterPrefabs registers one enemy prefab per id here; the component each one gets depends
    /// on the id, as traced in RegisterPrefabs.
    /// </summary>
    public static readonly int[] EnemyIds = { 1001, 1002, 1003, 1004, 1005, 1101, 1102, 2001, 2002, 2003 };

    // Boots the menu (scene 1), where progress acts on the save, then goes to battle as the Go button
    // does (GameManager.ChangeScene). preset defaults to the editor debug preset (tutorial off); build
    // adds more scene objects.
    public static GameManager Boot(Action<GameConfigData> preset = null, Action build = null, Action progress = null)
    {
        // The menu boot comes first so the save and config exist; progress then changes that save
        // before the battle reads it.
        var gm = MenuTests.Boot(preset);
        progress?.Invoke();
        // Registered before ChangeScene so that the battle scene is filled by this builder rather
        // than left empty.
        EngineHost.SetSceneBuilder(2, () =>
        {
            // Drops meet only the player and the collector.
            for (int l = 0; l < 32; l++)
                Physics2D.IgnoreLayerCollision(DropLayer, l, l != PlayerLayer && l != CollectorLayer);
            // Prefab factories are registered before BuildScene; build runs last so it can add to,
            // or rewire, what BuildScene made.
            RegisterPrefabs();
            BuildScene();
            build?.Invoke();
        });
        // The argument true is what the Go button passes; one Step advances the host a frame
        // before the GameManager is returned.
        gm.ChangeScene(true);
        EngineHost.Step();
        return gm;
    }

    // Ends an enemy's death clip: the animation event the clip fires on its last frame.
    public static void EndDeathClip(Enemy e) => e.GetComponentInChildren<AnimatorCallBack>(true).CallBack();

    /// <summary>
    /// Looks up the live form instance held by UImanager; the three-argument Form overload below
    /// registers the form's prefab instead.
    /// </summary>
    public static T Form<T>(UIFormInfo f) where T : UIBase => UImanager.GetUI<T>(f);

    // A touch at a screen position, as the joystick receives it.
    public static PointerEventData At(Vector2 p) => new PointerEventData(null) { position = p };

    /// <summary>
    /// SetParent with worldPositionStays false keeps the new object's identity local transform
    /// under the parent instead of preserving a world position.
    /// </summary>
    static GameObject Go(string name, Transform parent = null, params Type[] comps)
    {
        var go = new GameObject(name, comps);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// Calls like Go("Player", PlayerLayer) bind to this overload because the second argument is an
    /// int.
    /// </summary>
    static GameObject Go(string name, int layer, Transform parent = null)
    {
        var go = Go(name, parent);
        go.layer = layer;
        return go;
    }

    /// <summary>
    /// Adds a rigidbody, kinematic unless kinematic is false (then it keeps Unity's default dynamic
    /// type), plus a trigger collider of type T. The collider is returned so callers can set radius
    /// or size.
    /// </summary>
    static T Body<T>(GameObject go, bool kinematic = true) where T : Collider2D
    {
        var rb = go.AddComponent<Rigidbody2D>();
        if (kinematic) rb.bodyType = RigidbodyType2D.Kinematic;
        var c = go.AddComponent<T>();
        c.isTrigger = true;
        return c;
    }

    static void BuildScene()
    {
        var camGo = Go("Main Camera");
        Cam = camGo.AddComponent<Camera>();
        // Orthographic size 5 gives a view 10 units tall; the camera sits at z −10 so it looks at
        // sprites on the z = 0 plane.
        Cam.orthographicSize = 5f;
        camGo.transform.position = new Vector3(0, 0, -10);
        camGo.AddComponent<CamFollow>();

        // The player gets a kinematic trigger circle of radius 0.4 on PlayerLayer, which is one of
        // the two layers drops still collide with.
        var pgo = Go("Player", PlayerLayer);
        var body = Body<CircleCollider2D>(pgo);
        body.radius = 0.4f;
        Hero = pgo.AddComponent<Player>();
        Ctrl = pgo.AddComponent<PlayerCtrl>();
        // Player and PlayerCtrl hold references to each other, so both links are set here.
        Ctrl.player = Hero;
        Hero.playerCtrl = Ctrl;
        var roles = Go("Roles", pgo.transform);
        var sr = new List<SpriteRenderer>();
        // Three role renderers; the start-up test expects role 2 to use the second one and to hide
        // the first.
        for (int i = 0; i < 3; i++)
        {
            var r = Go("Role" + (i + 1), roles.transform);
            sr.Add(r.AddComponent<SpriteRenderer>());
            r.AddComponent<Animator>();
        }
        Hero.sRedneres = sr.ToArray();
        Hero.spriteRenderer = sr[0];
        // The collector is a child with its own kinematic body and layer; its radius is 1.5, and
        // the pick-range bonus shows up as its local scale.
        var col = Go("ExpCollector", CollectorLayer, pgo.transform);
        Body<CircleCollider2D>(col).radius = 1.5f;
        Hero.expCollector = col.transform;
        Go("RotateSource", pgo.transform);
        Go("RotateSource2", pgo.transform);
        var bar = Go("HealthBar", pgo.transform, typeof(RectTransform));
        bar.AddComponent<Canvas>();
        Hero.fillImg = Child<Image>(bar.transform, "Fill");
        // Drag0 and Drag1 are thin vertical strips (0.2 × 20) and Drag2 and Drag3 are horizontal
        // (20 × 0.2). The tests spawn enemies directly on them.
        for (int i = 0; i < 4; i++)
        {
            var d = Go("Drag" + i, DragLayer, pgo.transform);
            Body<BoxCollider2D>(d).size = i < 2 ? new Vector2(0.2f, 20) : new Vector2(20, 0.2f);
            d.AddComponent<DragCollider>();
            Hero.dragColliders.Add(d.transform);
        }

        var canvas = Go("JoystickCanvas", null, typeof(RectTransform));
        canvas.AddComponent<Canvas>();
        var jgo = Go("Joystick", canvas.transform, typeof(RectTransform));
        Stick = jgo.AddComponent<DynamicJoystick>();
        // The joystick background is 200 × 200 at anchored position (540, 400); Set assigns the
        // background and handle by field name.
        var bg = Child<RectTransform>(jgo.transform, "Background");
        bg.sizeDelta = new Vector2(200, 200);
        bg.anchoredPosition = new Vector2(540, 400);
        var handle = Child<RectTransform>(bg, "Handle");
        Set(Stick, "background", bg);
        Set(Stick, "handle", handle);

        Spawner = Go("EnemySpawner").AddComponent<EnemySpawner>();
        Drops = Go("DropManager").AddComponent<DropManager>();
        Projectiles = Go("ProjectileManager").AddComponent<ProjectileManager>();

        World = Go("WorldManager").AddComponent<WorldManager>();
        // Four map tiles: l1 and l2 at x −5, r1 and r2 at x 5, with y at −7.5 or 7.5. Each is
        // assigned to the WorldManager field of the same name. The movement test expects a tile to
        // jump 20 units when the player crosses a tile.
        Tiles = new Transform[4];
        string[] names = { "l1", "l2", "r1", "r2" };
        Vector2[] at = { new Vector2(-5, -7.5f), new Vector2(-5, 7.5f), new Vector2(5, -7.5f), new Vector2(5, 7.5f) };
        for (int i = 0; i < 4; i++)
        {
            Tiles[i] = Go("Map_" + names[i], World.transform).transform;
            Tiles[i].position = at[i];
            Tiles[i].gameObject.AddComponent<SpriteRenderer>();
            Set(World, names[i], Tiles[i]);
        }

        Vfx = Go("VFXManager").AddComponent<VFXManager>();
        // The revive effect's prefab is registered inline and also stored in the world-space
        // dictionary. It is a one-shot particle system lasting 1 second with particles that live
        // 0.5 seconds.
        Vfx.vfxPrefabs = new Dictionary<VFXName, GameObject> { { VFXName.ReviveVFx, EngineHost.RegisterPrefab("Prefabs/VFX/ReviveVFx", () =>
        {
            var v = Go("ReviveVFx");
            v.AddComponent<VFXController>();
            var ps = v.AddComponent<ParticleSystem>();
            ps.loop = false; ps.duration = 1f; ps.startLifetime = 0.5f;
            return v;
        }) } };
        // The UI effect dictionary starts empty; one test swaps it with the world dictionary to
        // route ReviveVFx through the UI path.
        Vfx.vfxPrefabs_UI = new Dictionary<VFXName, GameObject>();

        // The tutorial is parented under the joystick canvas.
        var tgo = Go("InGameTutorial", canvas.transform, typeof(RectTransform));
        Tutorial = tgo.AddComponent<InGameTutorial>();
        Tutorial.mainpanel = Child<RectTransform>(tgo.transform, "MainPanel");
        Tutorial.hintText = Child<Text>(Tutorial.mainpanel, "Hint");
        Tutorial.closeBtn = Child<Button>(Tutorial.mainpanel, "Close");
    }

    static void RegisterPrefabs()
    {
        foreach (var id in EnemyIds)
            EngineHost.RegisterPrefab("Prefabs/Enemy/Enemy" + id, () =>
            {
                // Enemies get a dynamic body with zero gravity and a solid circle of radius 0.3,
                // unlike the kinematic trigger bodies used for the player and projectiles.
                var go = Go("Enemy" + id, EnemyLayer);
                var rb = go.AddComponent<Rigidbody2D>();
                rb.gravityScale = 0;
                var c = go.AddComponent<CircleCollider2D>();
                c.radius = 0.3f;
                // Type by id: 2002 → Enemy2002; 2001 and 2003 (above 2000) → EnemyFlyinLine; every
                // 1xxx id → plain Enemy.
                Enemy e = id == 2002 ? go.AddComponent<Enemy2002>() : id > 2000 ? go.AddComponent<EnemyFlyinLine>() : go.AddComponent<Enemy>();
                e.rb = rb;
                e.m_Collider = c;
                var s = Go("Sprite", go.transform);
                e.spriteRenderer = s.AddComponent<SpriteRenderer>();
                e.m_Animator = s.AddComponent<Animator>();
                // EndDeathClip looks up this AnimatorCallBack under the enemy to finish a death
                // clip.
                s.AddComponent<AnimatorCallBack>();
                return go;
            });

        // Projectile prefabs by number; wire fills the subclass-specific fields once the component
        // exists.
        Proj<ProjectileBase>(1);
        Proj<Projectile_HideTrail>(2, (p, g) => p.trail = g.AddComponent<TrailRenderer>());
        Proj<Projectile3>(3, (p, g) => { p.trail = g.AddComponent<TrailRenderer>(); p.sRender = Go("Sprite", g.transform).transform; });
        // Passing false leaves this projectile's body dynamic instead of kinematic.
        Proj<ProjectileBase>(4, null, false);
        Proj<Projectile5>(5, (p, g) => p.rb = g.GetComponent<Rigidbody2D>());
        Proj<Projectile6>(6);
        Proj<ProjectileBase>(7);
        Proj<Projectile8>(8);
        Proj<Projectile9>(9);
        Proj<Projectile10>(10, (p, g) => p.par = g.AddComponent<ParticleSystem>());
        Proj<Projectile11>(11, (p, g) => { p.trails = new[] { g.AddComponent<TrailRenderer>() }; p.sRender = Go("Sprite", g.transform).transform; });
        Proj<Projectile12>(12);
        Proj<Projectile13>(13, (p, g) =>
        {
            // DestroyImmediate removes the circle at once, so the prefab is left with only the
            // beam box. The box is 4 × 0.6 with offset 2, so it spans x 0 to 4 from the
            // projectile's origin; the freeze test places an enemy at x 2.5, inside that span.
            UnityEngine.Object.DestroyImmediate(g.GetComponent<CircleCollider2D>());
            var beam = g.AddComponent<BoxCollider2D>();
            beam.isTrigger = true; beam.size = new Vector2(4, 0.6f); beam.offset = new Vector2(2, 0);
        });
        Proj<Projectile15>(15);
        Proj<Projectile_HideTrail>(16, (p, g) => p.trail = g.AddComponent<TrailRenderer>());
        Proj<Projectile3>(17, (p, g) => { p.trail = g.AddComponent<TrailRenderer>(); p.sRender = Go("Sprite", g.transform).transform; });
        Proj<ProjectileBase>(18);
        // The missile sub-projectile gets its own kinematic trigger body on ShotLayer and a trail.
        EngineHost.RegisterPrefab("Prefabs/Projectile9_Missle", () =>
        {
            var go = Go("Projectile9_Missle", ShotLayer);
            var m = go.AddComponent<SubProjectile>();
            m.m_collider = Body<CircleCollider2D>(go);
            m.trail = go.AddComponent<TrailRenderer>();
            return go;
        });

        // EXP and health drops sit on DropLayer, which Boot sets to collide only with the player
        // and the collector; loot boxes use BoxLayer.
        Drop<PlayerCollectableDrop>("EXPDrop", DropLayer, (d, c) => d.collider2D = c);
        Drop<PlayerCollectableDrop>("HealthDrop", DropLayer, (d, c) => d.collider2D = c);
        Drop<LootBox>("LootBox", BoxLayer, (d, c) => d.collider2D = c);
        // The cast is valid because Drop always adds a CircleCollider2D; rocks get radius 1
        // instead of 0.2.
        Drop<Rock>("Rock", 0, (d, c) => { d.collider2D = c; ((CircleCollider2D)c).radius = 1f; });

        Form<BattleSceneForm>(UIFormInfo.BattleSceneForm, UILayer.Main, f =>
        {
            var top = Child<RectTransform>(f, "Top");
            f.topModule = Child<RectTransform>(top, "TopModule");
            f.levelTxt = Child<Text>(f.topModule, "Level");
            f.secTxt = Child<Text>(f.topModule, "Time");
            f.numTxt = Child<Text>(f.topModule, "Kills");
            f.fillImg = Child<Image>(f.topModule, "ExpFill");
            f.contentParent = Child<RectTransform>(f, "Arrows");
            f.tempalte = Child<Image>(f.contentParent, "Arrow").transform;
        });
        Form<UIFloatingTextCtrl>(UIFormInfo.UIFloatingTextCtrl, UILayer.Main, f =>
        {
            f.templateTxt = Child<SingleFloatingText>(f, "Txt");
            f.templateTxt.mTxt = f.templateTxt.gameObject.AddComponent<Text>();
        });
        Form<HurtHintForm>(UIFormInfo.HurtHintform, UILayer.Main, f => f.splashImg = Child<Image>(f, "Splash"));
        Form<WarningForm>(UIFormInfo.WarningForm, UILayer.PopOut, f => f.mainContent = Child<Text>(f, "Content"));
        Form<FailForm>(UIFormInfo.FailForm, UILayer.PopOut, f =>
        {
            f.adCG = Child<CanvasGroup>(f, "AD");
            f.exitCG = Child<CanvasGroup>(f, "Exit");
            f.coinCG = Child<CanvasGroup>(f, "Coin");
            f.coinTxt = Child<Text>(f.coinCG, "CoinTxt");
            f.failImg = Child<Image>(f, "FailImg");
            f.reviveBtn = Child<Button>(f.adCG, "ReviveBtn").transform;
        });
        Form<PauseForm>(UIFormInfo.PauseForm, UILayer.PopOut, f =>
        {
            f.attriPack = Attributes(f);
            f.contentParent = Child<RectTransform>(f, "Weapons");
            var frame = Child<Image>(f.contentParent, "Frame");
            Child<Image>(frame, "Icon");
            f.weaponTemplate = new PauseForm.WeaponFrame { parentGO = frame.gameObject, iconImg = frame };
            f.iconSprites = new Sprite[6];
            for (int i = 0; i < 6; i++) f.iconSprites[i] = new Sprite { name = "icon" + i };
            f.cheatBtn = Child<Button>(f, "CheatBtn").transform;
            f.closeBtn = Child<Button>(f, "CloseBtn");
            f.musicIconImg = Child<Image>(f, "Music");
            f.soundIconImg = Child<Image>(f, "Sound");
            f.joystickIconImg = Child<Image>(f, "Joystick");
        });
        Form<WeaponChooseForm>(UIFormInfo.WeaponChooseForm, UILayer.PopOut, f =>
        {
            f.attriPack = Attributes(f);
            f.contentParent = Child<RectTransform>(f, "Items");
            f.weaponTemplate = Child<SingleWeapon>(f.contentParent, "Item");
            var w = f.weaponTemplate;
            w.cg = w.gameObject.AddComponent<CanvasGroup>();
            w.iconImg = Child<Image>(w, "Icon");
            w.titleTxt = Child<Text>(w, "Title");
            w.effectTxt = Child<Text>(w, "Effect");
            w.levelTxt = Child<Text>(w, "Level");
        });
        Form<LootBoxForm>(UIFormInfo.LootBoxForm, UILayer.PopOut, f =>
        {
            f.mustItem = new LootBoxForm.LootItem
            {
                titleTxt = Child<Text>(f, "Title"), iconImg = Child<Image>(f, "Icon"),
                effectTxt = Child<Text>(f, "Effect"), levelTxt = Child<Text>(f, "Level"),
            };
            f.coinTxt = Child<Text>(f, "Coin");
            f.adItemImg = new[] { Child<Image>(f, "AdItem0"), Child<Image>(f, "AdItem1") };
            f.animator = f.gameObject.AddComponent<Animator>();
            f.callBack = f.gameObject.AddComponent<AnimatorCallBack>();
            f.levelUpBtn = Child<Button>(f, "LevelUpBtn").transform;
        });
    }

    /// <summary>
    /// Finds the Attributes child of a form, assigns its thirteen text fields by name, and adds the
    /// CanvasGroup. PauseForm and WeaponChooseForm share it.
    /// </summary>
    static AttributePack Attributes(Component f)
    {
        var a = Child<AttributePack>(f, "Attributes");
        foreach (var name in new[] { "healthTxt", "dmgRatioTxt", "hpRecover", "defenseTxt", "spdTxt", "projectileNumTxt",
                     "projectileSpdTxt", "projectileDurationTxt", "atkAreaTxt", "cdRTxt", "pickRangeTxt", "coinRatioTxt", "expRatioTxt" })
            Set(a, name, Child<Text>(a, name));
        a.attriCG = a.gameObject.AddComponent<CanvasGroup>();
        return a;
    }

    /// <summary>
    /// Registers a form prefab at Prefabs/UI/ plus the enum name. The form's name and layer are set
    /// before wire runs, so wire can rely on them.
    /// </summary>
    public static void Form<T>(UIFormInfo name, UILayer layer, Action<T> wire) where T : UIBase =>
        EngineHost.RegisterPrefab("Prefabs/UI/" + name, () =>
        {
            var go = Go(name.ToString(), null, typeof(RectTransform));
            var f = go.AddComponent<T>();
            f.m_formName = name;
            f.uiLayer = layer;
            wire(f);
            return go;
        });

    /// <summary>
    /// Every projectile prefab is on ShotLayer with a trigger circle of radius 0.3 and a
    /// SpriteRenderer. T is added last, then wire runs on it.
    /// </summary>
    static void Proj<T>(int id, Action<T, GameObject> wire = null, bool kinematic = true) where T : ProjectileBase =>
        EngineHost.RegisterPrefab("Prefabs/Projectile" + id, () =>
        {
            var go = Go("Projectile" + id, ShotLayer);
            Body<CircleCollider2D>(go, kinematic).radius = 0.3f;
            go.AddComponent<SpriteRenderer>();
            var p = go.AddComponent<T>();
            wire?.Invoke(p, go);
            return go;
        });

    /// <summary>
    /// Drops get a trigger circle of radius 0.2 and no rigidbody of their own; wire receives the
    /// new component together with that collider.
    /// </summary>
    static void Drop<T>(string name, int layer, Action<T, Collider2D> wire) where T : MonoBehaviour =>
        EngineHost.RegisterPrefab("Prefabs/" + name, () =>
        {
            var go = Go(name, layer);
            var c = go.AddComponent<CircleCollider2D>();
            c.isTrigger = true;
            c.radius = 0.2f;
            go.AddComponent<SpriteRenderer>();
            wire(go.AddComponent<T>(), c);
            return go;
        });
}
