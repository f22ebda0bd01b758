using System;
using System.IO;
using System.Linq;
using BrainConnectivityLeap;
using Leap;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the example's scene on the sample data, and shows the device hands posed in
/// world space.</summary>
public static class Play
{
    public static readonly float[,] Connectivity = Matrix("connectivity.txt");
    public static readonly float[,] Reference = Matrix("reference.txt");

    /// <summary>The scene with a short intro and quick finger counts, started.</summary>
    public static ConnectomeScene Scene(float introDuration = 0.06f)
    {
        var scene = ConnectomeScene.Build(Segmentation.SegmentationAtlas.HOS, Read("connectivity.txt"), Read("reference.txt"), Read("intro.txt"));
        scene.Application.introDuration = introDuration;
        foreach (var hand in scene.Hands) hand.smoothTransitionDelay = 0.04f;
        Frames(1);
        return scene;
    }

    public static void Frames(int count)
    {
        for (var i = 0; i < count; i++) Engine.Frame();
    }

    public static void Until(Func<bool> done, int frames = 200)
    {
        for (var i = 0; i < frames && !done(); i++) Engine.Frame();
        Assert.True(done());
    }

    public static void Show(params Hand[] hands)
    {
        Frame.Current.Hands.Clear();
        Frame.Current.Hands.AddRange(hands);
    }

    /// <summary>A hand with its palm down at palm and its fingers along direction: the extended
    /// ones straight, the index tip 0.11 in front of the palm on its line, the others curled under
    /// the palm. All of it moves at velocity.</summary>
    public static Hand Hand(HandSide side, Vector3 palm, Vector3 direction, int[] extended, Vector3? thumbTip = null, Vector3 velocity = default)
    {
        var forward = direction.normalized;
        var across = Vector3.Cross(Vector3.up, forward).normalized;
        var hand = new Hand
        {
            Id = (int)side, IsLeft = side == HandSide.Left, PalmPosition = Point(palm), PalmVelocity = Direction(velocity * 1000),
            PalmNormal = Direction(Vector3.down), Direction = Direction(forward)
        };
        for (var f = 0; f < 5; f++)
        {
            var isExtended = extended.Contains(f);
            var root = palm + forward * 0.03f + across * ((f - 1) * 0.02f);
            var along = isExtended ? forward : Vector3.down;
            var finger = new Finger { Type = (Finger.FingerType)f, IsExtended = isExtended, TipVelocity = Direction(velocity * 1000) };
            for (var b = 0; b < 4; b++) finger.Bones[b] = new Bone { Center = Point(root + along * (0.02f * b + 0.01f)), Direction = Direction(along) };
            finger.TipPosition = Point(f == 0 && thumbTip.HasValue ? thumbTip.Value : root + along * 0.08f);
            hand.Fingers.Add(finger);
        }
        return hand;
    }

    /// <summary>Where the device sees a world point: millimetres, z negated; directions and
    /// velocities (given in millimetres) likewise.</summary>
    private static Vector Point(Vector3 world) =>
        Scaled(InteractionManager.leapMotionController.transform.InverseTransformPoint(world) * 1000);

    private static Vector Direction(Vector3 world) =>
        Scaled(Quaternion.Inverse(InteractionManager.leapMotionController.transform.rotation) * world);

    private static Vector Scaled(Vector3 v) => new Vector(v.x, v.y, -v.z);

    private static string Read(string name) => File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", name));

    private static float[,] Matrix(string name)
    {
        var rows = Read(name).Trim().Split('\n').Select(r => r.Split(' ').Select(float.Parse).ToArray()).ToArray();
        var matrix = new float[rows.Length, rows.Length];
        for (var i = 0; i < rows.Length; i++)
            for (var j = 0; j < rows.Length; j++) matrix[i, j] = rows[i][j];
        return matrix;
    }
}
