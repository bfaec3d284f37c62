/*
 * Checks how a player answers simulated input: walking and turning, boarding and leaving a
 * terminal, clearing an upgrade with X, and being stunned by a bullet. Each test starts a game or
 * a round, sets sticks and buttons through Game, lets time pass with Game.Wait or Play.Until, and
 * then asserts on player, terminal and upgrade state.
 */
using UnityEngine;
using Xunit;

public class PlayerTests
{
    /// <summary>
    /// Pushing right for 0.2 s in the round moves x by about 1, roughly 5 units a second, leaves y
    /// alone and turns the body to 90 degrees. Before the round, while stunned and while on a
    /// terminal, the same stick moves nothing.
    /// </summary>
    [Fact]
    public void StickMovesThePlayerAndTurnsTheBodyOnlyWhileFreeInTheRound()
    {
        Game.Start();
        Game.Wait(0.04f);
        PlayerData player = Play.Player(2);
        Vector3 start = player.transform.position;
        Game.Axis(2, "Horizontal", 1f);
        Game.Wait(0.2f);
        Assert.Equal(start, player.transform.position);

        Play.ToRound();
        player = Play.Player(2);
        start = player.transform.position;
        Game.Axis(2, "Horizontal", 1f);
        Game.Wait(0.2f);
        Game.Axis(2, "Horizontal", 0f);
        Game.Wait(0.04f);
        Assert.Equal(1f, player.transform.position.x - start.x, 1);
        Assert.Equal(start.y, player.transform.position.y, 3);
        Assert.Equal(90f, player.GetComponent<PlayerControl>().body.eulerAngles.z, 2);

        player.Stun();
        start = player.transform.position;
        Game.Axis(2, "Vertical", 1f);
        Game.Wait(0.1f);
        Assert.Equal(start, player.transform.position);
        Game.Axis(2, "Vertical", 0f);
        // Together with the 0.1 s before, 0.3 s passes. That is longer than the stun in the last
        // test, which ends between 0.22 and 0.28 s, so the player is free again before boarding.
        Game.Wait(0.2f);

        Play.Board(2, Play.Attack(false));
        start = player.transform.position;
        Game.Axis(2, "Vertical", 1f);
        Game.Wait(0.2f);
        Assert.Equal(start, player.transform.position);
    }

    /// <summary>
    /// Boarding waits for the release of A, not the press. The player then sits on the terminal at
    /// 1.3 scale with the terminal in SELECT, and B undoes all three and clears currentPlayer.
    /// </summary>
    [Fact]
    public void PlayerWalksOntoATerminalTakesItWithAAndLeavesWithB()
    {
        Play.ToRound();
        PlayerData player = Play.Player(2);
        TerminalData terminal = Play.Attack(false);
        Game.Axis(2, "Horizontal", 1f);
        Game.Wait(0.08f);
        Game.Axis(2, "Horizontal", 0f);
        Game.Axis(2, "Vertical", -1f);
        Game.Wait(0.1f);
        Game.Axis(2, "Vertical", 0f);
        Game.Wait(0.04f);
        Assert.Same(terminal, player.curTerminal);
        Assert.Contains(Host.Draw(terminal.name + "/Canvas/Tip0/ButtonText"), l => l.EndsWith("\"Build\""));

        Game.Press(2, "A");
        Game.Wait(0.04f);
        Assert.Equal(PlayerData.State.WALKING, player.state);
        Game.Release(2, "A");
        Game.Wait(0.04f);
        Assert.Equal(PlayerData.State.USING, player.state);
        Assert.Equal(terminal.transform.position, player.transform.position);
        Assert.Equal(1.3f, player.transform.localScale.x, 3);
        Assert.Equal(TerminalData.State.SELECT, terminal.state);

        Game.Tap(2, "B");
        Assert.Equal(PlayerData.State.WALKING, player.state);
        Assert.Equal(1f, player.transform.localScale.x, 3);
        Assert.Equal(TerminalData.State.OPEN, terminal.state);
        Assert.Null(terminal.currentPlayer);
    }

    /// <summary>
    /// After B the terminal stays in BUILD with the weapon standing. X destroys the weapon, so it
    /// converts to false, and reopens the terminal, while on a REPAIR terminal X keeps the upgrade.
    /// </summary>
    [Fact]
    public void XClearsTheUpgradeOfAFreeIdleTerminalButNotARepairTerminal()
    {
        Play.ToRound();
        TerminalData terminal = Play.Attack(false);
        ControllableWeapon weapon = Play.Build(2, terminal);
        Game.Tap(2, "B");
        Assert.Equal(TerminalData.State.BUILD, terminal.state);
        Game.Tap(2, "X");
        Assert.False(weapon);
        Assert.Equal(TerminalData.State.OPEN, terminal.state);

        TerminalData repair = Play.Terminal(false, TerminalData.Type.REPAIR);
        Play.Board(3, repair);
        Game.Tap(3, "B");
        Game.Tap(3, "X");
        Assert.True(repair.curTrainUpgradeObj);
    }

    /// <summary>
    /// A walker 0.42 units beside the boarded player reports the same terminal, yet only the walker
    /// is stunned. A hit on the boarded player throws it off, sets its velocity to (0, 3) from a
    /// bullet at (0, 10) and removes the bullet within 0.02 s. The stun then ignores the stick
    /// until between 0.22 and 0.28 s.
    /// </summary>
    [Fact]
    public void ABulletStunsAPlayerKnocksItBackAndThrowsItOffItsOwnTerminalForStunnedTimer()
    {
        Play.ToRound();
        PlayerData player = Play.Player(2);
        TerminalData terminal = Play.Attack(false);
        Play.Board(2, terminal);
        Vector3 at = player.transform.position;

        PlayerData walker = Play.Player(3);
        walker.transform.position = at + Vector3.right * 0.42f;
        Game.Wait(0.04f);
        Assert.Same(terminal, walker.curTerminal);
        Play.Shoot("Cannon", walker.transform.position - Vector3.up, new Vector2(0f, 10f), true);
        Play.Until(() => walker.state == PlayerData.State.STUNNED, 0.3f);
        Assert.Equal(PlayerData.State.USING, player.state);
        Assert.Equal(TerminalData.State.SELECT, terminal.state);

        Bullet bullet = Play.Shoot("Cannon", at - Vector3.up, new Vector2(0f, 10f), true);
        Play.Until(() => player.state == PlayerData.State.STUNNED, 0.3f);
        Assert.Null(player.curTerminal);
        Assert.Equal(new Vector2(0f, 3f), player.GetComponent<Rigidbody2D>().velocity);
        Game.Wait(0.02f);
        Assert.False(bullet);
        Game.Axis(2, "Horizontal", 1f);
        Game.Wait(0.2f);
        Assert.Equal(PlayerData.State.STUNNED, player.state);
        Game.Wait(0.06f);
        Assert.Equal(PlayerData.State.WALKING, player.state);
    }
}
