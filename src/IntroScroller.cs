using UnityEngine;
using UnityEngine.UI;

public class IntroScroller : MonoBehaviour {
    
	#region VARIABLES

	/// <summary>
	/// The introduction text file.
	/// </summary>
	public TextAsset file;
    
	/// <summary>
	/// The text.
	/// </summary>
	private Text     _text;
    
	/// <summary>
	/// The fade duration.
	/// </summary>
	public float         fadeDuration = 1.5f;
    
    #endregion
    
	#region MONOBEHAVIOR

	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start() 
	{
		_text = GetComponentInChildren<Text>();
		_text.text = file.text;
		
		// Zero duration hides the text at once, so the fade-in starts from invisible.
		_text.CrossFadeAlpha(0, 0, false);
		
		FadeIn();
	}

	#endregion

	#region ANIMATION

	public void FadeIn()
	{
		// ignoreTimeScale is false, so the fade follows Time.timeScale.
		_text.CrossFadeAlpha(1, fadeDuration, false);
	}

	public void FadeOut()
	{
		_text.CrossFadeAlpha(0, fadeDuration, false);
	}
		
	#endregion
}
