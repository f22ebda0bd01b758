using BrainConnectivityLeap;
using System.Collections;
using UnityEngine;

/// <summary>
/// Ends the intro: after the intro duration it fades the intro scroller out and marks the intro
/// done, which lets the connectome play and the widgets swing.
/// </summary>
public class ApplicationManager : Singleton<ApplicationManager>
{
    #region VARIABLES

    /// <summary>
    /// How long the intro is shown, in seconds.
    /// </summary>
    public float introDuration = 10f;

    #endregion

    #region PROPERTIES

    /// <summary>
    /// Gets a value indicating whether the intro is done.
    /// </summary>
    /// <value><c>true</c> once the intro is done; otherwise, <c>false</c>.</value>
    public static bool IsDoneDisplayingIntro { get; private set; }

    #endregion

    #region INITIALIZATION

    /// <summary>
    /// Initializes a new instance of the <see cref="ApplicationManager"/> class.
    /// </summary>
    protected ApplicationManager()
    {
    }

    #endregion

    #region MONOBEHAVIOR

    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake()
    {
        // A newly loaded scene starts with its intro.
        IsDoneDisplayingIntro = false;
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    private void Start()
    {
        StartCoroutine(EndIntro());
    }

    #endregion

    #region METHODS

    /// <summary>
    /// Ends the intro once its duration is over.
    /// </summary>
    private IEnumerator EndIntro()
    {
        yield return new WaitForSeconds(introDuration);

        FindObjectOfType<IntroScroller>().FadeOut();
        IsDoneDisplayingIntro = true;
    }

    #endregion
}
