namespace BrainConnectivityLeap
{
    /// <summary>
    /// A brain segmentation atlas: its segments' labels in the atlas's order.
    /// </summary>
    public class Atlas
    {
        #region PROPERTIES

        /// <summary>
        /// Gets the acronym of the atlas.
        /// </summary>
        /// <value>The acronym of the atlas.</value>
        public string Acronym { get; private set; }

        /// <summary>
        /// Gets the name of the atlas.
        /// </summary>
        /// <value>The name of the atlas.</value>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the labels of the segments.
        /// </summary>
        /// <value>The labels of the segments.</value>
        public string[] Labels { get; private set; }

        /// <summary>
        /// Gets the number of segments.
        /// </summary>
        /// <value>The number of segments.</value>
        public int Size
        {
            get { return Labels.Length; }
        }

        #endregion

        #region INITIALIZATION

        /// <summary>
        /// Initializes a new instance of the <see cref="Atlas"/> class.
        /// </summary>
        /// <param name="acronym">The acronym of the atlas.</param>
        /// <param name="name">The name of the atlas.</param>
        /// <param name="labels">The labels of the segments.</param>
        public Atlas(string acronym, string name, string[] labels)
        {
            Acronym = acronym;
            Name = name;
            Labels = labels;
        }

        #endregion
    }
}
