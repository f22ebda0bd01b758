/*
 * Recognises two held gestures for one hand from Leap data: a trigger, where the thumb tip presses
 * against the side of the extended index finger, and a pinch, where the thumb tip meets the index
 * tip while the middle and ring fingers are extended. Each FixedUpdate measures the thumb
 * distance, widens a running min/max range for that gesture, inverts the normalised distance and
 * runs a debounce timer with hysteresis. IsTriggering and IsPinching hold while the gesture lasts,
 * and HasTriggered and HasPinched are true for a single step when it is recognised. The instance
 * registers itself in InteractionManager.GesturingHands, where OneHandedInteraction and
 * InteractionManager read these flags. It reads the Leap hand that OneHandedInteraction stores in
 * InteractionManager.LeapHands.
 */
using BrainConnectivityLeap;
using Leap;
using System;
using System.Diagnostics;
using UnityEngine;

public class GesturingHand : MonoBehaviour
{
    public HandSide handSide;
    /// <summary>
    /// Seconds the pinch must stay above the threshold. With the default of zero it is recognised
    /// on the second step above it, because the first step only starts the timer.
    /// </summary>
    public float pinchRecognitionDelay;
    public float triggerRecognitionDelay = 0.5f;

    private Hand _leapHand;
    private HandModel _handModel;
    
    /// <summary>
    /// Per-gesture extremes of the thumb distance, indexed by the Gestures value. The max only
    /// grows and the min only shrinks, so the normalising range widens to fit the hand's observed
    /// motion.
    /// </summary>
    private float[] _maxDistances = new float[Enum.GetValues(typeof(Gestures)).Length];
    private float[] _minDistances = new float[Enum.GetValues(typeof (Gestures)).Length];

    /// <summary>
    /// One debounce timer per gesture. It starts when the gesture first crosses the upper threshold
    /// and is reset when the value falls below the lower one or the required fingers are not
    /// extended.
    /// </summary>
    private Stopwatch[] _timers = new Stopwatch[Enum.GetValues(typeof(Gestures)).Length];

    // Properties
    public bool IsTriggering
    {
        get;
        private set;
    }

    public bool HasTriggered
    {
        get;
        set;
    }
    public bool IsPinching
    {
        get;
        private set;
    }

    public bool HasPinched
    {
        get;
        set;
    }

    // MonoBehaviour Functions

    private void Awake()
    {
        // Needs InteractionManager.Awake to have created the shared arrays, and takes the hand
        // model that OneHandedInteraction registers for the same side.
        InteractionManager.GesturingHands[(int)handSide] = this;
        _handModel = InteractionManager.HandModels[(int)handSide];
    }

    private void Start()
    {
        InitializeGestureSpecificVariables();
    }

    private void FixedUpdate()
    {
        // Re-registers if the shared slot was emptied, and refetches the hand model with it.
        if (InteractionManager.GesturingHands[(int) handSide] == null)
        {
            InteractionManager.GesturingHands[(int)handSide] = this;
            _handModel = InteractionManager.HandModels[(int)handSide];
        }

        // Read every step because OneHandedInteraction replaces this hand's entry each
        // FixedUpdate. In scale mode it skips that, so the last stored hand is kept.
        _leapHand = InteractionManager.LeapHands[(int) handSide];

        TriggerRecognition();
        PinchRecognition();
    }

    // Class Functions

    private void InitializeGestureSpecificVariables()
    {
        for (int i = 0; i < Enum.GetValues(typeof (Gestures)).Length; i++)
        {
            // The starting range scales with the controller's size: with localScale.x of 1 the max
            // starts at 0.1 and the min at 0.015, before any measured distance widens it.
            _maxDistances[i] = InteractionManager.leapMotionController.transform.localScale.x * 0.1f;
            _minDistances[i] = _maxDistances[i] * 0.15f;
            _timers[i] = new Stopwatch();
        }
    }

    private void TriggerRecognition()
    {
        // Cleared every step so the flag is a one-step event; it is set again only on the step
        // where IsTriggering turns on.
        HasTriggered = false;

        //Only do gestures when the index finger is pointing.
        if (!_leapHand.Fingers[(int)Finger.FingerType.TYPE_INDEX].IsExtended)
        {
            IsTriggering = false;
            _timers[(int)Gestures.Triggering].Reset();
            return;
        }

        var thumbPosition = _handModel.fingers[(int)Finger.FingerType.TYPE_THUMB].GetTipPosition();
        // Uses the centre of the index proximal bone instead of the tip, so the thumb is pressed against the
        // side of the index finger.
        var indexCenterPosition = _handModel.fingers[(int)Finger.FingerType.TYPE_INDEX].GetBoneCenter((int)Bone.BoneType.TYPE_PROXIMAL);

        var distance = (indexCenterPosition - thumbPosition).magnitude;

        // Update the max and min values
        _maxDistances[(int)Gestures.Triggering] = distance > _maxDistances[(int)Gestures.Triggering] ? distance : _maxDistances[(int)Gestures.Triggering];
        _minDistances[(int)Gestures.Triggering] = distance < _minDistances[(int)Gestures.Triggering] ? distance : _minDistances[(int)Gestures.Triggering];

        // Normalize the distance
        var normalizedDistance = 1.0f - distance.InputNormalization(_minDistances[(int)Gestures.Triggering], _maxDistances[(int)Gestures.Triggering]);

        // Update the values based on both timing and the amount of pinch.
        if (!IsTriggering && normalizedDistance > 0.8f)
        {
            // The first step above 0.8 only starts the timer; later steps compare the elapsed time
            // with triggerRecognitionDelay, so recognition needs at least two steps.
            if (!_timers[(int)Gestures.Triggering].IsRunning) _timers[(int)Gestures.Triggering].Start();
            else if (_timers[(int)Gestures.Triggering].Elapsed.TotalSeconds > triggerRecognitionDelay)
            {
                IsTriggering = true;
                HasTriggered = true;
            }
        }

        // The gap between the 0.8 start and 0.6 reset thresholds is hysteresis. Between them the
        // timer keeps running and IsTriggering keeps its value, so jitter neither restarts the
        // delay nor drops the gesture. Once IsTriggering is set the block above is skipped, so
        // HasTriggered cannot fire again until the value drops below 0.6.
        if (normalizedDistance < 0.6f)
        {
            if (_timers[(int)Gestures.Triggering].IsRunning) _timers[(int)Gestures.Triggering].Reset();
            if (IsTriggering) IsTriggering = false;
        }
    }

    /// <summary>
    /// Same scheme as TriggerRecognition, but measured to the index tip instead of the proximal
    /// bone centre, with its own range, timer and pinchRecognitionDelay.
    /// </summary>
    private void PinchRecognition()
    {
        HasPinched = false;

        //Only do pinches when the middle finger and the ring finger are pointing.
        if (!_leapHand.Fingers[(int)Finger.FingerType.TYPE_MIDDLE].IsExtended || !_leapHand.Fingers[(int)Finger.FingerType.TYPE_RING].IsExtended)
        {
            IsPinching = false;
            _timers[(int)Gestures.Pinching].Reset();
            return;
        }

        var thumbPosition = _handModel.fingers[(int)Finger.FingerType.TYPE_THUMB].GetTipPosition();
        var indexPosition = _handModel.fingers[(int)Finger.FingerType.TYPE_INDEX].GetTipPosition();

        var distance = (indexPosition - thumbPosition).magnitude;

        // Update the max and min values
        _maxDistances[(int)Gestures.Pinching] = distance > _maxDistances[(int)Gestures.Pinching] ? distance : _maxDistances[(int)Gestures.Pinching];
        _minDistances[(int)Gestures.Pinching] = distance < _minDistances[(int)Gestures.Pinching] ? distance : _minDistances[(int)Gestures.Pinching];

        // Normalize the distance
        var normalizedDistance = 1.0f - distance.InputNormalization(_minDistances[(int)Gestures.Pinching], _maxDistances[(int)Gestures.Pinching]);

        // Update the values based on both timing and the amount of pinch.
        if (!IsPinching && normalizedDistance > 0.8f)
        {
            if (!_timers[(int)Gestures.Pinching].IsRunning) _timers[(int)Gestures.Pinching].Start();
            else if (_timers[(int)Gestures.Pinching].Elapsed.TotalSeconds > pinchRecognitionDelay)
            {
                IsPinching = true;
                HasPinched = true;
            }
        }

        if (normalizedDistance < 0.6f)
        {
            if (_timers[(int)Gestures.Pinching].IsRunning) _timers[(int)Gestures.Pinching].Reset();
            if (IsPinching) IsPinching = false;
        }
    }
}
