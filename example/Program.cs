// The start: boots the game on the map and plays the commands read from standard input, one a
// line, running a frame after each, as the engine would between a player's inputs.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Boot runs before any input, so the map scene and the objects kept across scenes exist for
    /// the first command; the loop ends when standard input is exhausted.
    /// </summary>
    public static void Main()
    {
        Scenes.Boot();
        for (string line; (line = Console.ReadLine()) != null;)
        {
            // Each command is echoed before its output, so a transcript pairs every result with
            // the line that caused it.
            Console.WriteLine("> " + line);
            Commands.Do(line);
        }
    }
}

public static class Commands
{
    /// <summary>
    /// Show lists active objects whose tag is in this set; they are the tags that Scenes.Bonus
    /// gives the bonus objects.
    /// </summary>
    static readonly string[] BonusTags = { "Star", "SuperStar", "FireBall", "LargePaddle", "SmallPaddle", "Live" };

    /// <summary>
    /// space | tap | wait S | hit N | paddle TAG | floor TAG | click Component.Method [arg] |
    /// click level N | seed N | load NAME | show. Blank lines and lines from # on are skipped.
    /// </summary>
    public static void Do(string line)
    {
        // Text from the first '#' is dropped before splitting on spaces, with empty pieces
        // removed, so "hit  3 # note" gives ["hit", "3"]; an empty result returns without running
        // a frame.
        string[] w = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0)
            return;
        switch (w[0])
        {
            case "space":
                Input.Press(KeyCode.Space);
                break;
            case "tap":
                // Began holds for one frame and Ended is set before the frame that every command
                // runs at the end.
                Input.SetTouch(TouchPhase.Began);
                PlayerLoop.Frame();
                Input.SetTouch(TouchPhase.Ended);
                break;
            case "wait":
                PlayerLoop.Run(float.Parse(w[1]));
                // Returns instead of breaking, so no extra frame follows the time that Run has
                // already advanced.
                return;
            case "hit":
                // N indexes the same array that Show numbers as "bricks:"; an index past the end
                // gives null through ElementAtOrDefault and prints "nothing there to touch".
                Touch(GameObject.FindGameObjectWithTag("Ball"), Bricks().ElementAtOrDefault(int.Parse(w[1])));
                break;
            case "paddle":
            case "floor":
                // The object tagged with the argument touches the paddle or the floor; for example
                // "floor Ball" makes the ball touch the floor.
                Touch(GameObject.FindGameObjectWithTag(w[1]), GameObject.FindGameObjectWithTag(w[0] == "paddle" ? "Paddle" : "Floor"));
                break;
            case "click":
                Click(w[1], w.ElementAtOrDefault(2));
                break;
            case "seed":
                UnityEngine.Random.InitState(int.Parse(w[1]));
                break;
            case "load":
                Application.LoadLevel(w[1]);
                break;
            case "show":
                Console.WriteLine(Show());
                break;
            default:
                // An unknown command returns before the frame, so it changes nothing.
                Console.WriteLine("unknown command: " + line);
                return;
        }
        // Every command that reaches here runs at least one frame, "show" included, after its
        // output is printed.
        if (PlayerLoop.Frame())
            PlayerLoop.Frame(); // the scene loaded at the end of that frame starts
    }

    /// <summary>
    /// Only active bricks are found, so indexes refer to what is currently in play.
    /// </summary>
    static GameObject[] Bricks() => GameObject.FindGameObjectsWithTag("Brick");

    static void Touch(GameObject a, GameObject b)
    {
        // The engine's == counts a destroyed object as null, so a brick destroyed earlier is
        // refused here too.
        if (a == null || b == null)
            Console.WriteLine("nothing there to touch");
        else
            PlayerLoop.Touch(a, b);
    }

    // A button's click: the map's level button through its onClick, which the engine sends only
    // while the Button is enabled and interactable, else the public method of the scene's script.
    static void Click(string target, string arg)
    {
        if (target == "level")
        {
            // The first Level whose number equals the argument; First throws when no level button
            // has that number.
            var button = PlayerLoop.Objects.Select(o => o.GetComponent<Level>()).First(l => l != null && l.LevelNumber == int.Parse(arg)).GetComponent<Button>();
            // A disabled or non-interactable button is skipped silently, as the engine would
            // ignore the click.
            if (button.enabled && button.interactable)
                PlayerLoop.Guard(button.onClick.Invoke);
            return;
        }
        string[] parts = target.Split('.');
        // The type is looked up in the game's assembly, and GetComponent<T> is built for it by
        // reflection.
        Type type = typeof(GameManager).Assembly.GetType(parts[0]);
        var get = typeof(GameObject).GetMethod("GetComponent").MakeGenericMethod(type);
        // The first active object carrying that component receives the call.
        object script = PlayerLoop.Objects.Where(o => o.activeInHierarchy).Select(o => get.Invoke(o, null)).First(c => c != null);
        var method = type.GetMethod(parts[1]);
        // A GameObject parameter gets the object named by the argument; any other type is
        // converted from the text, so "3" becomes 3 for an int; a method without parameters gets
        // an empty array.
        object[] args = method.GetParameters().Select(p => p.ParameterType == typeof(GameObject)
            ? PlayerLoop.Objects.First(o => o.name == arg) : Convert.ChangeType(arg, p.ParameterType)).ToArray();
        PlayerLoop.Guard(() => method.Invoke(script, args));
    }

    /// <summary>What a player sees of the scene, and what is stored.</summary>
    public static string Show()
    {
        var lines = new List<string> { "scene: " + PlayerLoop.Scene };
        var shown = PlayerLoop.Objects.Where(o => o.activeInHierarchy).ToList();
        // The game scene shows play state; any other scene is treated as the map and lists its
        // level buttons.
        if (PlayerLoop.Scene == "Game")
        {
            var game = GameManager.Instance;
            lines.Add($"state: {game.CurrentGameState}  score: {game.Score}  limit: {LevelsManager.Instance.LimitLevel}  bricks left: {game.bricksNumber}/{game.startBricks}");
            // Each brick shows as index:kind, with "(trigger)" when its collider lets the ball
            // pass.
            lines.Add("bricks: " + string.Join(" ", Bricks().Select((b, i) =>
                $"{i}:{b.GetComponent<Block_Script>().CurrentType}{(b.GetComponent<BoxCollider2D>().isTrigger ? "(trigger)" : "")}")));
            // A ball parented to something counts as on the paddle; otherwise a kinematic body is
            // still and any other is moving.
            lines.Add("balls: " + string.Join(", ", GameObject.FindGameObjectsWithTag("Ball").Select(b =>
                (b.transform.parent != null ? "on the paddle" : b.GetComponent<Rigidbody2D>().isKinematic ? "still" : "moving")
                + (b.GetComponent<BallScript>().isFireBall ? " on fire" : ""))));
            lines.Add($"paddle: {game.paddle.transform.localScale.x} x {game.paddle.transform.localScale.y}");
            lines.Add("bonuses: " + string.Join(" ", shown.Where(o => BonusTags.Contains(o.tag)).Select(o => o.tag)));
            lines.Add("floating: " + string.Join(" ", shown.Select(o => o.GetComponent<TextMesh>()).Where(t => t != null).Select(t => t.text)));
        }
        else
        {
            // For example "2:levelUnlock**" is level 2 drawn with the levelUnlock sprite,
            // clickable, with two stars shown.
            lines.Add("levels: " + string.Join("  ", shown.Select(o => o.GetComponent<Level>()).Where(l => l != null).Select(l =>
                $"{l.LevelNumber}:{l.GetComponent<Image>().sprite.name}{(l.GetComponent<Button>().enabled ? "" : "(no click)")}"
                + new string('*', new[] { l.star1, l.star2, l.star3 }.Count(s => s.gameObject.activeSelf)))));
        }
        // Texts named "number" are skipped; those are the labels inside the level buttons.
        lines.Add("texts: " + string.Join("  ", shown.Select(o => o.GetComponent<Text>()).Where(t => t != null && t.gameObject.name != "number").Select(t => $"{t.gameObject.name}={t.text}")));
        lines.Add("buttons: " + string.Join("  ", shown.Select(o => o.GetComponent<Button>()).Where(b => b != null && b.GetComponent<Level>() == null).Select(b =>
            b.gameObject.name + (b.image.sprite != null ? ":" + b.image.sprite.name : "") + (b.interactable ? "" : "(off)"))));
        // The implicit bool check skips destroyed objects, so this lists only the closed objects
        // that scripts have since opened, written as parent.child.
        lines.Add("open: " + string.Join(" ", Scenes.Closed.Where(o => o && o.activeInHierarchy).Select(o => o.transform.parent.gameObject.name + "." + o.name)));
        // "sound" and "music" are the objects Fill makes for SoundManager's _sound and _music
        // fields; a clip that was never played prints as empty.
        lines.Add("last sound: " + PlayerLoop.Objects.First(o => o.name == "sound").GetComponent<AudioSource>().clip?.name);
        lines.Add("music muted: " + PlayerLoop.Objects.First(o => o.name == "music").GetComponent<AudioSource>().mute);
        lines.Add("stored: " + string.Join(" ", PlayerPrefs.All.Select(p => $"{p.Key}={p.Value}")));
        return string.Join("\n", lines);
    }
}
