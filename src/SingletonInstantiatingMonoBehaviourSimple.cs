/*
 * Lazily finds or creates the single T. A scene lookup comes first; failing that, a new GameObject
 * named "<type name>_singleton" carrying T is created. When a T is found, an error is logged if
 * two or more exist.
 */
using UnityEngine;

using System;

public class SingletonInstantiatingMonoBehaviourSimple< T > : SingletonMonoBehaviour< T > where T : MonoBehaviour
{

	public static T Instance
	{
		get
		{
			if (instance==null)
			{
				
				instance = (T) FindObjectOfType(typeof(T));
				if ( instance == null )
			    {
					string clsName = (typeof(T) ).ToString();
					GameObject g = new GameObject( clsName + "_singleton", new Type[]{typeof(T)} );
					SingletonMonoBehaviour<T>.Instance = g.GetComponent<T>();
					// The new component is assigned through the base class Instance, and an error
					// is logged if the cached instance is still null afterwards.
					if ( instance == null )
						Debug.LogError( "Could Not Instantiate Singleton '" + clsName + "' under /Resources/Instantiate" );
				}
				else
				{
					var touchLogics = FindObjectsOfType(typeof(T)) as T[];
       				if (touchLogics != null && touchLogics.Length >= 2) {
						Debug.LogError("Found to many singletons instances " + typeof(T));
					}
				}
			}
			return instance;

		}
	}
}
