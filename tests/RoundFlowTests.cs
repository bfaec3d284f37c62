/*
 * Drives the game through start-up, menu, tutorial, countdown, a round and game over: each test
 * starts it, advances time with Game.Wait or single Host.Frame steps, taps player buttons, and
 * checks GameManager.S's state, active UI objects, audio clips and what Host.Draw reports.
 * GameManager.S is read afresh after a reload, since the reload replaces the manager.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using STATE = GameManager.STATE;

public class RoundFlowTests
{
    /// <summary>
    /// The audio source on the manager's own object; cues such as the countdown clips, the yeehaw
    /// and the cheer are checked through its current clip, while music is checked on gm.bgm.
    /// </summary>
    static AudioSource Sound => GameManager.S.GetComponent<AudioSource>();

    [Fact]
    public void LoaderMakesOneOfEachManagerAndAReloadKeepsTheSoundManager()
    {
        Game.Start();
        Game.Wait(0.04f);
        GameManager first = GameManager.S;
        SoundManager sound = SoundManager.S;
        Assert.True(first && sound);
        Assert.Equal(STATE.MENU, first.cur_state);
        Assert.Equal(new[] { "GameManager(Clone)/Title  text \"TRAIN FIGHT\"", "GameManager(Clone)/PressButton  text \"Press any button\"" },
            Host.Draw("GameManager"));

        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        Game.Wait(0.04f);
        // The old manager reads as false because a destroyed object compares equal to null, while
        // the sound manager is the very same instance, still active, after the reload.
        Assert.False(first);
        Assert.True(GameManager.S);
        Assert.Same(sound, SoundManager.S);
        Assert.True(sound.gameObject.activeInHierarchy);
    }

    [Fact]
    public void AnyButtonOfAnyPlayerMovesFromMenuToTutorial()
    {
        Game.Start();
        Game.Wait(0.1f);
        Assert.Equal(STATE.MENU, GameManager.S.cur_state);
        // Player 3 with X, not player 0 with Y as in the helper, and no wait: the state must
        // change within the same tap.
        Game.Tap(3, "X");
        GameManager gm = GameManager.S;
        Assert.Equal(STATE.TUTORIAL, gm.cur_state);
        Assert.False(gm.titleText.activeSelf || gm.pressButton.activeSelf);
        Assert.True(gm.skipText.activeSelf && gm.continueText.activeSelf);
    }

    [Fact]
    public void TutorialShowsSixSlidesInOrderEachUntilAllFourPressA()
    {
        Play.ToTutorial();
        GameManager gm = GameManager.S;
        GameObject[] slides = { gm.attackSlide, gm.weaponSlide, gm.repairSlide, gm.shieldSlide, gm.conductorSlide, gm.machinerySlide };
        foreach (GameObject slide in slides)
        {
            Assert.Equal(new[] { slide }, slides.Where(s => s.activeSelf));
            for (int p = 0; p < 3; p++) Game.Tap(p, "A");
            // Player 0 pressing A a second time must not count as the fourth player, so the slide
            // stays up with three ready marks, whose parents turn green.
            Game.Tap(0, "A");
            Assert.True(slide.activeSelf);
            Assert.Equal(new[] { true, true, true, false }, gm.ReadyUI.Select(r => r.activeSelf));
            Assert.Equal(Color.green, gm.ReadyUI[2].transform.parent.GetComponent<Image>().color);
            // Only the fourth player's A, plus a short wait, hides the slide and resets every mark
            // to hidden with a red frame.
            Game.Tap(3, "A");
            Game.Wait(0.04f);
            Assert.False(slide.activeSelf);
            Assert.All(gm.ReadyUI, r => Assert.False(r.activeSelf));
            Assert.All(gm.ReadyUI, r => Assert.Equal(Color.red, r.transform.parent.GetComponent<Image>().color));
        }
        Assert.False(gm.skipText.activeSelf || gm.continueText.activeSelf);
        Play.Until(() => gm.cur_state == STATE.COUNTDOWN, 0.3f);
    }

    [Fact]
    public void TutorialEndsAtOnceWhenAllFourHavePressedB()
    {
        Play.ToTutorial();
        GameManager gm = GameManager.S;
        for (int p = 0; p < 3; p++) Game.Tap(p, "B");
        // Player 1's second B must not count twice, so the tutorial stays up until player 3 joins.
        Game.Tap(1, "B");
        Assert.True(gm.attackSlide.activeSelf);
        Game.Tap(3, "B");
        Assert.False(gm.attackSlide.activeSelf || gm.machinerySlide.activeSelf || gm.skipText.activeSelf);
        Play.Until(() => gm.cur_state == STATE.COUNTDOWN, 0.3f);
    }

    [Fact]
    public void CountdownCountsThreeTwoOneWithClipsThenTheRoundStarts()
    {
        Play.ToTutorial();
        for (int p = 0; p < 4; p++) Game.Tap(p, "B");
        GameManager gm = GameManager.S;
        Play.Until(() => gm.cur_state == STATE.COUNTDOWN, 0.3f);
        Text text = gm.countdownText.GetComponent<Text>();
        foreach (var (shown, clip) in new[] { ("3", gm.three), ("2", gm.two), ("1", gm.one) })
        {
            Assert.True(gm.countdownText.activeSelf);
            Assert.Equal(shown, text.text);
            Assert.Same(clip, Sound.clip);
            Assert.True(Sound.isPlaying);
            Game.Wait(1f);
        }
        // Three one-second steps plus 0.02 s put the test just past the end of the countdown.
        Game.Wait(0.02f);
        Assert.Equal(STATE.MAIN, gm.cur_state);
        Assert.False(gm.countdownText.activeSelf);
        Assert.Same(gm.yeehaw, Sound.clip);
        Assert.Same(gm.background, gm.bgm.clip);
        Assert.True(Sound.isPlaying && gm.bgm.isPlaying);
    }

    [Fact]
    public void DynamicWallsAppearEverySixteenAndAHalfSecondsLoopThenLeave()
    {
        Play.ToRound();
        Game.Wait(0.02f);
        Transform group = GameObject.Find("DynamicWall(Clone)").transform;
        Transform piece = group.GetChild(0);
        float x = piece.position.x;
        Assert.Equal(12f, group.position.x, 3);
        bool looped = false;
        // Pieces normally move toward smaller x; over 60 frames some piece must jump back to a
        // larger x, which is the loop.
        for (int i = 0; i < 60; i++)
        {
            Host.Frame();
            looped |= piece.position.x > x;
            x = piece.position.x;
        }
        Assert.True(looped);
        Game.Wait(1.5f);
        Assert.Equal(0, group.childCount);
        Assert.Equal(0, Play.Drawn("DynamicWall"));
        // The 2.7 s accounts for the time already run above, so this check lands 0.1 s before the
        // next 16.5 s mark and the one after lands 0.1 s past it, when two wall entries are drawn.
        Game.Wait(16.5f - 2.7f - 0.1f);
        Assert.Equal(0, Play.Drawn("DynamicWall"));
        Game.Wait(0.2f);
        Assert.Equal(2, Play.Drawn("DynamicWall"));
    }

    [Theory]
    [InlineData(true, "Bottom Car is Triumphant!")]
    [InlineData(false, "Top Car is Triumphant!")]
    public void GameOverNamesTheOtherTrainCheersAndReloadsToTheMenu(bool topLoses, string message)
    {
        Play.ToRound();
        GameManager gm = GameManager.S;
        TrainVitalMachinery[] vitals = Play.All<TrainVitalMachinery>(topLoses);
        // Two of the three vital machines at 10 damage each leave the round running; only the
        // third ends it, and the message names the train that did not lose.
        vitals[0].TakeDamage(10f);
        vitals[2].TakeDamage(10f);
        Game.Wait(0.1f);
        Assert.Equal(STATE.MAIN, gm.cur_state);
        vitals[1].TakeDamage(10f);
        Game.Wait(0.04f);
        Assert.Equal(STATE.GAMEOVER, gm.cur_state);
        Assert.True(gm.gameOver.activeSelf);
        Assert.Equal(message, gm.gameOverText.GetComponent<Text>().text);
        Assert.Same(gm.cheer, Sound.clip);
        // The reload comes between 6.9 s and 7 s after game over: the manager still exists, then
        // is destroyed and a new one opens in MENU.
        Game.Wait(6.9f);
        Assert.True(gm);
        Game.Wait(0.1f);
        Assert.False(gm);
        Assert.Equal(STATE.MENU, GameManager.S.cur_state);
        Assert.True(GameManager.S.titleText.activeSelf);
    }
}
