using UnityEngine;

namespace ALRORIOTools
{
    /// <summary>
    /// Base class of the scene singletons.
    /// </summary>
    public class ALRORIOSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        // Static singleton property
        private static T _I;

        /// <summary>
        /// Singleton instance property.
        /// </summary>
        public static T I {
            get {
                // The instance is looked up on first use and cached; one left by an unloaded scene
                // compares equal to null, so the loaded scene's T is looked up again.
                if (_I == null) { _I = FindObjectOfType<T>(); }
                return _I;
            }
        }
    }
}
