using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The map of levels. It places one Level button per level, and a click on an unlocked one plays
/// that level. The sprites are the ones Level.SetLevel draws with.
/// </summary>
public class Map_Manager : MonoBehaviour
{
    public static Map_Manager Instance { get; set; }

    public Sprite levelUnlock;
    public Sprite lockLevel;
    public Sprite star;
    public Sprite starempty;

    public GameObject levelPrefab;
    public int levelsCount;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // Level 1 is open from the first launch.
        if (PlayerPrefs.GetInt("1") == 0)
            PlayerPrefs.SetInt("1", 1);

        for (int i = 1; i <= levelsCount; i++)
        {
            GameObject button = Instantiate(levelPrefab, new Vector3(0, -i, 0), Quaternion.identity);
            // Every button starts locked, then shows what is stored for its level.
            button.GetComponent<Level>().LockLevel(lockLevel);
            button.GetComponent<Level>().SetLevel(i);
            int number = i;
            button.GetComponent<Button>().onClick.AddListener(() => PlayLevel(number));
        }
    }

    void PlayLevel(int number)
    {
        PlayerPrefs.SetInt("CurrentLevel", number);
        Application.LoadLevel("Game");
    }
}
