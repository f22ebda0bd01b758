namespace BrainConnectivityLeap
{
    /// <summary>
    /// A connectivity matrix over the atlas's segments, with the figures of its values over the
    /// connection threshold.
    /// </summary>
    public class ConnectivityParameters
    {
        #region PROPERTIES

        /// <summary>
        /// Gets the matrix, Atlas.Size by Atlas.Size.
        /// </summary>
        /// <value>The matrix.</value>
        public float[,] Matrix { get; private set; }

        /// <summary>
        /// Gets or sets the minimum value over the threshold.
        /// </summary>
        /// <value>The minimum value.</value>
        public float Minimum { get; set; }

        /// <summary>
        /// Gets or sets the maximum value over the threshold.
        /// </summary>
        /// <value>The maximum value.</value>
        public float Maximum { get; set; }

        /// <summary>
        /// Gets or sets the average value over the threshold.
        /// </summary>
        /// <value>The average value.</value>
        public float Average { get; set; }

        /// <summary>
        /// Gets or sets the number of connections over the threshold.
        /// </summary>
        /// <value>The number of connections.</value>
        public int NConnections { get; set; }

        #endregion

        #region INITIALIZATION

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectivityParameters"/> class for the
        /// connectome manager's atlas.
        /// </summary>
        public ConnectivityParameters()
        {
            Matrix = new float[ConnectomeManager.Atlas.Size, ConnectomeManager.Atlas.Size];
            // The first value over the threshold replaces both.
            Minimum = float.MaxValue;
            Maximum = float.MinValue;
        }

        #endregion
    }
}
