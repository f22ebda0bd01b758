/*
 * Drives posed device hands through trigger and pinch poses, frame by frame, and checks three
 * things: when the gesturing hand reports each gesture, what the affordance material shows, and
 * where the widget hinge spring aims. Each test builds a fresh scene with Play.Scene and poses
 * hands with Play.Show. It then advances with Play.Frames, or with Play.Until, which fails if its
 * condition isn't met within 200 frames. Recognition delays are set on the scene's gesture
 * components before any pose is shown, so the frame counts below are judged against those delays.
 */
using BrainConnectivityLeap;
using Leap;
using UnityEngine;
using Xunit;

/// <summary>Jobs 9 and 10: the trigger and pinch gestures, their affordance and the panel
/// swing.</summary>
public class GestureTests
{
    /// <summary>
    /// The fingers' direction for every trigger pose, so the hand at SelectionTests.Away points
    /// further along -z.
    /// </summary>
    private static readonly Vector3 Back = -Vector3.forward;

    /// <summary>The index pointing away; the thumb tip offset from the index's proximal bone
    /// centre, or curled under the palm.</summary>
    public static Hand Trigger(HandSide side, Vector3? thumbOffset) =>
        Play.Hand(side, SelectionTests.Away, Back, SelectionTests.Index, SelectionTests.Away + Back * 0.06f + thumbOffset);

    [Fact]
    public void TriggerAndPinchAreRecognisedAfterTheirDelaysAndShown()
    {
        var scene = Play.Scene();
        var gestures = scene.Gestures[1];
        gestures.triggerRecognitionDelay = 0.15f;
        gestures.pinchRecognitionDelay = 0.1f;
        var material = scene.Affordances[1].GetComponent<Renderer>().material;
        // A null thumb offset makes the whole thumb tip null, so Play.Hand curls the thumb under
        // the palm; this released pose sits for five frames first.
        Play.Show(Trigger(HandSide.Right, null));
        Play.Frames(5);
        // Index 1 is the right hand, matching the (int)side cast Play.Hand uses for the hand's Id.
        var hand = InteractionManager.GesturingHands[1];

        // A zero offset puts the thumb tip on the index's proximal bone centre: 0.03 to the finger
        // root plus 0.02 x 1 + 0.01 for bone 1 gives 0.06 along Back.
        Play.Show(Trigger(HandSide.Right, Vector3.zero));
        Play.Frames(3);
        // Three frames are expected to fall short of the 0.15 recognition delay.
        Assert.False(hand.IsTriggering);
        Play.Until(() => hand.IsTriggering);
        // HasTriggered is true on the frame triggering starts and false one frame later, while
        // IsTriggering stays true.
        Assert.True(hand.HasTriggered);
        Play.Frames(1);
        Assert.False(hand.HasTriggered);
        Play.Frames(10);
        Assert.Equal(scene.Affordances[1].triggerTexture, material.mainTexture);
        // An emission blue above 0.05 shows the glow has begun easing in.
        Assert.True(material.GetColor("_EmissionColor").b > 0.05f);

        // Closeness 0.7 holds it; under 0.6 lets it go.
        Play.Show(Trigger(HandSide.Right, Vector3.up * 0.03f));
        Play.Frames(3);
        Assert.True(hand.IsTriggering);
        // Until waits for the release, so the check doesn't hang on a fixed frame count.
        Play.Show(Trigger(HandSide.Right, Vector3.up * 0.06f));
        Play.Until(() => !hand.IsTriggering);

        // Pinch: middle and ring extended, the thumb at the folded index's tip.
        var indexTip = SelectionTests.Away + Back * 0.03f + Vector3.down * 0.08f;
        // The thumb tip is set to the curled index tip: root 0.03 ahead, then 0.08 down.
        Play.Show(Play.Hand(HandSide.Right, SelectionTests.Away, Back, new[] { 2, 3 }, indexTip));
        Play.Frames(2);
        Assert.False(hand.IsPinching);
        Play.Until(() => hand.IsPinching);
        Play.Frames(2);
        Assert.Equal(scene.Affordances[1].pinchTexture, material.mainTexture);

        // Without a hand the affordance fades.
        var glow = material.GetColor("_EmissionColor");
        // No arguments clears the frame's hands.
        Play.Show();
        Play.Frames(10);
        Assert.True(material.GetColor("_EmissionColor").b < glow.b);
        // The fading affordance keeps its base colour equal to its emission colour.
        Assert.True(material.color == material.GetColor("_EmissionColor"));
    }

    [Fact]
    public void EachTriggerAfterTheIntroSwingsThePanelOnce()
    {
        // An intro of 100 never finishes within these frames; 0.06 finishes almost at once.
        foreach (var intro in new[] { 100f, 0.06f })
        {
            var scene = Play.Scene(intro);
            foreach (var gestures in scene.Gestures) gestures.triggerRecognitionDelay = 0.02f;
            Play.Until(() => intro > 1 || ApplicationManager.IsDoneDisplayingIntro);
            foreach (var side in new[] { HandSide.Right, HandSide.Left })
            {
                Play.Show(Trigger(side, null));
                Play.Frames(5);
                Play.Show(Trigger(side, Vector3.zero));
                Play.Until(() => InteractionManager.GesturingHands[(int)side].IsTriggering);
                Play.Frames(5);
                // After the short intro the right trigger aims the hinge at 90 and the left
                // trigger's turn brings it back to 0; during the long intro both leave it at 0.
                Assert.Equal(intro > 1 || side == HandSide.Left ? 0 : 90, WidgetsManager.Hinge.spring.targetPosition);
            }
        }
    }
}
