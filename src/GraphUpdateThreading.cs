/** Thread mode for graph updates */
public enum GraphUpdateThreading {
	
	/** All graph updates are calculated from within a unity thread, this is the only option which is guaranteed to work on all platforms and all settings */
	UnityThread = 0,
	/** All graph updates will be calculated in a separate thread. Will fallback to UnityThread if the platfrom does not support multithreading. */
	SeparateThread = 1,
	/** Graph updates will be calculated in a special early step of the gameloop. Will fallback to SeparateThread if not playing, otherwise UnityThread */
	SeparateAndUnityInit = 2
}
