using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Builds one ScriptableObject instance per configured pair on Awake, keyed by the interface type.
/// </summary>
public class ServiceLocator : SingletonInstantiatingMonoBehaviour<ServiceLocator> {
    [SerializeField]
    private List<ServiceInterfaceImplementationTypeNamePair> serviceImplementations = new List<ServiceInterfaceImplementationTypeNamePair>();

    // This is a map of the interface types to the implementations
    private readonly Dictionary<Type, IQFOService> servicesMap = new Dictionary<Type, IQFOService>();

    void Awake() {
        foreach (ServiceInterfaceImplementationTypeNamePair pair in serviceImplementations) {
            // Type.GetType without an assembly-qualified name only searches the calling assembly
            // and mscorlib.
            Type interfaceType = Type.GetType(pair.serviceInterfaceTypeName);
            Type implementationType = Type.GetType(pair.serviceImplementationTypeName);
            if (interfaceType != null && implementationType != null) {
                object resultObject = ScriptableObject.CreateInstance(implementationType);
                IQFOService instance = resultObject as IQFOService;
                // An implementation that is not an IQFOService is dropped without logging.
                if (instance != null) {
                    // Dictionary.Add throws if two pairs name the same interface.
                    servicesMap.Add(interfaceType, instance);
                }
            } else {
                Debug.LogError("Could not find the implementation or interfacetype for " + pair.serviceInterfaceTypeName);
            }
        }
    }

    /// <summary>
    /// An unregistered T logs an error and rethrows the KeyNotFoundException.
    /// </summary>
    public T GetService<T>() {
        try {
            return (T)(object)servicesMap[typeof(T)];
        } catch (Exception) {
            Debug.LogError("Error getting service: " + typeof(T));
            throw;
        }
    }
}

/// <summary>
/// This is a helper class to bet round a limitation in unity in that we cannot
/// serialize an anonymous type. So we make a new type that contains two strings
/// which are the type names. Since we can serialize strings, this works fine.
/// </summary>
[Serializable]
public class ServiceInterfaceImplementationTypeNamePair {
    public string serviceInterfaceTypeName;
    public string serviceImplementationTypeName;
}
