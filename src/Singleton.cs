using UnityEngine;

namespace BrainConnectivityLeap
{
    /// <summary>
    /// Base of the scene's managers, of which the scene holds one each; Instance gives the live one.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        #region VARIABLES

        /// <summary>
        /// The scene's instance, once it has been looked up.
        /// </summary>
        private static T _instance;

        #endregion

        #region PROPERTIES

        /// <summary>
        /// Gets the scene's instance.
        /// </summary>
        /// <value>The scene's instance.</value>
        public static T Instance
        {
            get
            {
                // A destroyed instance compares equal to null, so a new scene's instance is found.
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                }

                return _instance;
            }
        }

        #endregion
    }
}
