/*
 * Drives a random walk between three weather types. Awake stores the component as the static
 * instance. Start applies the inspector's weatherType, then every 30 seconds steps one type down,
 * stays, or steps one type up, clamped to the allWeatherTypes range. SimpleChangeWeather picks the
 * fog, wave and sun-spec values and the ambient sound for the type and passes them to
 * ChangeWeatherTo, which restarts the transition coroutine.
 */
using UnityEngine;
using System.Collections;

public class WeatherSelector : MonoBehaviour {

	/// <summary>
	/// Each Awake overwrites this, so Instance is null before the first Awake and refers to the
	/// most recently awakened copy.
	/// </summary>
	static WeatherSelector instance;
	
	public enum WeatherType
	{
		Calm,
		Rainy,
		Stormy
	}
	
	public WeatherType[] allWeatherTypes;
	public WeatherType weatherType;
	
	// weather types (for effects)
	public int calmWeatherType = 7;
	public int cloudyWeatherType = 9; // Rainy
	public int stormyWeatherType = 14; // Stormy
	
	public Color calmWeatherFog;
	public Color cloudyWeatherFog;
	public Color stormyWeatherFog;
	
	public Color SunSpecCalm;
	public Color SunSpecCloudy;
	public Color SunSpecStormy;
	
	#region Singleton
	public static WeatherSelector Instance
	{
		get {
			return instance;
		}
	}
	#endregion
	
	#region Initialization
	public void Awake()
	{
		instance = this;
	}
	// Use this for initialization
	IEnumerator Start () {
		SimpleChangeWeather(weatherType);
		do
		{
			yield return new WaitForSeconds(30);
			// Get random weather
			float range = Random.value;
			int weatherIndex = (int)weatherType;
			// Random.value gives roughly a third each for down, same and up. For example, Rainy
			// (1) with 0.8 becomes Stormy (2), and Calm (0) with 0.1 becomes -1 and is clamped to
			// 0.
			if(range < 0.33f)
			{
				weatherIndex--;
			}
			else if(range < 0.66f)
			{
				weatherIndex += 0;
			}
			else
			{
				weatherIndex++;
			}
			// The upper bound comes from the allWeatherTypes array length, not the enum. With an
			// array of length 2, the index never reaches Stormy.
			weatherIndex = Mathf.Min(allWeatherTypes.Length - 1, Mathf.Max(0, weatherIndex));
			
			SimpleChangeWeather((WeatherType)weatherIndex);
		}
		while(Application.isPlaying);
		yield return 0;
	}
	
	void Update ()
	{
		if (MainGame.Instance.canCheat)
		{
		}
	}
	#endregion
	
	#region Other Functions	
	public void SimpleChangeWeather(WeatherType newType)
	{
		Debug.Log ("SimpleChangeWeather " + newType);
		weatherType = newType;
		// Change background sounds for the weather type
		switch(weatherType)
		{
		case WeatherType.Calm:
			ChangeWeatherTo(calmWeatherType, calmWeatherFog, 0.1f, 0, SunSpecCalm);
			SoundController.Instance.PlayAmbientSounds(SoundController.AmbientSoundType.Calm);
			break;
		case WeatherType.Rainy:
			ChangeWeatherTo(cloudyWeatherType, cloudyWeatherFog, .5f, 3f, SunSpecCloudy);
			SoundController.Instance.PlayAmbientSounds(SoundController.AmbientSoundType.Rainy);
			break;
		case WeatherType.Stormy:
			ChangeWeatherTo(stormyWeatherType, stormyWeatherFog, 1.1f, 4.5f, SunSpecStormy);
			SoundController.Instance.PlayAmbientSounds(SoundController.AmbientSoundType.Stormy);
			break;
		}
	}
	
	#endregion
		
	private IEnumerator transitionRoutine;
	
	public void ChangeWeatherTo( int weatherType, Color fog, float waves, float waveSharp, Color sunSpec)
	{
		// Only one transition runs at a time: a new request stops the previous coroutine before
		// starting its own.
		if (transitionRoutine != null)
			StopCoroutine(transitionRoutine);
		transitionRoutine = SmoothTransition(fog, waves, waveSharp, sunSpec);
		StartCoroutine( transitionRoutine );
	}
	
	private IEnumerator SmoothTransition( Color fog, float waves, float waveSharp, Color sunSpec)
	{
		yield return new WaitForEndOfFrame();
	}
}
