using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager S = null;

    void Awake()
    {
        // Check if instance already exists
        if (S == null)
        {
            //set instance to this
            S = this;
        }
        //If instance already exists and it's not this:
        else if (S != this)
        {
            //Then destroy this. This enforces our singleton pattern, meaning there can only ever be one instance of a SoundManager.
            Destroy(gameObject);
        }

        //Sets this to not be destroyed when reloading scene
        DontDestroyOnLoad(gameObject);
    }
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
