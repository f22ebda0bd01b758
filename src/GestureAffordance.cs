/*
 * Each frame, this fades a hand's gesture icon toward that hand's signature color while
 * InteractionManager.GesturingHands shows it triggering or pinching, and swaps in the matching
 * texture. It fades the icon toward clear when the hand is absent or idle.
 */
using UnityEngine;
using BrainConnectivityLeap;

public class GestureAffordance : MonoBehaviour 
{
    #region VARIABLES

    /// <summary>
    /// The hand side.
    /// </summary>
    public HandSide handSide;
    
    /// <summary>
    /// The trigger gesture texture.
    /// </summary>
    public Texture triggerTexture;
    
    /// <summary>
    /// The pinch gesture texture.
    /// </summary>
    public Texture pinchTexture;
    
    /// <summary>
    /// The renderer.
    /// </summary>
    private Renderer _renderer;
    
    /// <summary>
    /// The target color.
    /// </summary>
    private Color    _targetColor;

    #endregion
	
    #region MONOBEHAVIOR
	
    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake() 
    {
        _renderer = GetComponent<Renderer>();
    }
	
    /// <summary>
    /// Update this instance.
    /// </summary>
    private void Update() 
    {
        // A null entry means no gesturing hand on this side; handSide cast to int indexes both
        // GesturingHands and SignatureColors.
        if (InteractionManager.GesturingHands[(int) handSide] == null)
        {
            // Lerping by Time.deltaTime closes a fraction of the gap each frame, e.g. 2% at 0.02 s
            // per frame, so the fade eases out rather than ending at a fixed time.
            _targetColor = Color.Lerp(_renderer.material.GetColor("_EmissionColor"), Color.clear, Time.deltaTime);
        }
        else
        {
            // Triggering is checked before pinching, so a hand doing both shows the trigger
            // texture.
            if (InteractionManager.GesturingHands[(int) handSide].IsTriggering)
            {
                _renderer.material.mainTexture = triggerTexture;
                // The emission map gets the same texture so the glow follows the icon's shape.
                _renderer.material.SetTexture("_EmissionMap", triggerTexture);
                _targetColor = Color.Lerp(_renderer.material.GetColor("_EmissionColor"), InteractionManager.SignatureColors[(int) handSide], Time.deltaTime);
            }
            else if (InteractionManager.GesturingHands[(int) handSide].IsPinching)
            {
                _renderer.material.mainTexture = pinchTexture;
                _renderer.material.SetTexture("_EmissionMap", pinchTexture);
                _targetColor = Color.Lerp(_renderer.material.GetColor("_EmissionColor"), InteractionManager.SignatureColors[(int) handSide], Time.deltaTime);
            }
            else
            {
                _targetColor = Color.Lerp(_renderer.material.GetColor("_EmissionColor"), Color.clear, Time.deltaTime);
            }
        }

        // Main and emission colors are written together, and the next frame reads _EmissionColor
        // back as its lerp start.
        _renderer.material.color = _targetColor;
        _renderer.material.SetColor("_EmissionColor", _targetColor);
    }
    
    #endregion
}
