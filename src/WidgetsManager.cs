/*
 * Static registry for the widget panel: the sliders, one selection scroller per hand and the hinge
 * joint the trigger gesture turns. Its static methods forward scroller updates and apply slider
 * values to every segment or graph in ConnectomeManager.
 */
using BrainConnectivityLeap;
using UnityEngine;

public class WidgetsManager : Singleton<WidgetsManager>
{
    // Properties

    public static SliderDemo[] Sliders { get; set; }

    public static SelectionsScroller[] Scrollers { get; set; }

    public static HingeJoint Hinge { get; set; }

    // MonoBehaviour Functions

    protected WidgetsManager() { }

    private void Awake()
    {
        Sliders = new SliderDemo[4];
        // Scrollers register themselves into this array in their own Awake, so it has to exist by
        // then.
        Scrollers = new SelectionsScroller[2];

        Hinge = GetComponent<HingeJoint>();
    }

    // Class Functions

    public static void UpdateSelectionScroller(int handSide)
    {
        Scrollers[handSide].UpdateText();
    }

    public static void ClearSelectionScroller(int handSide)
    {
        // The coroutine runs on the scroller itself, so that scroller's UpdateText can stop it.
        Scrollers[handSide].StartCoroutine(Scrollers[handSide].ClearText());
    }

    public static void AdjustSegmentsOpacity(float alpha)
    {
        foreach (var segment in ConnectomeManager.Segments)
        {
            segment.AdjustOpacity(alpha);
        }
    }

    public static void AdjustGraphsOpacity(float alpha)
    {
        foreach (var graph in ConnectomeManager.Graphs)
        {
            graph.AdjustOpacity(alpha);
        }
    }

    public static void AdjustGraphsColorCodeType(float ratio)
    {
        foreach (var graph in ConnectomeManager.Graphs)
        {
            graph.AdjustColorCodeType(ratio);
        }
    }

    public static void AdjustGraphsColorCodeIntensity(float intensity)
    {
        foreach (var graph in ConnectomeManager.Graphs)
        {
            graph.AdjustColorCodeIntensity(intensity);
        }
    }
}
