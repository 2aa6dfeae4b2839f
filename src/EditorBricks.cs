/*
 * Keeps the first started instance in a static Instance property so other code can reach its brick
 * sprites.
 */
using UnityEngine;

public class EditorBricks : MonoBehaviour 
{
    public Sprite[] bricks;

    public static EditorBricks Instance { get; set; }

    void Start()
    {
        if(Instance != null)
        {
            return;
        }

        Instance = this;
    }


    void Update()
    {
       
    }
}
