/*
 * Checks how each train is assembled at game start and how its health bar and weapon cap behave
 * during a round. The theory runs once per train: the top one is turned 180 degrees, mirrors its
 * car positions and gets players 0 and 1, while the other gets players 2 and 3. The remaining
 * tests damage vital machinery and fill attack terminals to exercise the health bar pulse and the
 * four-weapon limit.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TrainTests
{
    [Theory]
    [InlineData(true, 180f, 0)]
    [InlineData(false, 0f, 2)]
    public void TrainIsBuiltCentredWithEndsTerminalsPlayersAndHealth(bool top, float turn, int firstId)
    {
        Game.Start();
        Game.Wait(0.04f);
        TrainData train = Play.Train(top).GetComponent<TrainData>();
        Assert.Equal(turn, train.transform.eulerAngles.z, 3);
        // Cars sit 2.666 apart, centred on 0; for the top train the x values are negated, giving
        // 2.666, 0, -2.666.
        Assert.Equal(new[] { -2.666f, 0f, 2.666f }.Select(x => x * (top ? -1 : 1)), train.trainCars.Select(c => (float)System.Math.Round(c.transform.position.x, 3)));
        // Only the outer cars show their end pieces; the middle car has both hidden.
        Assert.True(train.trainCars[0].transform.FindChild("TrainCarLeft").gameObject.activeSelf);
        Assert.True(train.trainCars[2].transform.FindChild("TrainCarRight").gameObject.activeSelf);
        Assert.False(train.trainCars[1].transform.FindChild("TrainCarLeft").gameObject.activeSelf);
        Assert.False(train.trainCars[1].transform.FindChild("TrainCarRight").gameObject.activeSelf);
        float conductor = Play.Terminal(top, TerminalData.Type.CONDUCTOR).transform.position.x;
        float shield = Play.Terminal(top, TerminalData.Type.DEFEND).transform.position.x;
        // On both trains the conductor terminal lies past x 2.666 and the defend terminal past
        // -2.666.
        Assert.True(conductor > 2.666f && shield < -2.666f);

        Material[] colours = Resources.LoadAll<Material>("Materials/Players");
        Assert.Equal(new[] { firstId, firstId + 1 }, train.players.Select(p => p.GetComponent<PlayerControl>().playerId));
        // Each player's first child uses the material at its playerId index in Materials/Players.
        Assert.All(train.players, p => Assert.Same(colours[p.GetComponent<PlayerControl>().playerId],
            p.transform.GetChild(0).GetComponent<SpriteRenderer>().material));

        // 3 damage leaving a 0.9 fill implies a 30-point bar, the same scale the machinery test
        // uses.
        train.MinusTrainHealthBar(3f);
        Assert.Equal(0.9f, train.trainHealthBar.GetComponent<Image>().fillAmount, 4);
    }

    [Fact]
    public void MachineryDamageDrainsTheHealthBarWhichPulsesAtTenOrLess()
    {
        Play.ToRound();
        TrainData train = Play.Train(false).GetComponent<TrainData>();
        Transform bar = train.trainHealthBar.transform;
        TrainVitalMachinery[] vitals = Play.All<TrainVitalMachinery>(false);
        // 5 + 5 + 5 leaves 15 of 30, a 0.5 fill with no scaling; a fourth 5 leaves 10/30, and the
        // bar's parent starts pulsing between scale 1 and 1.2.
        vitals[0].TakeDamage(5f);
        vitals[0].TakeDamage(5f);
        vitals[1].TakeDamage(5f);
        Game.Wait(0.2f);
        Assert.Equal(15f / 30f, bar.GetComponent<Image>().fillAmount, 4);
        Assert.Equal(Vector3.one, bar.parent.localScale);
        vitals[1].TakeDamage(5f);
        Game.Wait(0.2f);
        Assert.Equal(10f / 30f, bar.GetComponent<Image>().fillAmount, 4);
        Assert.NotEqual(Vector3.one, bar.parent.localScale);
        Assert.InRange(bar.parent.localScale.x, 1f, 1.2f);
    }

    [Fact]
    public void FourWeaponsDimAndLockTheEmptyTerminalsAndRemovingOneFreesThem()
    {
        Play.ToRound();
        TerminalData[] attack = Play.All<TerminalData>(false).Where(t => t.type == TerminalData.Type.ATTACK).ToArray();
        // Player 2 builds on four attack terminals in turn, reaching the cap.
        for (int i = 0; i < 4; i++) Play.Build(2, attack[i]);
        Assert.Equal(4, Play.Train(false).GetComponent<TrainData>().weaponsNum);
        // An unbuilt terminal is then inactive and dimmed to 0.3 alpha, and boarding it stays OPEN
        // with no preview. The other train's terminal stays active, so the cap applies per train.
        TerminalData empty = attack[5];
        Assert.False(empty.active);
        Assert.Equal(0.3f, empty.GetComponent<SpriteRenderer>().color.a, 3);
        Play.Board(3, empty);
        Assert.Equal(TerminalData.State.OPEN, empty.state);
        Assert.Null(empty.curTrainUpgradeObj);
        Assert.True(Play.Attack(true).active);

        // B then X from player 2 takes the weapon count back to 3, which re-enables and undims the
        // empty terminal.
        Game.Tap(2, "B");
        Game.Tap(2, "X");
        Assert.Equal(3, Play.Train(false).GetComponent<TrainData>().weaponsNum);
        Assert.True(empty.active);
        Assert.Equal(1f, empty.GetComponent<SpriteRenderer>().color.a, 3);
    }
}
