/*
 * Gives game code static calls for voice playback, routed to one controller instance that the
 * Instance property resolves lazily. PlayVoice forwards a message to that instance's PlayVoiceClip
 * overload. StopAnyVoices works directly on the voice AudioSource that SoundController exposes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AudioVoiceController : MonoBehaviour {
	
	private AudioClip welcome;
	
	private AudioClip levelSelectNorthSea;
	private AudioClip levelSelectQatar;
	private AudioClip levelStartNortSea;
	private AudioClip levelStartQatar;
	private AudioClip licenseFound;
	private AudioClip producingOil;
	
	private AudioClip wonNorthSea;
	private AudioClip wonQatar;
	
	private AudioClip lostNorthSea;
	private AudioClip lostQatar;

	public AudioClip tutorialSeismic1;
	public AudioClip tutorialSeismic2;
	public AudioClip tutorialSeismic3;
	public AudioClip tutorialSeismic4;
	public AudioClip tutorialSeismic5;

	public AudioClip tutorialDrilling1;
	public AudioClip tutorialDrilling2;
	public AudioClip tutorialDrilling3;
	public AudioClip tutorialDrilling4;

	public AudioClip tutorialProduction1;
	public AudioClip tutorialProduction2;
	public AudioClip tutorialProduction3;
	public AudioClip tutorialProduction4;

	private static AudioVoiceController instance;
	public static AudioVoiceController Instance
	{
		get
		{
			// Used when Awake has not yet registered a controller: searches the children of
			// SoundController.Instance and caches what it finds. The search yields null if no such
			// child exists.
			if(instance==null)
			{
				instance = SoundController.Instance.GetComponentInChildren<AudioVoiceController>();
			}
			
			return instance;
		}
		
	}



	// Use this for initialization
	void Awake () 
	{
		// Registers this component as the shared instance; with several controllers, the last one
		// to run Awake wins.
		instance = this;
	}

	void Start () {
	}

	public static void PlayVoice(VoiceMessages voiceMsg)
	{
		Instance.PlayVoiceClip(voiceMsg);
	}
	

	public static void PlayVoiceClip(AudioClip audioClip)
	{
	}
	

	public static void StopAnyVoices()
	{
		// Bypasses Instance, so stopping works even when no AudioVoiceController can be found.
		SoundController.Instance.voiceSource.Stop();

	}

	static IEnumerator PlayDelayed(AudioClip audioClip) 
	{
		float startTime=Time.realtimeSinceStartup+0.4f;
		
		float origVolume=SoundController.Instance.VolumeFx;
		
		while(Time.realtimeSinceStartup<startTime)
		{
			yield return 0;
			SoundController.Instance.voiceSource.volume = SoundController.Instance.voiceSource.volume*0.5f;
		}
		SoundController.Instance.voiceSource.Stop();
		SoundController.Instance.voiceSource.volume = origVolume;
		SoundController.Instance.voiceSource.PlayOneShot(audioClip);
		
		yield return 0;
	}

	void PlayVoiceClip(VoiceMessages voiceMsg)
	{
		AudioClip tmpClip = null;
		
		PlayVoiceClip(tmpClip);
	}

}
