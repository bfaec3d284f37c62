/*
 * Builds one train at Start: a row of car prefabs centred on this object, a conductorPrefab
 * instance and an optional shield on the end cars, and players with controller ids and materials.
 * The top train is then turned 180 degrees. Afterwards it tracks total health for a fill bar,
 * pulsing the bar's scale once health falls to 10 or less. It ends the game through GameManager
 * once every car reports destroyed. The weaponsNum setter locks or unlocks the child terminals as
 * the weapon count moves between 3 and 4.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class TrainData : MonoBehaviour 
{
    public int trainCarNumStart = 5;
    public int playersNum = 1;
    public bool isTopCar = true;

    /// <summary>
    /// Reacts only to exact values: reaching 4 dims every empty child terminal, and reaching 3
    /// re-enables them all. Any other value changes only the count.
    /// </summary>
    public int weaponsNum
    {
        get {
            return _weaponsNum;
        }
        set {
            _weaponsNum = value;
            if (_weaponsNum == 4)
            {
                TerminalData[] termArray = GetComponentsInChildren<TerminalData>();
                foreach (TerminalData t in termArray)
                {
                    t.setActiveStatus(true);
                }
            }
            if (_weaponsNum == 3)
            {
                TerminalData[] termArray = GetComponentsInChildren<TerminalData>();
                foreach (TerminalData t in termArray)
                {
                    t.setActiveStatus(false);
                }
            }
        }
    }

    public List<GameObject> trainCars;                      // List of train cars in train
    public List<GameObject> players;                        // List of players in train
    public List<GameObject> weapons;
    public List<GameObject> defenses;

    public GameObject trainCarPrefab;   // The prefab for making new trainCars
    public GameObject playerPrefab;   // The player prefab for making a new player for the train
    public GameObject conductorPrefab;
    public GameObject shieldPrefab;

    public float trainCarSeperation;

    public bool isDestroyed;
    public GameObject trainHealthBar;

    /// <summary>
    /// Stores carWidth for create_players, so this must run first.
    /// </summary>
    void create_train_cars(int trainCarNum = 5)
    {
        SpriteRenderer trainCarSR = trainCarPrefab.GetComponent<SpriteRenderer>();
        carWidth = trainCarSR.bounds.size.x;
        for (int i = 0; i < trainCarNum; ++i)
        {
            // Centres the row on this object: with 5 cars 2 units wide, the first car sits at x -
            // 5 + 1 = x - 4 and the last at x + 4, 2 units apart.
            Vector3 instantiatePos = new Vector3(transform.position.x - carWidth * trainCarNum / 2 + i * carWidth + carWidth / 2, transform.position.y, transform.position.z);

            GameObject trainCarObj = Instantiate(trainCarPrefab, instantiatePos, Quaternion.identity, this.gameObject.transform);
            trainCarObj.GetComponent<TrainCar>().Initialize(i);
            
            // Combined with the 180-degree turn at the end, both trains finish with the conductor
            // and shield at the same world ends. In the 5-car, 2-unit example the conductor ends
            // 5.1 right of centre and the shield 5.2 left.
            if (i == 0) //If first train car
            {
                trainCarObj.transform.FindChild("TrainCarLeft").gameObject.SetActive(true);
                if (isTopCar)
                {
                    GameObject conductorObj = Instantiate(conductorPrefab, trainCarObj.transform.position, Quaternion.identity, trainCarObj.transform);
                    conductorObj.transform.position -= Vector3.right * 1.1f;
                    conductorObj.transform.rotation = Quaternion.Euler(0f, 0f, -90);
                    conductorObj.GetComponent<SpriteRenderer>().sortingOrder = 1;
                }
                if (!isTopCar && shieldPrefab)
                {
                    GameObject shieldObj = Instantiate(shieldPrefab, trainCarObj.transform.position, Quaternion.identity, trainCarObj.transform);
                    shieldObj.transform.position += Vector3.right * -1.2f;
                    shieldObj.transform.rotation = Quaternion.Euler(0, 0, -90);
                    shieldObj.GetComponent<SpriteRenderer>().sortingOrder = 1;
                }
            }
            if (i == trainCarNum - 1) //If last train car
            {
                trainCarObj.transform.FindChild("TrainCarRight").gameObject.SetActive(true);
                if (!isTopCar)
                {
                    GameObject conductorObj = Instantiate(conductorPrefab, trainCarObj.transform.position, Quaternion.identity, trainCarObj.transform);
                    conductorObj.transform.position += Vector3.right * 1.1f;
                    conductorObj.transform.rotation = Quaternion.Euler(0f, 0f, 90);
                    conductorObj.GetComponent<SpriteRenderer>().sortingOrder = 1;
                }
                if (isTopCar && shieldPrefab)
                {
                    GameObject shieldObj = Instantiate(shieldPrefab, trainCarObj.transform.position, Quaternion.identity, trainCarObj.transform);
                    shieldObj.transform.position -= Vector3.right * -1.2f; //I don't know why, but one sign has to be opposite for the top and bottom
                    shieldObj.transform.rotation = Quaternion.Euler(0, 0, 90);
                    shieldObj.GetComponent<SpriteRenderer>().sortingOrder = 1;
                }
            }
            trainCars.Add(trainCarObj);
        }

        if (isTopCar)
        {
            // Turning only after spawning rotates every child car, conductor and shield together
            // about this object's position.
            this.transform.rotation = Quaternion.Euler(0, 0, 180);
        }
    }

    /// <summary>
    /// Places players one carWidth apart, starting half a car left of centre.
    /// </summary>
    void create_players(int numPlayers = 1)
    {
        SpriteRenderer playerSR = playerPrefab.transform.GetChild(0).GetComponent<SpriteRenderer>();
        float playerWidth = playerSR.bounds.size.x;
        List<Material> matList = new List<Material>(Resources.LoadAll<Material>("Materials/Players"));
        for (int i = 0; i < numPlayers; ++i)
        {
            Vector3 instantiatePos = new Vector3(transform.position.x - carWidth / 2 + i * carWidth, transform.position.y, transform.position.z);
            GameObject playerObj = Instantiate(playerPrefab, instantiatePos, Quaternion.identity, this.gameObject.transform);


            // Top-train players get ids from 0 and bottom-train players from 2. The same number
            // picks from Materials/Players, and no material is assigned when none exists at that
            // index.
            int firstPlayerId = 0;
            if (!isTopCar)
            {
                firstPlayerId = 2;
            }
            playerObj.GetComponent<PlayerControl>().playerId = firstPlayerId + i;
            playerObj.GetComponent<PlayerControl>().Initialize();
            if (firstPlayerId + i < matList.Count)
            {
                playerObj.transform.GetChild(0).GetComponent<SpriteRenderer>().material = matList[firstPlayerId + i];
            }
            players.Add(playerObj);
        }
    }
	// Use this for initialization
	void Start()
    {
        create_train_cars(trainCarNumStart);
        create_players(playersNum);
        // Ten health per starting car, so 5 cars give 50. MinusTrainHealthBar divides by the same
        // product.
        trainHealth = trainCarNumStart * 10;

        // These loads run after cars and players were already instantiated from the assigned
        // prefabs, so they only change what the fields hold afterwards.
        conductorPrefab = Resources.Load("Prefabs/Terminals/Terminal", typeof(GameObject)) as GameObject;
        playerPrefab = Resources.Load("Prefabs/Players/Person", typeof(GameObject)) as GameObject;
        trainCarPrefab = Resources.Load("Prefabs/Train/TrainCar", typeof(GameObject)) as GameObject;

        // With 1 and 1.2 the range is 0.1 and the offset 1.1, so the danger pulse scales between
        // 1.0 and 1.2.
        _oscillateRange = (_endRange - _startRange) / 2f;
        _oscillateOffset = _oscillateRange + _startRange;
    }

    // Update is called once per frame
    void Update()
    {
        //Check if every wall is broken, end if all of them are.
        foreach (GameObject trainCar in trainCars)
        {
            // isDestroyed ends true only when every car is destroyed. The first intact car sets it
            // false and stops the loop, and with no cars it keeps its previous value.
            if (trainCar.GetComponent<TrainCar>().isDestroyed)
            {
                isDestroyed = true;
            }
            else
            {
                isDestroyed = false;
                break;
            }
        }

        if (trainHealth <= 10)
        {
            inDanger = true;
        }
        else { inDanger = false; }

        //Flicker the UI when the train is in danger
        if (inDanger)
        {
            // Multiplying time by 6 gives a pulse period of about 1.05 seconds. The bar's parent
            // is scaled, not the bar itself.
            float _oscillatingRange = _oscillateOffset + Mathf.Sin(Time.time * 6f) * _oscillateRange;
            Vector3 _newScale = new Vector3(_oscillatingRange, _oscillatingRange, 1f);
            trainHealthBar.transform.parent.localScale = _newScale;
        }
        else
        {
            Vector3 _newScale = new Vector3(1, 1, 1f);
            trainHealthBar.transform.parent.localScale = _newScale;
        }

        //End the Game
        if (isDestroyed)
        {
            // Written every frame while destroyed, and topLoss records which train lost.
            if (isTopCar)
            {
                GameManager.S.topLoss = true;
            } else { GameManager.S.topLoss = false; }

            GameManager.S.new_state = GameManager.STATE.GAMEOVER;
        }
    }

    private float carWidth;

    /// <summary>
    /// Damage is subtracted with no floor. The fill is remaining health over the starting total:
    /// for example, 15 damage out of 50 gives 0.7.
    /// </summary>
    public void MinusTrainHealthBar(float damage)
    {
        trainHealth -= damage;
        float result = trainHealth / (trainCarNumStart * 10);
        trainHealthBar.GetComponent<Image>().fillAmount = result;
    }

    private float _endRange = 1.2f;
    private float _startRange = 1f;
    private float _oscillateRange;
    private float _oscillateOffset;

    private float trainHealth;
    private int _weaponsNum;

    /// <summary>
    /// Starts true, but Update recomputes it each frame before reading it.
    /// </summary>
    private bool inDanger = true;
}
