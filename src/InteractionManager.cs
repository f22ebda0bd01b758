/*
 * Holds the shared static state both hands use: two-slot arrays indexed by hand side for Leap
 * hands, hand models, gesture recognisers, signature colours and per-hand selection lists, plus
 * the controller and sensitivity settings. Awake finds the HandController, allocates the arrays
 * and creates the parent object for current selections. Components that write into these arrays in
 * their own Awake therefore rely on this one running first.
 */
using BrainConnectivityLeap;
using Leap;
using System.Collections.Generic;
using UnityEngine;

public class InteractionManager : Singleton<InteractionManager>
{
    public static HandController leapMotionController;

    [Range(0.0f, 20.0f)]
    public float translationSensitivity = 10f;

    [Range(0.0f, 1.0f)]
    public float rotationSensitivity = 1f;

    [Range(0.0f, 10.0f)]
    public float maxScaleFactor = 10f;

    public static bool IsHeadMounted
    {
        get { return leapMotionController.isHeadMounted; }
    }

    public static Hand[] LeapHands { get; set; }

    public static HandModel[] HandModels { get; set; }

    /// <summary>
    /// Filled by each GesturingHand; IsInScaleMode reads both slots.
    /// </summary>
    public static GesturingHand[] GesturingHands { get; set; }
    

    public static int HandCount
    {
        get { return leapMotionController.GetAllGraphicsHands().Length; }
    }

    public static bool BothHandsAreValid
    {
        get
        {
            // Checks only that both sides have registered a hand model, not that they are
            // currently tracked, so callers pair it with HandCount.
            return HandModels[(int)HandSide.Left] != null && HandModels[(int)HandSide.Right] != null;
        }
    }

    public static Color[] SignatureColors { get; set; }

    /// <summary>
    /// One list per hand. OneHandedInteraction.Select removes a segment from the other hand's list
    /// when adding it here, which keeps each segment in one hand's list.
    /// </summary>
    public static List<Segment>[] CurrentSelections { get; set; }

    public static Transform CurrentSelectionsTransform { get; private set; }

    public static float ScaleFactor { get; set; }

    // MonoBehaviour Functions

    protected InteractionManager() { }

    private void Awake()
    {
        leapMotionController = GetComponent<HandController>();
        InitializeProperties();
        InstantiateSelectionsParent();
    }

    private void Start()
    {
        // Matches the selections parent to the brain's scale; TwoHandedInteraction.RescaleBrain
        // keeps the two in step afterwards.
        CurrentSelectionsTransform.localScale = ConnectomeManager.Brain.Scale;
    }

    // Class Functions

    private void InitializeProperties()
    {
        LeapHands = new Hand[2];
        HandModels = new HandModel[2];
        GesturingHands = new GesturingHand[2];

        SignatureColors = new Color[2];
        CurrentSelections = new List<Segment>[2];

        CurrentSelections[(int)HandSide.Left] = new List<Segment>();
        CurrentSelections[(int)HandSide.Right] = new List<Segment>();
    }

    private void InstantiateSelectionsParent()
    {
        CurrentSelectionsTransform = (new GameObject { name = "Current Selections" }).transform;
        CurrentSelectionsTransform.parent = ConnectomeManager.Instance.transform;
    }

    public static bool IsInScaleMode()
    {
        // Either slot may still be empty before its GesturingHand registers, and that counts as
        // not scaling.
        if (GesturingHands[(int) HandSide.Left] == null || GesturingHands[(int)HandSide.Right] == null) return false;
        return GesturingHands[(int)HandSide.Left].IsPinching && GesturingHands[(int)HandSide.Right].IsPinching;
    }
}
