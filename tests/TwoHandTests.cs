using BrainConnectivityLeap;
using Leap;
using UnityEngine;
using Xunit;

/// <summary>Jobs 11 and 12: both hands move, turn and rescale the brain.</summary>
public class TwoHandTests
{
    private static Vector3 Palm(HandSide side, float apart) => new Vector3(side == HandSide.Left ? -apart / 2 : apart / 2, -0.1f, -0.3f);

    /// <summary>Palms facing forward, moving at velocity.</summary>
    private static Hand Pushing(HandSide side, Vector3 velocity)
    {
        var hand = Play.Hand(side, Palm(side, 0.2f), Vector3.forward, new int[0], velocity: velocity);
        hand.PalmNormal = new Vector(0, 0, -1);
        return hand;
    }

    /// <summary>Middle and ring extended, the thumb at the folded index's tip, or above it.</summary>
    private static Hand Pinching(HandSide side, float apart, bool pinched = true)
    {
        var indexTip = Palm(side, apart) + Vector3.forward * 0.03f + Vector3.down * 0.08f;
        return Play.Hand(side, Palm(side, apart), Vector3.forward, new[] { 2, 3 }, indexTip + Vector3.up * (pinched ? 0 : 0.08f));
    }

    [Fact]
    public void BothHandsMoveAndTurnTheBrain()
    {
        Play.Scene();
        var brain = ConnectomeManager.Brain;
        var velocity = new Vector3(0.05f, 0, 0.05f);
        Play.Show(Pushing(HandSide.Left, velocity));
        Play.Frames(10);
        Assert.Equal(Vector3.zero, brain.Position);

        Play.Show(Pushing(HandSide.Left, velocity), Pushing(HandSide.Right, velocity));
        Play.Until(() => brain.Position.magnitude > 0.01f);
        Assert.True(Vector3.Dot(brain.Position.normalized, velocity.normalized) > 0.99f);
        var anchor = brain.GetComponent<SpringJoint>().connectedAnchor;
        Assert.Equal(0, anchor.x);
        Assert.InRange(anchor.z, brain.Position.z - 0.01f, brain.Position.z);

        // Palms below and in front: the brain pitches about -x.
        var turn = brain.Rotation;
        Assert.True(Vector3.Dot(new Vector3(turn.x, turn.y, turn.z).normalized * (turn.w < 0 ? -1 : 1), -Vector3.right) > 0.99f);
    }

    [Fact]
    public void PinchingWithBothHandsRescalesTheBrainWithinTheClamp()
    {
        var scene = Play.Scene();
        var particles = scene.Controller.GetComponentsInChildren<ParticleSystem>()[0];
        var graph = ConnectomeManager.Graphs[0];
        var segment = ConnectomeManager.Segments[0].transform;
        Play.Show(Pinching(HandSide.Left, 0.2f), Pinching(HandSide.Right, 0.2f));
        Play.Until(InteractionManager.IsInScaleMode);
        Play.Frames(2);
        Assert.True(particles.isPlaying);

        // Together to half the distance: clamped to 1, and the particles redden.
        Play.Show(Pinching(HandSide.Left, 0.1f), Pinching(HandSide.Right, 0.1f));
        Play.Frames(20);
        Assert.Equal(1, InteractionManager.ScaleFactor, 5);
        Assert.True(particles.startColor.g < 0.8f && particles.startColor.r == 1);

        // Apart to twice the distance: the brain grows toward 2 and the segments shrink against it.
        var lifetime = graph.Particles.startLifetime;
        Play.Show(Pinching(HandSide.Left, 0.4f), Pinching(HandSide.Right, 0.4f));
        Play.Frames(30);
        var factor = InteractionManager.ScaleFactor;
        Assert.InRange(factor, 1.2f, 1.9f);
        Assert.Equal(ConnectomeManager.Brain.Scale, InteractionManager.CurrentSelectionsTransform.localScale);
        Assert.InRange(segment.localScale.x, 0.02f / factor, 0.0199f);
        Assert.True(graph.Particles.startLifetime > lifetime);
        Assert.True(particles.startColor.g > 0.8f);

        // Released: the factor is kept, and the next scaling starts from it.
        Play.Show(Pinching(HandSide.Left, 0.4f, false), Pinching(HandSide.Right, 0.4f, false));
        Play.Until(() => !InteractionManager.IsInScaleMode());
        Play.Frames(2);
        Assert.False(particles.isPlaying);
        factor = InteractionManager.ScaleFactor;
        Play.Show(Pinching(HandSide.Left, 0.4f), Pinching(HandSide.Right, 0.4f));
        Play.Until(InteractionManager.IsInScaleMode);
        Play.Frames(20);
        Assert.Equal(factor, InteractionManager.ScaleFactor, 2);
    }
}
