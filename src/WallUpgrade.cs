/*
 * A buildable wall whose sprite steps down through wallSprites as it loses health, and which is
 * repaired in increments. When health hits zero, it plays the destruction effects, spawns a
 * warning marker, and disables its sprite and collider. RepairIncrement restores health and
 * switches them back on once health is above zero. Sprites come from the inspector or from
 * InitializeSprites, which only accepts them when none are set.
 */
using UnityEngine;

public class WallUpgrade : TrainUpgrade, IDamageable
{
    public bool _WALL_UPGRADE_;

    public Sprite[] wallSprites;

    private int curWallSprite;
    private SpriteRenderer wallUpSR;

    private float dmgPerSprite;

    public float repairDelta;

    public ParticleSystem wallDestroy;
    public ParticleSystem wallRepair;

    public AudioClip destroySound;
    public GameObject warningObj;

    AudioClip[] damageClips;
    AudioSource audioSource;
    Collider2D wallCollider;
    bool isTopCar;
      
    // Use this for initialization
    public override void Start()
    {
        flasher = GetComponent<Flasher>();
        wallUpSR = GetComponent<SpriteRenderer>();

        if (wallSprites.Length > 0)
        {
            InitSpriteTransitions();
        }

        curHealth = health;
        repairDelta = Constants.WallUpgradeRepairDelta;
        wallCollider = GetComponent<Collider2D>();
        audioSource = GetComponent<AudioSource>();
        damageClips = Resources.LoadAll<AudioClip>("Sounds/_WoodHit");
        isTopCar = transform.root.GetComponent<TrainData>().isTopCar;
    }

    public override void DoReady()
    {
        
    }

    public override void DoUse()
    {

    }

    //Called from submenu to set wall upgrade sprites
    public void InitializeSprites(Sprite[] _wallSprites)
    {
        if (wallSprites.Length > 0)
        {
            return;
        }
        wallSprites = _wallSprites;
        InitSpriteTransitions();
    }

    void InitSpriteTransitions()
    {
        curWallSprite = wallSprites.Length - 1;
        wallUpSR = GetComponent<SpriteRenderer>();
        wallUpSR.sprite = wallSprites[curWallSprite];
        // Health per sprite is based on the default wall health; if that were 100 with four
        // sprites, each sprite would cover 25.
        dmgPerSprite = Mathf.Floor(Constants.WallUpgradeDefaultHealth / wallSprites.Length);
    }

    public override void TakeDamage(float damage)
    {
        // Damage is ignored while previewing or once destroyed.
        if (IsDestroyed() || state == State.PREVIEW)
        {
            return;
        }
        curHealth = Mathf.Max(0.0f, curHealth - damage);

        UpdateCurrentSprite();

        if (IsDestroyed() == true)
        {
            if (wallDestroy != null)
            {
                wallDestroy.Play();
                Vector3 newPos = transform.position;
                if (isTopCar)
                {
                    // The warning spawns 1.3 units below the wall on the top car and 1.3 units
                    // above it on the bottom car.
                    newPos.y -= 1.3f;
                }
                else
                {
                    newPos.y += 1.3f;
                }
                GameObject warningObjInstance = Instantiate(warningObj, newPos, Quaternion.identity);
                warningObjInstance.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
            }
            audioSource.clip = destroySound;
            audioSource.Play();
            // After destruction, health is set to the inactive value, which RepairIncrement builds
            // back up from.
            curHealth = Constants.WallUpgradeInactiveHealth;

            wallUpSR.enabled = false;
            wallCollider.enabled = false;
        }
        else if (flasher)
        {
            flasher.FlashOneShot(Constants.WallUpgradeDamageFlashDuration);
        }
    }

    void UpdateCurrentSprite()
    {
        // The sprite index is health over dmgPerSprite, capped at the last sprite. With 25 per
        // step, 60 gives 2, and full health of 100 gives 4, capped to 3.
        int whichSprite = Mathf.Min((int)Mathf.Floor(curHealth / dmgPerSprite), wallSprites.Length - 1);
        if (whichSprite != curWallSprite)
        {
            curWallSprite = whichSprite;
            wallUpSR = GetComponent<SpriteRenderer>();
            wallUpSR.sprite = wallSprites[curWallSprite];
        }
    }

    public void RepairIncrement()
    {
        wallRepair.Play();
        // While the wall is still destroyed, a repair only adds repairDelta. Once health is above
        // zero, the next call re-enables the sprite and collider and caps health at its maximum.
        if (IsDestroyed())
        {
            curHealth += repairDelta;
        }
        else
        {
            if (!wallCollider.enabled || !wallUpSR.enabled)
            {
                wallUpSR.enabled = true;
                wallCollider.enabled = true;
            }
            curHealth = Mathf.Min(health, curHealth + repairDelta);
            UpdateCurrentSprite();
        }
    }

    public void PlayRandomSound()
    {
        // Picks any loaded wood-hit clip with equal chance.
        int index = Random.Range(0, damageClips.Length);
        AudioClip clip = damageClips[index];
        audioSource.PlayOneShot(clip, 0.8f);
    }
}
