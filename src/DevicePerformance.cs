/*
 * Keeps a single persistent performance level across scenes and caps the frame rate at 29 when
 * that level is Medium or lower.
 */
using UnityEngine;

public class DevicePerformance : SingletonMonoBehaviour<DevicePerformance>
{
    private PerformanceLevel performanceLevel = PerformanceLevel.High;

    // Properties

    public PerformanceLevel level
    {
        get { return performanceLevel; }
    }

    // Methods

    void Awake()
    {
        // A later copy destroys itself at once and returns before the frame-rate step.
        if (!Present)
        {
            DontDestroyOnLoad(gameObject);
            instance = this;            
        }
        else
        {
            DestroyImmediate(gameObject);
            return;
        }

        // Relies on enum order, where lower values mean weaker devices.
        if (performanceLevel <= PerformanceLevel.Medium)
        {   
            Application.targetFrameRate = 29;
        }
    }
}
