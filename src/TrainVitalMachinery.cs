/*
 * Acts as a damageable machine on a train car. Each hit lowers its health and the train's health
 * bar by the same amount, capped at the health remaining. At zero it shows a broken sprite or
 * hides itself, disables its collider, marks its TrainCar destroyed, and plays smoke, explosion,
 * sound and a camera shake. Separately, each frame it pulses its own scale while the linked front
 * wall's health is 15 or less.
 */
using UnityEngine;

public class TrainVitalMachinery : MonoBehaviour, IDamageable
{

    public float health;

    public Sprite functioningSprite;
    public Sprite destroyedSprite;

    public ParticleSystem smoke;
    public ParticleSystem explosion;
    public AudioClip explosionSound;

    private bool isTopCar;
    private TrainCar parentTrainCar;
    private SpriteRenderer sprend;

    private Flasher flasher;

    private AudioSource audioSrc;
    private AudioClip[] damageClips;

    private Collider2D coll;

    // Use this for initialization
    void Start()
    {
        sprend = GetComponent<SpriteRenderer>();
        parentTrainCar = transform.parent.GetComponent<TrainCar>();
        flasher = GetComponent<Flasher>();
        isTopCar = transform.root.GetComponent<TrainData>().isTopCar;
        if(isTopCar)
            smoke.transform.rotation = Quaternion.Euler(230,90,90);

        audioSrc = GetComponent<AudioSource>();
        damageClips = Resources.LoadAll<AudioClip>("Sounds/_VitalHit");

        coll = GetComponent<Collider2D>();

        _oscillateRange = (_endRange - _startRange) / 2f;
        _oscillateOffset = _oscillateRange + _startRange;

        // frontWall must be assigned before Start, because Update reads its WallUpgrade every
        // frame.
        wallUpgrade = frontWall.GetComponent<WallUpgrade>();
    }

    // Update is called once per frame
    void Update()
    {
        if (wallUpgrade.GetHealth() <= 15)
        {
            inDanger = true;
        }
        else { inDanger = false; }


        if (inDanger)
        {
            float _oscillatingRange = _oscillateOffset + Mathf.Sin(Time.time * 6f) * _oscillateRange;
            Vector3 _newScale = new Vector3(_oscillatingRange, _oscillatingRange, 1f);
            transform.localScale = _newScale;
        }
        else
        {
            Vector3 _newScale = new Vector3(1, 1, 1f);
            transform.localScale = _newScale;
        }
    }

    public float GetHealth()
    {
        return health;
    }

    public void TakeDamage(float damage)
    {
        // Once health is at zero, further hits are ignored entirely, including the flash.
        if (IsDestroyed())
        {
            return;
        }

        // On overkill the bar loses only the health actually left: with health 5 and damage 8 it
        // loses 8 + (5 - 8) = 5.
        if (health - damage >= 0)
        {
            parentTrainCar.train.GetComponent<TrainData>().MinusTrainHealthBar(damage);
        }
        else
        {
            parentTrainCar.train.GetComponent<TrainData>().MinusTrainHealthBar(damage + (health - damage));
        }

        // Clamped at 0, so IsDestroyed turns true exactly when a hit uses up the remaining health.
        health = Mathf.Max(0f, health - damage);
        if (IsDestroyed())
        {
            //Change Sprite
            if (destroyedSprite)
            {
                sprend.sprite = destroyedSprite;
            }
            else
            {
                sprend.enabled = false;
            }
            //Smoke, Fire or something
            coll.enabled = false;
            parentTrainCar.DestroyCar();
            //Enable Particle Systems
            smoke.Play();
            explosion.Play();
            audioSrc.clip = explosionSound;
            audioSrc.Play();
            CameraLogic.S.Shake();
        }

        if (flasher)
        {
            flasher.FlashOneShot(Constants.TrainVitalMachineryDamageFlashDuration);
        }
    }

    public bool IsDestroyed()
    {
        return health <= 0;
    }

    /// <summary>
    /// Picks uniformly from the _VitalHit clips, so that folder needs at least one clip.
    /// </summary>
    public void PlayRandomSound()
    {
        int randomClipIndex = Random.Range(0, damageClips.Length);
        AudioClip clip = damageClips[randomClipIndex];
        audioSrc.PlayOneShot(clip, .8f);
    }

    /// <summary>
    /// Same pulse bounds as the train health bar: offset 1.1 and range 0.1 give a scale from 1.0 to
    /// 1.2.
    /// </summary>
    private float _endRange = 1.2f; //END
    private float _startRange = 1f; //START
    private float _oscillateRange;
    private float _oscillateOffset;

    private bool inDanger = true;

    public GameObject frontWall; //These two is used for fetching iNDANGER value from wall+
    private WallUpgrade wallUpgrade;
}
