/*
 * Checks how one hand's selection set changes. Pointing with the index alone selects the segment
 * its ray hits; hovering with an open hand selects near segments; a fist releases everything.
 * PointingAt and Select build the pointing pose for a segment and wait until that hand's
 * CurrentSelections contains it. ManipulationTests and GestureTests reuse them along with Index
 * and Away. Hands are indexed by (int)side throughout: 0 for left, 1 for right.
 */
using System.Linq;
using BrainConnectivityLeap;
using Leap;
using UnityEngine;
using Xunit;

/// <summary>Jobs 4, 5 and 8: one hand selects by pointing and hovering, and lets all go with a
/// fist.</summary>
public class SelectionTests
{
    /// <summary>
    /// Finger type 1 in Play.Hand is the index, so this extends the index alone.
    /// </summary>
    public static readonly int[] Index = { 1 };

    /// <summary>A place for a hand to point away from the brain.</summary>
    public static readonly Vector3 Away = new Vector3(0, 0, -0.4f);

    /// <summary>A hand 0.3 out from the segment, pointing back at it.</summary>
    public static Hand PointingAt(HandSide side, Segment target, int[] extended)
    {
        var outward = target.Position.normalized;
        // The palm sits 0.3 further out along the line from the origin through the segment, with
        // fingers aimed back along it, so the index's ray passes through the segment.
        return Play.Hand(side, target.Position + outward * 0.3f, -outward, extended);
    }

    public static Segment Select(HandSide side, int segment)
    {
        var target = ConnectomeManager.Segments[segment];
        Play.Show(PointingAt(side, target, Index));
        // Until fails if the segment isn't selected within 200 frames.
        Play.Until(() => InteractionManager.CurrentSelections[(int)side].Contains(target));
        return target;
    }

    [Fact]
    public void PointingSelectsTheSegmentHit()
    {
        Play.Scene();
        var target = Select(HandSide.Right, 4);
        var reference = target.transform.localScale;
        var graph = target.Graphs.First(g => g.Source == target && g.Drain != target);
        // Lowered so the stretch below is capped at 0.02 whenever the graph is longer than that.
        graph.stretchThreshold = 0.02f;
        var speed = graph.Particles.startSpeed;
        Play.Frames(10);

        Assert.True(target.IsSelected);
        Assert.Equal(HandSide.Right, target.HandSide);
        Assert.Equal(InteractionManager.CurrentSelectionsTransform, target.transform.parent);
        Assert.Equal(new[] { target }, InteractionManager.CurrentSelections[1]);
        Assert.Empty(InteractionManager.CurrentSelections[0]);
        var text = WidgetsManager.Scrollers[1].GetComponentInChildren<UnityEngine.UI.Text>().text;
        // The scroller lists the count, a blank line, then each selection with its graph count.
        Assert.Equal("Right Hand Selections: 1\n\n" + target.Label + " (" + target.Graphs.Count + " Connections)\n", text);

        // It glows toward the hand's colour x 0.75 and grows toward 1.25 of its size.
        var glow = target.GetComponent<Renderer>().material.GetColor("_EmissionColor");
        // Blue between 0.05 and 0.75 means the glow is still easing toward its target; the colour
        // string becomes the failure message.
        Assert.True(glow.b > 0.05f && glow.b < 0.75f && glow.r == 0, glow.ToString());
        // At least 1% grown but not past the 1.25 cap.
        Assert.InRange(target.transform.localScale.x, reference.x * 1.01f, reference.x * 1.25f);
        Assert.False(target.GetComponent<Rigidbody>().isKinematic);

        // Its graphs' speed eases to the stretch.
        var stretch = System.Math.Min(graph.Orientation.magnitude, graph.stretchThreshold) / graph.Particles.startLifetime;
        // The particle speed must be nearer the capped stretch than it was before the frames ran.
        Assert.True(Mathf.Abs(graph.Particles.startSpeed - stretch) < Mathf.Abs(speed - stretch));

        // Bone 3 of the index carries the pointer light.
        var pointer = InteractionManager.HandModels[1].fingers[1].bones[3].GetComponentInChildren<Light>();
        Assert.True(pointer.intensity > 0);

        // A fist straight from pointing: while the count settles, pointing finds no finger and
        // logs no error.
        var (log, console) = (new System.IO.StringWriter(), System.Console.Error);
        // Error output is captured and restored in finally, so later tests write to the real
        // stream even if this one fails.
        System.Console.SetError(log);
        try
        {
            // An empty extended set is a fist.
            Play.Show(Play.Hand(HandSide.Right, Away, -Vector3.forward, new int[0]));
            Play.Until(() => !target.IsSelected);
        }
        finally { System.Console.SetError(console); }
        Assert.Equal("", log.ToString());
    }

    [Fact]
    public void PointingNeedsTheIndexAloneAndAHit()
    {
        Play.Scene();
        var target = ConnectomeManager.Segments[4];
        // With only the middle finger extended, pointing doesn't select.
        Play.Show(PointingAt(HandSide.Right, target, new[] { 2 }));
        Play.Frames(10);
        // The index alone, but aimed outward from three times the segment's position, so its ray
        // misses.
        Play.Show(Play.Hand(HandSide.Right, target.Position * 3, target.Position, Index));
        Play.Frames(10);

        Assert.Empty(InteractionManager.CurrentSelections[1]);
        Assert.False(target.IsSelected);
    }

    [Fact]
    public void TheOtherHandTakesASegmentOver()
    {
        Play.Scene();
        var target = Select(HandSide.Left, 7);
        Play.Show(PointingAt(HandSide.Right, target, Index));
        Play.Until(() => InteractionManager.CurrentSelections[1].Contains(target));

        Assert.Empty(InteractionManager.CurrentSelections[0]);
        Assert.Equal(HandSide.Right, target.HandSide);
        // The left scroller drops to zero once the right hand takes the segment.
        Assert.Equal("Left Hand Selections: 0\n\n", WidgetsManager.Scrollers[0].GetComponentInChildren<UnityEngine.UI.Text>().text);
    }

    [Fact]
    public void HoveringSelectsNearSegmentsAndDeselectsThoseALittleFurther()
    {
        var scene = Play.Scene();
        // Hover distance is compared against squared distances, per the 0.035 case below.
        scene.Hands[1].hoverDistance = 0.001f;
        var all = Enumerable.Range(0, 5).ToArray();
        var near = ConnectomeManager.Segments[3];
        var far = ConnectomeManager.Segments[17];

        // The fingertips' mean lies 0.11 ahead of the palm and 0.02 across.
        void HoverAt(Vector3 point) =>
            Play.Show(Play.Hand(HandSide.Right, point - Vector3.forward * 0.11f - Vector3.right * 0.02f, Vector3.forward, all));
        Segment[] Within(Vector3 point, float squared) =>
            ConnectomeManager.Segments.Where(s => (s.Position - point).sqrMagnitude < squared).ToArray();

        // The fingertip mean is 0.11 ahead because each tip is 0.03 + 0.08 out; across it is 0.02,
        // the mean of fingers at -1 to 3 x 0.02.
        HoverAt(near.Position);
        Play.Until(() => near.IsSelected);
        // Exactly the segments within 0.03 (squared 0.0009) of the point are expected.
        Assert.Equal(Within(near.Position, 0.0009f), InteractionManager.CurrentSelections[1]);

        HoverAt(far.Position);
        Play.Until(() => far.IsSelected);
        // Hovering elsewhere adds to the selections without dropping earlier ones.
        Assert.True(near.IsSelected);

        // 0.035 off: between 1.1 and 2 x the hover distance, squared.
        HoverAt(near.Position + Vector3.up * 0.035f);
        // 0.035 squared is 0.001225, beyond 1.1 x 0.001, so near is dropped.
        Play.Until(() => !near.IsSelected);
        Assert.Contains(far, InteractionManager.CurrentSelections[1]);
        var hand = InteractionManager.HandModels[1].transform;
        // A light parented straight on the hand model marks hovering.
        Assert.Contains(hand.GetComponentsInChildren<Light>(), l => l.transform.parent == hand && l.intensity > 0);
    }

    [Fact]
    public void AFistDeselectsAllAndTheSegmentsEaseBack()
    {
        var scene = Play.Scene();
        var text = WidgetsManager.Scrollers[1].GetComponentInChildren<UnityEngine.UI.Text>();
        // A short fade lets the scroller text update within the waited frames.
        WidgetsManager.Scrollers[1].fadeDuration = 0.05f;
        var target = Select(HandSide.Right, 4);
        var place = target.transform.localPosition;
        // Two fingers moving up shift the selection off its place first, so the ease back can be
        // seen.
        Play.Show(Play.Hand(HandSide.Right, Away, -Vector3.forward, new[] { 1, 2 }, velocity: Vector3.up * 0.05f));
        Play.Until(() => (target.transform.localPosition - place).magnitude > 0.005f);
        var scale = target.transform.localScale.x;
        var glow = target.GetComponent<Renderer>().material.GetColor("_EmissionColor").b;

        Play.Show(Play.Hand(HandSide.Right, Away, -Vector3.forward, new int[0]));
        Play.Until(() => !target.IsSelected);
        Assert.Empty(InteractionManager.CurrentSelections[1]);
        // Deselected segments return under the brain.
        Assert.Equal(ConnectomeManager.Brain.transform, target.transform.parent);
        // The segment eases back to its local position from before the move.
        Play.Until(() => (target.transform.localPosition - place).magnitude < 0.001f);

        Assert.Equal("Right Hand Selections: 0\n\n", text.text);
        Assert.True(target.transform.localScale.x < scale);
        // Scale and glow ease back down from their selected values.
        Assert.True(target.GetComponent<Renderer>().material.GetColor("_EmissionColor").b < glow);
    }
}
