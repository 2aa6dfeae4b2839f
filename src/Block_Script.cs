using UnityEngine;

/// <summary>
/// One brick. Gold, silver and bronze step down a kind on each hit; GameManager destroys a plain
/// brick, and a block brick is never hit down.
/// </summary>
public class Block_Script : MonoBehaviour
{
    // The order is the order of EditorBricks.bricks, one sprite per kind.
    public enum TypeBrick
    {
        block,
        gold,
        silver,
        bronze,
        plain
    }

    public TypeBrick CurrentType;

    void Start()
    {
        ShowType();
    }

    public void HitMe()
    {
        CurrentType++;
        ShowType();
    }

    void ShowType()
    {
        GetComponent<SpriteRenderer>().sprite = EditorBricks.Instance.bricks[(int)CurrentType];
    }
}
