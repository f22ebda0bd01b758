/*
 * Checks how the count of extended fingers steers the right hand's selections. Two fingers carry
 * them along the palm's velocity, three turn them, and four leave them still. Each test selects
 * segments by pointing through SelectionTests.Select, then swaps in a moving pose. A segment the
 * left hand holds must not move with the right.
 */
using System.Linq;
using BrainConnectivityLeap;
using Leap;
using UnityEngine;
using Xunit;

/// <summary>Jobs 6 and 7: one hand moves and turns its selections.</summary>
public class ManipulationTests
{
    /// <summary>
    /// Palm at Away facing down, fingers along -z, the whole hand moving right at 0.05 (Play.Hand
    /// sends it in millimetres).
    /// </summary>
    private static Hand Moving(int[] extended) =>
        Play.Hand(HandSide.Right, SelectionTests.Away, -Vector3.forward, extended, velocity: Vector3.right * 0.05f);

    [Fact]
    public void TwoFingersPushTheHandsSelections()
    {
        var scene = Play.Scene();
        // Raising this delay from the 0.04 Play.Scene sets keeps the selection still for the next
        // three frames while the new count settles.
        scene.Hands[1].smoothTransitionDelay = 0.15f;
        var held = SelectionTests.Select(HandSide.Left, 2);
        var target = SelectionTests.Select(HandSide.Right, 10);
        Play.Frames(10);
        var (start, heldStart) = (target.Position, held.Position);
        // Each graph's starting forward, so the later turn toward its drain can be compared.
        var forwards = target.Graphs.Select(g => g.transform.forward).ToList();

        Play.Show(Moving(new[] { 1, 2 }));
        Play.Frames(3);
        Assert.Equal(start, target.Position);

        Play.Until(() => (target.Position - start).magnitude > 0.005f);
        // A dot product above 0.99 keeps the motion within about 8 degrees of +x.
        Assert.True(Vector3.Dot((target.Position - start).normalized, Vector3.right) > 0.99f);
        Assert.Equal(heldStart, held.Position);

        // Its graphs turn toward their drains.
        Play.Frames(20);
        for (var i = 0; i < forwards.Count; i++)
        {
            var toward = target.Graphs[i].Orientation.normalized;
            // Every graph must now face its Orientation more closely than it did at the start.
            Assert.True(Vector3.Dot(target.Graphs[i].transform.forward, toward) > Vector3.Dot(forwards[i], toward));
        }

        // Down to the index alone: until the count settles it still translates, by that finger.
        var height = target.Position.y;
        // The index alone, moving up; the old two-finger mode should still carry the selection
        // upward until the count settles.
        Play.Show(Play.Hand(HandSide.Right, SelectionTests.Away, -Vector3.forward, SelectionTests.Index, velocity: Vector3.up * 0.05f));
        Play.Frames(5);
        Assert.True(target.Position.y > height + 0.001f);
    }

    [Fact]
    public void ThreeFingersTurnTheHandsSelections()
    {
        Play.Scene();
        var target = SelectionTests.Select(HandSide.Right, 10);
        Play.Frames(5);
        var start = target.transform.rotation;

        Play.Show(Moving(new[] { 1, 2, 3 }));
        Play.Until(() => target.transform.rotation != start);
        Play.Frames(5);

        // Moving right, crossed with down: a turn about -z.
        var turn = target.transform.rotation * Quaternion.Inverse(start);
        // A quaternion and its negation are the same rotation, so the axis is flipped to w >= 0
        // before its direction is compared.
        var axis = new Vector3(turn.x, turn.y, turn.z) * (turn.w < 0 ? -1 : 1);
        Assert.True(Vector3.Dot(axis.normalized, -Vector3.forward) > 0.99f);
    }

    [Fact]
    public void FourFingersDoNothing()
    {
        Play.Scene();
        var target = SelectionTests.Select(HandSide.Right, 10);
        Play.Frames(5);
        var (position, rotation) = (target.Position, target.transform.rotation);

        Play.Show(Moving(new[] { 1, 2, 3, 4 }));
        Play.Frames(20);
        Assert.Equal(position, target.Position);
        // Rotations are compared with == so that nearly equal quaternions still match.
        Assert.True(rotation == target.transform.rotation);
    }
}
