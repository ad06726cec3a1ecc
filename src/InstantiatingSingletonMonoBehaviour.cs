using System.Linq;
using UnityEngine;


/// <summary>
/// Inherit from this base class to create a singleton that is automatically
/// instantiated if no instance is present, for instance when testing scenes in the Editor.
///
/// To use this, prepare the instance by creating a prefab at Resources/Instantiate/<ClassName>
/// </summary>
public class InstantiatingSingletonMonoBehaviour<T> : SingletonMonoBehaviour<T> where T : MonoBehaviour
{
    /// <summary>
    /// Lookup order: cached instance, any scene object of T, a prefab at
    /// Resources/Instantiate/&lt;type name&gt;, then a fresh GameObject with T added.
    /// </summary>
    public static new T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (T) FindObjectOfType(typeof (T));

                if (instance == null)
                {
                    // Instantiate the singleton instance
                    string typeName = typeof (T).ToString();
                    // typeof(T).ToString() includes any namespace, so the prefab name must match
                    // the full type name.
                    var singletonInstance = Resources.Load("Instantiate/" + typeName, typeof (T));
                    if (singletonInstance != null)
                    {
                        // Set through the base Instance setter; the check below reads instance to
                        // confirm it took.
                        SingletonMonoBehaviour<T>.Instance = (Instantiate(singletonInstance) as T);
                        if (instance == null)
                        {
                            Debug.LogError("Could Not Instantiate Singleton '" + typeName + "' under /Resources/Instantiate");
                        }
                    }
                    else
                    {
                        Debug.Log("Could Not Load Singleton '" + typeName + "' under /Resources/Instantiate - so we'll make one make one instead");
                        // AddComponent(string) finds the component type by its name.
                        SingletonMonoBehaviour<T>.Instance = new GameObject { name = typeName }.AddComponent(typeName) as T;
                        if (instance == null)
                        {
                            Debug.LogError("Could Not Instantiate a new Singleton of '" + typeName + "' by using AddComponent");
                        }
                    }
                }
                else
                {
                    // Check if there are more than one singleton
                    T[] allInstances = FindObjectsOfType(typeof (T)) as T[];
                    // The duplicate check runs only on the first lookup that finds an existing
                    // scene object.
                    if (allInstances != null && allInstances.Length >= 2)
                    {
                        Debug.LogError("Found to many singletons instances " + typeof(T));
                    }
                }
            }

            return instance;
        }
    }
}
