using UnityEngine;

public class TrainMovement : MonoBehaviour {
    /// <summary>
    /// Applied once as a single force at start, not continuous thrust.
    /// </summary>
    public float speed = 50f;

    // Use this for initialization
    void Start()
    {
        Rigidbody2D rigBody = GetComponent<Rigidbody2D>();
        rigBody.AddForce(new Vector2(speed, 0f));
    }

    // Update is called once per frame
    void Update()
    {

    }
}
