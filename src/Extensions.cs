using UnityEngine;

namespace BrainConnectivityLeap
{
    /// <summary>
    /// Extension methods for input values and directions.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Normalizes the value within a range.
        /// </summary>
        /// <returns>Where the value lies between min and max: 0 at min, 1 at max.</returns>
        /// <param name="value">The value.</param>
        /// <param name="min">The minimum of the range.</param>
        /// <param name="max">The maximum of the range.</param>
        public static float InputNormalization(this float value, float min, float max)
        {
            return (value - min) / (max - min);
        }

        /// <summary>
        /// Codes a direction in tractography's colours: red for left-right, green for front-back and
        /// blue for up-down.
        /// </summary>
        /// <returns>The direction's colour.</returns>
        /// <param name="direction">The normalized direction.</param>
        public static Color TractographyColorCode(this Vector3 direction)
        {
            return new Color(Mathf.Abs(direction.x), Mathf.Abs(direction.z), Mathf.Abs(direction.y), 1f);
        }
    }
}
