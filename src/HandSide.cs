namespace BrainConnectivityLeap
{
    /// <summary>
    /// The side of a hand; its value is the hand's slot in every per-hand table.
    /// </summary>
    public enum HandSide
    {
        Left,
        Right
    }
}
