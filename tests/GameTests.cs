/*
 * Drives a freshly built scene through text commands handed to Program.Run, then checks player
 * movement, cursors, camera clip time, the sign and paper interaction, clothes, footsteps, lantern
 * scale, the intro and code-button sequences, and the animator setup. Each test builds or starts a
 * scene and sends commands such as wait, click, point, down, up and key. It then inspects
 * component state or the console text the game printed, which Capture collects by swapping
 * Console.Out. Start runs first in most tests, so the intro is over and the player accepts clicks.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The game played in the start's scene through its typed commands.</summary>
public class GameTests
{
    /// <summary>
    /// Looked up again on every access rather than cached, so it is never held across a
    /// Scene.Build.
    /// </summary>
    internal static DonePlayerMovement Player { get { return Singleton<DonePlayerMovement>.Instance; } }

    /// <summary>Runs the commands and returns what the game printed meanwhile.</summary>
    internal static string Run(params string[] commands)
    {
        // Commands go to Program.Run in array order inside one capture, so the returned text
        // covers all of them; with no commands it returns an empty string.
        return Capture(() => Array.ForEach(commands, Program.Run));
    }

    /// <summary>
    /// Everything written to Console while play runs is buffered and returned as one string.
    /// </summary>
    internal static string Capture(Action play)
    {
        TextWriter console = Console.Out;
        StringWriter printed = new StringWriter();
        Console.SetOut(printed);
        play();
        // The earlier writer is put back so that later output, outside this capture, reaches it
        // again.
        Console.SetOut(console);
        return printed.ToString();
    }

    /// <summary>A new scene, past its intro.</summary>
    internal static void Start()
    {
        Scene.Build();
        // Fifteen seconds clears the intro; the intro test shows that moveOnClick is only back on
        // after 1 + 14 seconds.
        Run("wait 15");
    }

    internal static float DistanceTo(float x, float z)
    {
        // The target sits at height 0, so the player's own y also counts toward the distance.
        return Vector3.Distance(Player.transform.position, new Vector3(x, 0f, z));
    }

    [Fact]
    public void IntroFadesInDolliesPlaysTheTextAndWalksThePlayerToHisMark()
    {
        Scene.Build();
        Run("wait 1");
        // One second in, the intro still holds the player and clicks do not move him.
        Assert.False(Player.moveOnClick);
        Run("wait 14");
        IntroController intro = (IntroController)UnityEngine.Object.FindObjectOfType(typeof(IntroController));
        Assert.False(intro.fadeInObj.activeSelf);
        // The camera dolly has come back to within about a hundredth of local z 0.
        Assert.InRange(Camera.main.transform.localPosition.z, -0.011f, 0.011f);
        Assert.Equal(72, intro.introTextObj.currentFrame);
        Assert.InRange(DistanceTo(-199.5f, -5.5f), 0f, 0.25f);
        Assert.True(Player.moveOnClick);
    }

    [Fact]
    public void ClickWalksToTheSpotUnderAMarkerAndAHoldDropsItAndStopsOneUnitOn()
    {
        Start();
        // A click leaves exactly one FlameController marker, and it is gone once the player
        // arrives.
        Run("click -190 -4");
        Assert.Single(UnityEngine.Object.FindObjectsOfType<FlameController>());
        Run("wait 8");
        Assert.InRange(DistanceTo(-190f, -4f), 0f, 0.25f);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<FlameController>());

        // Pointing and holding down walks toward the pointer without dropping a marker; after the
        // release the player carries on between 0.5 and 1.25 units.
        Run("point -170 -4", "down", "wait 1");
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<FlameController>());
        Vector3 released = Player.transform.position;
        Run("up", "wait 3");
        Assert.InRange(Vector3.Distance(Player.transform.position, released), 0.5f, 1.25f);

        // Short clicks held a few frames each never add up to a hold.
        for (int i = 0; i < 5; i++)
            Run("point -180 -4", "down", "wait 0.1", "up");
        // Only the last short click's target counts, and eight seconds is enough to reach -180,
        // -4.
        Run("wait 8");
        Assert.InRange(DistanceTo(-180f, -4f), 0f, 0.25f);
    }

    [Fact]
    public void CursorKeysPressReleaseAndHover()
    {
        Start();
        CursorController cursors = Singleton<CursorController>.Instance;
        // Keys 2 and 3 switch the active cursor, and only one of eye and knock is active at a
        // time.
        Run("key 2");
        Assert.True(cursors.cursorEye.gameObject.activeSelf);
        Run("key 3");
        Assert.True(cursors.cursorKnock.gameObject.activeSelf);
        Assert.False(cursors.cursorEye.gameObject.activeSelf);
        Run("point -190 -4", "down", "wait 0.3", "up", "wait 0.3");
        // After a press and release, the knock cursor's sequence rests on child 2.
        Assert.Equal(new[] { 2 }, SequenceTests.Shown(cursors.cursorKnock.GetComponent<ObjectSequencePlayer>()));

        // The arrow shows child 2 while the button is held and child 5 after release.
        Run("key 1", "down", "wait 0.3");
        ObjectSequencePlayer arrow = cursors.cursorArrow.GetComponent<ObjectSequencePlayer>();
        Assert.Equal(new[] { 2 }, SequenceTests.Shown(arrow));
        Run("up", "wait 0.3");
        Assert.Equal(new[] { 5 }, SequenceTests.Shown(arrow));

        // Hovering the Sign shows the eye and turns off click-to-move; pointing at open ground
        // restores both the arrow and movement.
        Run("point Sign");
        Assert.True(cursors.cursorEye.gameObject.activeSelf);
        Assert.False(Player.moveOnClick);
        Run("point -190 -4");
        Assert.True(cursors.cursorArrow.gameObject.activeSelf);
        Assert.True(Player.moveOnClick);
    }

    [Fact]
    public void CameraClipFollowsTheDistanceToTheDoorUntilMovedToAFrame()
    {
        Start();
        CameraController cam = Singleton<CameraController>.Instance;
        AnimationState clip = cam.cameraAnimation["CameraMove"];
        Run("click -100 0", "wait 57");
        // Maps distance to the door target linearly onto 0 to 10 seconds over 198 units: at 99
        // units the expected time is (198 - 99) / 198 * 10 = 5.
        float byDistance = (198f - Vector3.Distance(Player.transform.position, cam.targetObject.transform.position)) / 198f * 10f;
        Assert.InRange(clip.time, byDistance - 0.05f, byDistance + 0.05f);
        // Frame 60 lands at 2 seconds, which is 30 frames per second, and it overrides the
        // distance-based time until Reset.
        cam.MoveToFrame(60, 0.1f);
        Run("wait 2");
        Assert.InRange(clip.time, 1.95f, 2.05f);
        // After Reset the clip time follows the distance again.
        cam.Reset();
        Run("wait 5");
        Assert.InRange(clip.time, byDistance - 0.05f, byDistance + 0.05f);
    }

    [Fact]
    public void SignHandsOnThePaperWhichFlipsAndFlipsBackOrTheBackdropEndsIt()
    {
        Start();
        CameraController cam = Singleton<CameraController>.Instance;
        Animator paper = Program.Find("Paper").GetComponent<Animator>();
        // Walking near the sign first means the following click finds the player already in
        // position.
        Run("click -197 -3.5", "wait 2");
        string log = Run("click Sign", "wait 2.5");
        Assert.Contains("SignInteraction - Player in position", log);
        Assert.Contains("sound: Player plays PaperLook", log);
        Assert.Equal("Sign", Player.currentEngagement.name);
        // The camera clip is parked at frame 232 at 30 frames per second, about 7.73 seconds.
        Assert.InRange(cam.cameraAnimation["CameraMove"].time, 232f / 30f - 0.05f, 232f / 30f + 0.05f);
        Assert.True(paper.GetBool("WhipItOut"));

        // Two quick clicks produce a single flip; the click after 1.1 seconds ends the hand,
        // pockets the paper and brings the clip back near 0.
        log = Run("click Paper", "click Paper", "wait 1.1", "click Paper", "wait 3");
        Assert.Single(log.Split('\n'), l => l.Contains("HandInteraction - Flipping paper"));
        Assert.Contains("SignInteraction - Hand done", log);
        Assert.Contains("sound: Player plays PaperPocket", log);
        Assert.Null(Player.currentEngagement);
        Assert.False(paper.GetBool("Flipped"));
        Assert.InRange(cam.cameraAnimation["CameraMove"].time, 0f, 0.5f);

        // Clicking the backdrop instead of the paper disengages the hand and sets PutItBack.
        log = Run("click Sign", "wait 2.5", "click PaperBackdrop", "wait 0.1");
        Assert.Contains("Hand Disengage", log);
        Assert.True(paper.GetBool("PutItBack"));
        Assert.Null(Player.currentEngagement);
    }

    [Fact]
    public void ClickedClothesSwingAndRustle()
    {
        Start();
        GameObject clothes = Program.Find("Clothes");
        Quaternion before = clothes.transform.rotation;
        // One click plays the swish at a pitch from 0.8 to 1.2 and swings the clothes more than 30
        // degrees within 0.2 seconds.
        string log = Run("click Clothes", "wait 0.2");
        Assert.Contains("sound: Clothes plays ClothSwish", log);
        Assert.InRange(clothes.GetComponent<AudioSource>().pitch, 0.8f, 1.2f);
        Assert.True(Quaternion.Angle(before, clothes.transform.rotation) > 30f);
    }

    [Fact]
    public void FootstepsAlternateFeetReshuffleAndKnockAThenB()
    {
        Start();
        FootstepPlayer steps = Player.GetComponent<FootstepPlayer>();
        string[] orders = new string[10];
        string printed = Capture(() =>
        {
            for (int pass = 0; pass < orders.Length; pass++)
            {
                // The left clips' order is recorded before each pass of four steps so that
                // reshuffling can be detected.
                orders[pass] = string.Join(",", steps.lftStepClips.Select(c => c.name));
                for (int i = 0; i < 4; i++)
                    steps.PlayStepSound();
            }
            steps.PlayKnockSound();
            steps.PlayKnockSound();
            steps.PlayKnockSound();
            steps.PlayStepSound();
            steps.PlayKnockSound();
        });
        // The fourth space-separated word of each printed line is the clip name: indices 0 to 39
        // are steps, 40 to 42 knocks, 43 a step and 44 a knock.
        string[] clips = printed.Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(l => l.Split(' ')[3]).ToArray();
        for (int i = 1; i < 40; i++)
            Assert.NotEqual(clips[i - 1][4], clips[i][4]);
        Assert.True(orders.Distinct().Count() > 1);
        // Knocks run A, B, B, and a step in between sets the next knock back to A.
        Assert.Equal(new[] { "KnockA", "KnockB", "KnockB" }, clips.Skip(40).Take(3));
        Assert.Equal("KnockA", clips[44]);
    }

    [Fact]
    public void ScalePulseStaysWithinItsAmplitude()
    {
        Start();
        Transform lantern = Program.Find("Lantern1").transform;
        // Thirty samples 0.05 seconds apart, 1.5 seconds in all, must stay between 0.9 and 1.1 and
        // take more than ten distinct values.
        float[] scales = Enumerable.Range(0, 30).Select(i => { Run("wait 0.05"); return lantern.localScale.x; }).ToArray();
        Assert.All(scales, s => Assert.InRange(s, 0.9f, 1.1f));
        Assert.True(scales.Distinct().Count() > 10);
    }

    [Fact]
    public void IntroSequencerSamplesTheIntroClipFrameByFrame()
    {
        Scene.Build();
        GameObject title = Program.Find("IntroTitle");
        IntroSequencer seq = title.GetComponent<IntroSequencer>();
        AnimationState intro = title.GetComponent<Animation>()["Intro"];
        Run("wait 1");
        Assert.True(seq.isPlaying);
        // The clip stays disabled and its time is set by hand: frame n samples (n - 1) / 24
        // seconds, so frame 25 is 1 second.
        Assert.Equal((seq.currentFrame - 1) / 24f, intro.time, 3);
        Assert.False(intro.enabled);
        Run("wait 1.5");
        Assert.False(seq.isPlaying);
        // Playback has already stopped on frame 48 by 2.5 seconds.
        Assert.Equal(48, seq.currentFrame);
    }

    [Fact]
    public void CodeButtonPlaysElevenFrameBlocksThenCyclesTheMiddleOnes()
    {
        Start();
        ObjectSequencePlayer seq = Program.Find("CodeButton").GetComponent<ObjectSequencePlayer>();
        // Double clicks step through eleven-frame blocks from 0-11 up to 66-77, then return to
        // 11-21 and 22-33.
        int[][] blocks = { new[] { 0, 11 }, new[] { 11, 22 }, new[] { 22, 33 }, new[] { 33, 44 }, new[] { 44, 55 }, new[] { 55, 66 }, new[] { 66, 77 }, new[] { 11, 21 }, new[] { 22, 33 } };
        foreach (int[] block in blocks)
        {
            Run("click CodeButton", "click CodeButton");
            Assert.Equal(block, new[] { seq.startingFrame, seq.endingFrame });
            Run("wait 0.5");
        }
    }

    [Fact]
    public void AnimatorSetupDampsSpeedAndSpreadsTheTurn()
    {
        Start();
        Animator anim = Player.anim;
        DoneHashIDs hash = Program.Find("GameController").GetComponent<DoneHashIDs>();
        DoneAnimatorSetup setup = new DoneAnimatorSetup(anim, hash);
        // A single call lifts speed only partway toward 1, between 0.01 and 0.5; after 300 more
        // calls, speed settles at 1 and angular speed at 0.5.
        setup.Setup(1f, 0.3f);
        Assert.InRange(anim.GetFloat(hash.speedFloat), 0.01f, 0.5f);
        for (int i = 0; i < 300; i++)
            setup.Setup(1f, 0.3f);
        Assert.Equal(1f, anim.GetFloat(hash.speedFloat), 3);
        Assert.Equal(0.5f, anim.GetFloat(hash.angularSpeedFloat), 3);
    }
}
