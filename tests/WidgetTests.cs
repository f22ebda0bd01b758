/*
 * Checks that the slider panel exchanges values with the connectome only while visible and that
 * the movie plays until its renderer is disabled. Visibility arrives through SendMessage on the
 * panel. While hidden, slider moves have no effect; while shown, each binder reads the data into
 * its slider, then writes slider moves back through its own minimum value.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 13 and 14: the slider panel and the movie.</summary>
public class WidgetTests
{
    [Fact]
    public void VisibleSlidersTakeTheDataAndSetIt()
    {
        var scene = Play.Scene();
        var sliders = WidgetsManager.Sliders;
        var binders = sliders.Select(s => s.GetComponent<SliderDataBinder>()).ToArray();
        var brain = (int)SliderDataBinder.Target.MRIReconstructedBrain;
        // Before the panel is visible, moving a slider leaves segment opacity unchanged.
        sliders[brain].Position = 0.9f;
        Assert.All(ConnectomeManager.Segments, s => Assert.Equal(0.425f, s.Opacity, 5));

        scene.Panel.SendMessage("OnBecameVisible");
        // On becoming visible, each slider takes its current data value, in Target order.
        Assert.Equal(new[] { 1f, 0.425f, 0.5f, 1f }, sliders.Select(s => (float)System.Math.Round(s.Position, 5)));

        // Each binder's minimum changes the value a position maps to, so the expected opacities
        // differ from the raw positions.
        binders[brain].minValue = -0.5f;
        sliders[brain].Position = 0.5f;
        binders[(int)SliderDataBinder.Target.ConnectivityNetwork].minValue = 0.7f;
        sliders[(int)SliderDataBinder.Target.ConnectivityNetwork].Position = 0.6f;
        sliders[(int)SliderDataBinder.Target.DirectionalColorCode].Position = 0.7f;
        sliders[(int)SliderDataBinder.Target.ReferentialColorCode].Position = 0.2f;
        Assert.All(ConnectomeManager.Segments, s => Assert.Equal(0.25f, s.Opacity, 5));
        Assert.All(ConnectomeManager.Graphs, g => Assert.Equal((0.7f, 0.7f, 0.2f), (g.Opacity, g.ColorCodeIntensity, g.ColorCodeRatio)));

        scene.Panel.SendMessage("OnBecameInvisible");
        // While hidden, slider moves no longer reach the segments.
        sliders[brain].Position = 0.9f;
        Assert.All(ConnectomeManager.Segments, s => Assert.Equal(0.25f, s.Opacity, 5));
    }

    [Fact]
    public void TheMoviePlaysFromStartAndStopsWhenDisabled()
    {
        var scene = Play.Scene();
        var movie = (MovieTexture)scene.Movie.GetComponent<Renderer>().material.mainTexture;
        Assert.True(movie.isPlaying);

        scene.Movie.enabled = false;
        // Disabling the movie's component stops playback.
        Assert.False(movie.isPlaying);
    }
}
