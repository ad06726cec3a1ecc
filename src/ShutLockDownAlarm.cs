using UnityEngine;

/// <summary>
/// Alarm of a unit that is locked down or shut down: BaseUnit enables it while either state is set
/// and disables it when the state is cleared. While enabled it loops its AudioSource's clip at the
/// effects volume.
/// </summary>
public class ShutLockDownAlarm : MonoBehaviour
{
    private AudioSource alarm;

    private void Awake()
    {
        alarm = GetComponent<AudioSource>();
        if (alarm != null)
        {
            alarm.playOnAwake = false;
            alarm.loop = true;
            alarm.Stop();
        }
        // Silent until the unit is locked down or shut down.
        enabled = false;
    }

    private void OnEnable()
    {
        if (!enabled || alarm == null)
        {
            return;
        }
        alarm.volume = SoundVolume();
        alarm.Play();
    }

    private void Update()
    {
        if (alarm != null)
        {
            alarm.volume = SoundVolume();
        }
    }

    private void OnDisable()
    {
        if (alarm != null)
        {
            alarm.Stop();
        }
    }

    private static float SoundVolume()
    {
        return SingletonInstantiatingMonoBehaviour<SoundController>.Instance.VolumeFx;
    }
}
