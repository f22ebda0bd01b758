/*
 * Checks start-up against the sample files that Play loads. The atlas brain and its 21 labelled
 * segments are checked first. Next comes one graph for each unordered pair whose data or reference
 * value exceeds 5, with its particle settings. The last test checks the intro fade, which holds
 * back the network and the light until it ends. Drawn mirrors the scene's rule for which pairs get
 * a graph, so the expected counts are computed from the same matrices the scene reads.
 */
using System.Globalization;
using System.Linq;
using BrainConnectivityLeap;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 1 to 3: start-up, the connectivity network and the intro.</summary>
public class StartTests
{
    private const float Threshold = 5f;

    /// <summary>
    /// A pair is drawn when either the data or the reference value exceeds the threshold.
    /// </summary>
    private static bool Drawn(int i, int j) => Mathf.Max(Play.Connectivity[i, j], Play.Reference[i, j]) > Threshold;

    [Fact]
    public void StartUpLoadsAndLabelsTheAtlasBrain()
    {
        var scene = Play.Scene();
        var atlas = Atlases.GetAtlasByAcronym("HOS");

        Assert.Equal(scene.Segmentation.transform, ConnectomeManager.Brain.transform.parent);
        Assert.Equal("MRI Reconstructed Brain: HOS - Harvard-Oxford Subcortical (21 segments)", ConnectomeManager.Brain.name);
        Assert.Equal(21, ConnectomeManager.Segments.Count);
        for (var i = 0; i < atlas.Size; i++)
        {
            var segment = ConnectomeManager.Segments[i];
            // A self-connection counts twice: a segment drawn to itself and to two others gives 3
            // + 1 = 4.
            var connections = Enumerable.Range(0, atlas.Size).Count(j => Drawn(i, j)) + (Drawn(i, i) ? 1 : 0);
            Assert.Equal(atlas.Labels[i] + " (" + connections + " connections)", segment.name);
            Assert.Equal(0.425f, segment.Opacity, 5);
        }
        Assert.Equal("Left Cerebral White Matter", atlas.Labels[0]);
        Assert.Equal("Right Accumbens", atlas.Labels[20]);
    }

    [Fact]
    public void TheNetworkHasAGraphForEachPairOverTheThreshold()
    {
        Play.Scene();
        // Only the upper triangle with the diagonal (j from i to 20) and only data values count
        // toward the parameters.
        var values = Enumerable.Range(0, 21).SelectMany(i => Enumerable.Range(i, 21 - i).Select(j => Play.Connectivity[i, j]))
            .Where(v => v > Threshold).ToList();

        var parameters = ConnectomeManager.ConnectivityParameters;
        Assert.Equal(values.Count, parameters.NConnections);
        Assert.Equal(values.Min(), parameters.Minimum);
        Assert.Equal(values.Max(), parameters.Maximum);
        Assert.Equal(values.Average(), parameters.Average, 3);
        // The reference parameters' Matrix holds the file's [0,1] entry at [1,0].
        Assert.Equal(Play.Reference[0, 1], ConnectomeManager.ReferenceConnectivityParameters.Matrix[1, 0]);

        var pairs = Enumerable.Range(0, 21).SelectMany(i => Enumerable.Range(i, 21 - i).Where(j => Drawn(i, j)).Select(j => (i, j))).ToList();
        Assert.Equal(pairs.Count, ConnectomeManager.Graphs.Count);
        // At least one graph exists only because its reference value passes the threshold.
        Assert.Contains(pairs, p => Play.Connectivity[p.i, p.j] <= Threshold);
        foreach (var graph in ConnectomeManager.Graphs)
        {
            var i = ConnectomeManager.Segments.IndexOf(graph.Source);
            var j = ConnectomeManager.Segments.IndexOf(graph.Drain);
            Assert.Contains((i, j), pairs);
            Assert.Equal(Play.Connectivity[i, j], graph.Connection);
            Assert.Equal(Play.Reference[i, j], graph.ReferenceConnection);
            // Particle start is staggered by the source segment's index.
            Assert.Equal(i * Connectivity.networkStartDelay, graph.Particles.startDelay, 5);
            Assert.Equal(graph.Orientation.magnitude / graph.Particles.startLifetime, graph.Particles.startSpeed, 4);
            // Size runs from 0.01 to 0.05 by the larger of the two values over the data maximum.
            Assert.Equal(Mathf.Lerp(0.01f, 0.05f, Mathf.Max(graph.Connection, graph.ReferenceConnection) / parameters.Maximum), graph.Particles.startSize, 5);

            // Colour: halfway from the standard cyan toward the excess (yellow) or deficit (red)
            // colour by the relative difference.
            var shift = Mathf.Abs(graph.Connection - graph.ReferenceConnection) / Mathf.Max(graph.Connection, graph.ReferenceConnection) / 2;
            // For example, Connection 10 and Reference 20 give shift 10 / 20 / 2 = 0.25, green
            // 0.75 and colour (0.25, 0.75, 0.75); an excess keeps green at 1.
            var green = graph.Connection < graph.ReferenceConnection ? 1 - shift : 1;
            Assert.True(new Color(shift, green, 1 - shift) == graph.Particles.startColor, graph.name);
        }

        // A locale with a decimal comma reads the same dot-formatted files.
        var culture = CultureInfo.CurrentCulture;
        // German formatting uses a decimal comma, so parsing must not follow the current culture.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Play.Scene();
            var read = ConnectomeManager.ConnectivityParameters;
            Assert.Equal((parameters.Minimum, parameters.Maximum, parameters.Average, parameters.NConnections), (read.Minimum, read.Maximum, read.Average, read.NConnections));
        }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    [Fact]
    public void TheIntroFadesThenTheNetworkPlaysAndTheLightRamps()
    {
        // A static that other tests read; it is set back to 0.1 at the end.
        Connectivity.networkStartDelay = 0.01f;
        Play.Scene(introDuration: 0.3f);
        var intro = Object.FindObjectOfType<IntroScroller>().GetComponentInChildren<Text>();
        var light = ConnectomeManager.ConnectomeLight;
        Play.Frames(5);

        Assert.StartsWith("Welcome", intro.text);
        // After five frames the intro text is partway into its fade-in.
        Assert.InRange(intro.canvasRenderer.GetAlpha(), 0.01f, 0.2f);
        Assert.False(ApplicationManager.IsDoneDisplayingIntro);
        Assert.All(ConnectomeManager.Graphs, g => Assert.False(g.Particles.isPlaying));
        // The light stays off while the intro runs.
        Assert.Equal(0, light.intensity);

        Play.Until(() => ApplicationManager.IsDoneDisplayingIntro);
        var shown = intro.canvasRenderer.GetAlpha();
        Play.Frames(3);
        // Once the intro is done, its text fades out.
        Assert.True(intro.canvasRenderer.GetAlpha() < shown);
        Assert.All(ConnectomeManager.Graphs, g => Assert.True(g.Particles.isPlaying));
        Assert.InRange(light.intensity, 0.01f, 0.49f);

        Play.Frames(12);
        Assert.Equal(0.5f, light.intensity);
        // The range is expected to be between 1 and 9.9 once the ramp is done.
        Assert.InRange(light.range, 1f, 9.9f);
        Connectivity.networkStartDelay = 0.1f;
    }
}
