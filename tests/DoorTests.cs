/*
 * Plays the game through GameTests.Run command strings such as click and wait, then checks the
 * joined text log, objects found by Program.Find and component state. Each test first calls
 * GameTests.Start, directly or through OpenPuzzle, and the four puzzle buttons are reached by
 * their clone names with a #1 to #4 suffix.
 */
using UnityEngine;
using Xunit;

/// <summary>The door through the start's scene: the walk in, the whisper-code puzzle, the ending and backing out.</summary>
public class DoorTests
{
    /// <summary>
    /// Clicks the door and waits 111, long enough in these tests for the walk-in to finish and all
    /// four buttons to exist, returning that run's log.
    /// </summary>
    static string OpenPuzzle()
    {
        GameTests.Start();
        return GameTests.Run("click Door", "wait 111");
    }

    static WaveCodeButton Button(int n)
    {
        return Program.Find("WhisperButton(Clone)#" + n).GetComponent<WaveCodeButton>();
    }

    /// <summary>Waits for the button's wave loop to reach the frame, then clicks it.</summary>
    static string ClickAtFrame(int n, int frame)
    {
        ObjectSequencePlayer seq = Button(n).seqPlayer;
        // Steps in waits of 0.0167 until the button's player is looping at frame or later, then
        // clicks; after 300 steps it clicks anyway, so a stuck wave fails later asserts instead of
        // hanging.
        for (int i = 0; i < 300 && (!seq.loop || seq.currentFrame < frame); i++)
            GameTests.Run("wait 0.0167");
        return GameTests.Run("click WhisperButton(Clone)#" + n, "wait 0.5");
    }

    [Fact]
    public void DoorWalksThePlayerInAndTheSolvedCodeLeadsToTheEnding()
    {
        string log = OpenPuzzle();
        Transform mark = Program.Find("DoorMark").transform;
        Assert.InRange(Vector3.Distance(GameTests.Player.transform.position, mark.position), 0f, 0.05f);
        Assert.Equal(90f, GameTests.Player.transform.rotation.eulerAngles.y, 1);
        Assert.InRange(Program.Find("Music").GetComponent<AudioSource>().volume, 0f, 0.001f);
        Assert.Contains("sound: Player plays KnockA", log);
        Assert.Contains("sound: DoorSound plays SlideOpen", log);
        Assert.Equal(4, Object.FindObjectsOfType<WaveCodeButton>().Length);

        // Each button's first click starts its wave and the second, at frame 32 or later, plays
        // its whisper; pan 0.75 in the log belongs to the fourth whisper.
        for (int n = 1; n <= 4; n++)
            log += GameTests.Run("click WhisperButton(Clone)#" + n) + ClickAtFrame(n, 32);
        Assert.Contains("plays Whisper4 (volume 1, pitch 1, pan 0.75)", log);
        log += GameTests.Run("wait 130");
        Assert.Contains("DoorInteraction - Correct Code!", log);
        Assert.EndsWith("SECRET THANKS MESSAGE <3\n", log);
        Assert.True(Application.quitRequested);
        Assert.Empty(Object.FindObjectsOfType<WaveCodeButton>());
    }

    [Fact]
    public void ClickingTheGroundBacksOutOfThePuzzleAndTheDoorCanBeClickedAgain()
    {
        OpenPuzzle();
        string log = GameTests.Run("click -12 0", "wait 5");
        Assert.Contains("sound: Player plays ClothRustle", log);
        Assert.Contains("sound: DoorSound plays SlideClose", log);
        Assert.Contains("sound: Music plays AlleyMusic", log);
        Assert.Equal(0.28f, Program.Find("Music").GetComponent<AudioSource>().volume, 2);
        Assert.Null(GameTests.Player.currentEngagement);
        Assert.Empty(Object.FindObjectsOfType<WaveCodeButton>());
        GameTests.Run("wait 2");
        Assert.InRange(GameTests.DistanceTo(-5f, 0f), 0f, 0.25f);

        log = GameTests.Run("click Door", "wait 12");
        Assert.Contains("DoorInteraction - Player in position", log);
        Assert.Equal(4, Object.FindObjectsOfType<WaveCodeButton>().Length);
    }

    [Fact]
    public void PuzzleTakesOnlyInWindowClicksOneButtonAtATimeAndTheClickThatOpensItCannotLeaveIt()
    {
        GameTests.Start();
        // Neither the door nor the sign starts while the other holds the player.
        string log = GameTests.Run("click Sign", "click Door", "click Door", "wait 1");
        Assert.DoesNotContain("DoorInteraction", log);
        Assert.Equal("Sign", GameTests.Player.currentEngagement.name);

        GameTests.Run("click -12 0");
        // With no wait between them, the ground and sign clicks land while the door has just taken
        // the player, so both are refused.
        log = GameTests.Run("click Door", "click -12 0", "click Sign");
        Assert.Contains("Cannot disengage", log);
        Assert.DoesNotContain("SignInteraction", log);
        Assert.Equal("Door", GameTests.Player.currentEngagement.name);

        GameTests.Run("wait 111");
        // A click at frame 20 is too early: it plays no whisper, and button 1 stays current so
        // button 2's click does not start its wave.
        log = GameTests.Run("click WhisperButton(Clone)#1") + ClickAtFrame(1, 20);
        Assert.DoesNotContain("plays Whisper", log);
        Assert.False(Button(1).passwordComplete);
        GameTests.Run("click WhisperButton(Clone)#2");
        Assert.False(Button(2).seqPlayer.isPlaying);
        Assert.Same(Button(1), Button(1).parentInteraction.currentButton);

        log = ClickAtFrame(1, 32);
        Assert.Contains("plays Whisper1", log);
        Assert.True(Button(1).passwordComplete);
        Assert.Null(Button(1).parentInteraction.currentButton);

        // A reset in the middle of a wave lets the next click start a fresh one.
        GameTests.Run("click WhisperButton(Clone)#2", "wait 1");
        // Reset is called directly a second into button 2's wave.
        Button(2).Reset();
        log = GameTests.Run("wait 0.5", "click WhisperButton(Clone)#2") + ClickAtFrame(2, 32);
        Assert.Contains("plays Whisper2", log);
    }
}
