using UnityEngine;
using BrainConnectivityLeap;

/// <summary>
/// One particle stream from Source to Drain, spawned by Connectivity; its colour blends direction
/// and the difference from the reference value.
/// </summary>
public class Graph : MonoBehaviour 
{
    #region VARIABLES
	
    /// <summary>
    /// The transform of the graph.
    /// </summary>
    private Transform  _graphTransform;
	
    /// <summary>
    /// The particles of the graph.
    /// </summary>
    private ParticleSystem _graphParticles;
	
    /// <summary>
    /// The reference rotation of the graph.
    /// </summary>
    private Quaternion     _referenceRotation;
	
    /// <summary>
    /// The reference lifetime of the graph.
    /// </summary>
    private float          _referenceLifetime;
	
    /// <summary>
    /// The reference speed of the graph.
    /// </summary>
    private float          _referenceSpeed;
	
    /// <summary>
    /// The reference emission rate of the graph.
    /// </summary>
    private float          _referenceEmission;
	
    /// <summary>
    /// The referentially coded color of the graph.
    /// </summary>
    private Color          _referentiallyCodedColor;
	
    /// <summary>
    /// The directionally coded color of the graph.
    /// </summary>
    private Color          _directionallyCodedColor;
	
    /// <summary>
    /// The coded color of the graph.
    /// </summary>
    private Color          _codedColor;
	
    /// <summary>
    /// The size of the graph particle.
    /// </summary>
    [Range(0, 0.010f)]
    public float minDiameter = 0.010f;
    /// <summary>
    /// This range begins where minDiameter's ends, so the Inspector keeps minDiameter no larger
    /// than maxDiameter.
    /// </summary>
    [Range(0.010f, 0.100f)]
    public float maxDiameter = 0.050f;
	
    /// <summary>
    /// The multiplier for the emission rate.
    /// </summary>
    [Range(1, 5)]
    public float emissionRateMultiplier = 3;
	
    /// <summary>
    /// The threshold for graph shortening.
    /// </summary>
    [Range(0, 1)]
    public float stretchThreshold = 0.5f;		
	
    /// <summary>
    /// The standard color of the graph.
    /// </summary>
    public Color standardColor = new Color(0f, 1f, 1f);
	
    /// <summary>
    /// The excess color of the graph.
    /// </summary>
    public Color excessColor = new Color(1f, 1f, 0f);
	
    /// <summary>
    /// The deficit color of the graph.
    /// </summary>
    public Color deficitColor = new Color(1f, 0f, 0f);

    #endregion
	
    #region PROPERTIES

    /// <summary>
    /// Gets or sets the source segment of the graph.
    /// </summary>
    /// <value>The source segment of the graph.</value>
    public Segment Source { get; set; }		
	
    /// <summary>
    /// Gets or sets the drain segment of the graph.
    /// </summary>
    /// <value>The drain segment of the graph.</value>
    public Segment Drain { get; set; }		
	
    /// <summary>
    /// Gets the orientation of the graph.
    /// </summary>
    /// <value>The orientation of the graph.</value>
    public Vector3 Orientation 
    { 
        get { return Drain.Position - Source.Position; } 
    }
	
    /// <summary>
    /// Gets or sets the connection value of the graph.
    /// </summary>
    /// <value>The connection value of the graph.</value>
    public float Connection { get; set; }							
	
    /// <summary>
    /// Gets or sets the reference connection value of the graph.
    /// </summary>
    /// <value>The reference connection value of the graph.</value>
    public float ReferenceConnection { get; set; }					
	
    /// <summary>
    /// Gets or sets the particles of the graph.
    /// </summary>
    /// <value>The particles of the graph.</value>
    public ParticleSystem Particles
    {
        get { return _graphParticles; }
        set { _graphParticles = value; }
    }
	
    /// <summary>
    /// Gets the opacity of the graph.
    /// </summary>
    /// <value>The opacity of the graph.</value>
    public float Opacity 
    { 
        get { return _graphParticles.startColor.a; } 
    }
	
    /// <summary>
    /// Gets the color code ratio of the graph.
    /// </summary>
    /// <value>The color code ratio of the graph.</value>
    public float ColorCodeRatio { get; private set; }
	
    /// <summary>
    /// Gets the color code intensity of the graph.
    /// </summary>
    /// <value>The color code intensity of the graph.</value>
    public float ColorCodeIntensity { get; private set; }

    #endregion
	
    #region MONOBEHAVIOR
	
    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake()
    {
        // Register graphs in the brain's graph list
        ConnectomeManager.Graphs.Add(this);
        // The "Graphs" layer must be defined; NameToLayer returns -1 for an unknown name.
        gameObject.layer = LayerMask.NameToLayer("Graphs");
		
        GetRelevantComponents();
    }
	
    /// <summary>
    /// Start this instance.
    /// </summary>
    private void Start()
    {
        name = "Connection / Reference: " + Connection + " / " + ReferenceConnection + " (" + Drain.Label + ")";
		
        DrawGraph();
        // DrawGraph runs first so the reference speed and emission capture this stream's
        // length-based values, which AdjustEmission returns to when nothing is selected.
        SetReferenceValues();
        GetCodedColors();
		
        // Opacity comes first because the colour steps keep the current alpha. AdjustColorCodeType
        // still sees intensity 0 and yields the standard colour; the intensity call then mixes in
        // half the coded colour.
        AdjustOpacity(1f);
        AdjustColorCodeType(1f);
        AdjustColorCodeIntensity(0.5f);
    }
	
    /// <summary>
    /// Lates the update of Unity.
    /// </summary>
    private void LateUpdate()
    {
        // Particles start only after the intro and are restarted whenever they are not playing.
        if (ApplicationManager.IsDoneDisplayingIntro && !_graphParticles.isPlaying)
        {
            _graphParticles.Play();
        }
        AdjustAlignment();
        AdjustEmission();
    }

    #endregion
	
    #region SETUP

    /// <summary>
    /// Gets the graph's relevant components.
    /// </summary>
    private void GetRelevantComponents()
    {
        _graphTransform = transform;
        _graphParticles = GetComponent<ParticleSystem>();
    }

    /// <summary>
    /// Sets the reference values.
    /// </summary>
    private void SetReferenceValues()
    {
        _referenceRotation = _graphTransform.localRotation;
        _referenceLifetime = _graphParticles.startLifetime;
        _referenceSpeed = _graphParticles.startSpeed;
        _referenceEmission = _graphParticles.emissionRate;
    }
	
    /// <summary>
    /// Gets the coded colors.
    /// </summary>
    private void GetCodedColors() 
    {
        var maxConnection = Mathf.Max(Connection, ReferenceConnection);
        // Relative difference, e.g. 10 against a reference of 20 gives 0.5 toward the deficit
        // colour; every drawn graph has maxConnection above the non-negative threshold, so it is
        // not 0.
        var referentialRatio = Mathf.Abs((Connection - ReferenceConnection) / maxConnection);  
        var referentialCodeColor = (Connection < ReferenceConnection) ? deficitColor : excessColor;
        _referentiallyCodedColor = Color.Lerp(standardColor, referentialCodeColor, referentialRatio);
		
        var tractographyColor = Orientation.normalized.TractographyColorCode();
        _directionallyCodedColor = Color.white * 0.25f + tractographyColor * 0.75f;
    }

    /// <summary>
    /// Draws the graph.
    /// </summary>
    private void DrawGraph() 
    {
        var maxConnection = Mathf.Max(Connection, ReferenceConnection);
		
        // Controls for graph's particle size, speed, and rate
        _graphParticles.startSpeed = Orientation.magnitude / _graphParticles.startLifetime;
        // Speed is length over lifetime so particles reach the drain as they expire, e.g. length 2
        // and lifetime 4 give 0.5. Mathf.Lerp clamps, so values above the main Maximum get
        // maxDiameter.
        _graphParticles.startSize = Mathf.Lerp(minDiameter, maxDiameter, maxConnection / ConnectomeManager.ConnectivityParameters.Maximum);
        // Rate scales with speed over size, e.g. 0.5 / 0.025 * 3 = 60 particles per second.
        _graphParticles.emissionRate = (_graphParticles.startSpeed / _graphParticles.startSize) * emissionRateMultiplier;
    }
    
    #endregion
	
    #region ADJUSTMENT

    /// <summary>
    /// Adjusts the opacity of the graph.
    /// </summary>
    /// <param name="alpha">The opacity of the graph.</param>
    public void AdjustOpacity(float alpha) 
    {
        _graphParticles.startColor = new Color(_graphParticles.startColor.r, _graphParticles.startColor.g, _graphParticles.startColor.b, alpha);
    }
	
    /// <summary>
    /// Adjusts the type of the color code.
    /// </summary>
    /// <param name="ratio">The ratio of the color code type.</param>
    public void AdjustColorCodeType(float ratio) 
    { 
        ColorCodeRatio = ratio;
        // Ratio 0 uses the direction colour, 1 the reference-difference colour.
        _codedColor = Color.Lerp(_directionallyCodedColor, _referentiallyCodedColor, ratio);

        var color = Color.Lerp(standardColor, _codedColor, ColorCodeIntensity);
        _graphParticles.startColor = new Color(color.r, color.g, color.b, Opacity);
    }
	
    /// <summary>
    /// Adjusts the color code intensity.
    /// </summary>
    /// <param name="intensity">The color code intensity.</param>
    public void AdjustColorCodeIntensity(float intensity) 
    { 
        ColorCodeIntensity = intensity;
        
        var color = Color.Lerp(standardColor, _codedColor, intensity);
        _graphParticles.startColor = new Color(color.r, color.g, color.b, Opacity);
    }

    /// <summary>
    /// Adjusts the alignment of the graph.
    /// </summary>
    public void AdjustAlignment()
    {
        if (Source.IsSelected || Drain.IsSelected)
        {
            // While either end is selected the stream turns toward the drain in world space;
            // otherwise it eases back to its rotation relative to the source segment.
            _graphTransform.rotation = Quaternion.Lerp(_graphTransform.rotation, Quaternion.LookRotation(Orientation), Time.deltaTime);
        }
        else
        {
            _graphTransform.localRotation = Quaternion.Lerp(_graphTransform.localRotation, _referenceRotation, Time.deltaTime);
        }
    }

    /// <summary>
    /// Adjusts the emission.
    /// </summary>
    public void AdjustEmission()
    {
        // Lifetime grows with the brain's scale factor, e.g. twice the size gives twice the
        // lifetime.
        _graphParticles.startLifetime = Mathf.Lerp(_graphParticles.startLifetime, _referenceLifetime * InteractionManager.ScaleFactor, Time.deltaTime);
							
        if (Source.IsSelected || Drain.IsSelected)
        {
            // Travel distance is capped: a length of 0.8 with threshold 0.5 gives 0.5, so the
            // stream covers at most that distance while selected.
            var stretchFactor = (Orientation.magnitude > stretchThreshold) ? stretchThreshold : Orientation.magnitude;

            _graphParticles.startSpeed = Mathf.Lerp(_graphParticles.startSpeed, stretchFactor / _graphParticles.startLifetime, Time.deltaTime);				
            _graphParticles.emissionRate = Mathf.Lerp(_graphParticles.emissionRate, (_graphParticles.startSpeed / _graphParticles.startSize) * emissionRateMultiplier, Time.deltaTime);
        }
        else
        {
            _graphParticles.startSpeed = Mathf.Lerp(_graphParticles.startSpeed, _referenceSpeed, Time.deltaTime);
            // Emission falls as the brain grows, e.g. scale factor 2 halves the reference rate.
            _graphParticles.emissionRate = Mathf.Lerp(_graphParticles.emissionRate, _referenceEmission / InteractionManager.ScaleFactor, Time.deltaTime);
        }
    }

    #endregion
}
