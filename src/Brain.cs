using BrainConnectivityLeap;
using UnityEngine;

/// <summary>
/// Registers itself and its Light with ConnectomeManager in Awake; Translate and Rotate need the
/// Rigidbody and SpringJoint on the same object.
/// </summary>
public class Brain : MonoBehaviour
{
    #region VARIABLES
	
    /// <summary>
    /// The transform of the brain.
    /// </summary>
    private Transform _brainTransform;
	
    /// <summary>
    /// The rigid body of the brain.
    /// </summary>
    private Rigidbody _brainRigidbody;
	
    /// <summary>
    /// The spring joint of the brain.
    /// </summary>
    private SpringJoint _brainSpring;	
	
    /// <summary>
    /// The reference position of the brain.
    /// </summary>
    private Vector3 _referencePosition;
	
    /// <summary>
    /// The reference rotation of the brain.
    /// </summary>
    private Quaternion _referenceRotation;
	
    /// <summary>
    /// The reference scale of the brain.
    /// </summary>
    private Vector3 _referenceScale;

    #endregion
	
    #region PROPERTIES
	
    /// <summary>
    /// Gets the transform of the brain.
    /// </summary>
    /// <value>The transform of the brain.</value>
    public Transform Transform 
    { 
        get { return _brainTransform; } 
    }
	
    /// <summary>
    /// Gets the position of the brain.
    /// </summary>
    /// <value>The position of the brain.</value>
    public Vector3 Position 
    { 
        get { return _brainTransform.position; } 
    }
	
    /// <summary>
    /// Gets the rotation of the brain.
    /// </summary>
    /// <value>The rotation of the brain.</value>
    public Quaternion Rotation 
    { 
        get { return _brainTransform.rotation; } 
    }
	
    /// <summary>
    /// Gets the scale of the brain.
    /// </summary>
    /// <value>The scale of the brain.</value>
    public Vector3 Scale 
    { 
        get { return _brainTransform.localScale; } 
    }
	
    #endregion
	
    #region METHODS
	
    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake()
    {
        // Register connectome manager's brain
        ConnectomeManager.Brain = this;		
        // Register connectome manager's light
        ConnectomeManager.ConnectomeLight = GetComponent<Light>();		
		
        GetRelevantComponents();
        // Must follow GetRelevantComponents because it reads the cached transform, and must
        // precede the scale factor below, which divides by the stored reference scale; here both
        // scales match, so the factor starts at 1.
        SetReferenceValues();
		
        // Register interaction manager's scale factor
        InteractionManager.ScaleFactor = Scale.magnitude / _referenceScale.magnitude;
    }
	
    /// <summary>
    /// Start this instance.
    /// </summary>
    private void Start() 
    {
        // Label the brain with the relevant metadata
        name = "MRI Reconstructed Brain: " + 
               ConnectomeManager.Atlas.Acronym + " - " + 
               ConnectomeManager.Atlas.Name + " (" + 
               ConnectomeManager.Atlas.Size + " segments)";
    }
	
    #endregion
	
    #region SETUP
	
    /// <summary>
    /// Gets the relevant components.
    /// </summary>
    private void GetRelevantComponents()
    {
        // Cache the necessary components
        _brainTransform = transform;
        _brainRigidbody = GetComponent<Rigidbody>();
        _brainSpring = GetComponent<SpringJoint>();
    }

    /// <summary>
    /// Sets the reference values.
    /// </summary>
    private void SetReferenceValues()
    {
        // Store the brain's reference values
        _referencePosition = _brainTransform.position;
        _referenceRotation = _brainTransform.rotation;
        _referenceScale = _brainTransform.localScale;
    }
    
    #endregion
	
    #region MANIPULATION
	
    /// <summary>
    /// Forces the brain to translate.
    /// </summary>
    /// <param name="force">Force to apply to the brain.</param>
    public void Translate(Vector3 force) 
    { 
        _brainRigidbody.AddForce(force); 
        // The anchor follows the brain's current z while x and y are held at 0.
        _brainSpring.connectedAnchor = new Vector3(0, 0, _brainTransform.position.z);
    }
	
    /// <summary>
    /// Forces the brain to rotate.
    /// </summary>
    /// <param name="torque">Torque to apply to the brain.</param>
    public void Rotate(Vector3 torque) 
    { 
        _brainRigidbody.AddTorque(torque); 
    }

    /// <summary>
    /// Forces the brain to rescale.
    /// </summary>
    /// <param name="scaleFactor">The magnitude of the rescaling.</param>
    public void Rescale(float scaleFactor) 
    {
        // Moves only a Time.deltaTime fraction of the remaining gap, e.g. 2% at 50 fps, so
        // repeated calls ease toward the target rather than reaching it at once.
        _brainTransform.localScale = Vector3.Lerp(_brainTransform.localScale, _referenceScale * scaleFactor, Time.deltaTime);
        // Ratio of current to reference scale length: a uniform scale of twice the reference gives
        // 2.
        InteractionManager.ScaleFactor = Scale.magnitude / _referenceScale.magnitude;
    }
	
    #endregion
}
