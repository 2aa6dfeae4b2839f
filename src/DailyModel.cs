using UnityEngine;

/// <summary>
/// One day of the daily bonus: its PlayerPrefs key and the gold it gives. The claimed mark is shown
/// once the day is used.
/// </summary>
public class DailyModel : MonoBehaviour
{
    public string Name;
    public int GoldAmount;

    [SerializeField]
    GameObject _claimed;

    public void SetUsed(bool used, string name)
    {
        Name = name;
        _claimed.SetActive(used);
    }
}
