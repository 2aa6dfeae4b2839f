using UnityEngine;

/// <summary>
/// The paddle hands the balls and bonuses that touch it to GameManager.
/// </summary>
public class PaddleScript : MonoBehaviour
{
    void OnCollisionEnter2D(Collision2D col)
    {
        GameManager.Instance.PaddleCollider(col.gameObject);
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        GameManager.Instance.PaddleCollider(col.gameObject);
    }
}
