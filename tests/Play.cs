// Test helpers: the game as the example host starts it, and short ways into its scene.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
    /// <summary>Starts the game, skips the tutorial with all four B and waits out the countdown.</summary>
    public static void ToRound()
    {
        ToTutorial();
        for (int p = 0; p < 4; p++) Game.Tap(p, "B");
        Until(() => GameManager.S.cur_state == GameManager.STATE.MAIN, 5f);
    }

    /// <summary>Starts the game and leaves the menu with a button.</summary>
    public static void ToTutorial()
    {
        Game.Start();
        Game.Wait(0.04f);
        Game.Tap(0, "Y");
    }

    /// <summary>Runs frames until the condition holds; fails after the given seconds.</summary>
    public static void Until(Func<bool> condition, float seconds)
    {
        for (int i = 0; !condition(); i++)
        {
            Assert.True(i * Time.deltaTime < seconds, "condition not reached in time");
            Host.Frame();
        }
    }

    public static GameObject Train(bool top) => GameObject.Find(top ? "Train_top" : "Train_bottom");
    public static T[] All<T>(bool top) => Train(top).GetComponentsInChildren<T>();
    public static T Middle<T>(bool top) => All<TrainCar>(top)[1].GetComponentInChildren<T>();

    public static PlayerData Player(int id) =>
        All<PlayerData>(id < 2).First(p => p.GetComponent<PlayerControl>().playerId == id);

    /// <summary>An attack terminal of the middle car; 0 is left, 1 right (in the car's own frame).</summary>
    public static TerminalData Attack(bool top, int which = 0) =>
        All<TrainCar>(top)[1].GetComponentsInChildren<TerminalData>().Where(t => t.type == TerminalData.Type.ATTACK).ElementAt(which);

    public static TerminalData Terminal(bool top, TerminalData.Type type) => All<TerminalData>(top).First(t => t.type == type);

    public static int Drawn(string path) => Host.Draw(path).Count();

    /// <summary>Puts the player on the terminal and takes it with a released A, as a player does.</summary>
    public static void Board(int id, TerminalData terminal)
    {
        PlayerData player = Player(id);
        if (player.state == PlayerData.State.USING) Game.Tap(id, "B");
        player.transform.position = terminal.transform.position;
        Game.Wait(0.06f);
        Game.Tap(id, "A");
    }

    /// <summary>Boards an attack terminal, takes the first preview and has it built.</summary>
    public static ControllableWeapon Build(int id, TerminalData terminal)
    {
        Board(id, terminal);
        Game.Wait(0.04f);
        Game.Tap(id, "A");
        return terminal.curTrainUpgradeObj.GetComponent<ControllableWeapon>();
    }

    /// <summary>Builds the first preview with the player waiting, until the player controls it.</summary>
    public static ControllableWeapon Control(int id, TerminalData terminal)
    {
        ControllableWeapon weapon = Build(id, terminal);
        Until(() => terminal.state == TerminalData.State.CONTROL, 5.2f);
        Game.Wait(0.04f);
        return weapon;
    }

    /// <summary>The stick pushed for one frame, then let go.</summary>
    public static void Flick(int id, float direction)
    {
        Game.Axis(id, "Horizontal", direction);
        Host.Frame();
        Game.Axis(id, "Horizontal", 0f);
        Host.Frame();
    }

    /// <summary>A projectile of the weapon prefab at a point, flying at the velocity, from the given train.</summary>
    public static Bullet Shoot(string weapon, Vector3 at, Vector2 velocity, bool top)
    {
        GameObject prefab = Resources.Load<GameObject>("Prefabs/TrainUpgrades/Weapons/" + weapon).GetComponent<ControllableWeapon>().projectilePrefab;
        Bullet bullet = UnityEngine.Object.Instantiate(prefab, at, Quaternion.identity).GetComponent<Bullet>();
        bullet.isTopTrainBullet = top;
        bullet.GetComponent<Rigidbody2D>().velocity = velocity;
        return bullet;
    }
}
