using UnityEngine;

public class TrainCar : MonoBehaviour
{
    /// <summary>
    /// Index from left to right, set by TrainData when the car is created.
    /// </summary>
    public int trainNum;                                  // The index of this car in the train
    public GameObject train;
    public Sprite[] wallSprites;
    private int curWallSprite;

    private SpriteRenderer wallUpSR;

    public bool isDestroyed;

    public GameObject warningGameObject;

	public void Initialize(int trainNum)
    {
        this.trainNum = trainNum;
    }

    void Awake()
    {
        // Cars are parented straight to the train root, which TrainVitalMachinery reaches through
        // this field.
        train = transform.parent.gameObject;
    }

    // Use this for initialization
    void Start() 
    {
        isDestroyed = false;
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void DestroyCar()
    {
        isDestroyed = true;
    }
}
