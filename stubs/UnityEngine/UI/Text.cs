// Stand-in for Unity's UI Text and its CanvasRenderer: the text, its colour, and the canvas alpha
// that CrossFadeAlpha eases. Nothing is drawn.
using System;

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
        public Color color = Color.white;

        [field: NonSerialized]
        public CanvasRenderer canvasRenderer { get; } = new CanvasRenderer();

        public RectTransform rectTransform => (RectTransform)transform;

        /// <summary>Eases the canvas alpha to alpha over duration; a zero duration sets it at once.</summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => canvasRenderer.Fade(alpha, duration);
    }
}

namespace UnityEngine
{
    public class CanvasRenderer
    {
        private float _from, _to = 1f, _start, _duration;

        public float GetAlpha() => _duration <= 0 ? _to : Mathf.Lerp(_from, _to, (Time.time - _start) / _duration);

        internal void Fade(float alpha, float duration)
        {
            _from = GetAlpha();
            (_to, _start, _duration) = (alpha, Time.time, duration);
        }
    }
}
