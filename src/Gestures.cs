namespace BrainConnectivityLeap
{
    /// <summary>
    /// The gestures a hand makes; its value is the gesture's slot in GesturingHand's arrays.
    /// </summary>
    public enum Gestures
    {
        Triggering,
        Pinching
    }
}
