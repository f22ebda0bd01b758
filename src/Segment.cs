using UnityEngine;
using System.Collections.Generic;
using BrainConnectivityLeap;

/// <summary>
/// A selectable region; its rigidbody is dynamic while selected or returning, and kinematic once
/// back at its reference state.
/// </summary>
public class Segment : MonoBehaviour 
{
    #region VARIABLES

    /// <summary>
    /// The transform of the segment.
    /// </summary>
    private Transform  _segmentTransform;
	
    /// <summary>
    /// The rigidbody of the segment.
    /// </summary>
    private Rigidbody  _segmentRigidBody;
	
    /// <summary>
    /// The renderer of the segment.
    /// </summary>
    private Renderer   _segmentRenderer;
	
    /// <summary>
    /// The reference emission color of the segment.
    /// </summary>
    private Color      _referenceEmissionColor;
	
    /// <summary>
    /// The reference position of the segment.
    /// </summary>
    private Vector3    _referencePosition;
	
    /// <summary>
    /// The reference rotation of the segment.
    /// </summary>
    private Quaternion _referenceRotation;
	
    /// <summary>
    /// The reference scale of the segment.
    /// </summary>
    private Vector3    _referenceScale;
	
    /// <summary>
    /// The highlight scale factor for the segment.
    /// </summary>
    [Range(1, 3)]
    public float highlightScaleFactor = 1.25f;

    #endregion
	
    #region PROPERTIES

    /// <summary>
    /// Gets or sets the label of the segment.
    /// </summary>
    /// <value>The label of the segment.</value>
    public string Label { get; set; } 
	
    /// <summary>
    /// Gets the position of the segment.
    /// </summary>
    /// <value>The position of the segment.</value>
    public Vector3 Position 
    { 
        get { return _segmentTransform.position; } 
    }
	
    /// <summary>
    /// Gets the opacity of the segment.
    /// </summary>
    /// <value>The opacity of the segment.</value>
    public float Opacity 
    { 
        get { return _segmentRenderer.material.color.a; } 
    }
	
    /// <summary>
    /// Gets or sets the hand side of the segment.
    /// </summary>
    /// <value>The hand side of the segment.</value>
    public HandSide HandSide { get; set; }		
	
    /// <summary>
    /// Gets a value indicating whether this instance is selected.
    /// </summary>
    /// <value><c>true</c> if this instance is selected; otherwise,
    /// <c>false</c>.</value>
    public bool IsSelected { get; private set; }	
	
    /// <summary>
    /// Gets or sets all the graphs in the segment.
    /// </summary>
    /// <value>All the graphs in the segment.</value>
    public List<Graph> Graphs { get; set; }		

    #endregion
	
    #region MONOBEHAVIOR

    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake() 
    {
        // Register segment in the brain's segment list
        ConnectomeManager.Segments.Add(this);
        gameObject.layer = LayerMask.NameToLayer("Segments");
		
        // Graphs to be registered
        Graphs = new List<Graph>();
		
        GetRelevantComponents();
        // Captured in Awake, before Start changes opacity and before any selection moves or
        // recolours the segment.
        SetReferenceValues();
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    private void Start() 
    {
        // Count covers only graphs added before this Start runs.
        name = Label + " (" + Graphs.Count + " connections)";
        AdjustOpacity(0.425f);
    }
	
    /// <summary>
    /// Lates the update of Unity.
    /// </summary>
    private void LateUpdate() 
    {
        if (IsSelected)
        {
            Highlight();
        }
        else
        {
            Reset();
        }
    }
	
    #endregion

    #region SETUP
	
    /// <summary>
    /// Gets the segment's relevant components.
    /// </summary>
    private void GetRelevantComponents()
    {
        _segmentTransform = transform;
        _segmentRigidBody = GetComponent<Rigidbody>();
        // Reading Renderer.material gives this renderer its own material copy, so recolouring one
        // segment leaves the others unchanged.
        _segmentRenderer = GetComponent<Renderer>();
    }

    /// <summary>
    /// Sets the reference values.
    /// </summary>
    private void SetReferenceValues()
    {
        _referenceEmissionColor = _segmentRenderer.material.GetColor("_EmissionColor");
        _referencePosition = _segmentTransform.localPosition;
        _referenceRotation = _segmentTransform.localRotation;
        _referenceScale = _segmentTransform.localScale;
    }

    #endregion
	
    #region ADJUSTMENT
	
    /// <summary>
    /// Adjusts the opacity of the segment.
    /// </summary>
    /// <param name="alpha">Opacity of the segment.</param>
    public void AdjustOpacity(float alpha) 
    {
        var color = _segmentRenderer.material.color;
        _segmentRenderer.material.color = new Color(color.r, color.g, color.b, alpha);
    }
	
    /// <summary>
    /// Recolors the segment.
    /// </summary>
    /// <param name="color">The color to recolor to.</param>
    public void Recolor(Color color) 
    {
        _segmentRenderer.material.SetColor("_EmissionColor", color);
    }
	
    /// <summary>
    /// Forces the segment to translate.
    /// </summary>
    /// <param name="force">The forces to apply to the segment.</param>
    public void Translate(Vector3 force) 
    {
        _segmentRigidBody.AddForce(force);
    }
	
    /// <summary>
    /// Forces the segment to rotate.
    /// </summary>
    /// <param name="torque">The torque to apply to the segment.</param>
    public void Rotate(Vector3 torque) 
    {
        // VelocityChange ignores mass and changes angular velocity at once.
        _segmentRigidBody.AddTorque(torque, ForceMode.VelocityChange);
    }
	
    /// <summary>
    /// Forces the segment to rescale.
    /// </summary>
    /// <param name="scaleFactor">The magnitude of the rescaling.</param>
    public void Rescale(float scaleFactor) 
    {
        _segmentTransform.localScale = Vector3.Lerp(_segmentTransform.localScale, _referenceScale * scaleFactor, Time.deltaTime);
    }
	
    /// <summary>
    /// OS event for when the segment is selected by some actor.
    /// </summary>
    public void OnSelect() 
    {
        // The child count of this transform drives the light range and colour in
        // ConnectomeManager.
        transform.parent = InteractionManager.CurrentSelectionsTransform;
        IsSelected = true;
    }
	
    /// <summary>
    /// OS event for when the segment is not selected by some actor.
    /// </summary>
    public void OnDeselect() 
    {
        // ConnectomeManager.Brain must be registered before any deselection.
        transform.parent = ConnectomeManager.Brain.Transform;
        IsSelected = false;
    }

    /// <summary>
    /// Highlight the segment.
    /// </summary>
    private void Highlight()
    {
        // The first highlighted frame only frees the rigidbody; recolouring and rescaling start on
        // the next frame.
        if (_segmentRigidBody.isKinematic)
        {
            _segmentRigidBody.isKinematic = false;
        }
        else
        {
            if (_segmentRenderer.material.GetColor("_EmissionColor") != InteractionManager.SignatureColors[(int) HandSide] * 0.75f)
            {
                // Target is this hand's signature colour at 75% strength.
                Recolor(Color.Lerp(_segmentRenderer.material.GetColor("_EmissionColor"), InteractionManager.SignatureColors[(int) HandSide] * 0.75f,
                    Time.deltaTime));
            }
            if (_segmentTransform.localScale != _referenceScale * highlightScaleFactor)
            {
                // Target is reference × 1.25 divided by the brain's scale factor, e.g. 0.625 of
                // reference at factor 2.
                Rescale(highlightScaleFactor / InteractionManager.ScaleFactor);
            }
        }
    }
	
    /// <summary>
    /// Resets the segment.
    /// </summary>
    private void Reset()
    {
        // The body turns kinematic only when colour, position, rotation and scale all match;
        // Unity's == on these types allows a tiny tolerance, so eased values do come to match.
        var reset = true;
        
        if (_segmentRenderer.material.GetColor("_EmissionColor") != _referenceEmissionColor)
        {
            Recolor(Color.Lerp(_segmentRenderer.material.GetColor("_EmissionColor"), _referenceEmissionColor, Time.deltaTime));
            reset = false;
        }
        if (_segmentTransform.localPosition != _referencePosition)
        {
            // The local offset, turned by the brain's rotation, is the force, so the pull weakens
            // as the segment nears its place.
            Translate(ConnectomeManager.Brain.Rotation * (_referencePosition - _segmentTransform.localPosition));
            reset = false;
        }
        if (_segmentTransform.localRotation != _referenceRotation)
        {
            // The vector part of the remaining rotation shrinks to zero as the segment aligns, so
            // the torque fades out.
            var torque = ConnectomeManager.Brain.Rotation * _referenceRotation * Quaternion.Inverse(_segmentTransform.rotation);
            Rotate(new Vector3(torque.x, torque.y, torque.z));
            reset = false;
        }
        if (_segmentTransform.localScale != _referenceScale)
        {
            // Eases toward reference scale divided by the brain's scale factor, e.g. half the
            // reference at factor 2.
            Rescale(1f / InteractionManager.ScaleFactor);
            reset = false;
        }
        
        if (reset)
        {
            _segmentRigidBody.isKinematic = true;
        }
    }

    #endregion
}
