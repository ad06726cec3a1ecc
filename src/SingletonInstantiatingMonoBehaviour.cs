/*
 * Lazily resolves the singleton of type T. It first searches the scene; when none exists, it loads
 * a T prefab from Resources at "Instantiate/" plus the type's full name and instantiates it. When
 * a scene object is found, it logs an error if more than one exists. The result is cached in the
 * shared base-class field.
 */
using UnityEngine;

/// <summary>
/// finds / instatiate Singleton monobehaviour
/// </summary>
public class SingletonInstantiatingMonoBehaviour<T> : SingletonMonoBehaviour<T>
   where T : MonoBehaviour {
    /// <summary>
    /// Gets the gleton component.
    /// </summary>
    /// <value>
    /// The gleton component.
    /// </value>
    public new static T Instance {
        get {
            if (instance == null) {
                instance = (T)FindObjectOfType(typeof(T));
                if (instance == null) {
                    string tName = typeof(T).ToString();
                     Object prefab =Resources.Load("Instantiate/" + tName, typeof(T));
                    if (prefab != null) {
                        
                        // Stored through the base setter. If the clone isn't a T, the cast yields
                        // null and the error below is logged.
                        SingletonMonoBehaviour<T>.Instance = (Instantiate(prefab) as T);
                        if (instance == null) {
                            Debug.LogError("Could Not Instantiate Singleton '" + tName + "' under /Resources/Instantiate");
                        }
                    } else {
                        Debug.LogError("Could Not Load Singleton '" + tName + "' under /Resources/Instantiate");
                    }
                } else {

                    T[] ts = FindObjectsOfType(typeof(T)) as T[];
                    if (ts != null && ts.Length >= 2) {
                        Debug.LogError("Found to many singletons instances " + typeof(T));
                    }
                }
            }
            return instance;
        }
    }
}
