// Stand-in for the Leap widgets library: a slider whose position (0..1, moved by the hand; the host
// sets it) is bound to a data model through the DataBinderSlider on its object.
using UnityEngine;

namespace LMWidgets
{
    public abstract class DataBinderSlider : MonoBehaviour
    {
        public abstract float GetCurrentData();

        protected abstract void setDataModel(float value);

        internal void SetCurrentData(float value) => setDataModel(value);
    }
}

public class SliderDemo : MonoBehaviour
{
    private float _position;

    /// <summary>A move is handed to the data model while the slider is enabled; a disabled slider
    /// does not move.</summary>
    public float Position
    {
        get => _position;
        set
        {
            if (!enabled) return;
            _position = Mathf.Clamp01(value);
            GetComponent<LMWidgets.DataBinderSlider>().SetCurrentData(_position);
        }
    }

    /// <summary>An enabled slider takes its position from the data.</summary>
    private void OnEnable() => _position = GetComponent<LMWidgets.DataBinderSlider>().GetCurrentData();
}
