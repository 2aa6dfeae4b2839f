// The engine's part of the start: builds the game's two scenes, "Map" and "Game", from their
// objects and fields, as the engine would from the scene files. Art and sound are blank
// placeholders named after the field that holds them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Read once, on first use of Scenes, from Levels.txt beside the program; a missing file fails
    /// that first use.
    /// </summary>
    public static readonly string LevelsText = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Levels.txt"));
    /// <summary>
    /// Windows line ends are removed, then blocks are split at blank lines as
    /// LevelsManager.ReadLevel splits them, so the count equals the highest level number it can
    /// read; "A\n\nB\n" gives 2.
    /// </summary>
    public static readonly int LevelCount = LevelsText.Replace("\r", "").Split("\n\n", StringSplitOptions.RemoveEmptyEntries).Length;

    /// <summary>A fresh run: the objects kept across scenes, made once, then the map.</summary>
    public static void Boot()
    {
        // The loop is reset before the scene builders are registered under the names that level
        // loads use.
        PlayerLoop.Reset();
        PlayerLoop.Scenes["Map"] = Map;
        PlayerLoop.Scenes["Game"] = Game;
        Application.platform = RuntimePlatform.Android;
        // Prices must be registered before the map is built, because the map makes one price label
        // for each id listed here.
        foreach (var (id, price) in new[] { ("12_gold", 0.99m), ("35_gold", 1.99m), ("80_gold", 3.99m), ("200_gold", 7.99m), ("600_gold", 19.99m), ("starter", 2.99m) })
            UnityPurchasing.PriceList[id] = (price, "USD");
        new GameObject("UnityAds").AddComponent<UnityAds>();
        var iap = new GameObject("UnityIAP");
        iap.AddComponent<UnityIAP>();
        // Only the IAP object is marked to outlive scene loads here; SoundManager marks itself in
        // its Awake.
        UnityEngine.Object.DontDestroyOnLoad(iap);
        // AddComponent already ran Awake, and Fill then gives the unset clip and source fields
        // blank values before Start uses _music.
        Fill(new GameObject("SoundManager").AddComponent<SoundManager>());
        // Cleared before the first load, so Closed holds only objects built in this run.
        Closed.Clear();
        // Loading through Do also runs the frames, so the map is built when Boot returns.
        Commands.Do("load Map");
    }

    public static void Map()
    {
        var map = new GameObject("Map_Manager").AddComponent<Map_Manager>();
        map.levelsCount = LevelCount;
        map.levelPrefab = new GameObject("LevelButton");
        map.levelPrefab.AddComponent<Image>();
        map.levelPrefab.AddComponent<Button>();
        Child(map.levelPrefab, "number").AddComponent<Text>();
        Fill(map.levelPrefab.AddComponent<Level>());
        // The button template is taken out of the scene; Map_Manager.Start copies it once per
        // level.
        PlayerLoop.Prefab(map.levelPrefab);
        Fill(map);

        var daily = new GameObject("DailyBonus").AddComponent<DailyBonus>();
        GameObject panel = Popup(daily, "_dailyBonus", "_watchVideoButton");
        // Day 1 gives 2 gold and day 7 gives 10.
        int[] gold = { 2, 3, 4, 5, 6, 8, 10 };
        // Each day is a child Day1 to Day7 of the bonus panel, with its own closed claimed mark.
        Set(daily, "_days", Enumerable.Range(1, gold.Length).Select(day =>
        {
            var model = Child(panel, "Day" + day).AddComponent<DailyModel>();
            model.Name = "day" + day;
            model.GoldAmount = gold[day - 1];
            Popup(model, "_claimed");
            return model;
        }).ToList());
        // Filled after the popup and the days, so only the fields still unset get blanks.
        Fill(daily);

        var iap = new GameObject("IAPManager").AddComponent<IAPManager>();
        GameObject store = Popup(iap, "_IapStore");
        foreach (string boost in new[] { "FireballButton", "PaddleButton", "LimitsButton" })
            Close(Child(new GameObject(boost), "selected"));
        foreach (string id in UnityPurchasing.PriceList.Keys)
        {
            var label = Child(store, "price " + id);
            label.AddComponent<Text>();
            label.AddComponent<IAPPrice_Btn>().PriceName = id;
        }
    }

    public static void Game()
    {
        var game = new GameObject("GameManager").AddComponent<GameManager>();
        game.maxLevel = LevelCount;
        game.paddle = Body("Paddle", false);
        game.paddle.AddComponent<PaddleScript>();
        game.paddle.transform.position = new Vector3(0, -4, 0);
        // This scale is what Show prints as the paddle's size, 1.1 x 0.2 at the start.
        game.paddle.transform.localScale = new Vector3(1.1f, 0.2f, 1);
        Body("Floor", false).AddComponent<FloorScript>();
        game.ballInstance = Body("Ball", false);
        // Kinematic, so Show reports the ball as still until a script changes it.
        game.ballInstance.AddComponent<Rigidbody2D>().isKinematic = true;
        game.ballInstance.AddComponent<BallScript>();
        // The fire must stay the ball's first child, because BallScript finds it with GetChild(0).
        Child(game.ballInstance, "fire").SetActive(false);
        PlayerLoop.Prefab(game.ballInstance);
        game.BStar = Bonus("Star");
        game.BSuperStar = Bonus("SuperStar");
        game.BFireball = Bonus("FireBall");
        game.BScale = Bonus("LargePaddle");
        game.BSrink = Bonus("SmallPaddle");
        game.BLive = Bonus("Live");
        game.ScoreAnimation = new GameObject("ScoreAnimation");
        game.ScoreAnimation.AddComponent<TextMesh>();
        game.ScoreAnimation.AddComponent<TextScoreScript>();
        PlayerLoop.Prefab(game.ScoreAnimation);

        var levels = new GameObject("LevelsManager").AddComponent<LevelsManager>();
        levels.levelsData = new TextAsset(LevelsText);
        levels.brickPrefab = Body("Brick", false);
        levels.brickPrefab.AddComponent<SpriteRenderer>();
        levels.brickPrefab.AddComponent<Block_Script>();
        PlayerLoop.Prefab(levels.brickPrefab);
        new GameObject("EditorBricks").AddComponent<EditorBricks>().bricks =
            Enum.GetNames(typeof(Block_Script.TypeBrick)).Select(kind => new Sprite { name = kind }).ToArray();

        var ui = new GameObject("UiManager").AddComponent<UiManager>();
        Popup(ui, "_winCanvas", "_winStar1", "_winStar2", "_winStar3", "_winScore");
        Popup(ui, "_loseCanvas", "_levelTextLose", "_loseScore", "_loseTarget", "_loseBricks", "_rewardButton");
        Popup(ui, "_rewardCanvas", "_rewardSuccsess", "_rewardUnSuccsess", "_againButton");
        Popup(ui, "_pauseCanvas");
        Popup(ui, "_iapStore");
        Popup(ui, "_rateUsCanvas");
        // Runs after the popups, so fields the popups have set keep their objects.
        Fill(ui);
        foreach (string shut in new[] { "_star1", "_star2", "_star3", "_winStar1", "_winStar2", "_winStar3", "_rewardSuccsess", "_rewardUnSuccsess" })
            Close(Field(ui, shut).GetValue(ui) is Image star ? star.gameObject : (GameObject)Field(ui, shut).GetValue(ui));
    }

    /// <summary>What the scenes build closed: popups, marks and stars, that the scripts open.</summary>
    public static readonly List<GameObject> Closed = new List<GameObject>();

    static GameObject Close(GameObject shut)
    {
        shut.SetActive(false);
        // Recording it lets Show report the objects that scripts have opened since.
        Closed.Add(shut);
        return shut;
    }

    static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        // Parenting goes through the Transform setter, which adds the child to the parent's list,
        // so the child's activeInHierarchy follows the parent.
        child.transform.parent = parent.transform;
        return child;
    }

    // An object with a collider, tagged with its name.
    static GameObject Body(string tag, bool trigger)
    {
        var body = new GameObject(tag) { tag = tag };
        body.AddComponent<BoxCollider2D>().isTrigger = trigger;
        return body;
    }

    // A falling bonus: it passes through, and leaves after DestroyAfter's delay if nothing catches it.
    static GameObject Bonus(string tag)
    {
        var bonus = Body(tag, true);
        bonus.AddComponent<DestroyAfter>();
        // Bonuses are templates kept out of the scene, to be copied when one is dropped.
        return PlayerLoop.Prefab(bonus);
    }

    static FieldInfo Field(Component script, string name) =>
        script.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

    static void Set(Component script, string name, object value) => Field(script, name).SetValue(script, value);

    /// <summary>A closed popup with its Animator, and the named fields as blank objects inside it.</summary>
    static GameObject Popup(Component script, string name, params string[] inside)
    {
        // The popup's object is named without the leading underscore, so "_winCanvas" becomes
        // "winCanvas".
        GameObject popup = Close(Child(script.gameObject, name.TrimStart('_')));
        popup.AddComponent<Animator>();
        Set(script, name, popup);
        foreach (string field in inside)
            Set(script, field, Blank(Field(script, field).FieldType, field, popup));
        return popup;
    }

    /// <summary>Gives every unset object, component, sprite or sound field that the scene sets (public or
    /// SerializeField) a blank one named after the field.</summary>
    static void Fill(Component script)
    {
        // Fields inherited from base classes are skipped through DeclaredOnly, and a field that
        // already holds a reference is left as it is.
        foreach (var field in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && typeof(UnityEngine.Object).IsAssignableFrom(field.FieldType) && field.GetValue(script) == null)
                field.SetValue(script, Blank(field.FieldType, field.Name, script.gameObject));
    }

    static object Blank(Type type, string field, GameObject parent)
    {
        string name = field.TrimStart('_');
        // Sprites and sounds are assets, so they are created directly rather than as objects in
        // the scene.
        if (type == typeof(Sprite) || type == typeof(AudioClip))
        {
            var asset = (UnityEngine.Object)Activator.CreateInstance(type);
            asset.name = name;
            return asset;
        }
        GameObject blank = Child(parent, name);
        if (type == typeof(GameObject))
            return blank;
        if (type == typeof(Button))
            blank.AddComponent<Image>();
        // Any other component type is added to the new child through a generic AddComponent built
        // for that type.
        return typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type).Invoke(blank, null);
    }
}
