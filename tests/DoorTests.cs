using UnityEngine;
using Xunit;

/// <summary>The door job through the start's scene: the walk in, the whisper-code puzzle, the ending and backing out.</summary>
public class DoorTests
{
    static string OpenPuzzle()
    {
        JobTests.Start();
        return JobTests.Run("click Door", "wait 111");
    }

    static WaveCodeButton Button(int n)
    {
        return Program.Find("WhisperButton(Clone)#" + n).GetComponent<WaveCodeButton>();
    }

    /// <summary>Waits for the button's wave loop to reach the frame, then clicks it.</summary>
    static string ClickAtFrame(int n, int frame)
    {
        ObjectSequencePlayer seq = Button(n).seqPlayer;
        for (int i = 0; i < 300 && (!seq.loop || seq.currentFrame < frame); i++)
            JobTests.Run("wait 0.0167");
        return JobTests.Run("click WhisperButton(Clone)#" + n, "wait 0.5");
    }

    [Fact]
    public void DoorWalksThePlayerInAndTheSolvedCodeLeadsToTheEnding()
    {
        string log = OpenPuzzle();
        Transform mark = Program.Find("DoorMark").transform;
        Assert.InRange(Vector3.Distance(JobTests.Player.transform.position, mark.position), 0f, 0.05f);
        Assert.Equal(90f, JobTests.Player.transform.rotation.eulerAngles.y, 1);
        Assert.InRange(Program.Find("Music").GetComponent<AudioSource>().volume, 0f, 0.001f);
        Assert.Contains("sound: Player plays KnockA", log);
        Assert.Contains("sound: DoorSound plays SlideOpen", log);
        Assert.Equal(4, Object.FindObjectsOfType<WaveCodeButton>().Length);

        for (int n = 1; n <= 4; n++)
            log += JobTests.Run("click WhisperButton(Clone)#" + n) + ClickAtFrame(n, 32);
        Assert.Contains("plays Whisper4 (volume 1, pitch 1, pan 0.75)", log);
        log += JobTests.Run("wait 130");
        Assert.Contains("DoorInteraction - Correct Code!", log);
        Assert.EndsWith("SECRET THANKS MESSAGE <3\n", log);
        Assert.True(Application.quitRequested);
        Assert.Empty(Object.FindObjectsOfType<WaveCodeButton>());
    }

    [Fact]
    public void ClickingTheGroundBacksOutOfThePuzzleAndTheDoorCanBeClickedAgain()
    {
        OpenPuzzle();
        string log = JobTests.Run("click -12 0", "wait 5");
        Assert.Contains("sound: Player plays ClothRustle", log);
        Assert.Contains("sound: DoorSound plays SlideClose", log);
        Assert.Contains("sound: Music plays AlleyMusic", log);
        Assert.Equal(0.28f, Program.Find("Music").GetComponent<AudioSource>().volume, 2);
        Assert.Null(JobTests.Player.currentEngagement);
        Assert.Empty(Object.FindObjectsOfType<WaveCodeButton>());
        JobTests.Run("wait 2");
        Assert.InRange(JobTests.DistanceTo(-5f, 0f), 0f, 0.25f);

        log = JobTests.Run("click Door", "wait 12");
        Assert.Contains("DoorInteraction - Player in position", log);
        Assert.Equal(4, Object.FindObjectsOfType<WaveCodeButton>().Length);
    }

    [Fact]
    public void PuzzleTakesOnlyInWindowClicksOneButtonAtATimeAndTheClickThatOpensItCannotLeaveIt()
    {
        JobTests.Start();
        // Neither the door nor the sign starts while the other holds the player.
        string log = JobTests.Run("click Sign", "click Door", "click Door", "wait 1");
        Assert.DoesNotContain("DoorInteraction", log);
        Assert.Equal("Sign", JobTests.Player.currentEngagement.name);

        JobTests.Run("click -12 0");
        log = JobTests.Run("click Door", "click -12 0", "click Sign");
        Assert.Contains("Cannot disengage", log);
        Assert.DoesNotContain("SignInteraction", log);
        Assert.Equal("Door", JobTests.Player.currentEngagement.name);

        JobTests.Run("wait 111");
        log = JobTests.Run("click WhisperButton(Clone)#1") + ClickAtFrame(1, 20);
        Assert.DoesNotContain("plays Whisper", log);
        Assert.False(Button(1).passwordComplete);
        JobTests.Run("click WhisperButton(Clone)#2");
        Assert.False(Button(2).seqPlayer.isPlaying);
        Assert.Same(Button(1), Button(1).parentInteraction.currentButton);

        log = ClickAtFrame(1, 32);
        Assert.Contains("plays Whisper1", log);
        Assert.True(Button(1).passwordComplete);
        Assert.Null(Button(1).parentInteraction.currentButton);

        // A reset in the middle of a wave lets the next click start a fresh one.
        JobTests.Run("click WhisperButton(Clone)#2", "wait 1");
        Button(2).Reset();
        log = JobTests.Run("wait 0.5", "click WhisperButton(Clone)#2") + ClickAtFrame(2, 32);
        Assert.Contains("plays Whisper2", log);
    }
}
