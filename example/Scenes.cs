// Stand-in for the game's Unity scenes (Menu, TankSelect, test), prefabs and art, which are not
// written here: a plain build in code of just the objects that the scripts look up (by name, tag,
// child index or type) or that their public fields point at, with the components they use. The
// art is blank: named sprites, in the counts that the scripts index.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds in code the shared assets and three scenes: Menu, TankSelect and the battle scene
/// registered as "test". Register hands Assets to Engine.BuildAssets and each scene builder to
/// Engine.AddScene. Assets fills the static fields below, which the scene builders then read, so
/// the scene builders need those assets built first. Inside Assets the order also matters: the ammo
/// sprites come before any weapon, the explosion before the weapons and crates that hold it, and
/// the weapons before the enemy tank, whose AI is given the plain shell. Host.Start calls Register
/// before it loads the Menu scene.
/// </summary>
public static class Scenes
{
    /// <summary>The weapons in armory order, as their prefabs in Resources/bullets are named.</summary>
    public static readonly string[] Weapons =
    {
        "00_Shell", "01_Heavy_Shell", "02_Multi_Rocket", "03_Granade", "04_Mine", "05_Propeller", "06_Magnet_Blue",
        "06_Magnet_Red", "07_Puncher", "08_Bomber", "09_Sniper_Shell", "10_Artillery", "11_Big_Shell", "12_Mega_Shell",
    };

    /// <summary>
    /// Set only by Assets and its helpers, and read by the scene builders; all of them are null
    /// until Assets has run.
    /// </summary>
    static GameObject[] playerTanks;
    static GameObject enemyTank, shell, weaponButton, rankSlot, playerSlot, explosion;
    static GameObject[] crates;
    static Sprite[] ammoImages, windImages;

    public static void Register()
    {
        Engine.BuildAssets(Assets);
        Engine.AddScene("Menu", Menu);
        Engine.AddScene("TankSelect", TankSelect);
        Engine.AddScene("test", Battle);
    }

    /// <summary>
    /// Parents with worldPositionStays false, so the local position set later is measured from the
    /// parent; the components are added in the order given.
    /// </summary>
    static GameObject Go(string name, GameObject parent, params Type[] components)
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent.transform, false);
        foreach (var t in components) g.AddComponent(t);
        return g;
    }

    /// <summary>
    /// Same as the plain Go, then places the object at a local position with z kept at 0, as the 2D
    /// colliders and sprites use.
    /// </summary>
    static GameObject Go(string name, GameObject parent, float x, float y, params Type[] components)
    {
        var g = Go(name, parent, components);
        g.transform.localPosition = new Vector3(x, y, 0);
        return g;
    }

    /// <summary>
    /// Suffix format: counts above 10 get two digits ("00"), others one, so Sheet(...,
    /// "ammo_digit_", 10) names ammo_digit_0 through ammo_digit_9; every sprite is added under the
    /// same path.
    /// </summary>
    static Sprite[] Sheet(string path, string prefix, int count)
    {
        var sprites = Enumerable.Range(0, count).Select(i => new Sprite(prefix + i.ToString(count > 10 ? "00" : "0"))).ToArray();
        foreach (var s in sprites) Resources.Add(path, s);
        return sprites;
    }

    static void Assets()
    {
        // Named exactly as the weapons, and kept in the field because Weapon sets each prefab's
        // sprite from it by index.
        ammoImages = Weapons.Select(w => new Sprite(w)).ToArray();
        foreach (var s in ammoImages) Resources.Add("ammo_images/" + s.name, s);
        foreach (var w in Weapons) Resources.Add("Armory/" + w, new Sprite("usage_" + w));
        Sheet("number_of_bullets/font_number_of_bullets", "ammo_digit_", 10);
        Sheet("number_of_bullets/Mission_Selection_Numbers", "select_number_", 10);
        Sheet("time/font_time_indicator", "time_digit_", 10);
        // Thirty-six rank sprites, rank_00 to rank_35, each under its own path in "ranks/".
        foreach (var s in Enumerable.Range(0, 36).Select(i => new Sprite("rank_" + i.ToString("00")))) Resources.Add("ranks/" + s.name, s);
        // Map previews for 2, 3 and 4 tanks, two maps each: six sprites, such as
        // "maps_screen/3/map_3_2".
        for (int n = 2; n <= 4; n++)
            for (int m = 1; m <= 2; m++) Resources.Add("maps_screen/" + n + "/map_" + n + "_" + m, new Sprite("map_" + n + "_" + m));
        // Four barrel sheets of 7, seven plate sheets of 4 and seven hp digit sheets of 10; all
        // counts are 10 or less, so the suffixes are one digit.
        for (int i = 1; i <= 4; i++) Sheet("tankModels/barrels/tanks_barrel_" + i, "barrel_" + i + "_", 7);
        for (int i = 1; i <= 7; i++) Sheet("tankModels/plates/plates" + i, "plate_" + i + "_", 4);
        for (int i = 1; i <= 7; i++) Sheet("hpBar/numbers" + i, "hp_" + i + "_", 10);
        // Nine wind sprites, read by index by Battle's wind levels.
        windImages = Enumerable.Range(0, 9).Select(i => new Sprite("wind_" + i)).ToArray();

        // Five tank models, tankModel_0 to tankModel_4, each with Body, Plate and Barrel image
        // children.
        for (int m = 0; m < 5; m++)
        {
            var model = Go("tankModel_" + m, null);
            foreach (var part in new[] { "Body", "Plate", "Barrel" }) Go(part, model, typeof(Image));
            Resources.Add("tankModels/tankModels/" + model.name, model);
        }

        // One trigger explosion of radius 1.5 on layer 8 with damage 10; it is the object that
        // bullets, the grenade, the mine, the bomber and the crates are given.
        explosion = Go("Explosion1", null, typeof(CircleCollider2D), typeof(ExplonsionCollider));
        explosion.layer = 8;
        explosion.GetComponent<CircleCollider2D>().isTrigger = true;
        explosion.GetComponent<CircleCollider2D>().radius = 1.5f;
        explosion.GetComponent<ExplonsionCollider>().dmg = 10;
        Weapons_();
        // Crate order hp_box, ammo_box, tool_box is the order of bm.powerUps in the battle scene;
        // each sits on layer 11 with a parachute child.
        crates = new[] { "hp_box", "ammo_box", "tool_box" }.Select(name =>
        {
            var c = Go(name, null, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(PolygonCollider2D), typeof(Animator), typeof(PowerUp));
            c.layer = 11;
            Go("parachute", c, typeof(SpriteRenderer));
            c.GetComponent<PowerUp>().explosion = explosion;
            return c;
        }).ToArray();
        // player_tank_1 to player_tank_5 land at indexes 0 to 4 of the BattleManager's tankModel.
        playerTanks = Enumerable.Range(1, 5).Select(m => TankPrefab("player_tank_" + m, false)).ToArray();
        // Built after Weapons_, because TankPrefab hands the enemy AI the shell that Weapons_
        // stores.
        enemyTank = TankPrefab("tank_Enemy", true);
        // Each map gets its tank count n, which gives it 2n spawn points.
        for (int n = 2; n <= 4; n++)
            for (int m = 1; m <= 2; m++) Resources.Add("maps/" + n + "/map_" + n + "_" + m, Map("map_" + n + "_" + m, n));

        // Of the button's five image children only "weapon" starts enabled.
        weaponButton = Go("WeaponButton", null, typeof(Button), typeof(Image));
        foreach (var part in new[] { "weapon", "number1", "number2", "cross", "inf" })
            Go(part, weaponButton, typeof(Image)).GetComponent<Image>().enabled = part == "weapon";
        rankSlot = Go("RankSlot", null);
        Go("icon", rankSlot, typeof(Image));
        playerSlot = Go("PlayerSlot", null);
        Go("Button", playerSlot, 0, 0, typeof(Button), typeof(Image));
        Go("CancelModel", playerSlot, typeof(Button));
        Go("Text", playerSlot, 0, 1, typeof(Text));
        var input = Go("InputField", playerSlot, typeof(InputField));
        input.GetComponent<InputField>().placeholder = Go("Placeholder", input, typeof(Text)).GetComponent<Text>();
    }

    /// <summary>
    /// The prefab takes its name from Weapons[index], so it is found in Resources as "bullets/"
    /// plus that name, and its sprite from ammoImages[index], which Assets must fill first.
    /// </summary>
    static GameObject Weapon(int index, string tag, params Type[] components)
    {
        var w = Go(Weapons[index], null, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(CircleCollider2D));
        w.tag = tag;
        w.GetComponent<SpriteRenderer>().sprite = ammoImages[index];
        foreach (var t in components) w.AddComponent(t);
        Resources.Add("bullets/" + w.name, w);
        return w;
    }

    static Camera ShellCamera(GameObject owner) => Go("Camera", owner, typeof(Camera)).GetComponent<Camera>();

    /// <summary>
    /// explosionDamage is damage / 5 in integer division: Shell(0, 50) gives 10, Shell(10, 70)
    /// gives 14, Shell(13, 100) gives 20.
    /// </summary>
    static GameObject Shell(int index, int damage)
    {
        var s = Weapon(index, "Bullet", typeof(Bullet));
        var b = s.GetComponent<Bullet>();
        b.damage = damage;
        b.explosion = explosion;
        b.explosionDamage = damage / 5;
        b.camera = ShellCamera(s);
        return s;
    }

    static void Weapons_()
    {
        // The single rocket and the aim marker are not added to Resources; they are reached only
        // through the multi rocket and the artillery that point at them.
        var rocket = Go("Rocket", null, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(Bullet), typeof(SingleRocket));
        rocket.tag = "Bullet";
        rocket.GetComponent<Bullet>().damage = 20;
        rocket.GetComponent<Bullet>().explosion = explosion;
        rocket.GetComponent<Bullet>().explosionDamage = 5;
        var aim = Go("Aim", null, typeof(Animator));
        Go("marker", aim, typeof(SpriteRenderer));

        // The plain shell is kept in the field because every enemy AI fires it.
        shell = Shell(0, 50);
        Shell(1, 60);
        var multi = Weapon(2, "Bullet", typeof(MultiRocket)).GetComponent<MultiRocket>();
        multi.rocketPrefab = rocket;
        multi.camera = ShellCamera(multi.gameObject);
        // Three rockets, one per offset of -1, 0 and 1.
        multi.offset = new[] { -1f, 0f, 1f };
        var grenade = Weapon(3, "Bullet", typeof(GranadeTime), typeof(Bullet2));
        ShellCamera(grenade);
        Go("digit", grenade, typeof(SpriteRenderer));
        grenade.GetComponent<GranadeTime>().explosion = explosion;
        grenade.GetComponent<GranadeTime>().explosionDmg = 30;
        // Mine, propeller, magnets and puncher are tagged "Tool"; the rest are tagged "Bullet".
        var mine = Weapon(4, "Tool", typeof(Animator), typeof(AudioSource), typeof(Mine)).GetComponent<Mine>();
        mine.explosion = explosion;
        Weapon(5, "Tool", typeof(Animator), typeof(Propeller));
        // Index 6 is the blue magnet and gets MagnetBlueCollider; index 7, the red one, gets
        // MagnetCollider. Each field is a trigger box two units to the side on layer 14.
        foreach (int i in new[] { 6, 7 })
        {
            var field = Go("field", Weapon(i, "Tool", typeof(Animator), typeof(Magnet)), 2, 0, typeof(BoxCollider2D),
                           i == 6 ? typeof(MagnetBlueCollider) : typeof(MagnetCollider));
            field.layer = 14;
            field.GetComponent<BoxCollider2D>().isTrigger = true;
        }
        Weapon(8, "Tool", typeof(Animator), typeof(Puncher));
        var bomber = Weapon(9, "Bullet", typeof(Animator), typeof(Bomber), typeof(Bullet2));
        ShellCamera(bomber);
        bomber.GetComponent<Bomber>().explosion = explosion;
        bomber.GetComponent<Bomber>().explosionDmg = 30;
        Shell(10, 70);
        var artillery = Weapon(11, "Bullet", typeof(Artillery)).GetComponent<Artillery>();
        artillery.rocket = rocket;
        artillery.aimPrefab = aim;
        artillery.camera = ShellCamera(artillery.gameObject);
        Shell(12, 80);
        Shell(13, 100);
    }

    /// <summary>
    /// Player tanks get TankMovement, tag "Player" and layer 9; the enemy gets EnemyAI, tag "Enemy"
    /// and layer 10. Both share the same 2 by 1 box and child layout.
    /// </summary>
    static GameObject TankPrefab(string name, bool enemy)
    {
        var t = Go(name, null, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(Animator), enemy ? typeof(EnemyAI) : typeof(TankMovement));
        t.tag = enemy ? "Enemy" : "Player";
        t.layer = enemy ? 10 : 9;
        t.GetComponent<BoxCollider2D>().size = new Vector2(2, 1);
        Go("plate", t, typeof(SpriteRenderer));
        Go("exhaust", t, typeof(Animator));
        // The bullet spawn sits 1.6 and the crosshair 2.6 units out along the canon, which is
        // offset (0.3, 0.4) from the tank's centre.
        var canon = Go("canon", t, 0.3f, 0.4f, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(AudioSource));
        canon.GetComponent<BoxCollider2D>().size = new Vector2(1, 0.2f);
        Go("bulletSpawn", canon, 1.6f, 0, typeof(Animator), typeof(Animation));
        Go("crosshair", canon, 2.6f, 0, typeof(SpriteRenderer));
        canon.AddComponent<Lufa>();
        var hp = Go("hpBar", t, 0, 1.2f, typeof(health));
        // Three hp digits at x = i * 0.3 - 0.6: -0.3, 0 and 0.3.
        for (int i = 1; i <= 3; i++) Go("digit" + i, hp, i * 0.3f - 0.6f, 0, typeof(SpriteRenderer));
        Go("indicator", t, 0, 2, typeof(SpriteRenderer), typeof(Animator));
        var ground = Go("groundDetector", t, 0, -0.6f, typeof(BoxCollider2D), typeof(GroundDetector));
        ground.layer = 9; // on every tank: Water drowns whatever touches it on layer 9
        ground.GetComponent<BoxCollider2D>().isTrigger = true;
        Go("parachute", Go("tools", t, 0, 1.5f), typeof(SpriteRenderer));
        // A 4 by 4 trigger box around the tank for its Wind component.
        var wind = Go("wind", t, typeof(BoxCollider2D), typeof(Wind));
        wind.GetComponent<BoxCollider2D>().isTrigger = true;
        wind.GetComponent<BoxCollider2D>().size = new Vector2(4, 4);
        // The body collider is on layer 13, apart from the tank's own layer.
        Go("body", t, typeof(PolygonCollider2D)).layer = 13;
        if (enemy)
        {
            var ai = t.GetComponent<EnemyAI>();
            ai.bubble = Go("bubble", t, 1, 2, typeof(SpriteRenderer), typeof(Animator));
            ai.bullet = shell;
        }
        return t;
    }

    /// <summary>
    /// A map of the given tank count: a 60 by 40 trigger for its bounds, solid ground on layer 12,
    /// a water trigger on layer 4 below it, spawn points, two crate spawns and two cloud spawners.
    /// </summary>
    static GameObject Map(string name, int tanks)
    {
        var map = Go(name, null);
        var bounds = Go("Bounds", map, typeof(BoxCollider2D)).GetComponent<BoxCollider2D>();
        bounds.size = new Vector2(60, 40);
        bounds.isTrigger = true;
        var ground = Go("ground", map, 0, -5, typeof(BoxCollider2D));
        ground.layer = 12;
        ground.GetComponent<BoxCollider2D>().size = new Vector2(60, 1);
        var water = Go("water", map, 0, -8, typeof(BoxCollider2D), typeof(Water));
        water.layer = 4;
        water.GetComponent<BoxCollider2D>().isTrigger = true;
        water.GetComponent<BoxCollider2D>().size = new Vector2(60, 2);
        // Spawns are spread evenly from x = -21 to 21: with 2 tanks there are 4 at -21 + 42 * i /
        // 3, that is -21, -7, 7 and 21; the float 42f keeps the division from truncating.
        for (int i = 0; i < 2 * tanks; i++) Go("spawn" + i, map, -21 + 42f * i / (2 * tanks - 1), 0).tag = "spwpoint";
        Go("crateSpawn0", map, -5, 15).tag = "pUpSpawn";
        Go("crateSpawn1", map, 5, 15).tag = "pUpSpawn";
        foreach (var x in new[] { -29, 29 })
        {
            // Spawners at x = -29 and 29, just inside the 60 wide bounds, each with a 1 by 4
            // trigger and a cloud sprite.
            var spawner = Go(x < 0 ? "CloudLeft" : "CloudRight", map, x, 15, typeof(BoxCollider2D), typeof(CloudSpawner));
            spawner.GetComponent<BoxCollider2D>().isTrigger = true;
            spawner.GetComponent<BoxCollider2D>().size = new Vector2(1, 4);
            spawner.GetComponent<CloudSpawner>().cloud = new Sprite("cloud");
        }
        Go("SpawnPoint", map, 0, 15);
        return map;
    }

    /// <summary>
    /// A slider child with its max set; its min and start value are left as Slider makes them.
    /// </summary>
    static Slider Slider(string name, GameObject parent, float max)
    {
        var s = Go(name, parent, typeof(Slider)).GetComponent<Slider>();
        s.maxValue = max;
        return s;
    }

    /// <summary>
    /// Builds the menu canvas with its panels and, at root, the News, RankWindow and Armory objects
    /// plus the service objects, which Host.Find reaches by their root names.
    /// </summary>
    static void Menu()
    {
        var ui = Go("MenuUI", null, typeof(Canvas), typeof(AudioSource), typeof(MainMenu));
        var menu = ui.GetComponent<MainMenu>();
        menu.mineON = new Sprite("mine_on");
        menu.mineOFF = new Sprite("mine_off");
        menu.background_logo = new Sprite("background_logo");
        menu.background_nologo = new Sprite("background_nologo");
        menu.tankModelDissabled = new Sprite("tank_model_disabled");
        menu.tankModelNotDissabled = new Sprite("tank_model_enabled");
        ui.GetComponent<AudioSource>().clip = new AudioClip("menu_music");
        Go("Background", ui, typeof(Image)).GetComponent<Image>().sprite = menu.background_logo;
        var menuPanel = Go("MenuPanel", ui, typeof(CanvasGroup));
        var rankButton = Go("RankButton", menuPanel, typeof(Button), typeof(Image));

        var single = Go("SinglePanel", ui, typeof(Animator), typeof(SinglePlayer));
        single.GetComponent<SinglePlayer>().mm = menu;
        Go("Number", single, typeof(Image));
        var colors = Go("Colors", single);
        for (int i = 0; i < 7; i++) Go("Color" + i, colors, typeof(Button), typeof(Image));
        Go("Backgrn", single, typeof(Image));
        Go("Preview", Go("Map", single), typeof(Image));
        Go("Play", single, typeof(Button), typeof(Image));
        Go("MultiPanel", ui, typeof(Animator));
        var online = Go("OnlinePanel", ui, typeof(Animator));
        Go("Backgrn", online, typeof(Image));
        foreach (var b in new[] { "Quick", "Invite", "Achievments" }) Go(b, online, typeof(Button));
        Go("Connecting", online);
        var loading = Go("LoadingPanel", ui, typeof(CanvasGroup));
        // Starts hidden; it holds three mine images.
        loading.GetComponent<CanvasGroup>().alpha = 0;
        for (int i = 0; i < 3; i++) Go("Mine" + i, loading, typeof(Image));

        var options = Go("Options", ui, typeof(Animator), typeof(Options)).GetComponent<Options>();
        options.buttonOn = new Sprite("button_on");
        options.buttonOff = new Sprite("button_off");
        // Volume runs 0 to 100 and music, effects and vibes 0 to 1; each of the last three has a
        // Handle image that Options holds.
        options.volume = Slider("Volume", options.gameObject, 100);
        options.music = Slider("Music", options.gameObject, 1);
        options.effects = Slider("Effects", options.gameObject, 1);
        options.vibes = Slider("Vibes", options.gameObject, 1);
        options.musicHandler = Go("Handle", options.music.gameObject, typeof(Image)).GetComponent<Image>();
        options.effectsHandler = Go("Handle", options.effects.gameObject, typeof(Image)).GetComponent<Image>();
        options.vibesHandler = Go("Handle", options.vibes.gameObject, typeof(Image)).GetComponent<Image>();
        options.togs = new[] { "Easy", "Normal", "Hard" }.Select(n => Go(n, options.gameObject, typeof(Toggle)).GetComponent<Toggle>()).ToArray();
        // The sliders call their handlers on a change, as the scene's inspector wires them.
        options.volume.onValueChanged.AddListener(v => options.VolumeControll());
        options.music.onValueChanged.AddListener(v => options.MusicControll());
        options.effects.onValueChanged.AddListener(v => options.EffectsControll());
        options.vibes.onValueChanged.AddListener(v => options.VibesControll());

        Go("News", null);
        var rank = Go("RankWindow", null, typeof(Canvas), typeof(CanvasGroup), typeof(RankHandler));
        // The rank window starts hidden, with its second panel hidden too and the page text "1 |
        // 2"; its slots are made from the rankSlot prefab.
        rank.GetComponent<CanvasGroup>().alpha = 0;
        var ranks = rank.GetComponent<RankHandler>();
        Go("RankNow", rank, typeof(Image));
        Go("RankAfter", rank, typeof(Image));
        Slider("Exp", rank, 50);
        ranks.slotPrefab = rankSlot;
        ranks.panels = new[] { Go("Panel1", rank, typeof(CanvasGroup)), Go("Panel2", rank, typeof(CanvasGroup)) };
        ranks.panels[1].GetComponent<CanvasGroup>().alpha = 0;
        ranks.rankButton = rankButton.GetComponent<Button>();
        ranks.text = Go("Page", rank, typeof(Text)).GetComponent<Text>();
        ranks.text.text = "1 | 2";
        ranks.locked = new Sprite("rank_locked");
        ranks.newRankPanel = Go("NewRank", rank, typeof(CanvasGroup));
        ranks.newRankPanel.GetComponent<CanvasGroup>().alpha = 0;

        var armory = Go("Armory", null, typeof(Canvas), typeof(Armory));
        // The armory canvas starts disabled; it uses the shared weaponButton prefab and points at
        // the rank window.
        armory.GetComponent<Canvas>().enabled = false;
        armory.GetComponent<Armory>().button = weaponButton;
        armory.GetComponent<Armory>().rankPanel = rank;
        armory.GetComponent<Armory>().locked = new Sprite("weapon_locked");
        Go("Panel", armory);
        var weapon = Go("Weapon", armory, typeof(CanvasGroup));
        Go("CoinText", armory, typeof(Text));
        Go("Coin", armory, typeof(Animator));
        Go("Number", weapon, typeof(Image));
        Go("Text", weapon, typeof(Text));
        foreach (var b in new[] { "Buy", "Left", "Right" }) Go(b, weapon, typeof(Button));
        Go("Usage", weapon, typeof(Image));

        AudioManager();
        Go("FacebookManager", null, typeof(FacebookManager));
        Go("InterstitialAdFB", null, typeof(InterstitialAdFB));
        Go("StartAppBackPlugin", null, typeof(StartAppBackPlugin));
        Go("Analytics", null, typeof(GoogleAnalytics));
    }

    /// <summary>
    /// Gives each public AudioClip field of AudioManager a clip named after the field; Menu and
    /// Battle each call it, so each scene has its own AudioManager.
    /// </summary>
    static void AudioManager()
    {
        var audio = Go("AudioManager", null, typeof(AudioSource), typeof(AudioManager)).GetComponent<AudioManager>();
        foreach (var f in typeof(AudioManager).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
            f.SetValue(audio, new AudioClip(f.Name));
    }

    /// <summary>
    /// The tank choice canvas starts disabled with seven color buttons; the Main canvas builds
    /// player rows from the playerSlot prefab.
    /// </summary>
    static void TankSelect()
    {
        var choose = Go("ChooseTankMenu", null, typeof(Canvas), typeof(TankSelection));
        choose.GetComponent<Canvas>().enabled = false;
        var colors = Go("ColorSelect", choose);
        for (int i = 0; i < 7; i++) Go("Color" + i, colors, typeof(Button), typeof(Image));
        Go("OkButton", choose, typeof(Button));

        var main = Go("Main", null, typeof(Canvas), typeof(PlayerSelection));
        main.GetComponent<PlayerSelection>().playerSlot = playerSlot;
        Go("Panel", main);
        Go("PlayerCount", main, typeof(Image));
        Go("TankCount", main, typeof(Image));
        foreach (var b in new[] { "ButtonOK", "PlayButton", "ButtonCancel", "Left", "Right" }) Go(b, main, typeof(Button));
    }

    /// <summary>
    /// Builds the battle scene: BattleManager with the prefabs from Assets, the hidden main UI,
    /// cameras, menus, summaries and touch controls.
    /// </summary>
    static void Battle()
    {
        var bm = Go("BattleManager", null, typeof(BattleManager)).GetComponent<BattleManager>();
        bm.tankModel = playerTanks;
        bm.enemyTankModel = enemyTank;
        bm.weaponSelectBtn = weaponButton;
        bm.powerUps = crates;
        // Nine levels where power is |40 - 10i|: 40, 30, 20, 10, 0, 10, 20, 30, 40, named l40,
        // l30, l20, l10, r0, r10, r20, r30, r40; i = 4 counts as right.
        bm.windDirection = Enumerable.Range(0, 9).Select(i => new BattleManager.WindLevel
        {
            name = (i < 4 ? "l" : "r") + Math.Abs(40 - 10 * i),
            power = Math.Abs(40 - 10 * i),
            image = windImages[i],
        }).ToList();

        // The whole UI starts at alpha 0; Host.Press checks only blocksRaycasts, so alpha alone
        // does not block a press.
        var ui = Go("MainUI", null, typeof(Canvas), typeof(CanvasGroup));
        ui.GetComponent<CanvasGroup>().alpha = 0;
        Go("Angle", ui, typeof(Text));
        var turn = Go("PlayerTurn", ui, typeof(CanvasGroup));
        turn.GetComponent<CanvasGroup>().alpha = 0;
        Go("Title", turn, typeof(Text));
        Go("Subtitle", turn, typeof(Text));
        Go("QuitGame", ui, typeof(CanvasGroup)).GetComponent<CanvasGroup>().alpha = 0;
        var dc = Go("DcGame", ui, typeof(CanvasGroup));
        dc.GetComponent<CanvasGroup>().alpha = 0;
        Go("OK", dc, typeof(Button));
        Go("Message", dc, typeof(Text));
        Go("WeaponImage", Go("WeaponSelectBtn", ui, typeof(Button), typeof(Image)), typeof(Image));
        var timer = Go("Timer", ui, typeof(Timer));
        timer.GetComponent<Timer>().redTime = new Sprite("time_red");
        timer.GetComponent<Timer>().greenTime = new Sprite("time_green");
        foreach (var d in new[] { "digit1", "digit2", "timerBackground" }) Go(d, timer, typeof(Image));
        Go("Wind", ui, typeof(Image));
        var full = Go("full", Go("powerBackground", ui, typeof(Image)));
        // Eight power bars, of which only bar0 starts enabled.
        for (int i = 0; i < 8; i++) Go("bar" + i, full, typeof(Image)).GetComponent<Image>().enabled = i == 0;

        // Tagged "MainCamera" and placed at z = -10, behind the 2D plane; a SubCamera sits at the
        // same point.
        var camera = Go("MainCamera", null, 0, 0, typeof(Camera), typeof(FollowCamera), typeof(AudioListener));
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        camera.GetComponent<FollowCamera>().Margin = new Vector2(1, 1);
        camera.GetComponent<FollowCamera>().Smoothing = new Vector2(3, 3);
        Go("SubCamera", null, 0, 0, typeof(Camera), typeof(AudioListener), typeof(SubCamera)).transform.position = new Vector3(0, 0, -10);

        var select = Go("WeaponSelectMenu", null, typeof(Canvas), typeof(WeaponButton));
        select.GetComponent<Canvas>().enabled = false;
        Go("Panel", select);
        Go("PauseMenu", null, typeof(Canvas)).GetComponent<Canvas>().enabled = false;
        // Victory and Defeat canvases start disabled; their four texts are tagged "txt", and
        // Victory alone gets three "Star" objects whose fill images start off.
        foreach (var summary in new[] { "Victory", "Defeat" })
        {
            var s = Go(summary, null, typeof(Canvas));
            s.GetComponent<Canvas>().enabled = false;
            Go("Title", s, typeof(Text)).GetComponent<Text>().text = summary;
            foreach (var txt in new[] { "accTxt", "defTxt", "lostTxt", "coinTxt" }) Go(txt, s, typeof(Text)).tag = "txt";
            if (summary == "Victory")
                for (int i = 0; i < 3; i++)
                {
                    var star = Go("Star" + i, s);
                    star.tag = "Star";
                    Go("fill", star, typeof(Image)).GetComponent<Image>().enabled = false;
                }
        }
        var arrows = Go("ArrowsController", null, typeof(ArrowsController)).GetComponent<ArrowsController>();
        // Each button pairs an ArrowsController method for finger down with one for finger up.
        var controls = new (string name, Action down, Action up)[]
        {
            ("LeftBtn", arrows.moveLeftON, arrows.moveLeftOFF), ("RightBtn", arrows.moveRightON, arrows.moveRightOFF),
            ("UpBtn", arrows.moveUpON, arrows.moveUpOFF), ("DownBtn", arrows.moveDownON, arrows.moveDownOFF),
            ("ShotBtn", arrows.shotON, arrows.shotOFF),
        };
        foreach (var (name, down, up) in controls)
        {
            var control = Go(name, ui, typeof(Image), typeof(Button), typeof(EventTrigger));
            control.tag = "Controller";
            var trigger = control.GetComponent<EventTrigger>();
            // PointerDown runs the down action and PointerUp the up action, so Host.Press and
            // Host.Release drive these buttons; each listener captures its own action from its
            // loop pass.
            foreach (var (id, action) in new[] { (EventTriggerType.PointerDown, down), (EventTriggerType.PointerUp, up) })
            {
                var entry = new EventTrigger.Entry { eventID = id };
                entry.callback.AddListener(data => action());
                trigger.triggers.Add(entry);
            }
        }
        AudioManager();
        // Host.Press and Host.Release pass EventSystem.current into their pointer events, and of
        // the scenes built here only the battle scene adds an EventSystem object.
        Go("EventSystem", null, typeof(EventSystem));
        Go("Team", null, typeof(Text));
    }
}
