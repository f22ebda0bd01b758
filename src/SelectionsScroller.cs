/*
 * Shows one hand's selections as a header with a count, then one line per segment, and fades the
 * text in and out. It registers itself in WidgetsManager.Scrollers, which forwards updates and
 * clears from OneHandedInteraction.
 */
using BrainConnectivityLeap;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SelectionsScroller : MonoBehaviour
{
    public HandSide handSide;

    private Text _text;
    private RectTransform _textTransform;

    [Range(0.0f, 3.0f)]
    public float fadeDuration = 1.5f;

    public Color TextColor
    {
        set { _text.color = value; }
    }

    // MonoBehaviour Functions

    private void Awake()
    {
        WidgetsManager.Scrollers[(int) handSide] = this;

        _text = GetComponentInChildren<Text>();
        _textTransform = _text.rectTransform;

        _text.color = Color.clear;
    }

    private void Start()
    {
        // In Start, since the header reads InteractionManager's selections, made in its Awake.
        SetHeader();
    }

    private void LateUpdate()
    {
        _textTransform.localPosition = Vector3.Lerp(_textTransform.localPosition, Vector3.zero, Time.deltaTime/2);
    }

    // Class Functions

    public void UpdateText()
    {
        // Cancels a running ClearText so its delayed header reset cannot overwrite the list
        // written below.
        StopAllCoroutines();

        _text.CrossFadeAlpha(1f, fadeDuration, false);

        SetHeader();

        foreach (var segment in InteractionManager.CurrentSelections[(int)handSide])
        {
            _text.text += segment.Label + " (" + segment.Graphs.Count + " Connections)\n";
        }
    }

    public IEnumerator ClearText()
    {
        _text.CrossFadeAlpha(0f, fadeDuration, false);
        // Waits 1.5 times the fade length, well past the fade-out, so the header is rewritten
        // while the text is hidden.
        yield return new WaitForSeconds(fadeDuration * 1.5f);
        SetHeader();
        _text.CrossFadeAlpha(1f, fadeDuration, false);
    }

    private void SetHeader()
    {
        _text.text = handSide + " Hand Selections: " + InteractionManager.CurrentSelections[(int)handSide].Count + "\n\n";
    }
}
