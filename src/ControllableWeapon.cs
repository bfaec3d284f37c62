/*
 * A player-aimed turret built on the upgrade state machine. Update turns the barrel from
 * horizontal input and clamps it to an angle window. DoUse, run from the base FixedUpdate in the
 * USE state, fires projectiles whenever the fire button is held and the cooldown has run out.
 * Weapons with a burnOut value build heat while firing, scale their smoke with it, and drop into
 * COOLDOWN for burnOutCoolDown seconds once overheated. Damage is reported to parentTerminal,
 * which shows the health bar and is told when the weapon is destroyed.
 */
using UnityEngine;

public class ControllableWeapon : TrainUpgrade
{
    public bool ____CONTROLLABLE_WEAPON___;



    public GameObject projectilePrefab;
    public float projectileMovementSpeed;
    public float bulletOffset = 1f;

    public string weaponName;

    public float maxAngle;
    public float minAngle;

    public float idleRotationFactor = 1.0f;
    public float firingRotationFactor = 1.0f;

    public bool autoFire;


    public TerminalData parentTerminal;

    public Flasher barrelFlasher;

    public ParticleSystem smoke;

    public bool ___________;

    public float heading;

    private AudioSource audioSrc;
    public AudioClip shotClip;

    private Transform barrel;

    public bool shouldBurnout;
    public float burnOut;
    public float burnOutCoolDown;
    private float coolDownStart;

    private TrainData parentCar;
    private Material projectileMaterial;

    private float initParticleRate;
    private float initParticleSize;
    private float initParticleYVelocity;
    private float initParticleLifetime;

    public override void Start()
    {
        base.Start();
        audioSrc = GetComponent<AudioSource>();

        if (audioSrc != null)
        {
            audioSrc.clip = shotClip;
        }

        // The barrel must be the first child; it is what rotates and where projectiles spawn.
        barrel = transform.GetChild(0);
        barrelFlasher = barrel.GetComponent<Flasher>();

        parentCar = transform.root.GetComponent<TrainData>();
        if (parentCar)
        {
            if (parentCar.isTopCar)
            {
                projectileMaterial = Resources.Load<Material>("Materials/UpperBulletMat");
            }
            else
            {
                projectileMaterial = Resources.Load<Material>("Materials/LowerBulletMat");
            }
        }
        else
        {
            projectileMaterial = null;
        }
        
        // Keeps the configured cooldown so it can be restored after an overheat swaps in
        // burnOutCoolDown.
        coolDownStart = coolDown;

        //if weapon is laser, save particle initial value for burnout updates
        if (gameObject.name == "WeaponLaser(Clone)")
        {
            // The smoke colour is the projectile material's colour shifted through
            // Utilities.TransformHSV. The saved particle settings act as the full-heat values that
            // DoUse scales down.
            Color matColor = projectileMaterial.color;
            smoke.startColor = Utilities.TransformHSV(matColor, 30f, 2f, 1f);
            initParticleRate = smoke.emission.rate.constant;
            initParticleSize = smoke.startSize;
            initParticleYVelocity = smoke.velocityOverLifetime.y.constant;
            initParticleLifetime = smoke.startLifetime;
        }

    }

    public override void Update()
    {
        base.Update();

        if (currentPlayer != null) {
            if (!currentPlayer.GetButton("A"))
            {
                // Releasing the fire button cools the weapon at twice real time, never below zero.
                burnOutTime = Mathf.Max(burnOutTime - 2f * Time.deltaTime, 0.0f);
            }

            if ((state == State.COOLDOWN) && audioSrc.loop)
            {
                audioSrc.Pause();
            }

            if ((Mathf.Abs(currentPlayer.GetAxis("Horizontal"))!= 0.0f))
            {
                // The train object sits three levels up. On Train_bottom the input is negated, so
                // the barrel turns the opposite way there.
                GameObject trainObj = transform.parent.parent.parent.gameObject;

                float playerRotationFactor;
                if (currentPlayer.GetButton("A"))
                {
                    playerRotationFactor = firingRotationFactor;
                }
                else
                {
                    playerRotationFactor = idleRotationFactor;
                }

                float playerInputRotation = 0.0f;

                if (trainObj.name == "Train_bottom")
                {
                    playerInputRotation = -currentPlayer.GetAxis("Horizontal");
                }
                else
                {
                    playerInputRotation = currentPlayer.GetAxis("Horizontal");
                }
                playerInputRotation *= playerRotationFactor;
                barrel.rotation = Quaternion.Euler(0.0f, 0.0f, barrel.rotation.eulerAngles.z + playerInputRotation);

                // Local z angles run from 0 to 360, so the allowed window is 0 to maxAngle plus
                // 360 - maxAngle to 360. With maxAngle 60, an angle of 70 snaps to 60 and an angle
                // of 280 snaps to minAngle.
                float angle = barrel.localRotation.eulerAngles.z;

                if (angle < 360f - maxAngle && angle > maxAngle)
                {
                    if (angle < 360f - maxAngle && angle > 180f)
                    {
                        barrel.localRotation = Quaternion.Euler(0, 0, minAngle);
                    }
                    if (angle > maxAngle && angle < 180f)
                    {
                        barrel.localRotation = Quaternion.Euler(0, 0, maxAngle);
                    }
                }
            }
        }
    }

    public override void FixedUpdate()
    {
        base.FixedUpdate();

        // When the weapon is idle and the shot timer is still under burnOut, the accumulated heat
        // is cleared.
        if (curCoolDownTime < burnOut && !active)
        {
            burnOutTime = 0f;
        }
        
        if (active)
        {
            // While active, the shot timer also advances here, on top of the base FixedUpdate's
            // own increment.
            curCoolDownTime += Time.deltaTime;
        }
    }

    public override void DoReady()
    {
        audioSrc.Pause();
        smoke.Stop();
    }

    public override void DoUse()
    {
        if (currentPlayer != null)
        {
            // Releasing the button or being deactivated stops sound and smoke, and nothing is
            // fired this step.
            if (!active || !currentPlayer.GetButton("A"))
            {
                audioSrc.Stop();
                smoke.Stop();
                return;
            }
            if (smoke != null && !smoke.isPlaying)
            {
                smoke.Play();
            }
            if (currentPlayer.GetButton("A"))
            {
                burnOutTime += Time.deltaTime;

                if (burnOut > 0.0f && burnOutTime >= burnOut)
                {
                    coolDown = burnOutCoolDown;
                    burnOutTime = 0.0f;
                    smoke.Stop();
                    state = State.COOLDOWN;
                }
                else if (burnOut > 0.0f)
                {
                    // The heat ratio scales the saved smoke settings. With burnOut 3 and 1.5
                    // seconds of firing, emission rate, size, upward velocity and lifetime are all
                    // halved.
                    float heatRatio = burnOutTime / burnOut;
                    var emission = smoke.emission;
                    emission.rate = initParticleRate * heatRatio;
                    smoke.startSize = initParticleSize * heatRatio;
                    var velocity = smoke.velocityOverLifetime;
                    velocity.y = (initParticleYVelocity * heatRatio);
                    smoke.startLifetime = initParticleLifetime * heatRatio;

                    coolDown = coolDownStart;
                }
                else
                {
                    coolDown = coolDownStart;
                }
            }

            // Resetting the timer means the base FixedUpdate runs DoUse again only after
            // curCoolDownTime passes coolDown, which sets the fire interval.
            curCoolDownTime = 0f;

            // Looping sounds keep playing across shots, while non-looping ones restart on every
            // shot.
            if (!audioSrc.isPlaying || !audioSrc.loop)
            {
                audioSrc.Play();
            }

            GameObject bullet = MakeProjectile();
            Rigidbody2D bulletRB = bullet.GetComponent<Rigidbody2D>();
            bulletRB.AddForce(barrel.up * projectileMovementSpeed);
            // Non-burnout weapons enter COOLDOWN after each shot; DoCooldown returns them to USE
            // while they are still active.
            if (!shouldBurnout)
            {
                state = State.COOLDOWN;
            }
        }
        else
        {
            audioSrc.Pause();
            smoke.Stop();
        }
    }

    GameObject MakeProjectile()
    {
        GameObject newBullet = Instantiate(projectilePrefab);
        // Spawns bulletOffset units ahead of the barrel along its up axis, facing the same way.
        // Side and material are only set when a TrainData root exists.
        newBullet.transform.position = barrel.position + barrel.up * bulletOffset;
        newBullet.transform.rotation = barrel.rotation;

        if (parentCar)
        {
            Bullet bullet = newBullet.GetComponent<Bullet>();
            bullet.isTopTrainBullet = parentCar.isTopCar;
            SpriteRenderer sprR = bullet.GetComponent<SpriteRenderer>();
            sprR.material = projectileMaterial;
        }

        return newBullet;
    }

    public override void TakeDamage(float damage)
    {
        // Preview weapons and already destroyed ones ignore damage.
        if (IsDestroyed() || state == State.PREVIEW)
        {
            return;
        }
        curHealth = Mathf.Max(0.0f, curHealth - damage);

        parentTerminal.terminalCanvasObj.GetComponent<TerminalCanvas>().MinusUpgradeHealthBar(curHealth, health);
        // The terminal shows the upgrade health bar for two seconds after each hit.
        parentTerminal.displayUpgradeHealthTime = 2.0f;

        if (IsDestroyed() == true)
        {
            parentTerminal.UpgradeDestroyed();
            Destroy(gameObject);
        }

        if (flasher)
        {
            flasher.FlashOneShot(Constants.ControllableWeaponDamageFlashDuration);
            barrelFlasher.FlashOneShot(Constants.ControllableWeaponDamageFlashDuration);
        }
    }
}
