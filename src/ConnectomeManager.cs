using BrainConnectivityLeap;
using System.Collections.Generic;
using UnityEngine; 

/// <summary>
/// Shared state lives in static properties, set by Brain, Segmentation, Connectivity and the
/// Segment and Graph instances themselves.
/// </summary>
public class ConnectomeManager : Singleton<ConnectomeManager>
{
    #region VARIABLES

    /// <summary>
    /// The timer for delayed animation.
    /// </summary>
    private float _timer;

    #endregion

    #region PROPERTIES

    /// <summary>
    /// Gets or sets the atlas.
    /// </summary>
    /// <value>The atlas.</value>
    public static Atlas Atlas { get; set; }		
    
    /// <summary>
    /// Gets or sets the brain.
    /// </summary>
    /// <value>The brain.</value>
    public static Brain Brain { get; set; }		

    /// <summary>
    /// Gets or sets the segments.
    /// </summary>
    /// <value>The segments.</value>
    public static List<Segment> Segments { get; set; }	
    
    /// <summary>
    /// Gets or sets the graphs.
    /// </summary>
    /// <value>The graphs.</value>
    public static List<Graph> Graphs { get; set; }		
    
    /// <summary>
    /// Gets or sets the connectivity parameters.
    /// </summary>
    /// <value>The connectivity parameters.</value>
    public static ConnectivityParameters ConnectivityParameters { get; set; }		
    
    /// <summary>
    /// Gets or sets the reference connectivity parameters.
    /// </summary>
    /// <value>The reference connectivity parameters.</value>
    public static ConnectivityParameters ReferenceConnectivityParameters { get; set; }	
    
    /// <summary>
    /// Gets or sets the connectome light.
    /// </summary>
    /// <value>The connectome light.</value>
    public static Light ConnectomeLight { get; set; }					

    #endregion
	
    #region INITIALIZATION

    /// <summary>
    /// Initializes a new instance of the <see cref="ConnectomeManager"/> class.
    /// </summary>
    protected ConnectomeManager () 
    {
    }
	
    #endregion
	
    #region MONOBEHAVIOR

    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake() 
    {
        // Segments and Graphs add themselves in their own Awake, so these lists must exist before
        // then.
        Segments = new List<Segment>();
        Graphs = new List<Graph>();
    }
	
    /// <summary>
    /// Update this instance.
    /// </summary>
    private void Update() 
    {
        if (!ApplicationManager.IsDoneDisplayingIntro)
        {
            return;
        }

        ManageConnectomeLightIntensity();
        ManageConnectomeLightRange();
        ManageConnectomeLightColor();
    }
		
    #endregion
	
    #region METHODS
    
    /// <summary>
    /// Manages the connectome light intensity.
    /// </summary>
    private void ManageConnectomeLightIntensity()
    {
        // Matches the startDelay of the last row in Connectivity: 90 segments at 0.1 s gives 9 s
        // of fade-in.
        var animationDuration = Atlas.Size * Connectivity.networkStartDelay;
        if (_timer < animationDuration)
        {
            var ratio = _timer / animationDuration;
            // Graph 0 stands in for all graphs, so at least one must exist; opacity 1 ramps the
            // light to 0.5.
            var maximumIntensity = Graphs[0].Opacity / 2f;
				
            ConnectomeLight.intensity = Mathf.Lerp(0, maximumIntensity, ratio);
				
            _timer += Time.deltaTime;
        }
        else
        {
            ConnectomeLight.intensity = Graphs[0].Particles.startColor.a / 2f;
        }
    }

    /// <summary>
    /// Manages the connectome light range.
    /// </summary>
    private void ManageConnectomeLightRange()
    {
        // Integer division: 0 to 4 selections give range 1, 5 to 9 give 2.
        ConnectomeLight.range = Mathf.Lerp(
            ConnectomeLight.range,
            (5 + InteractionManager.CurrentSelectionsTransform.childCount) / 5,
            Time.deltaTime);
    }

    /// <summary>
    /// Manages the connectome light color.
    /// </summary>
    private void ManageConnectomeLightColor()
    {
        var colorSum = Color.clear;
        foreach (var graph in Graphs)
        {
            // Each start colour is weighted by 1 / NConnections; with equal counts the sum is the
            // mean colour, alpha included.
            colorSum += graph.Particles.startColor / ConnectivityParameters.NConnections;
        }

        var totalSelectionsCount = InteractionManager.CurrentSelectionsTransform.childCount;
        if (totalSelectionsCount > 0)
        {
            // Each hand's signature colour is weighted by its share of the selections, e.g. 3 left
            // and 1 right give 0.75 and 0.25.
            var leftColor = InteractionManager.SignatureColors[(int)HandSide.Left] * InteractionManager.CurrentSelections[(int)HandSide.Left].Count / totalSelectionsCount;
            var rightColor = InteractionManager.SignatureColors[(int)HandSide.Right] * InteractionManager.CurrentSelections[(int)HandSide.Right].Count / totalSelectionsCount;

            ConnectomeLight.color = Color.Lerp(ConnectomeLight.color, (colorSum + leftColor + rightColor) / 2f, Time.deltaTime);
        }
        else
        {
            ConnectomeLight.color = Color.Lerp(ConnectomeLight.color, colorSum, Time.deltaTime);
        }
    }
    
    #endregion
}
