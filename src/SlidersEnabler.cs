/*
 * Gathers the child sliders into WidgetsManager.Sliders and keeps them enabled only while this
 * object's renderer is visible to a camera.
 */
using UnityEngine;

public class SlidersEnabler : MonoBehaviour
{
    // MonoBehaviour Functions

    private void Start()
    {
        // Replaces the four-slot array allocated in WidgetsManager.Awake.
        WidgetsManager.Sliders = GetComponentsInChildren<SliderDemo>();
    }

    private void OnBecameVisible()
    {
        foreach (var slider in WidgetsManager.Sliders)
        {
            slider.enabled = true;
        }
    }

    private void OnBecameInvisible()
    {
        foreach (var slider in WidgetsManager.Sliders)
        {
            slider.enabled = false;
        }
    }
}
