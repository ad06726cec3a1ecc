using UnityEngine;

/// <summary>
/// Alarm of a unit that is locked down or shut down: BaseUnit enables it while either state is set
/// and disables it when the state is cleared.
/// </summary>
public class ShutLockDownAlarm : MonoBehaviour
{
}
