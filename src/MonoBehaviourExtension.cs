/*
 * Provides extension helpers for delayed calls, component lookups by type in children and in the
 * scene, and a wait that ignores time scale.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public static class MonoBehaviourExtension
{
    public static void Invoke(this MonoBehaviour mb, Action task, float delay)
    {
        // The coroutine belongs to mb, so it stops if that GameObject is deactivated or destroyed,
        // and task then never runs. The delay is measured in scaled time.
        mb.StartCoroutine(InvokeRoutine(task, delay));
    }

    private static IEnumerator InvokeRoutine(Action task, float delay)
    {
        yield return new WaitForSeconds(delay);
        task();
    }

	public static T GetFirstTypeInMonoChildren<T>(this Component mb) where T : class
	{
		// Inactive children are included. The first match in hierarchy order is returned, or null
		// when none matches, and T may be an interface.
		var ms = mb.GetComponentsInChildren<MonoBehaviour>(true);
		foreach (var m in ms)
		{

			if (m is T)
			{
				return m as T;
			}
		}

		return null;
	}
	
	public static T GetFirstTypeInMonoChildren<T>(this GameObject go) where T : class
	{
		var ms = go.GetComponentsInChildren<MonoBehaviour>(true);
		T t = null;
		foreach (var m in ms)
		{
			if (m is T)
			{
				t = (m as T);
				break;
			}
		}

		return t;
	}

    public static List<T> GetComponentsInChildrenList<T>(this Component mb, params Type[] values) where T : Component
    {
        List<T> list = new List<T>();

        foreach( Type t in values )
        {
            var arr = mb.GetComponentsInChildren(t) as T[];
            if ( arr != null )
            {
                list.AddRange(arr);
            }
        }
        return list;
    }


    public static List<T> FindList<T>(this Component mb, params Type[] values) where T : Component
    {
        List<T> list = new List<T>();

        foreach( Type t in values )
        {
            var arr = UnityEngine.Object.FindObjectsOfType(t) as T[];
            if ( arr != null )
            {
                list.AddRange(arr);
            }
        }
        return list;
    }

    // see http://forum.unity3d.com/threads/waitforseconds-ignores-timescale.219836/
    public static IEnumerator WaitInRealTime(this Component mb, float wait) {
        // The wait uses unscaled real time, and the do-while yields at least one frame even when
        // wait is zero or negative.
        float time = Time.realtimeSinceStartup + wait;
        do {
            yield return null;
        } while (Time.realtimeSinceStartup < time);
    }
}
