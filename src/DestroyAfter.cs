using UnityEngine;

public class DestroyAfter : MonoBehaviour
{

    public float after = 5f;

    // Use this for initialization
    void Start ()
    {
        // Removes this object a number of seconds after it starts.
        Destroy(gameObject, after);
    }
	
	// Update is called once per frame
	void Update ()
    {

    }
}
