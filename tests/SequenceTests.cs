/*
 * Checks ObjectSequencePlayer's frame stepping, looping, reset and alpha, and checks
 * Shuffler.Shuffle, on objects whose children are the frames. Sequence clears the engine loop,
 * makes one child per frame with a shared material, adds the player and runs one frame;
 * Program.Run with wait then advances time. Shown lists the active child indices, and GameTests
 * uses it too.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The stand-in engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SequenceTests
{
    static ObjectSequencePlayer Sequence(int frames)
    {
        EngineLoop.Clear();
        GameObject go = new GameObject("Sequence");
        Material material = new Material();
        for (int i = 0; i < frames; i++)
        {
            GameObject frame = new GameObject("Frame" + i);
            frame.transform.parent = go.transform;
            // All frames share one material, so alpha set on any frame can be read back from child
            // 0.
            frame.AddComponent<MeshRenderer>().material = material;
        }
        ObjectSequencePlayer seq = go.AddComponent<ObjectSequencePlayer>();
        // One frame runs before returning, so the new component has had its first update before a
        // test starts playing.
        EngineLoop.Frame();
        return seq;
    }

    internal static int[] Shown(ObjectSequencePlayer seq)
    {
        return Enumerable.Range(0, seq.transform.childCount).Where(i => seq.transform.GetChild(i).gameObject.activeSelf).ToArray();
    }

    [Fact]
    public void PlayShowsOneChildAFrameUpToButNotIncludingTheEnd()
    {
        ObjectSequencePlayer seq = Sequence(6);
        // Play(1, 4) shows child 1 at once and advances one child per 0.05 seconds, stopping on 3
        // without ever showing 4.
        seq.StartCoroutine(seq.Play(1, 4));
        Assert.Equal(new[] { 1 }, Shown(seq));
        Assert.True(seq.isPlaying);
        Program.Run("wait 0.05");
        Assert.Equal(new[] { 2 }, Shown(seq));
        Assert.Equal(2, seq.currentFrame);
        Program.Run("wait 0.15");
        Assert.Equal(new[] { 3 }, Shown(seq));
        Assert.False(seq.isPlaying);
    }

    [Fact]
    public void LoopWaitsBetweenPassesAndOnlyTheFirstPassCountsAsPlaying()
    {
        ObjectSequencePlayer seq = Sequence(3);
        seq.loop = true;
        seq.timeBetweenLoop = 0.5f;
        seq.frameRate = 10f;
        seq.endingFrame = 2;
        // At 10 frames per second each child lasts 0.1 seconds; after the pass to endingFrame 2 it
        // waits 0.5 seconds, so at 0.75 seconds child 0 shows and isPlaying is already false.
        seq.StartCoroutine(seq.Play());
        Program.Run("wait 0.3");
        Assert.True(seq.isPlaying);
        Assert.Equal(new[] { 1 }, Shown(seq));
        Program.Run("wait 0.45");
        Assert.Equal(new[] { 0 }, Shown(seq));
        Assert.False(seq.isPlaying);
    }

    [Fact]
    public void ResetStopsAndRewindsAndResetTrueHidesEveryFrame()
    {
        ObjectSequencePlayer seq = Sequence(5);
        seq.endingFrame = 5;
        seq.StartCoroutine(seq.Play());
        Program.Run("wait 0.05");
        // Reset mid-play leaves child 1 shown and rewinds currentFrame to 0; Reset(true) then
        // hides all children.
        seq.Reset();
        Program.Run("wait 0.2");
        Assert.Equal(new[] { 1 }, Shown(seq));
        Assert.Equal(0, seq.currentFrame);
        Assert.False(seq.isPlaying);
        seq.Reset(true);
        Assert.Empty(Shown(seq));
    }

    [Fact]
    public void AlphaGoesToTheShownFrameOnlyWhileUseAlphaIsSet()
    {
        ObjectSequencePlayer seq = Sequence(2);
        Material material = seq.transform.GetChild(0).GetComponent<MeshRenderer>().material;
        seq.StartCoroutine(seq.Play(0, 1));
        // alphaVal is ignored while useAlpha is false, so _Alpha stays 0 until the flag is set.
        seq.alphaVal = 0.3f;
        Program.Run("wait 0.05");
        Assert.Equal(0f, material.GetFloat("_Alpha"));
        seq.useAlpha = true;
        Program.Run("wait 0.05");
        Assert.Equal(0.3f, material.GetFloat("_Alpha"));
    }

    [Fact]
    public void ShuffleKeepsTheItemsAndChangesTheOrder()
    {
        List<int> original = Enumerable.Range(0, 10).ToList();
        List<int> list = new List<int>(original);
        bool changed = false;
        // Across twenty shuffles of ten items, the sorted list must equal the original, and at
        // least one shuffle must change the order.
        for (int i = 0; i < 20; i++)
        {
            Shuffler.Shuffle(list);
            changed |= !list.SequenceEqual(original);
        }
        Assert.Equal(original, list.OrderBy(n => n));
        Assert.True(changed);
    }
}
