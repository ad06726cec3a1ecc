using UnityEngine;

/// <summary>
/// Singleton MonoBehavior that is get from the scene.
/// Throws errors when no or more than one are found.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour {
    /// <summary>
    /// Shared per closed type T, so each singleton type has its own slot.
    /// </summary>
    protected static T instance;
    /// <summary>
    /// Gets the instance of the singleton mono behavior
    /// throws error when none or to many components instance of this T are found
    /// </summary>
    /// <value>
    /// The gleton component.
    /// </value>
    public static T Instance {
        get {
            if (instance == null) {
                // The result is kept, so later reads skip the scene search until the object is
                // destroyed.
                instance = (T)FindObjectOfType(typeof(T));
                if (instance == null) {
                    string tName = typeof(T).ToString();
                    Debug.LogError("Could Not Find Singleton instance '" + tName + "' with FindObjectOfType");
                } else {
                    // Checks for duplicates only on the first lookup; later duplicates are not
                    // reported here.
                    T[] ts = FindObjectsOfType(typeof(T)) as T[];
                    if( ts != null && ts.Length >= 2) {
                        Debug.LogError("Found to many singletons instances " + typeof(T));
                    }
                }
            }
            return instance;
        }

        protected set {
            // A second, different instance is destroyed at once and the first one stays.
            if (instance != null && instance != value) {
                Debug.LogError("To many instances of singleton " + typeof(T));
                DestroyImmediate(value);
                return;
            } else {
                instance = value;
            }

        }
    }
    /// <summary>
    /// Touch makes sure that the component is Instanced
    /// </summary>
    public void Touch() {
        // No-op
    }

    /// <summary>
    /// check if the singleton is allready present
    /// As some singletons differ in throwerrors we need this one 
    /// </summary>
    public static bool Present {
        get {
            // Does not search the scene, so it is false until Instance has been read or set.
            return (instance != null);
        }
    }
}
