/*
 * Creates the GameManager and SoundManager prefabs on wake, each only if its static instance is
 * unset.
 */
using UnityEngine;

public class Loader : MonoBehaviour
{
    public GameObject gameManager;
    public GameObject soundManager;

    void Awake()
    {
        if (GameManager.S == null)
        {
            Instantiate(gameManager);

        }

        if (SoundManager.S == null)
        {
            Instantiate(soundManager);
        }

    }


}
