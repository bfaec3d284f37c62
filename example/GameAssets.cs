// The host's part: the assets that Unity's project would hold (prefabs, materials, clips), made
// in code with blank placeholder art (a sprite is a name and a size) and registered at the paths
// that the scripts load.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Game.Start runs Build inside Host.MakeAssets, so every object made here is an asset. Assets are
/// kept across scene loads and reached through Resources as FOLDER/NAME, e.g. the cannon at
/// "Prefabs/TrainUpgrades/Weapons/Cannon".
/// </summary>
public static class GameAssets
{
    /// <summary>
    /// Set at the start of Build and shared by every sprite and flasher; Draw and Flash read them,
    /// so if called before Build they would attach a null material.
    /// </summary>
    static Material flash, spriteMaterial;

    public static void Build()
    {
        flash = new Material { name = "Flash" };
        spriteMaterial = new Material { name = "Sprite" };
        // One colour per player, registered in this order as Player1 to Player4 under
        // "Materials/Players"; index i gives the material "Player" + (i + 1).
        Color[] players = { new Color(1f, 0.3f, 0.3f), new Color(1f, 0.8f, 0.2f), new Color(0.3f, 0.6f, 1f), new Color(0.3f, 1f, 0.5f) };
        for (int i = 0; i < players.Length; i++)
            Resources.Add("Materials/Players", new Material { name = "Player" + (i + 1), color = players[i] });
        // Registered as "Materials/UpperBulletMat" and "Materials/LowerBulletMat", and also handed
        // to both projectiles below as their top and bottom materials.
        Material upper = new Material { name = "UpperBulletMat", color = new Color(1f, 0.4f, 0.2f) };
        Material lower = new Material { name = "LowerBulletMat", color = new Color(0.2f, 0.6f, 1f) };
        Resources.Add("Materials", upper);
        Resources.Add("Materials", lower);
        // Each folder name starts with an underscore that Substring(1) drops for the clip:
        // "_WoodHit" registers a clip named "WoodHit" under "Sounds/_WoodHit".
        foreach (string folder in new[] { "_Repair", "_WoodHit", "_ShieldHit", "_ShieldBounce", "_VitalHit" })
            Resources.Add("Sounds/" + folder, Clip(folder.Substring(1)));
        foreach (string effect in new[] { "BulletHit", "ShieldHit", "WallHit", "VitalHit" })
        {
            // Each effect is a bare object with a particle system and DestroyAfterTime, loaded as
            // "Prefabs/ParticleSystems/" plus its name.
            GameObject fx = Make(effect);
            fx.AddComponent<ParticleSystem>();
            fx.AddComponent<DestroyAfterTime>();
            Resources.Add("Prefabs/ParticleSystems", fx);
        }
        Resources.Add("Prefabs/DynamicWalls", DynamicWall());
        // The cannon fires Bullet projectiles of damage 10 that do not bounce, with a cool-down of
        // 1.5.
        Resources.Add("Prefabs/TrainUpgrades/Weapons", Weapon("Cannon", Projectile("Bullet", 10f, false, upper, lower), 1.5f));
        // The laser fires bouncing Laser projectiles of damage 2 with no cool-down. Its burn-out
        // fields are set afterwards because Weapon does not set them.
        GameObject laser = Weapon("WeaponLaser", Projectile("Laser", 2f, true, upper, lower), 0f);
        ControllableWeapon laserWeapon = laser.GetComponent<ControllableWeapon>();
        laserWeapon.shouldBurnout = true;
        laserWeapon.burnOut = 1.5f;
        laserWeapon.burnOutCoolDown = 3f;
        Resources.Add("Prefabs/TrainUpgrades/Weapons", laser);
        Resources.Add("Prefabs/TrainUpgrades/Defense", Shield());
        // The panel carries its own drawn sprite and is registered alone under
        // "Prefabs/TrainUpgrades/Conductor".
        GameObject panel = Make("ConductorPanel");
        panel.AddComponent<ConductorPanel>();
        Draw(panel, "conductorPanel", 0.4f, 0.4f);
        Resources.Add("Prefabs/TrainUpgrades/Conductor", panel);
        // Terminals built with no repair target get a plain TerminalData. ConductorTerminal and
        // ShieldTerminal are the ones MainScene hands to each train.
        Resources.Add("Prefabs/Terminals", Terminal("Terminal", TerminalData.Type.ATTACK, null));
        Resources.Add("Prefabs/Terminals", Terminal("ConductorTerminal", TerminalData.Type.CONDUCTOR, null));
        Resources.Add("Prefabs/Terminals", Terminal("ShieldTerminal", TerminalData.Type.DEFEND, null));
        Resources.Add("Prefabs/Players", Person());
        Resources.Add("Prefabs/Train", TrainCar());
        Resources.Add("Prefabs", GameManagerPrefab());
        GameObject sound = Make("SoundManager");
        sound.AddComponent<SoundManager>();
        Resources.Add("Prefabs", sound);
    }

    /// <summary>
    /// With a parent, x and y are offsets within it; without one, the local position is the world
    /// position.
    /// </summary>
    public static GameObject Make(string name, GameObject parent = null, float x = 0f, float y = 0f)
    {
        GameObject go = new GameObject(name);
        if (parent != null) Place(go, parent, x, y);
        else go.transform.localPosition = new Vector3(x, y, 0f);
        return go;
    }

    static void Place(GameObject go, GameObject parent, float x, float y)
    {
        // With false, the parent's transform does not alter the local values, and the local
        // position is then set to the given offset.
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, 0f);
    }

    /// <summary>
    /// A placeholder sprite is just a name and a size. Every sprite shares the one sprite material,
    /// and the renderer is returned so callers can read its sprite.
    /// </summary>
    public static SpriteRenderer Draw(GameObject go, string sprite, float width, float height)
    {
        SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
        sr.sprite = new Sprite(sprite, width, height);
        sr.material = spriteMaterial;
        return sr;
    }

    static AudioClip Clip(string name) => new AudioClip { name = name };

    /// <summary>
    /// Puts the particle system on a new child named name, not on the parent itself.
    /// </summary>
    static ParticleSystem Particles(string name, GameObject parent) => Make(name, parent).AddComponent<ParticleSystem>();

    /// <summary>
    /// The flash material and the three 0.1 s durations are shared by every flashing part.
    /// </summary>
    static void Flash(GameObject go)
    {
        Flasher f = go.AddComponent<Flasher>();
        f.matFlash = flash;
        f.flashOneShotDuration = f.flashActiveDuration = f.flashInactiveDuration = 0.1f;
    }

    /// <summary>
    /// Makes a child named name, sets its own active flag and adds T to it; passing false is how
    /// hidden UI such as slides and labels starts.
    /// </summary>
    static T Ui<T>(GameObject parent, string name, bool active = true) where T : Component
    {
        GameObject go = Make(name, parent);
        go.SetActive(active);
        return go.AddComponent<T>();
    }

    static GameObject Label(GameObject parent, string name, string text, bool active)
    {
        Text t = Ui<Text>(parent, name, active);
        t.text = text;
        return t.gameObject;
    }

    /// <summary>
    /// Two pieces at (0, 1) and (4, -1) in the group, each with a box collider and a LoopedMove
    /// whose other field points at the partner piece.
    /// </summary>
    static GameObject DynamicWall()
    {
        GameObject group = Make("DynamicWall");
        LoopedMove a = Make("WallPieceA", group, 0f, 1f).AddComponent<LoopedMove>();
        LoopedMove b = Make("WallPieceB", group, 4f, -1f).AddComponent<LoopedMove>();
        foreach (LoopedMove piece in new[] { a, b })
        {
            Draw(piece.gameObject, "dynamicWall", 0.6f, 1.2f);
            piece.gameObject.AddComponent<BoxCollider2D>();
        }
        a.other = b.gameObject;
        b.other = a.gameObject;
        return group;
    }

    /// <summary>
    /// Projectiles are tagged Bullet and use a trigger box with a rigidbody. Each draws a sprite
    /// named by its lowercased name, e.g. "bullet" or "laser".
    /// </summary>
    static GameObject Projectile(string name, float damage, bool bounce, Material top, Material bottom)
    {
        GameObject p = Make(name);
        p.tag = "Bullet";
        Draw(p, name.ToLowerInvariant(), 0.2f, 0.2f);
        p.AddComponent<BoxCollider2D>().isTrigger = true;
        p.AddComponent<Rigidbody2D>();
        Bullet bullet = p.AddComponent<Bullet>();
        bullet.damage = damage;
        bullet.shouldBounce = bounce;
        bullet.topBullet = top;
        bullet.bottomBullet = bottom;
        Flash(p);
        return p;
    }

    /// <summary>
    /// Every weapon gets the same turn range of -45 to 45, health 50 and projectile speed 500; only
    /// the name, projectile and cool-down differ. The shot clip is the name plus "Shot", e.g.
    /// "CannonShot".
    /// </summary>
    static GameObject Weapon(string name, GameObject projectile, float coolDown)
    {
        GameObject w = Make(name);
        ControllableWeapon cw = w.AddComponent<ControllableWeapon>();
        cw.weaponName = name;
        cw.projectilePrefab = projectile;
        cw.projectileMovementSpeed = 500f;
        cw.minAngle = -45f;
        cw.maxAngle = 45f;
        cw.health = 50f;
        cw.coolDown = coolDown;
        cw.shotClip = Clip(name + "Shot");
        Draw(w, name.ToLowerInvariant(), 0.5f, 0.5f);
        w.AddComponent<CircleCollider2D>();
        w.AddComponent<TakeDamage>();
        Flash(w);
        w.AddComponent<AudioSource>();
        // The barrel sits 0.2 above the weapon's centre and flashes on its own.
        GameObject barrel = Make("Barrel", w, 0f, 0.2f);
        Draw(barrel, "barrel", 0.12f, 0.4f);
        Flash(barrel);
        cw.smoke = Particles("Smoke", w);
        cw.smoke.startSize = 0.5f;
        // emission and velocityOverLifetime are struct handles on the particle system, so writing
        // through these local copies changes the smoke itself.
        var emission = cw.smoke.emission;
        emission.rate = 20f;
        var velocity = cw.smoke.velocityOverLifetime;
        velocity.y = 1f;
        return w;
    }

    /// <summary>
    /// Four damage sprites, shield0 to shield3, are kept; the shield starts drawn with shield3.
    /// </summary>
    static GameObject Shield()
    {
        GameObject s = Make("Shield");
        ControllableShield cs = s.AddComponent<ControllableShield>();
        cs.shieldSprites = new Sprite[4];
        for (int i = 0; i < 4; i++) cs.shieldSprites[i] = new Sprite("shield" + i, 1.6f, 0.25f);
        Draw(s, "shield3", 1.6f, 0.25f);
        s.AddComponent<PolygonCollider2D>();
        s.AddComponent<TakeDamage>();
        s.AddComponent<AudioSource>();
        Flash(s);
        return s;
    }

    static GameObject Terminal(string name, TerminalData.Type type, GameObject repairs)
    {
        GameObject t = Make(name);
        // A repair target selects RepairTerminal, which must derive from TerminalData to be
        // assigned here; for the other kinds curTrainUpgradeObj stays null.
        TerminalData td = repairs == null ? t.AddComponent<TerminalData>() : t.AddComponent<RepairTerminal>();
        td.type = type;
        td.curTrainUpgradeObj = repairs;
        Draw(t, "terminal", 0.5f, 0.5f);
        BoxCollider2D box = t.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        t.AddComponent<AudioSource>();
        td.gunDestroy = Particles("GunDestroy", t);
        GameObject canvas = Make("Canvas", t);
        TerminalCanvas tc = canvas.AddComponent<TerminalCanvas>();
        // Two hidden tips stacked below the terminal, Tip0 at y -0.4 and Tip1 at -0.7, each with a
        // button image and a text.
        tc.tips = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            tc.tips[i] = Make("Tip" + i, canvas, 0f, -0.4f - 0.3f * i);
            Ui<Image>(tc.tips[i], "ButtonImage");
            Ui<Text>(tc.tips[i], "ButtonText");
            tc.tips[i].SetActive(false);
        }
        // Bar, fill and counter are nested in that order; the canvas keeps only the fill objects.
        Image progress = Ui<Image>(canvas, "ProgressBar");
        tc.progressFill = Ui<Image>(progress.gameObject, "ProgressFill").gameObject;
        Ui<Text>(tc.progressFill, "Counter");
        Image health = Ui<Image>(canvas, "HealthBar");
        tc.upgradeFill = Ui<Image>(health.gameObject, "HealthFill").gameObject;
        tc.aButtSprite = new Sprite("buttonA", 0.2f, 0.2f);
        tc.bButtSprite = new Sprite("buttonB", 0.2f, 0.2f);
        tc.xButtSprite = new Sprite("buttonX", 0.2f, 0.2f);
        tc.yButtSprite = new Sprite("buttonY", 0.2f, 0.2f);
        tc.lStickSprite = new Sprite("leftStick", 0.2f, 0.2f);
        tc.RStickSprite = new Sprite("rightStick", 0.2f, 0.2f);
        // The canvas starts inactive, which hides all its UI until something turns it on.
        canvas.SetActive(false);
        td.terminalCanvasObj = canvas;
        return t;
    }

    static GameObject Person()
    {
        // The root holds the control, the data and a 0.4 by 0.4 collider. The sprite sits on a
        // Body child, and PlayerControl gets that child's transform.
        GameObject p = Make("Person");
        p.tag = "Player";
        PlayerControl control = p.AddComponent<PlayerControl>();
        p.AddComponent<PlayerData>();
        p.AddComponent<Rigidbody2D>();
        p.AddComponent<BoxCollider2D>().size = new Vector2(0.4f, 0.4f);
        GameObject body = Make("Body", p);
        Draw(body, "person", 0.4f, 0.4f);
        control.body = body.transform;
        return p;
    }

    /// <summary>
    /// Car layout, +y facing the other train: attack terminals and the repair terminal at the back,
    /// the vital machinery behind its wall at the front; a weapon is built 0.53 in front of its terminal.
    /// </summary>
    static GameObject TrainCar()
    {
        // The car's end pieces sit at x -1.533 and 1.533 and start inactive.
        GameObject car = Make("TrainCar");
        car.AddComponent<TrainCar>();
        Draw(car, "trainCar", 2.666f, 1.5f);
        foreach (string end in new[] { "TrainCarLeft", "TrainCarRight" })
        {
            GameObject piece = Make(end, car, end == "TrainCarLeft" ? -1.533f : 1.533f, 0f);
            Draw(piece, "carEnd", 0.4f, 1.2f);
            piece.SetActive(false);
        }
        // Two attack terminals at the back, at x -0.9 and 0.9 and y -0.5; the repair terminal is
        // placed between them below.
        Place(Terminal("AttackTerminalL", TerminalData.Type.ATTACK, null), car, -0.9f, -0.5f);
        Place(Terminal("AttackTerminalR", TerminalData.Type.ATTACK, null), car, 0.9f, -0.5f);

        // The wall sits 0.55 in front of the car's centre. It keeps three sprites, wall0 to wall2,
        // and is drawn as wall2 to start.
        GameObject wall = Make("Wall", car, 0f, 0.55f);
        WallUpgrade wu = wall.AddComponent<WallUpgrade>();
        wu.wallSprites = new[] { new Sprite("wall0", 1f, 0.2f), new Sprite("wall1", 1f, 0.2f), new Sprite("wall2", 1f, 0.2f) };
        Draw(wall, "wall2", 1f, 0.2f);
        wall.AddComponent<BoxCollider2D>();
        wall.AddComponent<TakeDamage>();
        Flash(wall);
        wall.AddComponent<AudioSource>();
        wu.wallDestroy = Particles("WallDestroy", wall);
        wu.wallRepair = Particles("WallRepair", wall);
        wu.destroySound = Clip("WallDestroyed");
        // The warning has no parent, so it is not part of the car. A clone of the car keeps
        // pointing at this same object, because Instantiate leaves references outside the copied
        // hierarchy unchanged.
        GameObject warning = Make("Warning");
        warning.AddComponent<Warning>();
        Draw(warning, "warning", 0.5f, 0.5f);
        wu.warningObj = warning;

        // Built after the wall because the wall is its repair target.
        Place(Terminal("RepairTerminal", TerminalData.Type.REPAIR, wall), car, 0f, -0.5f);

        // The vital machinery sits at y 0.15, between the terminals at -0.5 and the wall at 0.55,
        // which is set as its front wall; it has health 10.
        GameObject vital = Make("VitalMachinery", car, 0f, 0.15f);
        TrainVitalMachinery tvm = vital.AddComponent<TrainVitalMachinery>();
        tvm.health = 10f;
        tvm.frontWall = wall;
        tvm.smoke = Particles("Smoke", vital);
        tvm.explosion = Particles("Explosion", vital);
        tvm.explosionSound = Clip("Explosion");
        // Its working sprite is the one Draw has just put on it.
        tvm.functioningSprite = Draw(vital, "machinery", 0.6f, 0.4f).sprite;
        vital.AddComponent<BoxCollider2D>();
        vital.AddComponent<TakeDamage>();
        Flash(vital);
        vital.AddComponent<AudioSource>();
        return car;
    }

    static GameObject GameManagerPrefab()
    {
        // Clips, texts, slides, ready frames, game-over text, music source and wall spawn anchor
        // all hang under this one root, so they travel with the prefab.
        GameObject root = Make("GameManager");
        GameManager gm = root.AddComponent<GameManager>();
        root.AddComponent<AudioSource>();
        gm.yeehaw = Clip("Yeehaw");
        gm.cheer = Clip("Cheer");
        gm.three = Clip("Three");
        gm.two = Clip("Two");
        gm.one = Clip("One");
        gm.background = Clip("Background");
        // Title and prompt start shown; the skip, continue and countdown labels start hidden.
        gm.titleText = Label(root, "Title", "TRAIN FIGHT", true);
        gm.pressButton = Label(root, "PressButton", "Press any button", true);
        gm.skipText = Label(root, "SkipText", "All press B to skip", false);
        gm.continueText = Label(root, "ContinueText", "All press A to continue", false);
        gm.countdownText = Label(root, "Countdown", "3", false);
        GameObject[] slides = new GameObject[6];
        // The order of these names decides which slide goes to which field below: index 0 is
        // AttackSlide and index 5 is MachinerySlide.
        string[] names = { "AttackSlide", "WeaponSlide", "RepairSlide", "ShieldSlide", "ConductorSlide", "MachinerySlide" };
        for (int i = 0; i < 6; i++)
        {
            Image slide = Ui<Image>(root, names[i], false);
            slide.sprite = new Sprite(names[i], 16f, 9f);
            slides[i] = slide.gameObject;
        }
        gm.attackSlide = slides[0];
        gm.weaponSlide = slides[1];
        gm.repairSlide = slides[2];
        gm.shieldSlide = slides[3];
        gm.conductorSlide = slides[4];
        gm.machinerySlide = slides[5];
        gm.readyHolder = Make("ReadyHolder", root);
        gm.ReadyUI = new GameObject[4];
        // Four red frames, one per player, each with a hidden Ready label; the holder itself is
        // hidden once they are made.
        for (int i = 0; i < 4; i++)
        {
            Image frame = Ui<Image>(gm.readyHolder, "Frame" + i);
            frame.color = Color.red;
            gm.ReadyUI[i] = Label(frame.gameObject, "Ready", "Ready", false);
        }
        gm.readyHolder.SetActive(false);
        gm.gameOver = Make("GameOver", root);
        // The game-over text starts empty, and its parent starts hidden.
        gm.gameOverText = Label(gm.gameOver, "Text", "", true);
        gm.gameOver.SetActive(false);
        // Music plays from a child's AudioSource, separate from the root's own source.
        gm.bgm = Ui<AudioSource>(root, "BGM");
        // The wall spawn anchor sits 12 to the right of the manager's root.
        gm.dynamicWallSpawnAnchor = Make("WallSpawnAnchor", root, 12f, 0f);
        return root;
    }
}
