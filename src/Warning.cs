using UnityEngine;

public class Warning : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
        // Warnings remove themselves after 5 seconds.
        Invoke("DestroySelf", 5.0f);
	}
	
    public void DestroySelf()
    {
        Destroy(gameObject);
    }

	// Update is called once per frame
	void Update () {
		
	}
}
