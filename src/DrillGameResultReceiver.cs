/*
 * Bridges the drill game's result and money-spent values to another component on the same
 * GameObject that implements IReceiveDrillGameResult. Start finds that component once. Both
 * properties then forward reads and writes to it, or log an error when none was found.
 */
using UnityEngine;

public class DrillGameResultReceiver : MonoBehaviour, IReceiveDrillGameResult {

	//Maintain a mandatory static reference to this controller for ease of access from other scripts.
	private static DrillGameResultReceiver _instance;
	public static DrillGameResultReceiver instance {	get { return _instance; } }
	
	/// <summary>
	/// Static, so the last Start to run decides the target for every instance.
	/// </summary>
	private static IReceiveDrillGameResult receiver;
	
	void Awake () {
		_instance = this;
	}
	
	// Use this for initialization
	void Start () {
		receiver = null;
		Component[] tempComp = GetComponents( typeof(Component) );
		foreach ( Component comp in tempComp )
		{
			// The `comp != this` check skips this component, which implements the same interface;
			// choosing it would make each property forward to itself. The first other match wins.
			if ( (comp as IReceiveDrillGameResult) != null && comp != this )
			{
				receiver = comp as IReceiveDrillGameResult;
				break;
			}
		}
		if ( receiver == null )
			Debug.LogError("The DrillGameResultReceiver could not find the object to pass the result to. The DrillGame will not be able to finish properly");
	}

	public float DrillGameResult {
		get {
			// Without a receiver, reads return 0 and writes are dropped, each with an error
			// logged.
			if ( receiver != null )
				return receiver.DrillGameResult;
			else
			{	
				Debug.LogError("The DrillGameResultReceiver could not find the object to get the result from. Returning 0 instead");
				return 0f;
			}
		}
		set {
			if ( receiver != null )
				receiver.DrillGameResult = value;
			else
				Debug.LogError("The DrillGameResultReceiver could not find the object to pass the result to. The DrillGame will not be able to finish properly");
		}
	}

	public float MoneySpent {
		get {
			if ( receiver != null )
				return receiver.MoneySpent;
			else
			{	
				Debug.LogError("The DrillGameResultReceiver could not find the object to get the money spent from. Returning 0 instead");
				return 0f;
			}
		}
		set {
			if ( receiver != null )
				receiver.MoneySpent = value;
			else
				Debug.LogError("The DrillGameResultReceiver could not find the object to pass the money spent to. The DrillGame will not be able to finish properly");
		}
	}
	
}
