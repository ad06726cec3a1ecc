using UnityEngine;

/// <summary>
/// Service that acts as an adapter to all service, providing just an empty base implementation
/// with a default constructor.
/// </summary>
public abstract class AQFOService : ScriptableObject, IQFOService {
}
