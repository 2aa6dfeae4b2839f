using UnityEngine;

/// <summary>
/// The ball. Its first child is the fire shown while it is a fireball. It hands every brick it
/// touches to GameManager, solid ones by collision and trigger ones (fireball) by trigger.
/// </summary>
public class BallScript : MonoBehaviour
{
    public bool isFireBall;
    public float speed = 5f;

    public void SetFireBall(bool fire)
    {
        isFireBall = fire;
        transform.GetChild(0).gameObject.SetActive(fire);
    }

    public void StartBall()
    {
        GetComponent<Rigidbody2D>().velocity = new Vector2(0, speed);
    }

    public void MoveFireBehindBall()
    {
        Transform fire = transform.GetChild(0);
        fire.position = new Vector3(transform.position.x, transform.position.y, transform.position.z + 1);
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        GameManager.Instance.BallCollider(col.gameObject);
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        GameManager.Instance.BallCollider(col.gameObject);
    }
}
