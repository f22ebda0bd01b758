/*
 * Connects a widget slider to one display setting. setDataModel pushes the slider value through
 * WidgetsManager to every segment or graph, and GetCurrentData reads the value back from the first
 * one.
 */
using LMWidgets;
using UnityEngine;

public class SliderDataBinder : DataBinderSlider
{
    public Target target;

    [Range(-0.5f, 0.5f)]
    public float minValue;

    [Range(0.5f, 1f)]
    public float maxValue = 1f;

    // Functions

    protected override void setDataModel(float value)
    {
        switch (target)
        {
            case Target.MRIReconstructedBrain:
                // Remapped linearly rather than clamped: with minValue -0.5 and maxValue 1, a
                // slider value of 0 gives -0.5, 0.5 gives 0.25 and 1 gives 1.
                WidgetsManager.AdjustSegmentsOpacity(value * (maxValue - minValue) + minValue);
                break;
            case Target.ConnectivityNetwork:
                // Clamped, so slider values outside minValue to maxValue hold at the nearer limit.
                WidgetsManager.AdjustGraphsOpacity(Mathf.Clamp(value, minValue, maxValue));
                break;
            case Target.ReferentialColorCode:
                WidgetsManager.AdjustGraphsColorCodeType(Mathf.Clamp(value, minValue, maxValue));
                break;
            case Target.DirectionalColorCode:
                WidgetsManager.AdjustGraphsColorCodeIntensity(Mathf.Clamp(value, minValue, maxValue)); 
                break;
        }
    }

    public override float GetCurrentData()
    {
        switch (target)
        {
            case Target.MRIReconstructedBrain:
                // Inverse of the remap above; the graph targets were only clamped, so their value
                // is the slider's. Each reads only the first segment or graph as the value for all.
                return (ConnectomeManager.Segments[0].Opacity - minValue)/(maxValue - minValue);
            case Target.ConnectivityNetwork:
                return ConnectomeManager.Graphs[0].Opacity;
            case Target.ReferentialColorCode:
                return ConnectomeManager.Graphs[0].ColorCodeRatio;
            case Target.DirectionalColorCode:
                return ConnectomeManager.Graphs[0].ColorCodeIntensity;
        }

        // Reached only for a target outside the four cases.
        return 0;
    }

    public enum Target
    {
        ConnectivityNetwork = 0, MRIReconstructedBrain, DirectionalColorCode, ReferentialColorCode
    }
}
