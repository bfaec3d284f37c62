/*
 * Checks train upgrades in a running round: aiming and firing a built weapon, the burnout weapon's
 * heat, bullet range, bullets meeting bullets, and shields, walls and vital machinery taking
 * damage, plus the conductor panel. Play.Shoot's last argument gives the side of the shot, and a
 * false shot starts as a lower-train bullet, as the bounce test shows. Most shots start one unit
 * below or beside a target so that they hit within the short waits that follow.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class UpgradeTests
{
    /// <summary>
    /// This is one unit of height, so shots start at target - Up and fly upward at 10 units a
    /// second.
    /// </summary>
    static readonly Vector3 Up = new Vector3(0f, 1f, 0f);

    /// <summary>
    /// Barrels turn 50 degrees a second, so 10 degrees in 0.2 s. The same stick turns the bottom
    /// barrel clockwise and the top one anticlockwise, and both stop at 45 degrees, short of the 60
    /// that 1.2 s would give. Holding A fires a lower-train bullet with the lower material at once,
    /// and fires again between 0.6 and 1.0 s.
    /// </summary>
    [Fact]
    public void StickTurnsTheBarrelWithinLimitsInvertedBelowAndAFiresOncePerCooldown()
    {
        Play.ToRound();
        ControllableWeapon bottom = Play.Build(2, Play.Attack(false)), top = Play.Build(0, Play.Attack(true));
        // The 5.2 s limit covers the build time of both weapons.
        Play.Until(() => bottom.state == TrainUpgrade.State.USE && top.state == TrainUpgrade.State.USE, 5.2f);
        Game.Wait(0.04f);
        Game.Axis(2, "Horizontal", 1f);
        Game.Axis(0, "Horizontal", 1f);
        Game.Wait(0.2f);
        Assert.Equal(350f, bottom.transform.GetChild(0).localRotation.eulerAngles.z, 1);
        Assert.Equal(10f, top.transform.GetChild(0).localRotation.eulerAngles.z, 1);
        Game.Wait(1f);
        Assert.Equal(315f, bottom.transform.GetChild(0).localRotation.eulerAngles.z, 1);
        Assert.Equal(45f, top.transform.GetChild(0).localRotation.eulerAngles.z, 1);
        Game.Axis(2, "Horizontal", 0f);

        Game.Press(2, "A");
        Game.Wait(0.1f);
        Bullet shot = GameObject.Find("Bullet(Clone)").GetComponent<Bullet>();
        Assert.False(shot.isTopTrainBullet);
        Assert.Same(Resources.Load<Material>("Materials/LowerBulletMat"), shot.GetComponent<SpriteRenderer>().material);
        Game.Wait(0.5f);
        Assert.Equal(1, Play.Drawn("Bullet(Clone)"));
        Game.Wait(0.4f);
        Assert.Equal(2, Play.Drawn("Bullet(Clone)"));
    }

    /// <summary>
    /// Flick and a tap of A leave a laser on the terminal, and holding A afterwards heats it. Smoke
    /// starts and grows and burnOutTime rises, and within a further second the laser is forced into
    /// COOLDOWN with coolDown set to burnOutCoolDown and the smoke stopped.
    /// </summary>
    [Fact]
    public void BurnoutWeaponHeatsWhileHeldGrowsItsSmokeAndIsForcedIntoTheLongCooldown()
    {
        Play.ToRound();
        TerminalData terminal = Play.Attack(false);
        Play.Board(2, terminal);
        Game.Wait(0.04f);
        Play.Flick(2, 1f);
        Game.Tap(2, "A");
        ControllableWeapon laser = terminal.curTrainUpgradeObj.GetComponent<ControllableWeapon>();
        Play.Until(() => laser.state == TrainUpgrade.State.USE, 5.2f);
        Game.Press(2, "A");
        Game.Wait(0.5f);
        float size = laser.smoke.startSize;
        Assert.True(laser.smoke.isPlaying && size > 0f);
        Game.Wait(0.5f);
        Assert.True(laser.smoke.startSize > size);
        Assert.True(laser.burnOutTime > 0f);
        Play.Until(() => laser.state == TrainUpgrade.State.COOLDOWN, 1f);
        Assert.Equal(laser.burnOutCoolDown, laser.coolDown);
        Assert.False(laser.smoke.isPlaying);
    }

    /// <summary>
    /// At 10 units a second the bullet lives between 1.9 and 2.1 s, so it flies about 20 units.
    /// </summary>
    [Fact]
    public void BulletFliesItsDistanceThenVanishes()
    {
        Play.ToRound();
        Bullet bullet = Play.Shoot("Cannon", new Vector3(20f, 0f, 0f), new Vector2(10f, 0f), false);
        Game.Wait(1.9f);
        Assert.True(bullet);
        Game.Wait(0.2f);
        Assert.False(bullet);
    }

    /// <summary>
    /// A top-train cannon beats a lower laser and survives. When two cannons from opposite trains
    /// meet, both die and leave a BulletHit. Two top-train cannons flying at each other pass
    /// through untouched.
    /// </summary>
    [Fact]
    public void EnemyBulletsClashTheStrongerSurvivesAndOneTrainsBulletsPassEachOther()
    {
        Play.ToRound();
        Bullet cannon = Play.Shoot("Cannon", new Vector3(30f, 1f, 0f), new Vector2(0f, -10f), true);
        Bullet laser = Play.Shoot("WeaponLaser", new Vector3(30f, -1f, 0f), new Vector2(0f, 10f), false);
        Game.Wait(0.2f);
        Assert.True(cannon);
        Assert.False(laser);
        Bullet other = Play.Shoot("Cannon", new Vector3(30f, -3f, 0f), new Vector2(0f, 10f), false);
        Game.Wait(0.2f);
        Assert.False(cannon || other);
        Assert.True(GameObject.Find("BulletHit(Clone)"));

        Bullet a = Play.Shoot("Cannon", new Vector3(40f, 1f, 0f), new Vector2(0f, -10f), true);
        Bullet b = Play.Shoot("Cannon", new Vector3(40f, -1f, 0f), new Vector2(0f, 10f), true);
        Game.Wait(0.2f);
        Assert.True(a && b);
    }

    /// <summary>
    /// A lower laser hitting a top shield comes back reversed at (0, -10) as a top-train bullet
    /// with the upper material. Cannon shots at the shield, the wall and the vital machinery die
    /// and leave their own hit effect. After 0.6 s those effects are gone, and a shot at the second
    /// top attack terminal dies without leaving any of them.
    /// </summary>
    [Fact]
    public void BulletsBounceOffShieldsLeaveHitEffectsAndOtherCollidersDestroyThem()
    {
        Play.ToRound();
        Vector3 shield = Play.All<ControllableShield>(true)[0].transform.position;
        Bullet laser = Play.Shoot("WeaponLaser", shield - Up, new Vector2(0f, 10f), false);
        Play.Until(() => laser.isTopTrainBullet, 0.3f);
        Assert.Equal(new Vector2(0f, -10f), laser.GetComponent<Rigidbody2D>().velocity);
        Assert.Same(Resources.Load<Material>("Materials/UpperBulletMat"), laser.GetComponent<SpriteRenderer>().material);

        var targets = new[] { ("ShieldHit", shield - Up, Up), ("WallHit", Play.Middle<WallUpgrade>(true).transform.position - Up, Up),
            ("VitalHit", Play.Middle<TrainVitalMachinery>(true).transform.position + new Vector3(1f, 0f, 0f), new Vector3(-1f, 0f, 0f)) };
        foreach (var (effect, from, direction) in targets)
        {
            Bullet bullet = Play.Shoot("Cannon", from, direction * 10f, false);
            Play.Until(() => !bullet, 0.3f);
            Assert.True(GameObject.Find(effect + "(Clone)"));
        }
        Game.Wait(0.6f);
        Bullet stopped = Play.Shoot("Cannon", Play.Attack(true, 1).transform.position - Up, new Vector2(0f, 10f), false);
        Play.Until(() => !stopped, 0.3f);
        Assert.DoesNotContain(targets, t => GameObject.Find(t.Item1 + "(Clone)"));
    }

    /// <summary>
    /// A lower cannon takes 10 from the wall and 10 from the full shield. The shield's own
    /// top-train bullet and a lower laser of the kind shields bounce both pass it unharmed, and one
    /// hit brings the vital machinery to 0.
    /// </summary>
    [Fact]
    public void EnemyBulletsDamageWhatTheyHitAndShieldsLetTheirOwnAndBouncingBulletsThrough()
    {
        Play.ToRound();
        WallUpgrade wall = Play.Middle<WallUpgrade>(true);
        Play.Shoot("Cannon", wall.transform.position - Up, new Vector2(0f, 10f), false);
        Game.Wait(0.2f);
        Assert.Equal(90f, wall.GetHealth());

        ControllableShield shield = Play.All<ControllableShield>(true)[0];
        // Waits up to 13 s for the shield to reach full health before the damage checks.
        Play.Until(() => shield.GetHealth() >= shield.health, 13f);
        Vector3 beside = shield.transform.position - new Vector3(1.5f, 0f, 0f);
        Bullet own = Play.Shoot("Cannon", beside, new Vector2(10f, 0f), true);
        Bullet bouncing = Play.Shoot("WeaponLaser", beside - Up, new Vector2(10f, 10f), false);
        Game.Wait(0.3f);
        Assert.True(own && bouncing);
        Assert.Equal(shield.health, shield.GetHealth());
        Bullet enemy = Play.Shoot("Cannon", shield.transform.position - Up, new Vector2(0f, 10f), false);
        Game.Wait(0.2f);
        Assert.False(enemy);
        Assert.Equal(shield.health - 10f, shield.GetHealth(), 3);

        TrainVitalMachinery vital = Play.Middle<TrainVitalMachinery>(true);
        Play.Shoot("Cannon", vital.transform.position + new Vector3(1f, 0f, 0f), new Vector2(-10f, 0f), false);
        Game.Wait(0.2f);
        Assert.Equal(0f, vital.GetHealth());
    }

    /// <summary>
    /// Full health shows shield3, and 40 damage shows shield2 a frame later. At 100 damage in all,
    /// sprite and collider hide and come back between 4.4 and 4.7 s. On the defend terminal the
    /// stick slides the shield, which stops at x = 3.2 and at -3.2.
    /// </summary>
    [Fact]
    public void ShieldSlidesWithinItsTrainWearsDownVanishesAndComesBackAbove25()
    {
        Play.ToRound();
        ControllableShield shield = Play.All<ControllableShield>(true)[0];
        SpriteRenderer sprite = shield.GetComponent<SpriteRenderer>();
        Play.Until(() => shield.GetHealth() >= shield.health, 13f);
        Assert.Equal("shield3", sprite.sprite.name);
        shield.TakeDamage(40f);
        Game.Wait(0.02f);
        Assert.Equal("shield2", sprite.sprite.name);
        shield.TakeDamage(60f);
        Assert.False(sprite.enabled || shield.GetComponent<Collider2D>().enabled);
        Game.Wait(4.4f);
        Assert.False(sprite.enabled || shield.GetComponent<Collider2D>().enabled);
        Game.Wait(0.3f);
        Assert.True(sprite.enabled && shield.GetComponent<Collider2D>().enabled);

        Play.Board(1, Play.Terminal(true, TerminalData.Type.DEFEND));
        Game.Axis(1, "Horizontal", 1f);
        Game.Wait(0.5f);
        Assert.InRange(shield.transform.position.x, -2.95f, -2.5f);
        Game.Wait(6f);
        Assert.Equal(3.2f, shield.transform.position.x, 2);
        Game.Axis(1, "Horizontal", -1f);
        Game.Wait(6f);
        Assert.Equal(-3.2f, shield.transform.position.x, 2);
    }

    /// <summary>
    /// The sprite changes at once: wall1 after 40 damage and wall0 after 70. At 100 the wall hides,
    /// plays destroySound and spawns a Warning that lasts between 4.9 and 5.1 s. InitializeSprites
    /// gives a new wall the sprite at index 2.
    /// </summary>
    [Fact]
    public void WallSpriteFollowsHealthAndAtZeroItVanishesWithSoundAndAWarningForFiveSeconds()
    {
        Play.ToRound();
        WallUpgrade wall = Play.Middle<WallUpgrade>(false);
        SpriteRenderer sprite = wall.GetComponent<SpriteRenderer>();
        wall.TakeDamage(40f);
        Assert.Equal("wall1", sprite.sprite.name);
        wall.TakeDamage(30f);
        Assert.Equal("wall0", sprite.sprite.name);
        wall.TakeDamage(30f);
        Assert.False(sprite.enabled || wall.GetComponent<Collider2D>().enabled);
        AudioSource sound = wall.GetComponent<AudioSource>();
        Assert.True(sound.isPlaying && sound.clip == wall.destroySound);
        GameObject warning = GameObject.Find("Warning(Clone)");
        Assert.True(warning);
        Game.Wait(4.9f);
        Assert.True(warning);
        Game.Wait(0.2f);
        Assert.False(warning);

        WallUpgrade fresh = new GameObject("Fresh").AddComponent<SpriteRenderer>().gameObject.AddComponent<WallUpgrade>();
        fresh.InitializeSprites(wall.wallSprites);
        Assert.Same(wall.wallSprites[2], fresh.GetComponent<SpriteRenderer>().sprite);
    }

    /// <summary>
    /// The machinery keeps scale 1 until its wall drops to 15 health, and then it pulses. A
    /// 10-point hit explodes it with smoke, explosion, explosionSound, a camera shake and a
    /// destroyed car. With destroyedSprite set, the sprite is swapped and stays shown instead of
    /// hiding, but the collider still turns off.
    /// </summary>
    [Fact]
    public void MachineryPulsesBehindAWeakWallAndExplodesAtZeroDestroyingItsCar()
    {
        Play.ToRound();
        TrainVitalMachinery vital = Play.Middle<TrainVitalMachinery>(false);
        Game.Wait(0.1f);
        Assert.Equal(Vector3.one, vital.transform.localScale);
        Play.Middle<WallUpgrade>(false).TakeDamage(85f);
        Game.Wait(0.1f);
        Assert.NotEqual(Vector3.one, vital.transform.localScale);

        vital.TakeDamage(10f);
        Assert.True(vital.smoke.isPlaying && vital.explosion.isPlaying);
        Assert.False(vital.GetComponent<SpriteRenderer>().enabled || vital.GetComponent<Collider2D>().enabled);
        Assert.True(vital.transform.parent.GetComponent<TrainCar>().isDestroyed);
        Assert.Same(vital.explosionSound, vital.GetComponent<AudioSource>().clip);
        Assert.True(CameraLogic.S.shake > 0f);

        TrainVitalMachinery wrecked = Play.All<TrainVitalMachinery>(false)[0];
        wrecked.destroyedSprite = new Sprite("wreck", 0.6f, 0.4f);
        wrecked.TakeDamage(10f);
        Assert.Same(wrecked.destroyedSprite, wrecked.GetComponent<SpriteRenderer>().sprite);
        Assert.True(wrecked.GetComponent<SpriteRenderer>().enabled && wrecked.explosion.isPlaying);
        Assert.False(wrecked.GetComponent<Collider2D>().enabled);
        Assert.True(wrecked.transform.parent.GetComponent<TrainCar>().isDestroyed);
    }

    /// <summary>
    /// The conductor's stick drives the bottom train, which moves 1.5 to 2 units in the first 0.5 s
    /// and stops at 3.5 on the right and -3.5 on the left.
    /// </summary>
    [Fact]
    public void ConductorPanelDrivesTheTrainWithin35OfTheCameraCentre()
    {
        Play.ToRound();
        Transform train = Play.Train(false).transform;
        Play.Board(3, Play.Terminal(false, TerminalData.Type.CONDUCTOR));
        Game.Axis(3, "Horizontal", 1f);
        Game.Wait(0.5f);
        Assert.InRange(train.position.x, 1.5f, 2f);
        Game.Wait(2f);
        Assert.InRange(train.position.x, 3.5f, 3.58f);
        Game.Axis(3, "Horizontal", -1f);
        Game.Wait(4f);
        Assert.InRange(train.position.x, -3.58f, -3.5f);
    }
}
