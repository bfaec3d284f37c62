/*
 * Drives whole rounds through scripted controller input to check the attack and repair terminals:
 * previewing, building, controlling, removing and losing train upgrades, and repairing a wall.
 * Each test starts a round with Play.ToRound and picks terminals on the train selected by false.
 * It seats players 2 or 3 on them, advances time with Game.Wait or Play.Until, then asserts on
 * terminal and upgrade state, sprite alpha and UI fills.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TerminalTests
{
    /// <summary>
    /// Name of the upgrade object the terminal is showing; the clone names tell the cannon and
    /// laser previews apart.
    /// </summary>
    static string Shown(TerminalData t) => t.curTrainUpgradeObj.name;

    [Fact]
    public void StickCyclesHalfTransparentPreviewsBothWaysAndABuildsTheShownOne()
    {
        Play.ToRound();
        TerminalData terminal = Play.Attack(false);
        Play.Board(2, terminal);
        // One short wait lets the first preview spawn before it is checked.
        Game.Wait(0.04f);
        Assert.Equal("Cannon(Clone)", Shown(terminal));
        // Previews are drawn at half alpha; the built laser is later checked at full alpha.
        Assert.Equal(0.5f, terminal.curTrainUpgradeObj.GetComponent<SpriteRenderer>().color.a, 3);
        // With two choices, a flick either way toggles, so right, right, left shows laser, cannon,
        // laser.
        Play.Flick(2, 1f);
        Assert.Equal("WeaponLaser(Clone)", Shown(terminal));
        Play.Flick(2, 1f);
        Assert.Equal("Cannon(Clone)", Shown(terminal));
        Play.Flick(2, -1f);
        Assert.Equal("WeaponLaser(Clone)", Shown(terminal));
        // Cycling replaces the preview rather than adding one, so only one upgrade exists under
        // the terminal.
        Assert.Single(terminal.GetComponentsInChildren<TrainUpgrade>());

        Game.Tap(2, "A");
        TrainUpgrade laser = terminal.curTrainUpgrade;
        Assert.Equal(TerminalData.State.BUILD, terminal.state);
        Assert.Equal(TrainUpgrade.State.BUILD, laser.state);
        Game.Wait(2f);
        // Two seconds into the build the drawn counter text ends in 3, and the build must reach
        // CONTROL within a further 3.2 seconds.
        Assert.Contains(Host.Draw(terminal.name + "/Canvas/ProgressBar/ProgressFill/Counter"), l => l.EndsWith("\"3\""));
        Play.Until(() => terminal.state == TerminalData.State.CONTROL, 3.2f);
        Assert.Equal(TrainUpgrade.State.USE, laser.state);
        Assert.Equal(1f, laser.GetComponent<SpriteRenderer>().color.a, 3);

        // On a second terminal, leaving with B after building must return it to OPEN within 5.2
        // seconds, with the cannon READY but inactive.
        TerminalData other = Play.Attack(false, 1);
        ControllableWeapon cannon = Play.Build(3, other);
        Game.Tap(3, "B");
        Play.Until(() => other.state == TerminalData.State.OPEN, 5.2f);
        Assert.Equal(TrainUpgrade.State.READY, cannon.state);
        Assert.False(cannon.active);
    }

    [Fact]
    public void HoldingXForRemoveTimeRemovesTheUpgradeAndReturnsToSelection()
    {
        Play.ToRound();
        TerminalData terminal = Play.Attack(false);
        ControllableWeapon weapon = Play.Control(2, terminal);
        Assert.Same(Rewired.ReInput.players.GetPlayer(2), weapon.currentPlayer);

        // A 2 second hold released early must not remove the weapon, and the extra 1.5 second wait
        // shows nothing happens after release.
        Game.Press(2, "X");
        Game.Wait(2f);
        Game.Release(2, "X");
        Game.Wait(1.5f);
        Assert.True(weapon);
        Assert.Equal(TerminalData.State.CONTROL, terminal.state);

        Game.Press(2, "X");
        // Holding just past removeTime destroys the weapon and drops the terminal to SELECT while
        // X is still down.
        Game.Wait(weapon.removeTime + 0.1f);
        Assert.False(weapon);
        Assert.Equal(TerminalData.State.SELECT, terminal.state);
        Game.Release(2, "X");
        Game.Wait(0.04f);
        // After release a fresh preview is shown.
        Assert.Equal(TrainUpgrade.State.PREVIEW, terminal.curTrainUpgrade.state);
    }

    [Fact]
    public void HitsShowTheUpgradeHealthBarAndADestroyedUpgradeGoesBackToSelectionOrOpen()
    {
        Play.ToRound();
        TerminalData terminal = Play.Attack(false);
        ControllableWeapon weapon = Play.Control(2, terminal);
        Image fill = terminal.terminalCanvasObj.GetComponent<TerminalCanvas>().upgradeFill.GetComponent<Image>();
        weapon.TakeDamage(10f);
        Game.Wait(0.04f);
        // 10 damage leaving a 0.8 fill means 50 health (1 - 10/50); the bar's parent shows at full
        // alpha, then fades to 0 within 2.1 seconds.
        Assert.Equal(0.8f, fill.fillAmount, 3);
        Assert.Equal(1f, fill.transform.parent.GetComponent<Image>().color.a, 3);
        Game.Wait(2.1f);
        Assert.Equal(0f, fill.transform.parent.GetComponent<Image>().color.a, 3);

        TrainData train = Play.Train(false).GetComponent<TrainData>();
        int weapons = train.weaponsNum;
        // Horizontal input is held while the last 40 of the 50 health goes, so destruction must
        // switch to SELECT even with the stick pushed.
        Game.Axis(2, "Horizontal", 1f);
        weapon.TakeDamage(40f);
        Assert.True(terminal.gunDestroy.isPlaying);
        Assert.Equal(TerminalData.State.SELECT, terminal.state);
        Game.Wait(0.04f);
        // The weapon object is gone a frame later, and the train's weapon count has fallen by one.
        Assert.False(weapon);
        Assert.Equal(weapons - 1, train.weaponsNum);
        Game.Axis(2, "Horizontal", 0f);

        TerminalData unattended = Play.Attack(false, 1);
        weapon = Play.Build(3, unattended);
        Game.Tap(3, "B");
        Play.Until(() => unattended.state == TerminalData.State.OPEN, 5.2f);
        // Destroying an unattended weapon with 50 damage leaves its terminal OPEN rather than
        // SELECT.
        weapon.TakeDamage(50f);
        Assert.Equal(TerminalData.State.OPEN, unattended.state);
    }

    [Fact]
    public void EachATapRepairsTheWallAndADestroyedWallComesBackAfterEnoughTaps()
    {
        Play.ToRound();
        WallUpgrade wall = Play.Middle<WallUpgrade>(false);
        // Player 2 uses the repair terminal in the second car of that train.
        Play.Board(2, Play.All<TrainCar>(false)[1].GetComponentInChildren<RepairTerminal>());
        wall.TakeDamage(30f);
        Game.Tap(2, "A");
        Game.Tap(2, "A");
        Assert.Equal(73f, wall.GetHealth(), 3);
        // Holding A for half a second adds only 1.5 health, so repair follows presses, not hold
        // time.
        Game.Press(2, "A");
        Game.Wait(0.5f);
        Game.Release(2, "A");
        Assert.Equal(74.5f, wall.GetHealth(), 3);

        wall.TakeDamage(100f);
        Assert.False(wall.GetComponent<SpriteRenderer>().enabled);
        // After 100 more damage hides the wall, 14 taps still leave its collider off, and the 15th
        // brings it back with sprite wall0.
        for (int i = 0; i < 14; i++) Game.Tap(2, "A");
        Assert.False(wall.GetComponent<Collider2D>().enabled);
        Game.Tap(2, "A");
        Assert.True(wall.GetComponent<Collider2D>().enabled && wall.GetComponent<SpriteRenderer>().enabled);
        Assert.Equal("wall0", wall.GetComponent<SpriteRenderer>().sprite.name);
    }
}
