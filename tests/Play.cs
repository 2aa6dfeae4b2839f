using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test boots the game on the map with the start's own scenes, plays the start's commands and
/// checks what the player sees or what is stored; no script may throw on the way.
/// </summary>
public abstract class Play : IDisposable
{
    protected Play()
    {
        PlayerPrefs.DeleteAll();
        Advertisement.Loaded = true;
        Advertisement.Outcome = ShowResult.Finished;
        UnityPurchasing.Pays = false;
        PlayerLoop.Errors.Clear();
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scenes.Boot();
    }

    public void Dispose() => Assert.Empty(PlayerLoop.Errors);

    protected static void Do(params string[] commands)
    {
        foreach (string command in commands)
            Commands.Do(command);
    }

    /// <summary>What the start's show prints after the label.</summary>
    protected static string Seen(string label) =>
        Commands.Show().Split('\n').First(line => line.StartsWith(label + ":")).Substring(label.Length + 1).Trim();

    protected static int Stored(string key) => PlayerPrefs.GetInt(key);

    /// <summary>What the game logs while the commands run.</summary>
    protected static string Log(params string[] commands)
    {
        var log = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(log);
        Do(commands);
        Console.SetOut(console);
        return log.ToString();
    }

    /// <summary>The game scene of that level, with these values stored first.</summary>
    protected static void Level(int number, params string[] stored)
    {
        PlayerPrefs.SetInt("CurrentLevel", number);
        foreach (string key in stored)
            PlayerPrefs.SetInt(key, 1);
        Do("load Game");
    }

    /// <summary>The ball hits the first brick that is not a block until none is left.</summary>
    protected static void ClearBricks()
    {
        for (int hits = 0; hits < 50 && GameManager.Instance.bricksNumber > 0; hits++)
            Do("hit " + Array.FindIndex(GameObject.FindGameObjectsWithTag("Brick"),
                brick => brick.GetComponent<Block_Script>().CurrentType != Block_Script.TypeBrick.block));
    }

    /// <summary>A bonus of the level falls in the scene, as a brick drops it.</summary>
    protected static void Drop(Func<GameManager, GameObject> bonus) =>
        UnityEngine.Object.Instantiate(bonus(GameManager.Instance), new Vector3(0, 0, 0), Quaternion.identity);
}
