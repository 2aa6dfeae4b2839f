/*
 * Floating score popup that, only while the game is Playing, Won or Lose, rises and fades a little
 * each frame and then destroys itself.
 */
using UnityEngine;



public class TextScoreScript : MonoBehaviour
{
    Vector3 targetPos;
    void Start()
    {
        transform.position = new Vector3(transform.position.x,transform.position.y + 0.2f,transform.position.z);
        targetPos = transform.position;
        targetPos.y += 1.5f;
    }

    void Update()
    {
        if(GameManager.Instance.CurrentGameState ==GameManager.GameState.Playing || GameManager.Instance.CurrentGameState == GameManager.GameState.Won ||
            GameManager.Instance.CurrentGameState == GameManager.GameState.Lose)
        {
            transform.position = Vector3.MoveTowards(transform.position, targetPos, 0.004f);
            Color tmpColor = GetComponent<TextMesh>().color;
            tmpColor.a -= 0.01f;
            GetComponent<TextMesh>().color = tmpColor;

            // At alpha 1 the fade ends after 100 frames, while the text has risen only 0.4 of its
            // 1.5 units, so fading usually ends it first.
            if (transform.position == targetPos || tmpColor.a<=0)
            {
                Destroy(gameObject);
            }
        }

    }
}
