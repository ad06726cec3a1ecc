/*
 * Moves a camera that renders into a texture around a pivot, which is its parent transform. Slider
 * input dollies the camera between an idle pose and a slider pose through shared dolly fields read
 * by CameraDollyWithDynamicTarget. Update runs that step from a list of per-frame delegates until
 * the step returns true. Intro and game-end moves use DOTween on unscaled time. Update also scales
 * vignetting blur and chromatic aberration by the slider's distance from centre. The camera stays
 * disabled until OnBeginGame and is disabled again after the game-end move.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using DG.Tweening;
using Pathfinding;


public class ProductionGameCameraController : MonoBehaviour
{
	#region member variables
	private readonly static Vector3 ON_GAME_START_CAMERA = new Vector3(5.168f, 22.195f, -12.435f);
	private readonly static Vector3 ON_GAME_START_LOOK_AT_ROTATION = new Vector3(0f, 0f, 0f);
	private readonly static Vector3 ON_GAME_START_LOOK_AT_POSITION = new Vector3(0f, 1.533f, 0f);

	private readonly static Vector3 IDLE_CAMERA = new Vector3(0.168f, 6.195f, -12.435f); 
	private readonly static Vector3 IDLE_LOOK_AT_ROTATION = new Vector3(0, 22.6f, 0);

	private readonly static Vector3 SLIDER_IS_ACTIVE_CAMERA = new Vector3(-.603f, 3.658f, -10.134f);
	private readonly static Vector3 SLIDER_IS_ACTIVE_LOOK_AT_ROTATION = new Vector3(0, 8.472136f, 0);

	private readonly static Vector3 GAME_ACTIVATED_CAMERA = new Vector3(-.890f, 2.778f, -5.229f);
	private readonly static Vector3 GAME_ACTIVATED_LOOK_AT_POSITION = new Vector3(-1.17f, 1.53f, -1.8f);

	private float blurDistanceMin;
	private Vignetting vignetting;
	/// <summary>
	/// Per-frame animation steps; each returns true when finished, and Update then drops it.
	/// </summary>
	private List<Func<bool>> animationDelegates;

	private Transform cameraLookat;
	/// <summary>
	/// Slider distance from its centre, 0 at 0.5 and 1 at either end; drives the post effects and
	/// the forward push.
	/// </summary>
	private float cameraPositionRelative;
	private Camera _camera;

	private Vector3 dollyFrom;
	private Vector3 dollyTo;

	private Vector3 dollyRotationFrom;
	private Vector3 dollyRotationTo;
	private float dollyT = 0;

	private float dollySpeed = 0;

	/// <summary>
	/// Stays false until the first dolly frame has run, so that frame draws at the current dollyT
	/// before time is added; nothing resets it to false.
	/// </summary>
	private bool updateDollyT = false;
	private float dollyDelay = 0;

	private ProductionGameCameraController.CameraPosition currentCameraPosition;

	private Action dollyOnComplete;
	private Action dollyOnUpdate;
	public Camera camera
	{ 
		get { return _camera; }
	}

	private float chromaticAberrationMin = 0.2f;
	private float chromaticAberrationChange = 10.2f;
	private float blurDistanceChange = 3f;
	private System.Random random = new System.Random();

	private enum CameraPosition
	{
		ON_START = 1,
		IDLE = 2,
		SLIDER_IS_ACTIVE = 3,
	}
	#endregion


	#region Unity API
	void Awake()
	{
		_camera = this.gameObject.GetComponent<Camera>();
		vignetting = _camera.transform.GetComponentInChildren<Vignetting>();
		cameraLookat = _camera.transform.parent.transform;
		animationDelegates = new List<Func<bool>>();
		_camera.enabled = false;

		// That's neccessary. It has do be done BEFORE any rendering is done. .
		_camera.renderingPath = RenderingPath.Forward;
		// Output goes to a 512x512 RGB565 texture with no depth buffer;
		// SyncToRenderTextureDimension matches the aspect to the rect it is shown in.
		RenderTexture rt = new RenderTexture(512, 512, 0, RenderTextureFormat.RGB565, RenderTextureReadWrite.Default);
		rt.Create();
		_camera.targetTexture = rt;
	}

	public void Update()
	{
		float effectIntensity = 1.0f;
		if (currentCameraPosition == ProductionGameCameraController.CameraPosition.SLIDER_IS_ACTIVE) {
			// While the slider pose is held, intensity takes a new random value in [0.7, 1.2)
			// every frame, making the effects flicker.
			effectIntensity = 0.7f + 0.5f * (float) random.NextDouble();
		}
		vignetting.chromaticAberration = chromaticAberrationMin + chromaticAberrationChange * cameraPositionRelative * effectIntensity;
		// Example: blurDistanceMin 0, cameraPositionRelative 0.5 and intensity 1 give blur 3 * 0.5
		// * 1 * 2 = 3.
		vignetting.blur = blurDistanceMin + blurDistanceChange * cameraPositionRelative * effectIntensity * 2f;
		vignetting.blurSpread = 1f;

		// Runs over a copy, so a delegate that finishes is removed from the list while iterating.
		new List<Func<bool>>(animationDelegates).ForEach((Func<bool> animationDelegate) =>
		{ 
			bool done = animationDelegate();
			if (done) animationDelegates.Remove(animationDelegate);
		});
	}
	#endregion

	#region Drill/GameStart Callbacks
	public void SyncToRenderTextureDimension(Rect dimension){
		this.camera.aspect = dimension.width/dimension.height;
	}
	public void OnSliderMoved(float value)
	{
		// Example: value 0.2 gives |0.2 - 0.5| * 2 = 0.6, pushing the camera 0.6 * 1.9 = 1.14
		// units along its forward from the slider pose.
		cameraPositionRelative = Math.Abs(value - 0.5f) * 2;
		Vector3 moveCamera = SLIDER_IS_ACTIVE_CAMERA + camera.transform.forward * cameraPositionRelative * 1.9f;
		// Once the slider pose is reached, the camera follows the slider directly with a small
		// shake; before that, a dolly is started, or a running dolly is only retargeted.
		if(currentCameraPosition == ProductionGameCameraController.CameraPosition.SLIDER_IS_ACTIVE){
			cameraLookat.gameObject.transform.DOShakePosition(0.1f, 0.01f, 10, 90.0f, false).SetUpdate(true);
			camera.transform.localPosition = moveCamera;
		}else if(!animationDelegates.Contains(CameraDollyWithDynamicTarget) ){
			dollyT = 0.0f;
			animationDelegates.Add(CameraDollyWithDynamicTarget);
			dollySpeed = 1f;
			dollyDelay = 0f;
			dollyRotationFrom = IDLE_LOOK_AT_ROTATION;
			dollyRotationTo = SLIDER_IS_ACTIVE_LOOK_AT_ROTATION;
			dollyOnUpdate = () => {};
			dollyFrom = IDLE_CAMERA;
			dollyTo = moveCamera;

			dollyOnComplete = () => {
				currentCameraPosition = ProductionGameCameraController.CameraPosition.SLIDER_IS_ACTIVE; //only used to determine whether in idle or not
			};
		}else if(animationDelegates.Contains(CameraDollyWithDynamicTarget)){
			dollyTo = moveCamera;
		}
	}

	public void OnSliderUp()
	{
		// A move-in dolly still listed is taken over, so the delegate is listed once.
		if (!animationDelegates.Contains(CameraDollyWithDynamicTarget))
		{
			animationDelegates.Add(CameraDollyWithDynamicTarget);
		}
		// Starting from the camera's current position lets a release mid-dolly or mid-follow
		// return smoothly to idle.
		dollyFrom = this.camera.transform.localPosition;
		dollyTo = IDLE_CAMERA;
		dollyRotationFrom = SLIDER_IS_ACTIVE_LOOK_AT_ROTATION;
		dollyRotationTo = IDLE_LOOK_AT_ROTATION;
		dollyT = 0.0f;
		dollyOnComplete = () =>
		{ 
			currentCameraPosition = ProductionGameCameraController.CameraPosition.IDLE;
		};
		dollyOnUpdate = () => {
			// Fades the effects down with the dolly: at dollyT 0.4 the value is capped at 0.6.
			cameraPositionRelative = Math.Min(cameraPositionRelative, 1f - dollyT);
		};
	}

	public void OnGameStarted()
	{
	}

	private void GameStarted(float t)
	{
		this.camera.transform.localPosition = Vector3.Lerp(IDLE_CAMERA, GAME_ACTIVATED_CAMERA, AstarMath.Hermite(0.0f, 1.0f, t));
		this.cameraLookat.rotation = Quaternion.Euler(Vector3.Lerp(IDLE_LOOK_AT_ROTATION, GAME_ACTIVATED_LOOK_AT_POSITION, t));
		this.cameraLookat.transform.localPosition = Vector3.Lerp(ON_GAME_START_LOOK_AT_POSITION, GAME_ACTIVATED_LOOK_AT_POSITION, AstarMath.Hermite(0.0f, 1.0f, t));
		this.camera.transform.LookAt(cameraLookat); //lookat could lead to test failures!
	}

	public void OnGameEnded()
	{
		// Runs 5.4 seconds on unscaled time, then GameEndedComplete switches the camera off.
		DOTween.To(GameEndedUpdate, 0.0f, 1.0f, 5.4f).SetUpdate(true).SetEase(Ease.Linear).OnComplete(GameEndedComplete);
	}

	private void GameEndedUpdate(float t)
	{
		this.camera.transform.localPosition = Vector3.Lerp(GAME_ACTIVATED_CAMERA, IDLE_CAMERA, AstarMath.Hermite(0.0f, 1.0f, t));
		this.cameraLookat.rotation = Quaternion.Euler(Vector3.Lerp(GAME_ACTIVATED_LOOK_AT_POSITION, IDLE_LOOK_AT_ROTATION, t));
		this.cameraLookat.transform.localPosition = Vector3.Lerp(GAME_ACTIVATED_LOOK_AT_POSITION, ON_GAME_START_LOOK_AT_POSITION, AstarMath.Hermite(0.0f, 1.0f, t));
		this.camera.transform.LookAt(cameraLookat); //lookat could lead to test failures!
	}

	private void GameEndedComplete(){
		this._camera.enabled = false;
	}

	/**
	 * This method is an exception from the generic animation update mehtod
	 * It is dynamic if the target point was modified during animation
	 */
	private bool CameraDollyWithDynamicTarget()
	{
		// Counts down in unscaled seconds; while the delay is positive the step changes nothing
		// and reports not done.
		dollyDelay -= Time.unscaledDeltaTime;
		if (dollyDelay > 0.0f)
		{
			return false;
		}

		dollyOnUpdate();

		float t = AstarMath.Hermite(0.0f, 1.0f, dollyT);

		// dollyTo is read every frame, so a target moved by OnSliderMoved mid-dolly bends the path
		// toward it without restarting.
		this.camera.transform.localPosition = Vector3.Lerp(dollyFrom, dollyTo, t);
		this.cameraLookat.rotation = Quaternion.Euler(Vector3.Lerp(dollyRotationFrom, dollyRotationTo, t));
		
		this.camera.transform.LookAt(cameraLookat);

		if (updateDollyT)
		{
			// With dollySpeed 1, as OnSliderMoved sets it, a dolly takes about one unscaled
			// second; the clamp lands dollyT on exactly 1 so completion fires.
			dollyT += Time.unscaledDeltaTime * dollySpeed;
			dollyT = Mathf.Clamp01(dollyT);
		}
		updateDollyT = true;
		
		bool completed = dollyT >= 1.0d;
		if (completed)
		{
			dollyOnComplete();
		}
		return completed;
	}

	public void OnBeginGame()
	{
		_camera.enabled = true;
	}
	#endregion
	public void DoIntroAnimation(float speed){
		// A fixed 2.4-second tween from the start pose to the idle pose, on unscaled time.
		DOTween.To(IntroAnimator, 0f, 1f, 2.4f).SetUpdate(true).SetEase(Ease.Linear);
	}

	private void IntroAnimator(float t)
	{
		this.camera.transform.localPosition = Vector3.Lerp(ON_GAME_START_CAMERA, IDLE_CAMERA, AstarMath.Hermite(0.0f, 1.0f, t));
		this.cameraLookat.rotation = Quaternion.Euler(Vector3.Lerp(ON_GAME_START_LOOK_AT_ROTATION, IDLE_LOOK_AT_ROTATION, t));
		this.camera.transform.LookAt(cameraLookat); //lookat could lead to test failures!
	}


}
