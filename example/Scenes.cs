// The game's scenes, made in code: the objects Unity's scene data would hold, wired the way the
// scripts expect. Clips, sprites and effects are blank placeholders.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each method here builds one scene's objects when Host loads it. Register has to run before
/// Host.Load, because Load throws for a scene name with no builder. Fields that the scripts keep
/// private are filled through Set, by reflection.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The masks of shells, towers and enemies are built as 1 &lt;&lt; WallLayer, which is 256. The
    /// Wall object at the end of Level is put on this layer, so the two have to stay the same
    /// number.
    /// </summary>
    public const int WallLayer = 8;
    /// <summary>
    /// Every name here gets the same builder, Level. Level uses the name only for the retry buttons
    /// of the win and game-over panels.
    /// </summary>
    public static readonly string[] Levels = { "Example", "1", "2" };

    public static void Register()
    {
        Host.Register("Boot", () => Add<FirstRun>(Obj("FirstRun")));
        Host.Register("Menu", Menu);
        Host.Register("Load", Load);
        // C# makes a fresh foreach variable on each pass, so each lambda keeps its own level name
        // and not the last one.
        foreach (string level in Levels) Host.Register(level, () => Level(level));
    }

    /// <summary>Sets a serialized private field, as Unity's scene data would.</summary>
    public static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);

    /// <summary>
    /// x, y and z give a world position, set after parenting. A child is therefore placed at its
    /// parent's coordinates plus an offset: the tank is at z 15, and its turret is at z 15 too.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, string tag = "Untagged")
    {
        var go = new GameObject(name) { tag = tag };
        if (parent != null) go.transform.parent = parent;
        go.transform.position = new Vector3(x, y, z);
        return go;
    }

    /// <summary>
    /// The scene builders run inside Host.Load, which calls Awake only after the builder returns.
    /// Fields set in init are therefore in place when Awake reads them; for example,
    /// AudioManager.Awake reads both of its sources.
    /// </summary>
    static T Add<T>(GameObject go, Action<T> init = null) where T : Component
    {
        T c = go.AddComponent<T>();
        init?.Invoke(c);
        return c;
    }

    /// <summary>
    /// Returns the same object, so a creation can be wrapped inline. Host.Find and Screen skip
    /// hidden objects, and Load does not wake their behaviours, until they are shown.
    /// </summary>
    static GameObject Hidden(GameObject go) { go.SetActive(false); return go; }
    static Text Label(Transform parent, string name, string text = "") => Add<Text>(Obj(name, parent), t => t.text = text);
    static Image Img(Transform parent, string name) => Add<Image>(Obj(name, parent));
    /// <summary>
    /// The object's name is what the console's click command finds through Host.Click, so two
    /// active buttons with one name leave the later one unreachable.
    /// </summary>
    static Button Btn(Transform parent, string name, Action click) => Add<Button>(Obj(name, parent), b => b.onClick.AddListener(click));
    static AudioClip Clip(string name) => new AudioClip(name);
    /// <summary>
    /// Trigger is false by default. The pickups, the mine, the kamikaze and the second AOE collider
    /// pass true.
    /// </summary>
    static T Collider<T>(GameObject go, bool trigger = false) where T : Collider => Add<T>(go, c => c.isTrigger = trigger);

    /// <summary>
    /// From (0, 25, -25), a view tilted 45 degrees down falls 25 units over 25 units of z, so it
    /// meets the ground at the origin.
    /// </summary>
    static Camera MainCamera(float x = 0, float y = 25, float z = -25)
    {
        GameObject go = Obj("Main Camera", null, x, y, z, "MainCamera");
        go.transform.rotation = Quaternion.Euler(45, 0, 0);
        return Add<Camera>(go);
    }

    /// <summary>
    /// The two sources are added in init so that they exist when AudioManager.Awake applies the
    /// stored mute flags. "shot" has two clips and "explosion" has one.
    /// </summary>
    static void Audio()
    {
        GameObject go = Obj("AudioManager");
        Add<AudioManager>(go, a => { a.sfx2DSource = Add<AudioSource>(go); a.musicSources = Add<AudioSource>(go); });
        Add<SoundLibrary>(go).soundGroups = new[]
        {
            new SoundLibrary.SoundGroup { groupID = "shot", group = new[] { Clip("shot 1"), Clip("shot 2") } },
            new SoundLibrary.SoundGroup { groupID = "explosion", group = new[] { Clip("explosion") } },
        };
    }

    static void Menu()
    {
        Add<CameraController>(MainCamera().gameObject);
        Audio();
        InputManager input = Add<InputManager>(Obj("InputManager"));
        Transform canvas = Obj("Canvas").transform;
        Menu menu = Add<Menu>(Obj("Menu"));
        GCSocial social = Add<GCSocial>(Obj("GCSocial"));
        menu.controlManager = input;
        menu.bgImageView = Img(canvas, "Background");
        menu.bgImageView.sprite = new Sprite("background");
        menu.iphoneSprite = new Sprite("iphone background");
        menu.buttonSound = Clip("click");
        menu.menuAudio = Clip("menu theme");

        // The assignment in parentheses both hands the holder to Menu and keeps its transform for
        // the buttons. Only this panel starts active; options, levels and login are built hidden.
        Transform main = (menu.mainMenuHolder = Obj("MainMenu", canvas)).transform;
        Btn(main, "Play", menu.Play);
        Btn(main, "Options", menu.OptionsMenu);
        Btn(main, "Levels", menu.LevelMenu);
        Btn(main, "Leaderboard", social.LeaderboardButton);
        Btn(main, "Quit", menu.Quit);

        Transform options = (menu.optionMenuHolder = Hidden(Obj("OptionsMenu", canvas))).transform;
        Btn(options, "Music", () => menu.SetMusicVolumeMenu(0));
        menu.musicText = Label(options, "MusicText");
        Btn(options, "Sound", () => menu.SetSfxVolumeMenu(0));
        menu.sfxText = Label(options, "SoundText");
        menu.controlButton = Btn(options, "Control", menu.ChangeJoystick);
        menu.controlButtonText = Label(options, "ControlText");
        menu.btnContrl = Btn(options, "Side", menu.ChooseLeftJoystickOrRight);
        // SideText is a child of the Side button, unlike the other labels, which sit next to their
        // buttons on the panel.
        menu.btnContrlText = Label(menu.btnContrl.transform, "SideText");
        Btn(options, "Camera", menu.CameraTypeChanger);
        menu.cameraChengerText = Label(options, "CameraText");
        Btn(options, "OptionsBack", menu.MainMenu);

        Transform levels = (menu.LevelMenuHolder = Hidden(Obj("LevelMenu", canvas))).transform;
        // Only "1" and "2" get buttons. "Example" is registered in Levels but has no button in
        // this menu.
        foreach (string level in new[] { "1", "2" }) Btn(levels, level, () => menu.GameMenuButton(level));
        Btn(levels, "LevelsBack", menu.MainMenu);

        Transform login = (menu.loginOrNot = Hidden(Obj("LoginPanel", canvas))).transform;
        Btn(login, "Login", social.LoginUI);
        Btn(login, "NotNow", social.NotLogin);
    }

    /// <summary>
    /// The loading scene holds only a camera and LoadUI with its background image. It has no
    /// buttons.
    /// </summary>
    static void Load()
    {
        MainCamera();
        Add<LoadUI>(Obj("LoadUI"), l => { l.bgImageView = Img(l.transform, "Background"); l.iphoneSprite = new Sprite("iphone background"); });
    }

    /// <summary>
    /// Effects are empty named objects under the hidden holder.
    /// </summary>
    static GameObject Effect(Transform holder, string name) => Obj(name, holder);

    /// <summary>
    /// Every projectile template gets the tag "Bullet", no gravity and a solid sphere of radius
    /// 0.3. Its side and kind go into private fields.
    /// </summary>
    static Ammo Shell(Transform holder, string name, Ammo.BulletType side, Ammo.BulletState state, Transform impact)
    {
        GameObject go = Obj(name, holder, 0, 0, 0, "Bullet");
        Add<Rigidbody>(go, r => r.useGravity = false);
        Collider<SphereCollider>(go).radius = 0.3f;
        return Add<Ammo>(go, a =>
        {
            // Set looks fields up by name. If currentState or state in Ammo is renamed, GetField
            // returns null and the level build fails with a NullReferenceException.
            Set(a, "currentState", side);
            Set(a, "state", state);
            a.collisionMask = 1 << WallLayer;
            a.impactEffect = impact.gameObject;
            a.bulletExplosion = Clip("explosion");
        });
    }

    /// <summary>
    /// The player and the enemy tank get 3 points and the kamikaze gets 1. The flash light is made
    /// as a child of the tank it belongs to.
    /// </summary>
    static Health Health(GameObject go, Health.HealthType type, int points, GameObject dieEffect)
    {
        return Add<Health>(go, h =>
        {
            Set(h, "currentState", type);
            Set(h, "healthPoints", points);
            h.TankDieEffect = dieEffect;
            h.flashLight = Add<Light>(Obj("Flash", go.transform));
            h.dieSound = Clip("die");
        });
    }

    /// <summary>A tower: Shooting on the part that turns, with a spawn point, muzzle and forward ray.</summary>
    static Shooting Tower(GameObject go, string state, GameObject projectile)
    {
        // SpawnPoint has to be created as the tower's first child, because SpawnPoints below takes
        // GetChild(0). It sits 3 units ahead in world z, so this holds only for a tower facing +z
        // when it is built.
        Obj("SpawnPoint", go.transform, go.transform.position.x, go.transform.position.y, go.transform.position.z + 3);
        Transform ray = Obj("ForwardRay", go.transform, go.transform.position.x, go.transform.position.y, go.transform.position.z + 1.6f).transform;
        return Add<Shooting>(go, s =>
        {
            // TankTower is a private enum nested in Shooting. Enum.Parse matches the string
            // ("Normal" or "PTUR") case-sensitively and throws ArgumentException on any other
            // name.
            Set(s, "state", Enum.Parse(s.GetType().GetNestedType("TankTower", BindingFlags.NonPublic), state));
            Set(s, "forwardRay", ray);
            s.projectile = projectile;
            s.SpawnPoints = new[] { go.transform.GetChild(0).gameObject };
            s.shotFire = new[] { Add<ParticleSystem>(Obj("Muzzle", go.transform)) };
            s.partToRotate = go.transform;
            s.shootAudio = Clip("shot");
            s.blockShootingMask = 1 << WallLayer;
            s.dvjArrow = Hidden(Obj("Arrow", go.transform)).transform;
        });
    }

    /// <summary>
    /// The stick is hidden at height 50, with a 300 by 300 background whose pivot is at its bottom
    /// left (pivotX 0) or bottom right (pivotX 1). VirtualJoystick.OnDrag relies on this. With
    /// pivot 1, local x runs from -300 to 0, and a drag at -75 gives -0.25 * 2 + 1 = 0.5. With
    /// pivot 0, local x 225 gives 0.75 * 2 - 1 = 0.5.
    /// </summary>
    static GameObject Joystick<T>(Transform canvas, string name, float x, float pivotX) where T : MonoBehaviour
    {
        GameObject go = Hidden(Obj(name, canvas, x, 50));
        Add<Image>(go, i => { i.rectTransform.sizeDelta = new Vector2(300, 300); i.rectTransform.pivot = new Vector2(pivotX, 0); });
        // The knob has to be the first child, because VirtualJoystick.Start takes GetChild(0) as
        // the knob image.
        Img(go.transform, name + "Knob");
        Add<T>(go);
        return go;
    }

    static void Level(string levelName)
    {
        // The templates live under this hidden holder, so Load never wakes their scripts.
        // Host.Clone copies each object's own active flag but not the holder, so a copy of a shell
        // comes out active.
        Transform holder = Hidden(Obj("Prefabs")).transform;
        Transform impact = Effect(holder, "ImpactEffect").transform;
        GameObject dieEffect = Effect(holder, "TankDieEffect");
        Ammo shell = Shell(holder, "Shell", Ammo.BulletType.Player, Ammo.BulletState.Normal, impact);
        Ammo enemyShell = Shell(holder, "EnemyShell", Ammo.BulletType.Enemy, Ammo.BulletState.Normal, impact);
        Ammo aoeShell = Shell(holder, "AOEShell", Ammo.BulletType.Player, Ammo.BulletState.AOE, impact);
        aoeShell.LifeTime = 5;
        // A second sphere collider, this one a trigger, goes into the AOE shell's private col
        // field. The first, solid collider of radius 0.3 stays.
        Set(aoeShell, "col", Collider<SphereCollider>(aoeShell.gameObject, true));
        Ammo missile = Shell(holder, "Missile", Ammo.BulletType.Player, Ammo.BulletState.PTUR, impact);
        missile.LifeTime = 4;
        Ammo lobbed = Shell(holder, "LobbedShell", Ammo.BulletType.Enemy, Ammo.BulletState.Visor, impact);
        lobbed.LifeTime = 3;
        // The lobbed shell is the only projectile that falls. It has mass 25 and lives 3 seconds,
        // and its BulletForVisor points back at the shell itself.
        lobbed.GetComponent<Rigidbody>().useGravity = true;
        lobbed.GetComponent<Rigidbody>().mass = 25;
        Add<BulletForVisor>(lobbed.gameObject, b => { b.bullet = lobbed.gameObject; b.speed = 10; });
        // The mark is handed to the far turret as gbNull, next to the lobbed shell it fires.
        GameObject mark = Obj("Mark", holder, 0, 0, 0, "gbNull");
        Add<LifeTimeNullGB>(mark);
        Collider<SphereCollider>(mark).radius = 1;
        // This template is tagged boostedTower, and its Shooting fires the missile. The PTUR
        // pickup gets it as Trunk.
        GameObject trunk = Obj("PTURTower", holder, 0, 2, 0, "boostedTower");
        Tower(trunk, "PTUR", missile.gameObject);

        Camera camera = MainCamera();
        // The camera's limits are -40 to 40 on both x and z.
        Add<CameraController>(camera.gameObject, c => { c.leftMaxPosition = -40; c.rightMaxPosition = 40; c.backMaxPosotion = -40; c.forwardMaxPosition = 40; });
        Audio();
        Add<MusicManager>(Obj("MusicManager")).mainTheme = new[] { Clip("theme 1"), Clip("theme 2"), Clip("theme 3") };
        Transform canvas = Obj("Canvas").transform;
        // All four sticks start hidden. Both left sticks sit at x 50 with pivot 0, and both right
        // sticks at x 1284 with pivot 1. Only DualAim is a ShootingJoystick.
        Add<InputManager>(Obj("InputManager"), m =>
        {
            m.canvas = canvas;
            m.VJL = Joystick<VirtualJoystick>(canvas, "LeftStick", 50, 0);
            m.VJR = Joystick<VirtualJoystick>(canvas, "RightStick", 1284, 1);
            m.DVJL = Joystick<VirtualJoystick>(canvas, "DualMove", 50, 0);
            m.DVJR = Joystick<ShootingJoystick>(canvas, "DualAim", 1284, 1);
        });

        // Level UI: count-down, hearts, boost icons, the pause, win and game-over panels.
        Text count = Label(canvas, "Count");
        Hidden(count.gameObject);
        // There are three hearts, matching the player's 3 health points. They go to
        // HealthBar.points on the WM object.
        GameObject[] hearts = { Img(canvas, "Heart1").gameObject, Img(canvas, "Heart2").gameObject, Img(canvas, "Heart3").gameObject };
        Func<string, GameObject> icon = n => Hidden(Img(canvas, n).gameObject);
        GameUI ui = Add<GameUI>(Obj("GameUI"));
        ui.pauseButton = Btn(canvas, "Pause", ui.Pause);
        Transform pause = (ui.pausePanel = Hidden(Obj("PausePanel", canvas))).transform;
        Btn(pause, "Resume", ui.Resume);
        // The scene names, "Menu" or this level's own name, go to EventManager through
        // GameUI.GameMenuButton.
        Btn(pause, "PauseMenu", () => ui.GameMenuButton("Menu"));
        Transform win = Hidden(Obj("WinPanel", canvas)).transform;
        // The win panel's score labels are added later, in the GameController init.
        Transform lose = Hidden(Obj("GameOverPanel", canvas)).transform;
        Btn(win, "WinMenu", () => ui.GameMenuButton("Menu"));
        Btn(win, "WinRetry", () => ui.GameMenuButton(levelName));
        Btn(lose, "LoseMenu", () => ui.GameMenuButton("Menu"));
        Btn(lose, "LoseRetry", () => ui.GameMenuButton(levelName));

        // The player's tank, its tower, and the point a boost tower goes to.
        GameObject player = Obj("Player", null, 0, 1, 0, "Player");
        // A kinematic rigidbody with a sphere of radius 1.5.
        Collider<SphereCollider>(player).radius = 1.5f;
        Add<Rigidbody>(player, r => r.isKinematic = true);
        // Positions are world positions, so the tower at y 2 sits 1 unit above the player's centre
        // at y 1. InstansForTowerPlayer marks the same point.
        GameObject tower = Obj("Tower", player.transform, 0, 2, 0, "Tower");
        Shooting shooting = Tower(tower, "Normal", shell.gameObject);
        Add<Animation>(tower).clip = new AnimationClip("recoil");
        Obj("InstansForTowerPlayer", player.transform, 0, 2, 0, "InstansForTowerPlayer");
        Add<PlayerTransController>(player).PlayerBase = Obj("Base", player.transform, 0, 1, 0);
        Health(player, global::Health.HealthType.Player, 3, dieEffect);
        // BoostsI keeps the normal shell and the tower so that a boost can be swapped in against
        // them.
        Add<BoostsI>(player, b => { b.normalProjectile = shell.gameObject; b.Tower = tower; b.pickup = Clip("pickup"); });

        // Enemies: a tank ahead, a kamikaze and a mine farther off, a turret out of range.
        var enemies = new List<EnemyController>();
        GameObject tank = Obj("EnemyTank", null, 0, 1, 15, "Enemy");
        Collider<SphereCollider>(tank).radius = 1.5f;
        Health(tank, global::Health.HealthType.Enemy, 3, dieEffect);
        Transform turret = Obj("Turret", tank.transform, 0, 2, 15).transform;
        enemies.Add(Add<EnemyController>(tank, e =>
        {
            // At (0, 1, 15), the tank is 15 units from the player, within its sight range of 25.
            // The wall spans x 11.5 to 12.5, which is off the line x = 0. Speed keeps its default
            // of 0, so it holds its place. Its fire point is 2.5 units ahead of it.
            e.sightRange = 25; e.cooldown = 3; e.wallMask = 1 << WallLayer; e.projectile = enemyShell.gameObject;
            e.partToRotate = turret; e.firePoint = Obj("FirePoint", turret, 0, 2, 17.5f).transform;
        }));
        // From (-25, 30), the distance to the player is √(625 + 900) ≈ 39.1, inside its sight
        // range of 45, and its path never reaches the wall at x 12. At speed 6 it needs about 6.5
        // seconds to run in once the game starts.
        GameObject kamikaze = Obj("Kamikaze", null, -25, 1, 30, "Enemy");
        Collider<SphereCollider>(kamikaze, true).radius = 2;
        Health(kamikaze, global::Health.HealthType.Enemy, 1, dieEffect);
        EnemyController runner = Add<EnemyController>(kamikaze, e => { e.sightRange = 45; e.speed = 6; e.partToRotate = kamikaze.transform; });
        enemies.Add(runner);
        // KuboomK gets the kamikaze's own EnemyController through its private field kam.
        Add<KuboomK>(kamikaze, k => { k.Kamikadze = kamikaze; k.anim = Add<Animation>(kamikaze); k.anor = Add<Animator>(kamikaze); k.MaxDamage = 1; Set(k, "kam", runner); });
        // The mine keeps the tag "Untagged" and is not in the enemies list, so Screen does not
        // print it.
        GameObject mine = Obj("Mine", null, -30, 1, -20);
        Collider<SphereCollider>(mine, true).radius = 2;
        Add<SelfSacrifice>(mine, s => Set(s, "MaxDamage", 1));
        // This turret is also untagged and left out of the enemies list. Its fire point is 2 units
        // ahead of its head, in world z.
        GameObject visor = Obj("Turret", null, 45, 1, 45);
        Collider<SphereCollider>(visor).radius = 1.5f;
        Transform head = Obj("TurretHead", visor.transform, 45, 2, 45).transform;
        Add<PhysicsBulletProjectile>(visor, p => { p.projectile = lobbed.gameObject; p.gbNull = mark; p.partToRotate = head; p.firePoint = Obj("FirePoint", head, 45, 2, 47).transform; });

        // Boost pickups on the way.
        Func<string, float, float, Boost> pickup = (n, x, z) => { GameObject go = Obj(n, null, x, 1, z); Collider<SphereCollider>(go, true).radius = 1; return Add<Boost>(go); };
        Boost speed = pickup("SpeedBoost", -8, 0);
        speed.boostSpeed = 25; speed.BoostSpeedShooting = 0.2f; speed.BoostVis = icon("SpeedIcon");
        Boost defence = pickup("DefenceBoost", -8, -8);
        // HP 2 matches the two shield icons set on the next line.
        defence.currentState = BoostState.Defence; defence.HP = 2; defence.BoostVis = icon("DefenceIcon");
        defence.BoostHP = new[] { icon("Shield1"), icon("Shield2") };
        Boost aoe = pickup("AOEBoost", 8, -8);
        aoe.projectile = aoeShell.gameObject; aoe.BoostVis = icon("AOEIcon");
        Boost ptur = pickup("PTURBoost", 0, -10);
        ptur.Trunk = trunk; ptur.BoostVis = icon("PTURIcon");
        // The other three boosts get empty shield arrays instead of null.
        foreach (Boost b in new[] { speed, aoe, ptur }) b.BoostHP = new GameObject[0];

        // The object tagged "WM": game controller, hearts and score keeper.
        GameObject wm = Obj("WM", null, 0, 0, 0, "WM");
        Add<HealthBar>(wm).points = hearts;
        Add<GameController>(wm, g =>
        {
            g.countingText = count;
            // Three countdown clips, in the order 3, 2, 1.
            g.countingSound = new[] { Clip("3"), Clip("2"), Clip("1") };
            g.gameCompleteOrNot = Clip("level end");
            g.fadePlane = Hidden(Img(canvas, "FadePlane").gameObject).GetComponent<Image>();
            g.winUI = win.gameObject;
            g.gameOverUI = lose.gameObject;
            g.KilledEnemyes = Label(win, "KilledEnemies");
            g.lifeSaved = Label(win, "LifeSaved");
            g.totalScorePerScene = Label(win, "TotalScore");
            // The list holds only the tank and the kamikaze. The mine and the far turret are not
            // in it.
            Set(g, "enemyController", enemies);
        });
        Add<ScoreKeeper>(wm);

        // Floor, and a wall on the wall layer to ricochet from.
        Collider<BoxCollider>(Obj("Floor", null, 0, -0.5f, 0)).size = new Vector3(200, 1, 200);
        // The wall sits on the wall layer, tagged Obstacles. It spans x 11.5 to 12.5, is 4 units
        // tall and covers z -5 to 25.
        GameObject wall = Obj("Wall", null, 12, 1, 10, "Obstacles");
        wall.layer = WallLayer;
        Collider<BoxCollider>(wall).size = new Vector3(1, 4, 30);
    }
}
