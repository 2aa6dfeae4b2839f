using UnityEngine;

/// <summary>
/// The floor under the paddle hands the balls and bonuses that fall on it to GameManager.
/// </summary>
public class FloorScript : MonoBehaviour
{
    void OnCollisionEnter2D(Collision2D col)
    {
        GameManager.Instance.FloorCollider(col.gameObject);
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        GameManager.Instance.FloorCollider(col.gameObject);
    }
}
