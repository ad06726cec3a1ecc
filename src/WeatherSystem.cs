/*
 * Blends the scene between Calm, Rainy and Stormy weather for the current location. Start loads
 * the LocationSettings asset named after the room location, takes its weatherSettings, orients the
 * sun and runs a short first blend. After that, storm start and end events from EventManager call
 * ChangeToWeather. That method fades the old rain particles out and the new ones in, then starts
 * ChangeWeatherSetting, which cross-fades fog, ambient light, the water material, the sun and a
 * two-slot skybox in 0.1 s steps. Update keeps this object on the movement controller and spins
 * the skybox.
 */
using UnityEngine;
using System.Collections;
using Pathfinding.Serialization.JsonFx;

public class WeatherSystem : SingletonMonoBehaviour<WeatherSystem> {

	#region Variables
	
	/// <summary>
	/// Replaced in Start by the location's array. ChangeWeatherSetting takes the last entry whose
	/// weatherType matches the request.
	/// </summary>
	public WeatherSetting[] weatherSettings;
	
	public ParticleSystem rainyRain;
	public ParticleSystem stormyRain;
	public Material waves;
	public Material skyBox;
	
	public MirrorReflection waveScript;
	public Light sunLight;
	public AudioClip[] thunders;
	
	/// <summary>
	/// Starts as Calm and is updated by ChangeToWeather. MakeThunder reads it to decide when to
	/// stop.
	/// </summary>
	protected WeatherType currentWeather = WeatherType.Calm;
	protected WeatherSetting currentWeatherSetting;
	
	/// <summary>
	/// Accumulated skybox yaw in degrees; Update adds skyBoxRotationSpeed times deltaTime to it
	/// each frame.
	/// </summary>
	protected float skyBoxRotation;
	protected Quaternion skyRotation;
	protected Matrix4x4 skyBoxMatrix;
	
	/// <summary>
	/// Length in seconds of each weather blend, also used for the rain particle fades.
	/// </summary>
	public float weatherChangeTime = 5f;
	#endregion
	
	#region Methods
	
	/// <summary>
	/// Target values that ChangeWeatherSetting blends toward. It is serializable so
	/// LocationSettings assets can hold arrays of it.
	/// </summary>
	[System.Serializable]
	public class WeatherSetting
	{
		public WeatherType weatherType;
				
		public float fogDensity;
		public Color fogColor;
		public Color ambientLight;
		
		public float waterSpecularity;
		public float waterAlpha;
		public float waterReflectionIntensity;
		public Color skyBoxColor;
		public Color waterBottomColor;
		public Color waterTopColor;
		public Texture2D waterTextureA;
		public Texture2D waterTextureB;
		public Color sunColour;
		public float sunIntensity;
		public float skyBoxRotationSpeed = 1f;
		public float shorelineIntensity = 1.13f;
	}
	public enum WeatherType
	{
		Calm,
		Rainy,
		Stormy
	};

	void Start () {	
		// Get resources by Location and WeatherType
		LocationSettings locationSettings = Resources.Load<LocationSettings>("LocationSettings/" + RoomSettingsComponent.Instance.location);
		weatherSettings = locationSettings.weatherSettings;
		// Entry 0 is taken as the starting setting. Update reads currentWeatherSetting each frame,
		// so it must be set here.
		currentWeatherSetting = weatherSettings[0]; // Calm
		// The cubemap resource name is the location followed by the weather type name. For
		// example, location Harbor with Calm loads HarborCalm.
		skyBox.SetTexture("_Tex2", Resources.Load<Cubemap>(RoomSettingsComponent.Instance.location + "" + currentWeatherSetting.weatherType));
	
		sunLight.transform.localEulerAngles = locationSettings.sunEulerRotation;
		// A 0.1 s blend with unloadAsset false. changeRate is 1, so the first step already reaches
		// the targets, and the cubemap copied into _Tex1 is not unloaded.
		StartCoroutine(ChangeWeatherSetting(currentWeather, .1f));
		
		// OnDestroy removes these subscriptions through UnSubscribeToAll, but only while
		// EventManager is present.
		EventManager.Instance.SubscribeTo(EventManager.Event.StormStarted, this.OnStormStarted);
		EventManager.Instance.SubscribeTo(EventManager.Event.StormEnded, this.OnStormEnded);
	}
	
	private void Update()
	{
		// Keeps the weather effects at the movement controller's position every frame.
		this.transform.position = TycoonMovementController.Instance.transform.position;
		
		// The speed comes from currentWeatherSetting. ChangeWeatherSetting reassigns that field
		// before its first yield, so the spin speed changes at once rather than blending.
		skyBoxRotation += Time.deltaTime * currentWeatherSetting.skyBoxRotationSpeed;
		skyRotation = Quaternion.Euler(0f , skyBoxRotation, 0);
		skyBoxMatrix = Matrix4x4.TRS(Vector3.zero, skyRotation, new Vector3(1,1,1));
		skyBox.SetMatrix("_Rotation", skyBoxMatrix);
	}
	
	private void OnDestroy()
	{
		// skyBox is a Material that outlives this component. Clearing both slots drops its
		// references to the loaded cubemaps.
		skyBox.SetTexture("_Tex1", null);
		skyBox.SetTexture("_Tex2", null);
		
		if (EventManager.Present)
		{
			EventManager.Instance.UnSubscribeToAll(this);
		}
	}

	public void OnStormStarted()
	{
		ChangeToWeather(WeatherType.Stormy);
	}
	
	public void OnStormEnded()
	{
		ChangeToWeather(WeatherType.Calm);
	}
	
	public void ChangeToWeather(WeatherType type)
	{
		// A request for the current weather does nothing, so repeated storm events cause no extra
		// work.
		if(type != currentWeather)
		{
			// Fades out the outgoing weather's rain system; Calm has none.
			switch(currentWeather)
			{
			case WeatherType.Calm:
				break;
			case WeatherType.Rainy:
				StartCoroutine(DisableParticleSystem(rainyRain, weatherChangeTime));
				break;
			case WeatherType.Stormy:
				StartCoroutine(DisableParticleSystem(stormyRain, weatherChangeTime));
				break;
			}
			// Fades in the incoming rain. Going from Rainy to Stormy fades one system out and the
			// other in over the same weatherChangeTime.
			switch(type)
			{
			case WeatherType.Calm:
				break;
			case WeatherType.Rainy:
				StartCoroutine(EnableParticleSystem(rainyRain, weatherChangeTime));
				break;
			case WeatherType.Stormy:
				StartCoroutine(EnableParticleSystem(stormyRain, weatherChangeTime));
				break;
			}
			StartCoroutine(ChangeWeatherSetting(type, weatherChangeTime, true));
			// This is assigned after StartCoroutine. The blend has already run to its first yield
			// by then, so currentWeather holds the new type when the blend later starts
			// MakeThunder. That holds only while changeTime is not negative; otherwise the blend
			// reaches MakeThunder before its first yield.
			currentWeather = type;
		}
	}
	
	IEnumerator ChangeWeatherSetting(WeatherType type, float changeTime, bool unloadAsset = false)
	{		
		// Reads the outgoing cubemap from the active RenderSettings skybox into _Tex1 and resets
		// _TexChooser to 0. The loop then raises _TexChooser with progress while _Tex2 holds the
		// new cubemap.
		Cubemap oldSkyBox = RenderSettings.skybox.GetTexture("_Tex2") as Cubemap;
		skyBox.SetTexture("_Tex1", oldSkyBox);
		skyBox.SetFloat("_TexChooser", 0f);
		
		// There is no break, so with duplicate weatherType entries the last one wins. With no
		// match, the previous setting stays in place.
		foreach(WeatherSetting weather in weatherSettings)
		{
			if(weather.weatherType == type) currentWeatherSetting = weather;
		}
		
		// Start values are read from the live render settings, light and materials, so an
		// interrupted blend continues from whatever the scene currently shows.
		Color fogStartColor = RenderSettings.fogColor;
		Color ambientStartColor = RenderSettings.ambientLight;
		Color sunLightStartColor = sunLight.color;
		float sunIntensityStart = sunLight.intensity;
		float fogStartDensity = RenderSettings.fogDensity;
		float waterStartSpecularity = waves.GetFloat("_SpecularRatio");
		float waterStartReflectionIntensity = waves.GetFloat("_ReflectionIntensity");
		Color waterStartBottomColor = waves.GetColor("_BottomColor");
		Color waterStartTopColor = waves.GetColor("_TopColor");
		float waterStartAlpha = waveScript.alpha;
		// Each 0.1 s step adds changeRate to progress. With 5 s, changeRate is 0.02 and the loop
		// runs about 50 steps until changeTime drops below 0. Lerp clamps t at 1, so overshooting
		// progress holds the target.
		float changeRate = 0.1f/ changeTime;
		float progress = 0f;
		float waterShoreLineIntensity = 0;
		
		// Shoreline intensity is read and blended only above PerformanceLevel.Low; on Low it is
		// left as it is.
		if (SingletonMonoBehaviour<DevicePerformance>.Instance.level > PerformanceLevel.Low)
		{
			waterShoreLineIntensity = waves.GetFloat("_ShoreLineIntensity");
		}
		
		waves.SetTexture("_WaterTex",currentWeatherSetting.waterTextureA);
		waves.SetTexture("_WaterTex2",currentWeatherSetting.waterTextureB);
		skyBox.SetTexture("_Tex2", Resources.Load<Cubemap>(RoomSettingsComponent.Instance.location + "" + currentWeatherSetting.weatherType));

		while(changeTime >= 0)
		{
			yield return new WaitForSeconds(0.1f);
			
			changeTime -= 0.1f;
			progress += changeRate;
			
			RenderSettings.fogColor = Color.Lerp(fogStartColor, currentWeatherSetting.fogColor, progress);
			RenderSettings.ambientLight = Color.Lerp(ambientStartColor, currentWeatherSetting.ambientLight, progress);
			RenderSettings.fogDensity = Mathf.Lerp(fogStartDensity, currentWeatherSetting.fogDensity, progress);
		
			waves.SetFloat("_SpecularRatio", Mathf.Lerp(waterStartSpecularity, currentWeatherSetting.waterSpecularity, progress));
			waves.SetFloat("_ReflectionIntensity", Mathf.Lerp(waterStartReflectionIntensity, currentWeatherSetting.waterReflectionIntensity, progress));
			waves.SetColor("_BottomColor", Color.Lerp(waterStartBottomColor, currentWeatherSetting.waterBottomColor, progress));
			waves.SetColor("_TopColor", Color.Lerp(waterStartTopColor, currentWeatherSetting.waterTopColor, progress));
			waveScript.alpha = Mathf.Lerp(waterStartAlpha, currentWeatherSetting.waterAlpha, progress);
			
			skyBox.SetFloat("_TexChooser", progress);
			
			sunLight.color = Color.Lerp(sunLightStartColor, currentWeatherSetting.sunColour, progress);
			sunLight.intensity = Mathf.Lerp(sunIntensityStart, currentWeatherSetting.sunIntensity, progress);
			
			if (SingletonMonoBehaviour<DevicePerformance>.Instance.level > PerformanceLevel.Low)
			{
				waves.SetFloat("_ShoreLineIntensity", Mathf.Lerp(waterShoreLineIntensity, currentWeatherSetting.shorelineIntensity, progress));
			}
		}
		
		// The ambient sound switches only after the visual blend ends, and only Stormy starts the
		// thunder loop.
		switch(type)
		{
		case WeatherType.Calm:
			SoundController.Instance.PlayAmbientSounds(SoundController.AmbientSoundType.Calm);
			break;
		case WeatherType.Rainy:
			SoundController.Instance.PlayAmbientSounds(SoundController.AmbientSoundType.Rainy);
			break;
		case WeatherType.Stormy:
			SoundController.Instance.PlayAmbientSounds(SoundController.AmbientSoundType.Stormy);
			StartCoroutine(MakeThunder());
			break;
		}
		
		// Empties the old cubemap slot. The first blend from Start passes unloadAsset false, so
		// only later changes unload the outgoing cubemap.
		skyBox.SetTexture("_Tex1", null);
		
		if(unloadAsset)
		{
			Resources.UnloadAsset(oldSkyBox);
		}
	}

	private IEnumerator MakeThunder()
	{
		// Loops until currentWeather leaves Stormy. The check is repeated after the random 2.5 to
		// 10 s wait, so no thunder plays once the storm has ended.
		while(currentWeather == WeatherType.Stormy)
		{
			yield return new WaitForSeconds(Random.Range(2.5f,10f));
			if(currentWeather == WeatherType.Stormy)
			{
				// Plays a random clip at the effects volume through this object's audio source. It
				// then flashes ambient light white twice with short random gaps, restoring the
				// current setting's ambient color after each flash.
				audio.volume = SoundController.Instance.VolumeFx;
				audio.PlayOneShot(thunders[Random.Range(0,thunders.Length)]);
				yield return new WaitForSeconds(0.05f);
				RenderSettings.ambientLight = Color.white;
				yield return new WaitForSeconds(Random.Range(0.15f,0.25f));
				RenderSettings.ambientLight = currentWeatherSetting.ambientLight;
				yield return new WaitForSeconds(Random.Range(0.05f,0.1f));
				RenderSettings.ambientLight = Color.white;
				yield return new WaitForSeconds(Random.Range(0.03f,0.07f));
				RenderSettings.ambientLight = currentWeatherSetting.ambientLight;
			}
		}
	}
	
	IEnumerator EnableParticleSystem(ParticleSystem particles, float changeTime)
	{
		// The configured rate is the target. Emission starts at 0, and equal shares are added
		// every 0.1 s, e.g. a rate of 100 over 5 s adds 2 per step. The saved rate is then set
		// exactly to remove any drift.
		float emissionStartRate = particles.emissionRate;
		float emissionChangeRate = particles.emissionRate * (.1f/ changeTime);
		
		particles.emissionRate = 0;
		particles.gameObject.SetActive(true);
		
		while(changeTime >= 0)
		{
			yield return new WaitForSeconds(0.1f);
			
			changeTime -= 0.1f;
			particles.emissionRate += emissionChangeRate;
		}
		
		particles.emissionRate = emissionStartRate;
	}
	
	IEnumerator DisableParticleSystem(ParticleSystem particles, float changeTime)
	{
		float emissionStartRate = particles.emissionRate;
		// Lowers emission in equal steps to about zero, then waits one startLifetime so live
		// particles can expire. It restores the rate before deactivating, because
		// EnableParticleSystem later reads emissionRate as its target.
		float emissionChangeRate = particles.emissionRate * (.1f/ changeTime);
		
		while(changeTime >= 0)
		{
			yield return new WaitForSeconds(0.1f);
			
			changeTime -= 0.1f;
			particles.emissionRate -= emissionChangeRate;
		}
		
		yield return new WaitForSeconds(particles.startLifetime);
		particles.emissionRate = emissionStartRate;
		particles.gameObject.SetActive(false);
	}
	
	#endregion
}
