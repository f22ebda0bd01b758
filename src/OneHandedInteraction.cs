/*
 * Turns one tracked hand's pose into selection commands. Each FixedUpdate it registers the hand
 * model and colour in the shared arrays, stores the current Leap hand, debounces the count of
 * extended fingers and dispatches on it: none clears this hand's selections, one points to select,
 * two translates and three rotates the selected segments, five selects by hovering, and four does
 * nothing. Everything is skipped while both hands pinch, when TwoHandedInteraction rescales the
 * brain. Selections live in InteractionManager.CurrentSelections and are mirrored in this hand's
 * scroller. LateUpdate drives the light affordances from the same debounced count.
 */
using BrainConnectivityLeap;
using Leap;
using System.Diagnostics;
using UnityEngine;

public class OneHandedInteraction : MonoBehaviour
{
    public HandSide handSide;
    public Color signatureColor;

    public Light pointAffordance;
    public Light hoverAffordance;
    public GameObject fingerCountAffordance;

    private Hand _leapHand;
    private HandModel _handModel;

    /// <summary>
    /// Debounced finger count used by the commands and affordances. The initial -1 matches no case,
    /// so nothing runs until a count has held for smoothTransitionDelay.
    /// </summary>
    private sbyte _nExtendedFingers = -1;
    private FingerList _extendedFingers;

    /// <summary>
    /// SelectByPointing's raycast only hits colliders on the "Segments" layer.
    /// </summary>
    private LayerMask _selectableLayer;

    private Light _pointer;
    private Light _hoverer;
    private Transform _fingerCounter;
    private Light[] _fingerCounterLights;
    private Stopwatch _transitionTimer = new Stopwatch();

    [Range(1f, 10f)]
    public float pointRange = 5f;

    [Range(0.0f, 0.05f)]
    public float hoverDistance = 0.01f;

    [Range(0.0f, 1.0f)]
    public float smoothTransitionDelay = 0.25f;

    // MonoBehaviour Functions

    private void Awake()
    {
        _handModel = GetComponent<HandModel>();
        _selectableLayer = LayerMask.GetMask("Segments");

        // Writes into arrays created by InteractionManager.Awake and WidgetsManager.Awake, and
        // WidgetsManager.Scrollers must already hold this side's scroller.
        InteractionManager.HandModels[(int) handSide] = _handModel;
        InteractionManager.SignatureColors[(int) handSide] = signatureColor;
        WidgetsManager.Scrollers[(int) handSide].TextColor = signatureColor;
    }

    private void Start ()
    {
        InstantiateAffordances();
	}

    private void FixedUpdate ()
    {
        if (InteractionManager.HandModels[(int) handSide] == null)
        {
            InteractionManager.HandModels[(int) handSide] = _handModel;
            InteractionManager.SignatureColors[(int) handSide] = signatureColor;
            WidgetsManager.Scrollers[(int) handSide].TextColor = signatureColor;
        }
    
        // Returns before the Leap hand is stored, so during scale mode the shared array keeps the
        // hand from before scaling began.
        if (InteractionManager.IsInScaleMode()) return;

        _leapHand = _handModel.GetLeapHand();
        InteractionManager.LeapHands[(int) handSide] = _leapHand;
        _extendedFingers = _leapHand.Fingers.Extended();

        SmoothModeTransition();

        switch (_nExtendedFingers)
        {
            case 0:
                DeselectAll();
                break;
            case 1:
                SelectByPointing();
                break;
            case 2:
                TranslateSelections();
                break;
            case 3:
                RotateSelections();
                break;
            case 5:
                SelectByHovering();
                break;
        }

        ManageWidgets();
    }

    private void LateUpdate()
    {
        ManageAffordances();
    }

    // Class Functions

    private void SmoothModeTransition()
    {
        // A new count is adopted only after it has differed from the current one for longer than
        // smoothTransitionDelay, and the timer resets on any step where they match. If the count
        // flickers between two new values, say 2 then 3, the timer keeps running and whichever
        // count is present when it expires is adopted.
        if (_nExtendedFingers != _extendedFingers.Count)
        {
            if (!_transitionTimer.IsRunning) _transitionTimer.Start();
            else if (_transitionTimer.Elapsed.TotalSeconds > smoothTransitionDelay)
            {
                _nExtendedFingers = (sbyte)_extendedFingers.Count;
            }
        }
        else
        {
            _transitionTimer.Reset();
        }
    }

    private void InstantiateAffordances()
    {
        _pointer = Instantiate(pointAffordance);
        // Parented to the index fingertip bone so it follows the finger; the rotation is set once,
        // aligning it with the bone's direction at this moment.
        _pointer.transform.parent = _handModel.fingers[(int) Finger.FingerType.TYPE_INDEX].bones[(int) Bone.BoneType.TYPE_DISTAL].transform;
        _pointer.transform.localPosition = Vector3.zero;
        _pointer.transform.rotation = Quaternion.LookRotation(_handModel.fingers[(int)Finger.FingerType.TYPE_INDEX].GetBoneDirection((int)Bone.BoneType.TYPE_DISTAL));
        _pointer.color = signatureColor;
        _pointer.range = pointRange;

        _hoverer = Instantiate(hoverAffordance);
        _hoverer.transform.parent = transform;
        // Lights only objects on the hand's own layer.
        _hoverer.cullingMask = (1 << gameObject.layer);
        _hoverer.color = signatureColor;

        _fingerCounter = Instantiate(fingerCountAffordance).transform;
        _fingerCounter.parent = transform;
        _fingerCounterLights = _fingerCounter.GetComponentsInChildren<Light>();

        foreach (Light light in _fingerCounterLights)
        {
            light.cullingMask = (1 << gameObject.layer);
            light.color = signatureColor;
        }
    }

    private void ManageWidgets()
    {
        if (!ApplicationManager.IsDoneDisplayingIntro || !InteractionManager.GesturingHands[(int)handSide].HasTriggered) return;

        var spring = WidgetsManager.Hinge.spring;
        // JointSpring is a struct, so the copy is changed and then assigned back. Each trigger
        // turns the hinge target a further 90 degrees, negative for the left hand and positive for
        // the right.
        spring.targetPosition += handSide == HandSide.Left ? -90 : 90;
        WidgetsManager.Hinge.spring = spring;
    }

    private void ManageAffordances()
    {
        // Rises smoothly toward 4 while one finger is held, but drops to 0 at once otherwise.
        _pointer.intensity = _nExtendedFingers == 1 ? Mathf.Lerp(_pointer.intensity, 4, Time.deltaTime) : 0;
        // The hover light sits a fifth of the palm normal off the palm, and the finger counter
        // sits the same distance on the other side.
        _hoverer.transform.position = _handModel.GetPalmPosition() + (_handModel.GetPalmNormal() / 5);
        _hoverer.intensity = Mathf.Lerp(_hoverer.intensity, _nExtendedFingers == 5 ? 0.5f : 0, Time.deltaTime);
        _fingerCounter.position = _handModel.GetPalmPosition() - (_handModel.GetPalmNormal() / 5);
        _fingerCounter.LookAt(_handModel.GetPalmPosition(), _handModel.GetPalmDirection());

        for (int i = 0; i < _fingerCounterLights.Length; i++)
        {
            // Light i is lit when the count exceeds i, so a count of 3 lights the first three;
            // with -1 none are lit.
            _fingerCounterLights[i].intensity = _nExtendedFingers > i ? Mathf.Lerp(_fingerCounterLights[i].intensity, 4f, Time.deltaTime) : 0f;
        }
    }


    // Interaction

    private void DeselectAll()
    {
        // OnDeselect is called on each segment before the list is cleared. This runs on every step
        // while no finger is extended.
        foreach (var segment in InteractionManager.CurrentSelections[(int) handSide])
        {
            segment.OnDeselect();
        }

        InteractionManager.CurrentSelections[(int)handSide].Clear();
        WidgetsManager.ClearSelectionScroller((int)handSide);
    }

    // command 1
    private void SelectByPointing()
    {
        // With one finger extended it must be the index finger; any other single finger, or none
        // while the count settles, is ignored.
        if (_extendedFingers.Count == 0 || !_extendedFingers[0].Type.Equals(Finger.FingerType.TYPE_INDEX)) return;
        
        var origin = _handModel.fingers[(int) Finger.FingerType.TYPE_INDEX].GetTipPosition();
        var direction = _handModel.fingers[(int) Finger.FingerType.TYPE_INDEX].GetBoneDirection((int) Bone.BoneType.TYPE_DISTAL);
        var ray = new Ray(origin, direction);
        
        RaycastHit hitInfo;
        if (!Physics.Raycast(ray, out hitInfo, pointRange, _selectableLayer)) return;
        
        var segment = hitInfo.transform.GetComponent<Segment>();
        if (segment == null) return;
        
        Select(segment);
    }

    // command 2
    private void TranslateSelections()
    {
        Vector3 velocity = Vector3.zero;

        for (int i = 0; i < _extendedFingers.Count; i++)
        {
            // Mean tip velocity of the fingers extended now, which may differ from the debounced
            // count: the division by the count inside the loop sums to the average.
            velocity += _extendedFingers[i].TipVelocity.ToUnityScaled() / _extendedFingers.Count;
        }

        // In head-mounted use the velocity is rotated by the controller's rotation into world
        // orientation before translationSensitivity scales it.
        if (InteractionManager.IsHeadMounted) velocity = InteractionManager.leapMotionController.transform.rotation * velocity;
        
        var translation = velocity * Singleton<InteractionManager>.Instance.translationSensitivity;
        
        foreach (var segment in InteractionManager.CurrentSelections[(int) handSide])
        {
            segment.Translate(translation);
        }
    }

    // command 3
    private void RotateSelections()
    {
        Vector3 velocity = Vector3.zero;

        for (int i = 0; i < _extendedFingers.Count; i++)
        {
            velocity += _extendedFingers[i].TipVelocity.ToUnityScaled()/_extendedFingers.Count;
        }

        if (InteractionManager.IsHeadMounted) velocity = InteractionManager.leapMotionController.transform.rotation * velocity;
        
        // Crossing with down keeps only horizontal motion: a velocity of (1, 0, 0) gives (0, 0,
        // -1), while purely vertical motion gives zero.
        var rotation = Vector3.Cross(velocity, Vector3.down) * Singleton<InteractionManager>.Instance.rotationSensitivity;

        foreach (var segment in InteractionManager.CurrentSelections[(int) handSide])
        {
            segment.Rotate(rotation);
        }
    }

    // command 5
    private void SelectByHovering()
    {
        var averagePosition = Vector3.zero;

        // Averages the tips of the first _nExtendedFingers finger models, which is all five
        // because this only runs at a count of 5.
        for (int i = 0; i < _nExtendedFingers; i++)
        {
            averagePosition += _handModel.fingers[i].GetTipPosition()/_nExtendedFingers;
        }

        foreach (var segment in ConnectomeManager.Segments)
        {
            // This is a squared distance, so hoverDistance acts as a squared threshold. With 0.01,
            // a segment is selected within about 0.095 and deselected between about 0.105 and
            // 0.141. Between 0.095 and 0.105, or beyond 0.141, its state is kept.
            var distance = (segment.Position - averagePosition).sqrMagnitude;

            if (distance < hoverDistance * 0.9f) Select(segment);
            else if (distance > hoverDistance * 1.1f && distance < hoverDistance * 2f) Deselect(segment);
        }
    }

    // interaction state changes

    private void Select(Segment segment)
    {
        // OnSelect and the scroller update only happen when the segment is new to this hand.
        if (!InteractionManager.CurrentSelections[(int)handSide].Contains(segment))
        {
            InteractionManager.CurrentSelections[(int)handSide].Add(segment);
            segment.OnSelect();
            segment.HandSide = handSide;

            WidgetsManager.UpdateSelectionScroller((int)handSide);
        }

        // 1 - side is the other hand's slot. Removing the segment there moves ownership to this
        // hand without deselecting it.
        if (InteractionManager.CurrentSelections[1 - (int)handSide].Contains(segment))
        {
            InteractionManager.CurrentSelections[1 - (int)handSide].Remove(segment);
            WidgetsManager.UpdateSelectionScroller(1 - (int)handSide);
        }
    }

    private void Deselect(Segment segment)
    {
        // Segments held by the other hand are left alone, so hovering near them cannot drop them.
        if (!InteractionManager.CurrentSelections[(int)handSide].Contains(segment)) return;

        InteractionManager.CurrentSelections[(int)handSide].Remove(segment);
        segment.OnDeselect();

        WidgetsManager.UpdateSelectionScroller((int)handSide);
    }
}
