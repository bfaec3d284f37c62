/*
 * Exercises the camera, scrolling background, flashing, floating text, self-destroying effects,
 * train push, collision queries, colour utilities and the example weapon, mostly by timing. Each
 * test lets a measured span pass and checks whether a value has changed yet. Tests that build
 * their own objects call Host.Reset first and create bare GameObjects through Make, and the rest
 * start from a game or a round.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PresentationTests
{
    /// <summary>
    /// The position is set before SetParent, which keeps world position by default, so a child
    /// lands at its own x and y rather than offset by its parent.
    /// </summary>
    static GameObject Make(string name, float x = 0f, float y = 0f, GameObject parent = null)
    {
        GameObject go = new GameObject(name);
        go.transform.position = new Vector3(x, y, 0f);
        if (parent != null) go.transform.SetParent(parent.transform);
        return go;
    }

    /// <summary>
    /// Left alone, the zoom drifts out to 6 over about four seconds. With wider grow and shrink
    /// bounds it settles back at 5, and moving the top train near a corner pushes it out to between
    /// 5.2 and 5.4.
    /// </summary>
    [Fact]
    public void CameraFollowsTheTrainsZoomsWithinItsLimitsShakesAndResetsZoomInTheMenu()
    {
        Play.ToRound();
        Camera cam = Camera.main;
        Game.Wait(1f);
        Assert.InRange(cam.orthographicSize, 5.1f, 6f);
        Game.Wait(3f);
        Assert.Equal(6f, cam.orthographicSize, 2);
        // With wider bounds a fitting train zooms back in, and an end near the edge zooms out.
        CameraLogic.S.growBounds = 0.4f;
        CameraLogic.S.shrinkBounds = 0.3f;
        Game.Wait(1.5f);
        Assert.Equal(5f, cam.orthographicSize, 2);
        Play.Train(true).transform.position = new Vector3(-3.5f, 3.5f, 0f);
        Game.Wait(1f);
        Assert.InRange(cam.orthographicSize, 5.2f, 5.4f);
        Play.Train(false).transform.position = new Vector3(0f, -4.5f, 0f);
        Game.Wait(0.04f);
        // The y of -0.5 is the mean of the trains' heights, 3.5 and -4.5, while x stays 0 although
        // the top train sits at -3.5.
        Assert.Equal(new Vector3(0f, -0.5f, -10f), cam.transform.position);

        CameraLogic.S.Shake();
        Game.Wait(0.1f);
        Assert.NotEqual(new Vector3(0f, -0.5f, -10f), cam.transform.position);
        Game.Wait(0.7f);
        Assert.Equal(new Vector3(0f, -0.5f, -10f), cam.transform.position);

        GameManager.S.new_state = GameManager.STATE.MENU;
        Game.Wait(0.04f);
        Assert.Equal(CameraLogic.S.startingZoom, cam.orthographicSize);
    }

    /// <summary>
    /// The background stands still in the tutorial. In MAIN and GAMEOVER it moves 0.8 units per
    /// 0.02 s, which is 40 units a second, and when the first piece jumps it lands 20 units to the
    /// right of the second.
    /// </summary>
    [Fact]
    public void BackgroundScrollsOnlyInTheRoundAndGameOverAndJumpsBehindItsPartner()
    {
        Play.ToTutorial();
        Transform first = GameObject.Find("Background1").transform, second = GameObject.Find("Background2").transform;
        float x = first.position.x;
        Game.Wait(0.5f);
        Assert.Equal(x, first.position.x);
        for (int p = 0; p < 4; p++) Game.Tap(p, "B");
        Play.Until(() => GameManager.S.cur_state == GameManager.STATE.MAIN, 4f);
        Game.Wait(0.02f);
        x = first.position.x;
        Game.Wait(0.02f);
        Assert.Equal(x - 0.8f, first.position.x, 3);
        // The condition stores each new x so that it catches the one step where x grows instead of
        // shrinking.
        Play.Until(() => { bool jumped = first.position.x > x; x = first.position.x; return jumped; }, 2f);
        Assert.Equal(20f, first.position.x - second.position.x, 3);

        GameManager.S.new_state = GameManager.STATE.GAMEOVER;
        Game.Wait(0.04f);
        x = second.position.x;
        Game.Wait(0.02f);
        Assert.Equal(x - 0.8f, second.position.x, 3);
    }

    /// <summary>
    /// A 0.3 s one-shot still shows matFlash at 0.26 s but not at 0.32 s, and the default one-shot
    /// is over within 0.12 s. The endless flash swaps materials about every 0.1 s and, once
    /// stopped, keeps the normal material for the next 25 frames.
    /// </summary>
    [Fact]
    public void FlasherFlashesOnceWithAOneTimeDurationAndEndlesslyUntilStopped()
    {
        Game.Start();
        Game.Wait(0.04f);
        Flasher flasher = Play.Middle<WallUpgrade>(false).GetComponent<Flasher>();
        SpriteRenderer sprite = flasher.GetComponent<SpriteRenderer>();
        Material normal = sprite.material;
        flasher.FlashOneShot(0.3f);
        Assert.Same(flasher.matFlash, sprite.material);
        Game.Wait(0.26f);
        Assert.Same(flasher.matFlash, sprite.material);
        Game.Wait(0.06f);
        Assert.Same(normal, sprite.material);
        flasher.FlashOneShot();
        Game.Wait(0.12f);
        Assert.Same(normal, sprite.material);

        flasher.StartIndefiniteFlash();
        Assert.True(flasher.IsFlashing());
        Game.Wait(0.06f);
        Assert.Same(flasher.matFlash, sprite.material);
        Game.Wait(0.1f);
        Assert.Same(normal, sprite.material);
        Game.Wait(0.1f);
        Assert.Same(flasher.matFlash, sprite.material);
        flasher.StopIndefiniteFlash();
        Assert.False(flasher.IsFlashing());
        for (int i = 0; i < 25; i++)
        {
            Host.Frame();
            Assert.Same(normal, sprite.material);
        }
    }

    /// <summary>
    /// set_text reaches the Text two levels down under Canvas. After 0.2 s the root has risen 1
    /// unit and alpha has fallen to 0.82, which is 5 units and 0.9 alpha a second, and the object
    /// is gone between 1.0 and 1.04 s.
    /// </summary>
    [Fact]
    public void FloatingTextRisesFadesAndRemovesItself()
    {
        Host.Reset();
        GameObject root = Make("Floating");
        Text text = Make("Text", 0f, 0f, Make("Canvas", 0f, 0f, root)).AddComponent<Text>();
        root.AddComponent<FloatingText>().set_text("+10");
        Assert.Equal("+10", text.text);
        Game.Wait(0.2f);
        Assert.Equal(1f, root.transform.position.y, 3);
        Assert.Equal(0.82f, text.color.a, 3);
        Game.Wait(0.8f);
        Assert.True(root);
        Game.Wait(0.04f);
        Assert.False(root);
    }

    /// <summary>
    /// The BulletHit effect lives between 0.44 and 0.54 s.
    /// </summary>
    [Fact]
    public void DestroyAfterTimeRemovesTheObjectAfterLifeTime()
    {
        Game.Start();
        GameObject hit = Object.Instantiate(Resources.Load<GameObject>("Prefabs/ParticleSystems/BulletHit"));
        Game.Wait(0.44f);
        Assert.True(hit);
        Game.Wait(0.1f);
        Assert.False(hit);
    }

    /// <summary>
    /// Velocity is set to (1, 0) on the first frame and not touched again, and the extra 0.02 in x
    /// comes from that first frame.
    /// </summary>
    [Fact]
    public void TrainMovementPushesOnceAtStart()
    {
        Host.Reset();
        GameObject train = Make("Train");
        Rigidbody2D body = train.AddComponent<Rigidbody2D>();
        train.AddComponent<TrainMovement>();
        Host.Frame();
        Assert.Equal(new Vector2(1f, 0f), body.velocity);
        Game.Wait(1f);
        Assert.Equal(new Vector2(1f, 0f), body.velocity);
        Assert.Equal(1.02f, train.transform.position.x, 3);
    }

    /// <summary>
    /// The wall covers -1 to 1 on both axes on the Walls layer, and the crate covers 4.5 to 5.5 in
    /// x on the default layer. A point at (5, 0) is therefore free among Walls but not over all
    /// layers. The probe overloads are checked at places near the edges of the wall and the crate.
    /// </summary>
    [Fact]
    public void Col2DFindsFreePlacesAndWhatIsThereByLayerOrOverAllLayers()
    {
        Host.Reset();
        LayerMask.Define(8, "Walls");
        GameObject wall = Make("Wall");
        wall.layer = 8;
        wall.AddComponent<BoxCollider2D>().size = new Vector2(2f, 2f);
        Make("Crate", 5f).AddComponent<BoxCollider2D>().size = new Vector2(1f, 1f);
        GameObject probe = Make("Probe");
        probe.AddComponent<SpriteRenderer>().sprite = new Sprite("probe", 1f, 1f);

        Assert.False(Col2D.is_place_free(0f, 0f, "Walls"));
        Assert.True(Col2D.is_place_free(5f, 0f, "Walls"));
        Assert.False(Col2D.is_place_free(5f, 0f));
        Assert.True(Col2D.is_place_free(3f, 0f));
        Assert.False(Col2D.is_place_free(0.5f, 0.5f, probe, "Walls"));
        Assert.True(Col2D.is_place_free(1f, 0.5f, probe, "Walls"));
        Assert.False(Col2D.is_place_free(4.5f, 0.5f, probe));
        Assert.True(Col2D.is_place_free(4.5f, 0.5f, probe, "Walls"));

        Assert.Same(wall.GetComponent<Collider2D>(), Col2D.get_collider_place(0f, 0f, "Walls"));
        Assert.Null(Col2D.get_collider_place(5f, 0f, "Walls"));
        Assert.Same(wall.GetComponent<Collider2D>(), Col2D.get_collider_place(0.5f, 0.5f, probe, "Walls"));
        Assert.Same(wall, Col2D.get_object_place(0f, 0f, "Walls"));
        Assert.Same(wall, Col2D.get_object_place(0.5f, 0.5f, probe, "Walls"));
    }

    /// <summary>
    /// The alpha setters replace the colour with white at the given alpha, so red sprites and green
    /// images both read (1, 1, 1, a) afterwards, on root and child alike. TransformHSV returns
    /// alpha 1 whatever the input alpha, and a value factor of 0.5 halves each channel.
    /// </summary>
    [Fact]
    public void UtilitiesSetAlphaOverAHierarchyAndTransformColoursInHSV()
    {
        Host.Reset();
        GameObject root = Make("Root"), child = Make("Child", 0f, 0f, root);
        foreach (GameObject go in new[] { root, child })
        {
            go.AddComponent<SpriteRenderer>().color = Color.red;
            go.AddComponent<Image>().color = Color.green;
        }
        Utilities.set_object_alpha(root, 0.4f);
        Utilities.set_image_alpha(root, 0.2f);
        Assert.All(root.GetComponentsInChildren<SpriteRenderer>(), s => Assert.Equal(new Color(1f, 1f, 1f, 0.4f), s.color));
        Assert.All(root.GetComponentsInChildren<Image>(), i => Assert.Equal(new Color(1f, 1f, 1f, 0.2f), i.color));

        Color c = new Color(0.2f, 0.4f, 0.6f, 0.5f);
        Color same = Utilities.TransformHSV(c, 0f, 1f, 1f), darker = Utilities.TransformHSV(c, 0f, 1f, 0.5f), turned = Utilities.TransformHSV(c, 90f, 1f, 1f);
        Assert.Equal(new[] { 0.2f, 0.4f, 0.6f, 1f }, new[] { same.r, same.g, same.b, same.a }.Select(v => (float)System.Math.Round(v, 2)));
        Assert.Equal(new[] { 0.1f, 0.2f, 0.3f }, new[] { darker.r, darker.g, darker.b }.Select(v => (float)System.Math.Round(v, 2)));
        // At 90 degrees cos is 0 and sin is 1: r = (0.299+0.168)*0.2 + (0.587+0.33)*0.4 + (0.114-0.497)*0.6, and so on.
        Assert.Equal(new[] { 0.2304f, 0.4866f, 0.0712f }, new[] { turned.r, turned.g, turned.b }.Select(v => (float)System.Math.Round(v, 4)));
    }

    /// <summary>
    /// item_active fires at 30 and 60 but not at 31. Each item_use turns the turret 1.5 degrees
    /// against the axis sign, so one right step gives 0 - 1.5, wrapped to 358.5, and two left steps
    /// then give 358.5 + 3 = 361.5, wrapped to 1.5.
    /// </summary>
    [Fact]
    public void WeaponExampleFiresOnMultiplesOf30AndTurnsItsTurretWithTheAxis()
    {
        Host.Reset();
        GameObject shell = null;
        Host.MakeAssets(() => (shell = new GameObject("Shell")).AddComponent<SpriteRenderer>().sprite = new Sprite("shell", 0.1f, 0.1f));
        GameObject gun = Make("Gun", 2f, 3f);
        Transform turret = Make("Turret", 2f, 3f, gun).transform;
        WeaponExample weapon = gun.AddComponent<WeaponExample>();
        weapon.bulletPrefab = shell;
        weapon.item_active(30f);
        GameObject fired = GameObject.Find("Shell(Clone)");
        Assert.Equal(new Vector3(2f, 3f, 0f), fired.transform.position);
        weapon.item_active(31f);
        weapon.item_active(60f);
        Assert.Equal(2, Play.Drawn("Shell(Clone)"));

        Input.SetAxis("Horizontal", 1f);
        weapon.item_use();
        Assert.Equal(358.5f, turret.localRotation.eulerAngles.z, 2);
        Input.SetAxis("Horizontal", -1f);
        weapon.item_use();
        weapon.item_use();
        Assert.Equal(1.5f, turret.localRotation.eulerAngles.z, 2);
    }
}
