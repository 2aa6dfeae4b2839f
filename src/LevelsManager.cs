using System;
using UnityEngine;

/// <summary>
/// Builds the level that GameManager asks for from the levels data and holds its limit and star
/// targets. Instance is set in Awake, so it exists when GameManager.Start runs.
/// </summary>
public class LevelsManager : MonoBehaviour
{
    public static LevelsManager Instance { get; set; }

    // A level a block, blocks apart by an empty line. The first line holds the paddle-hit limit and
    // the three star targets, then each line is a row of bricks, one character a brick: '.' none,
    // 'x' block, 'g' gold, 's' silver, 'b' bronze, 'p' plain.
    public TextAsset levelsData;
    public GameObject brickPrefab;

    public bool isReady;
    public int LevelNumber;
    public int LimitLevel;
    public int SumBricks;
    public int TargetStar1;
    public int TargetStar2;
    public int TargetStar3;

    void Awake()
    {
        Instance = this;
    }

    public void GetLevel(int number)
    {
        LevelNumber = number;
        string[] rows = ReadLevel(number);
        string[] head = rows[0].Split(' ');
        LimitLevel = int.Parse(head[0]);
        TargetStar1 = int.Parse(head[1]);
        TargetStar2 = int.Parse(head[2]);
        TargetStar3 = int.Parse(head[3]);

        // Block bricks are not counted: GameManager wins when this count reaches 0.
        SumBricks = 0;
        for (int row = 1; row < rows.Length; row++)
        {
            for (int column = 0; column < rows[row].Length; column++)
            {
                int kind = "xgsbp".IndexOf(rows[row][column]);
                if (kind < 0)
                    continue;
                GameObject brick = Instantiate(brickPrefab, new Vector3(-2.4f + column * 0.8f, 4.4f - row * 0.4f, 0), Quaternion.identity);
                brick.GetComponent<Block_Script>().CurrentType = (Block_Script.TypeBrick)kind;
                if (brick.GetComponent<Block_Script>().CurrentType != Block_Script.TypeBrick.block)
                    SumBricks++;
            }
        }
        isReady = true;
    }

    /// <summary>
    /// How many of the three targets the score has reached, counted as the win popup counts them.
    /// </summary>
    public int GetStarsLevel()
    {
        int stars = 0;
        foreach (int target in new[] { TargetStar1, TargetStar2, TargetStar3 })
        {
            if (GameManager.Instance.Score >= target)
                stars++;
        }
        return stars;
    }

    /// <summary>
    /// The first-star target of a level, read without building it.
    /// </summary>
    public int GetDataLevel(int number)
    {
        return int.Parse(ReadLevel(number)[0].Split(' ')[1]);
    }

    string[] ReadLevel(int number)
    {
        string[] levels = levelsData.text.Replace("\r", "").Split(new[] { "\n\n" }, StringSplitOptions.RemoveEmptyEntries);
        return levels[number - 1].Trim().Split('\n');
    }
}
