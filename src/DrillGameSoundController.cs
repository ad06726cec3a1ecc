/*
 * Drives per-player drill audio through static calls: SetDrillState picks which sources play for a
 * state and starts a crossfade, and SetDrillPitch follows drilling speed. Each DrillSound holds a
 * player's sources plus a current/next pair. Update fades current out and next in between
 * fadeStartTime and fadeEndTime, then stops current and promotes next. Volumes scale with
 * SoundController's effects volume.
 */
using UnityEngine;

public class DrillGameSoundController : MonoBehaviour {
	
	public enum SoundState { NotDrilling, Drilling, ReplaceDrillBit, GasPocketHit, OutsideBounds, InsideBounds, StopDrill, ScreenSaver };
	
	[System.Serializable]
	public struct DrillSound {
		public SoundState state;
		/// <summary>
		/// fadeStartTime and fadeEndTime frame the crossfade. SetDrillState restarts fadeStartTime
		/// on every call.
		/// </summary>
		public float fadeStartTime;
		public float fadeEndTime;
		public AudioSource drillStart, drillLoop, drillStop, outOfBounds;
		public AudioSource currentSound, nextSound;
	}	
	
	public DrillSound[] players;
	public AudioSource joinSound;
	
	private static DrillGameSoundController instance;
	
	// Use this for initialization
	void Start () {
		// The static calls work through this instance, so they depend on Start having run.
		// SetDrillPitch and SetDrillState log an error when it is unset.
		instance = this;
	}
	
	void OnEnable() {
		// Keeps the sound source at the tycoon player's position so it is heard at full level.
		// The event game has no tycoon player; the sound then stays where the scene put it.
		if (TycoonMovementController.Instance != null)
			this.transform.position = TycoonMovementController.Instance.transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		//update sounds;
		for ( int i = 0; i < players.Length; i++ )
		{
			if ( Time.time < players[i].fadeEndTime )
			{
				// Example: Drilling sets the end to start + 7 s, so 3.5 s in, lerp is 0.5 and both
				// sources play at half the effects volume.
				float lerp = Mathf.Clamp01( (Time.time - players[i].fadeStartTime) / (players[i].fadeEndTime - players[i].fadeStartTime) );
				players[i].nextSound.volume = lerp * SoundController.Instance.VolumeFx;
				players[i].currentSound.volume = (1f - lerp) * SoundController.Instance.VolumeFx;
			}
			else if ( players[i].nextSound != null )
			{
				// Once the fade window has passed, the old source is stopped and next becomes
				// current. This happens only once, because next is then cleared.
				players[i].currentSound.Stop();
				players[i].currentSound = players[i].nextSound;
				players[i].nextSound = null;
			}
		}
	}
	
	public static void PlayJoinSound()  {
		instance.joinSound.Play();
	}
	
	public static void SetDrillPitch( bool player1, float rateOfPenetration )  {
		if ( instance != null )  {
			// Slot 0 belongs to player 1 and slot 1 to every other player.
			int index = 0;
			if ( !player1 )
				index = 1;
			// The pitch rises linearly with penetration rate, so a rate of 0.3 gives pitch 1.3.
			instance.players[index].drillLoop.pitch = 1f + rateOfPenetration;
		} else {
			Debug.LogError("The DrillGameSoundController instance could not be found. Sound will now have problems...");
		}
	}
	
	public static void SetDrillState( bool player1, SoundState state )  {
		if ( instance != null )  {
			int index = 0;
			if ( !player1 )
				index = 1;
			
			switch ( state )	{
			case SoundState.NotDrilling:
				if ( instance.players[index].nextSound != null )
					instance.players[index].nextSound.Stop();
				instance.players[index].currentSound.Stop();
				break;
			case SoundState.Drilling:
				// The start sound fades out over 7 seconds into the already-playing loop. It is
				// only restarted when the player was previously NotDrilling.
				instance.players[index].currentSound = instance.players[index].drillStart;
				instance.players[index].currentSound.volume = 1f * SoundController.Instance.VolumeFx;
				instance.players[index].nextSound = instance.players[index].drillLoop;
				instance.players[index].nextSound.volume = 0f;
				instance.players[index].fadeEndTime = Time.time + 7f;
				if (instance.players[index].state == SoundState.NotDrilling) {
					instance.players[index].currentSound.Play();
					if ( !player1 )
						instance.players[index].currentSound.time = 0.2f;
				}
				instance.players[index].outOfBounds.Stop();
				instance.players[index].nextSound.Play();
				break;
			case SoundState.ReplaceDrillBit:
			case SoundState.GasPocketHit:
				instance.players[index].drillStop.volume = 1f * SoundController.Instance.VolumeFx;
				instance.players[index].drillStop.time = 2.2f; //skip drillstart
				instance.players[index].drillStop.Play();
				break;
			case SoundState.OutsideBounds:
				instance.players[index].outOfBounds.Play();
				break;
			case SoundState.InsideBounds:
				instance.players[index].outOfBounds.Stop();
				break;
			case SoundState.StopDrill:
				if ( instance.players[index].nextSound != null )
					instance.players[index].nextSound.Stop();
				// The stop sound begins silent and fades in over 0.5 s while the current source
				// fades out.
				instance.players[index].nextSound = instance.players[index].drillStop;
				instance.players[index].nextSound.volume = 0f * SoundController.Instance.VolumeFx;
				instance.players[index].nextSound.Play();
				instance.players[index].fadeEndTime = Time.time + 0.5f;
				break;
			case SoundState.ScreenSaver:
				// An end time in the past makes Update skip the fade. The swap to next then
				// happens here at once, at full effects volume.
				instance.players[index].fadeEndTime = Time.time - 0.1f;
				instance.players[index].currentSound.Stop();
				instance.players[index].currentSound = instance.players[index].nextSound;
				instance.players[index].nextSound = null;
				instance.players[index].currentSound.volume = 1f * SoundController.Instance.VolumeFx;
				break;
			}
			// Applied after every case, so each state change restarts the fade window.
			instance.players[index].fadeStartTime = Time.time;
			instance.players[index].state = state;
			
		} else {
			Debug.LogError("The DrillGameSoundController instance could not be found. Sound will now have problems...");
		}
	}
}
