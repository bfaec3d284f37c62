/*
 * A player-steered shield slides along its car, clamped between bounds recomputed each frame from
 * the root car's position, and recharges after it stops taking damage. TakeDamage drains health
 * and restarts the recharge delay. Once health is drained to zero, the collider and sprite are
 * switched off until recharge lifts health back past 25. The sprite is chosen from shieldSprites
 * by the fraction of health left, and bullets call the two sound methods on impact.
 */
using UnityEngine;


public class ControllableShield : TrainUpgrade
{
    public float trainLength;
    public float shieldSpeed = 0.025f;
    public float rechargeDelay = 2.0f;
    public float rechargeTimer;
    public float healthGain = 0.2f;
    public Sprite[] shieldSprites;

    public bool isTopCar = false;

    private float shieldLength;

    TrainData rootCar;

    Vector3 leftBound;
    Vector3 rightBound;

    SpriteRenderer sprend;
    PolygonCollider2D polyCollider2D;

    AudioClip[] damageClips;
    AudioClip[] bounceClips;
    AudioSource audioSource;
    // Use this for initialization
    public override void Start()
    {
        Utilities.set_object_alpha(gameObject, 0.75f);
        sprend = GetComponent<SpriteRenderer>();
        shieldLength = sprend.sprite.bounds.extents.x;
        polyCollider2D = GetComponent<PolygonCollider2D>();
        flasher = GetComponent<Flasher>();

        rootCar = transform.root.GetComponent<TrainData>();
        isTopCar = rootCar.isTopCar;

        Vector3 shift = new Vector3();
        if (isTopCar)
        {
            // Offsets the shield 0.83 units down on the top car and up on the bottom one.
            shift.y = -0.83f;
        }
        else
        {
            shift.y = 0.83f;
        }

        transform.position += shift;

        active = false;
        // Each car counts as 2.666 units, so a three-car train gives 7.998. The bounds are inset
        // by shieldLength, the sprite's half-width, so the whole sprite stays over the train.
        trainLength = 2.666f * rootCar.trainCarNumStart;

        // initialize the left and right bound
        leftBound = new Vector3(rootCar.transform.position.x - trainLength / 2.0f + shieldLength, transform.position.y, transform.position.z);
        rightBound = new Vector3(rootCar.transform.position.x + trainLength / 2.0f - shieldLength, transform.position.y, transform.position.z);
        transform.position = leftBound;

        audioSource = GetComponent<AudioSource>();
        damageClips = Resources.LoadAll<AudioClip>("Sounds/_ShieldHit");
        bounceClips = Resources.LoadAll<AudioClip>("Sounds/_ShieldBounce");
    }

    // Update is called once per frame
    public override void Update()
    {
        GetBounds();

        if (currentPlayer != null)
        {
            // At full deflection, horizontal input moves the shield shieldSpeed units per frame;
            // the position is then clamped to the bounds.
            Vector3 playerInput = new Vector3(currentPlayer.GetAxis("Horizontal") * shieldSpeed, 0.0f, 0.0f);
            transform.position += playerInput;
        }

        if (transform.position.x < leftBound.x)
        {
            transform.position = leftBound;
        }

        if (transform.position.x > rightBound.x)
        {
            transform.position = rightBound;
        }


        //Recharge shields
        if (rechargeTimer >= rechargeDelay)
        {
            // Recharge runs only once rechargeDelay seconds have passed without damage. Health
            // then rises by healthGain every frame, so from zero it takes about 126 frames at 0.2
            // to pass 25.
            curHealth += healthGain;
            curHealth = curHealth > health ? health : curHealth;
            // A destroyed shield comes back once its recharging health is above 25.
            if ((curHealth>25f) && !polyCollider2D.enabled)
            {
                polyCollider2D.enabled = true;
                sprend.enabled = true;
            }
        }
        else
        {
            rechargeTimer += Time.deltaTime;
        }

        if (!IsDestroyed())
        {
            ChangeSprite();
        }

    }

    void GetBounds()
    {
        leftBound = new Vector3(rootCar.transform.position.x - trainLength / 2.0f + shieldLength, transform.position.y, transform.position.z);
        rightBound = new Vector3(rootCar.transform.position.x + trainLength / 2.0f - shieldLength, transform.position.y, transform.position.z);
    }

    public override void DoReady()
    {

    }

    public override void DoUse()
    {

    }

    public override void TakeDamage(float damage)
    {
        if (IsDestroyed())
        {
            return;
        }

        rechargeTimer = 0.0f;

        curHealth = Mathf.Max(0.0f, curHealth - damage);

        if (IsDestroyed() == true)
        {
            polyCollider2D.enabled = false;
            sprend.enabled = false;
        }

        if (flasher)
        {
            flasher.FlashOneShot(0.1f);
        }
    }

    void ChangeSprite()
    {
        Utilities.set_object_alpha(gameObject, 0.75f);
        // Maps remaining health to a sprite index: with health 100 and four sprites, 60 gives
        // ceil(2.4) - 1 = 2. This is called only while not destroyed, so the index is at least 0.
        int currentSprite = (int)Mathf.Ceil((curHealth * shieldSprites.Length) / health)-1;
        sprend.sprite = shieldSprites[currentSprite];
    }

    public void PlayRandomSound()
    {
        audioSource.volume = 0.8f;
        // Random.Range with int arguments excludes the upper bound, so any loaded clip can be
        // picked.
        int index = Random.Range(0, damageClips.Length);
        AudioClip clip = damageClips[index];
        audioSource.PlayOneShot(clip, 0.8f);
    }

    public void PlayRandomBounceSound()
    {
        audioSource.volume = 0.5f;
        int index = Random.Range(0, bounceClips.Length);
        AudioClip clip = bounceClips[index];
        audioSource.PlayOneShot(clip, 0.8f);
    }
}
