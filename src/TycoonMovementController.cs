/*
 * Moves the strategy-view camera over the map from drag and pinch gestures, keyboard keys and
 * scripted targets, and keeps its view inside map bounds. Handlers and setters write shared state
 * such as targetPosition, animationProgress, currentVelocity, dragging and locked, which Update
 * consumes each frame. A nonzero targetPosition is approached by Lerp; otherwise leftover velocity
 * glides the camera with friction. LimitCameraToBounds raycasts the screen corners to the
 * colliderLayer ground, pushes the camera back inside and passes the corner hits to
 * CameraViewMapper. The camera starts locked; the GameStarted event unlocks it and flies it to the
 * local player's main base.
 */
using UnityEngine;

/// <summary>
/// Both recognizers are required because Start fetches them with GetComponent and subscribes to
/// their gestures.
/// </summary>
[RequireComponent(typeof(PinchRecognizer))]
[RequireComponent(typeof(DragRecognizer))]
public class TycoonMovementController : MonoBehaviour {
	private static TycoonMovementController instance;


	/// <summary>
	/// Ground layer hit by every raycast here; a ray that misses it leaves a default hit.
	/// </summary>
	public LayerMask colliderLayer;

	/// <summary>
	/// Found lazily by the object name 'TycoonController' and cached; returns null if no such
	/// object exists, and logs an error and returns null outside play mode.
	/// </summary>
	public static TycoonMovementController Instance {
		get {
			if (Application.isPlaying) {
				if (instance == null) {
					GameObject destinationObject = GameObject.Find( "TycoonController" );
					if (destinationObject != null) {
						instance = destinationObject.GetComponent<TycoonMovementController>();
					}
				}

				return instance;
			} else {
				Debug.LogError("TycoonController not available in edit mode");
				return null;
			}
		}
	}

	public float smoothTime = 0.08f;
	/// <summary>
	/// Becomes the upper height bound in UpdateBounds; minimumHeight below is the lower one.
	/// </summary>
	public float height = 1000f;
	public float angle = 50f;

	public float minimumHeight = 200f;
	/// <summary>
	/// Share of glide velocity removed each frame: 0.1 keeps 90%, so a 10-unit step becomes 9, then
	/// 8.1.
	/// </summary>
	public float dragFriction = 0.1f;
	/// <summary>
	/// Animation speed is moveSpeed over travel distance; 400 over 800 units gives 0.5 progress per
	/// second, so progress reaches 1 after two seconds.
	/// </summary>
	public float moveSpeed = 400f;
	public float scrollZoomSpeed = 2.5f;
	public float tabletZoomSpeed = 1.5f;
	/// <summary>
	/// Height that ZoomInOnTarget descends to.
	/// </summary>
	public float buildingViewHeight = 450f;

	private GameObject target;

	private Vector3 bounds;
	private float applySpeed;
	private Vector3 velocity;
	private bool canMove = true;
	private bool draggingStartedOnSea;
	private bool locked;
	private IGuiTycoon guiTycoon;
	private DragRecognizer dragRecognizer;
	private PinchRecognizer pinchRecognizer;
	private bool dragging;
	private Vector2 lastDragGesturePosition = Vector2.zero;
	private Vector3 currentVelocity = Vector3.zero;
	private Vector3 minimumBound;
	private Vector3 maximumBound;
	/// <summary>
	/// Vector3.zero means no animation is running; StopAnimating resets it, so a target exactly at
	/// the origin counts as none.
	/// </summary>
	private Vector3 targetPosition = Vector3.zero;
	/// <summary>
	/// Lerp parameter clamped to 0–1; reaching exactly 1 ends the animation.
	/// </summary>
	private float animationProgress = 0f;

	private float animationSpeed = 1f;

	private bool miniMapDragging;
	/// <summary>
	/// Set by pinching with a unit selected; blocks ZoomBackToPreviousLevel until ZoomInOnTarget
	/// clears it.
	/// </summary>
	private bool zoomedManually = false;
	private float previousCameraHeight;

	private Camera cam;

	void Awake() {
		cam = Camera.main;
		// On low or very low performance levels the FastBloom component is removed from the main
		// camera.
		if(SingletonMonoBehaviour<DevicePerformance>.Instance.level == PerformanceLevel.Low || SingletonMonoBehaviour<DevicePerformance>.Instance.level == PerformanceLevel.VeryLow) {
			Component bloomComponent = cam.GetComponent<FastBloom>();
			Debug.LogWarning("Got Bloom? " + bloomComponent);
			Destroy(bloomComponent);
		}
	}

	void Start() {
		miniMapDragging = false;
		guiTycoon = SingletonInstantiatingMonoBehaviour<GuiLocator>.Instance.GuiTycoon;
		dragRecognizer = GetComponent<DragRecognizer>();
		dragRecognizer.OnGesture += OnDragGestureEvent;

		pinchRecognizer = GetComponent<PinchRecognizer>();
		pinchRecognizer.OnGesture += OnPinchGestureEvent;

		target = GameObject.Find("TycoonCameraTarget");
		if (target == null) {
			Debug.LogError("TycoonCameraTarget Not found!");
		}
		UpdateBounds();
		// All camera input is ignored until the GameStarted event clears this.
		locked = true;

		SingletonInstantiatingMonoBehaviour<EventManager>.Instance.SubscribeTo(EventManager.Event.GameStarted, OnGameStarted);
	}

	void Update() {
		// Nothing moves while locked or while time scale is zero.
		if (!locked && Mathf.Abs(Time.timeScale) > float.Epsilon) {

			if (targetPosition != Vector3.zero) {
				if (miniMapDragging) { // Faster animations while navigating with the mini map.
					// Progress runs ten times faster while following mini-map drags.
					animationProgress = Mathf.Clamp01(animationProgress + Time.deltaTime * 10f * animationSpeed);
				} else {
					animationProgress = Mathf.Clamp01(animationProgress + Time.deltaTime * animationSpeed);
				}
				// Lerps from the current position rather than the start, so motion eases out as
				// the remaining gap shrinks.
				transform.position = Vector3.Lerp(transform.position, targetPosition, animationProgress);
				// Clamp01 lets progress land exactly on 1, so this equality check does end the
				// animation.
				if (animationProgress == 1) {
					StopAnimating();
				}
				ApplyKeyboardControls();
				LimitCameraToBounds();
			} else {
				ApplyKeyboardControls();
				if(!dragging && currentVelocity.magnitude > 0) {
					transform.position += currentVelocity;
					currentVelocity *= 1 - dragFriction;
				}
				LimitCameraToBounds();
			}
		}
	}

	private void ApplyKeyboardControls() {
		if (!dragging) {
			// Adds 150 units per second of held input to the velocity; at 60 fps a held key adds
			// 2.5 per frame, applied and decayed in Update.
			applySpeed = 150f * Time.deltaTime;
			if (PressUp()) {
				currentVelocity.z += applySpeed;
			}
			if (PressDown()) {
				currentVelocity.z -= applySpeed;
			}
			if (PressRight()) {
				currentVelocity.x += applySpeed;
			}
			if (PressLeft()) {
				currentVelocity.x -= applySpeed;
			}
		}

		// Any movement key stops unit effects, even while dragging.
		if (PressUp() || PressDown() || PressRight() || PressLeft()) {
			LocalPlayer.Instance.unitController.StopEffects();
		}

		// Plus and minus simulate a pinch of ±5 at screen centre, so keyboard zoom uses the same
		// path and limits as gestures.
		if (Input.GetKey(KeyCode.KeypadPlus) || Input.GetKey(KeyCode.Plus)) {
			var gesture = new PinchGesture();
			gesture.SetDelta = 5f;
			gesture.SetPosition = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
			OnPinchGestureEvent(gesture);
		} else if (Input.GetKey(KeyCode.KeypadMinus) || Input.GetKey(KeyCode.Minus)) {
			var gesture = new PinchGesture();
			gesture.SetDelta = -5f;
			gesture.SetPosition = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
			OnPinchGestureEvent(gesture);
		}
	}

	void OnDestroy() {
		// The GameStarted handler is removed only while an EventManager is present.
		if(SingletonMonoBehaviour<EventManager>.Present) {
			SingletonInstantiatingMonoBehaviour<EventManager>.Instance.UnSubscribeToNow(EventManager.Event.GameStarted, OnGameStarted);
		}
		dragRecognizer.OnGesture -= OnDragGestureEvent;
		pinchRecognizer.OnGesture -= OnPinchGestureEvent;
	}

	/// <summary>
	/// Moves the point under the screen centre to pos: centre hit (100,0,50) and pos (300,0,50)
	/// give a target offset of (200,0,0) and speed 400/200 = 2. If the ray misses, the target is
	/// unchanged but the mini-map flag is still set.
	/// </summary>
	public void SetTargetPosition(Vector3 pos, bool miniDragging = false) {
		Ray ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f));
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, 10000f, colliderLayer.value)) {
			animationProgress = 0;
			Vector3 moveVector = pos - hit.point;
			targetPosition = transform.position + moveVector;
			// A zero-length move gives infinite speed, so progress clamps to 1 on the next frame.
			animationSpeed = 1f / moveVector.magnitude * moveSpeed;
		}
		miniMapDragging = miniDragging;
	}

	/// <summary>
	/// Like SetTargetPosition but keeps animationProgress, so repeated calls retarget without
	/// restarting the ease.
	/// </summary>
	public void SetTargetFollowPosition(Vector3 pos) {
		Ray ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f));
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, 10000f, colliderLayer.value)) {
			Vector3 moveVector = pos - hit.point;
			targetPosition = transform.position + moveVector;
			animationSpeed = 1f / moveVector.magnitude * moveSpeed;
		}
	}

	/// <summary>
	/// Flattens the base position to y 0 before flying there.
	/// </summary>
	void OnGameStarted() {
		locked = false;
		Vector3 pos = LocalPlayer.Instance.mainBase.transform.position;
		pos.y = 0;
		SetTargetPosition(pos);
	}

	/// <summary>
	/// Top-left checks min x and max z, top-right max x, bottom-right min z; each overshoot shifts
	/// the camera back by the same amount. E.g. a top-left ground x of -1050 with min x -1000 gives
	/// -50, so camera x rises by 50. Height is clamped directly.
	/// </summary>
	private void LimitCameraToBounds() {
		bool newPositionSet = false;
		Vector3 newPos = transform.position;
		// Nothing is visible if the camera is out of the map, better limit the camera more properly.
		Ray topLeftRay = Camera.main.ScreenPointToRay(new Vector3(0f, Screen.height));
		RaycastHit topLeftHit;
		if (Physics.Raycast(topLeftRay, out topLeftHit, 10000f, colliderLayer.value)) { 
			if(topLeftHit.point.x < minimumBound.x) {
				float distanceOutOfMap = topLeftHit.point.x - minimumBound.x;
				newPos = new Vector3(newPos.x - distanceOutOfMap, newPos.y, newPos.z);
				newPositionSet = true;
			}
			if (topLeftHit.point.z > maximumBound.z) {
				float distanceOutOfMap = topLeftHit.point.z - maximumBound.z;
				newPos = new Vector3(newPos.x, newPos.y, newPos.z - distanceOutOfMap);
				newPositionSet = true;
			}
		} 

		Ray topRightRay = Camera.main.ScreenPointToRay(new Vector3(Screen.width, Screen.height));
		RaycastHit topRightHit;
		if (Physics.Raycast(topRightRay, out topRightHit, 10000f, colliderLayer.value)) {
			if(topRightHit.point.x > maximumBound.x) {
				float distanceOutOfMap = topRightHit.point.x - maximumBound.x;
				newPos = new Vector3(newPos.x - distanceOutOfMap, newPos.y, newPos.z);
				newPositionSet = true;
			}
		} 

		Ray bottomRightRay = Camera.main.ScreenPointToRay(new Vector3(Screen.width, 0f));
		RaycastHit bottomRightHit;
		if (Physics.Raycast(bottomRightRay, out bottomRightHit, 10000f, colliderLayer.value)) {
			if (bottomRightHit.point.z < minimumBound.z) {
				float distanceOutOfMap = bottomRightHit.point.z - minimumBound.z;
				newPos = new Vector3(newPos.x, newPos.y, newPos.z - distanceOutOfMap);
				newPositionSet = true;
			}
		}

		// The bottom-left ray only supplies CameraViewMapper.
		Ray bottomLeftRay = Camera.main.ScreenPointToRay(new Vector3(0, 0));
		RaycastHit bottomLeftHit;
		// No limiting based on the bottom left hit point.
		Physics.Raycast(bottomLeftRay, out bottomLeftHit, 10000f, colliderLayer.value);

		// Handle height:		
		if (newPos.y < minimumBound.y) {
			newPos = new Vector3(newPos.x, minimumBound.y, newPos.z);
			newPositionSet = true;
		} 
		if (newPos.y > maximumBound.y) {
			newPos = new Vector3(newPos.x, maximumBound.y, newPos.z);
			newPositionSet = true;
		}

		transform.position = newPos;

		// After a correction the corners are cast again so CameraViewMapper receives the corrected
		// view.
		if(newPositionSet) {
			// Reassign hits after applying position changes:
			topLeftRay = Camera.main.ScreenPointToRay(new Vector3(0f, Screen.height));
			Physics.Raycast(topLeftRay, out topLeftHit, 10000f, colliderLayer.value);

			topRightRay = Camera.main.ScreenPointToRay(new Vector3(Screen.width, Screen.height));
			Physics.Raycast(topRightRay, out topRightHit, 10000f, colliderLayer.value);

			bottomRightRay = Camera.main.ScreenPointToRay(new Vector3(Screen.width, 0f));
			Physics.Raycast(bottomRightRay, out bottomRightHit, 10000f, colliderLayer.value);

			bottomLeftRay = Camera.main.ScreenPointToRay(new Vector3(0, 0));
			Physics.Raycast(bottomLeftRay, out bottomLeftHit, 10000f, colliderLayer.value);
		}
		CameraViewMapper.instance.topLeft = topLeftHit.point;
		CameraViewMapper.instance.topRight = topRightHit.point;
		CameraViewMapper.instance.bottomRight = bottomRightHit.point;
		CameraViewMapper.instance.bottomLeft = bottomLeftHit.point;		
	}

	/// <summary>
	/// Offsets the existing targetPosition, for example one set by SetTargetPosition, along the
	/// view until its height drops to buildingViewHeight; at height 1000 with forward.y -0.766,
	/// heightDiff 550 gives about 718 units. The old height is kept only when it differs by over
	/// 50.
	/// </summary>
	public void ZoomInOnTarget() {
		StopAllCoroutines();
		zoomedManually = false;
		float heightDiff = transform.position.y - buildingViewHeight;
		if(Mathf.Abs(heightDiff) > 50) {
			previousCameraHeight = transform.position.y;
		}

		float distanceAlongView = heightDiff / -transform.forward.y;
		targetPosition += transform.forward * distanceAlongView;

		animationProgress = 0;
		animationSpeed = 1f / (transform.position - targetPosition).magnitude * moveSpeed;
	}

	public void ZoomBackToPreviousLevel() {
		if(zoomedManually) {
			return;
		}
		float heightDiff = transform.position.y - previousCameraHeight;
		// Below previousCameraHeight both heightDiff and forward.y are negative, so the distance
		// is positive and the target moves backwards and up.
		float distanceAlongView = heightDiff / transform.forward.y;
		targetPosition = transform.position + -transform.forward * distanceAlongView;
		animationProgress = 0;
		animationSpeed = 1f / (transform.position - targetPosition).magnitude * moveSpeed;
	}

	/// <summary>
	/// Ignored while locked or over a UI object. Moves Delta times scrollZoomSpeed along the ray
	/// through the gesture point, or screen centre when a unit is selected; delta 5 moves 12.5
	/// units. A step past a height limit instead stops exactly at the limit along the ray.
	/// </summary>
	void OnPinchGestureEvent(PinchGesture gesture) {
		if(!locked && UICamera.hoveredObject == null) { 
			StopAnimating();
			Ray ray;
			if(LocalPlayer.Instance.unitController.selectedUnit == null) {
				ray = Camera.main.ScreenPointToRay(new Vector3(gesture.Position.x, gesture.Position.y));
			} else { // Zoom in towards the selected unit, not towards the cursor position
				zoomedManually = true;
				ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f));
			}
			
			Vector3 pos = Vector3.zero;
			pos = transform.position + ray.direction * gesture.Delta * scrollZoomSpeed;
			if (gesture.Delta < 0 && pos.y >= maximumBound.y) {
				float heightDiff = transform.position.y - maximumBound.y;
				float distanceAlongView = heightDiff / ray.direction.y;
				transform.position = transform.position + -ray.direction * distanceAlongView;
			} else if (gesture.Delta > 0 && pos.y <= minimumBound.y) {
				float heightDiff = transform.position.y - minimumBound.y;
				float distanceAlongView = heightDiff / ray.direction.y;
				transform.position = transform.position + -ray.direction * distanceAlongView;
			} else {
				transform.position = pos;
				LimitCameraToBounds();
			}
		}
	}

	/// <summary>
	/// Returns unless the hovered object is UICamera.fallThrough. A drag that starts over tycoon
	/// GUI is ignored until it ends.
	/// </summary>
	void OnDragGestureEvent(DragGesture gesture) {
		if(locked || UICamera.hoveredObject != UICamera.fallThrough) {
			return;
		}

		StopAnimating();
		if (gesture.State == GestureRecognitionState.Started) {
			canMove = !guiTycoon.IsMouseOverGUI();
			lastDragGesturePosition = gesture.Position;
			dragging = true;
			draggingStartedOnSea = true;
			LocalPlayer.Instance.unitController.StopEffects();
		} else if (gesture.State == GestureRecognitionState.InProgress) {
			if (!canMove || !draggingStartedOnSea) {
				return;
			}

			Ray ray1 = Camera.main.ScreenPointToRay(gesture.Position);
			Ray ray2 = Camera.main.ScreenPointToRay(lastDragGesturePosition);

			RaycastHit hit1,hit2;
			if (Physics.Raycast(ray1, out hit1, 10000f, colliderLayer.value) && Physics.Raycast(ray2, out hit2, 10000f, colliderLayer.value)) {
				// Moves by old ground point minus new, so the ground under the finger follows it.
				Vector3 moveVector = hit2.point - hit1.point;
				transform.position = transform.position + moveVector;
				// Velocity moves halfway toward each step, so after release Update's glide
				// continues at about the recent drag speed.
				currentVelocity = currentVelocity + (moveVector - currentVelocity) * 0.5f;
			}
			lastDragGesturePosition = gesture.Position;
		} else if (gesture.State == GestureRecognitionState.Ended) {
			dragging = false;
			draggingStartedOnSea = false;
		}
		LimitCameraToBounds();
	}

	void StopAnimating() {
		targetPosition = Vector3.zero;
		animationProgress = 0;
	}

	/// <summary>
	/// Locks on Over and unlocks on any other state.
	/// </summary>
	void MiniGameStateChanged(DrillMiniGameController.GameStateChange newGameState) {
		if (newGameState == DrillMiniGameController.GameStateChange.Over) {
			locked = true;
		} else {
			locked = false;
		}
	}		

	/// <summary>
	/// Symmetric around the origin in x and z: size 100 with moveableH 5 gives x from -500 to 500.
	/// In this class only Start calls it.
	/// </summary>
	private void UpdateBounds() {
		maximumBound = new Vector3(MainGame.Instance.size * MainGame.Instance.moveableH, height, MainGame.Instance.size * MainGame.Instance.moveableV);
		minimumBound = new Vector3(-(MainGame.Instance.size * MainGame.Instance.moveableH), minimumHeight, -(MainGame.Instance.size * MainGame.Instance.moveableV));
	}

	private static bool PressUp() {
		// WASD, numpad and arrow keys all count.
		return Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.Keypad8) || Input.GetKey(KeyCode.UpArrow);
	}

	private static bool PressDown() {
		return Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.Keypad2) || Input.GetKey(KeyCode.DownArrow);
	}

	private static bool PressRight() {
		return Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.Keypad6) || Input.GetKey(KeyCode.RightArrow);
	}

	private static bool PressLeft() {
		return Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.Keypad4) || Input.GetKey(KeyCode.LeftArrow);
	}

	/// <summary>
	/// Can also disable the main and mini-map cameras; Unlock always re-enables both.
	/// </summary>
	public void Lock(bool turnOffCamera = false) {
		if(turnOffCamera) {
			cam.enabled = false;
			MainGame.Instance.miniMapCamera.enabled = false;
		}
		locked = true;
	}

	public void Unlock() {
		cam.enabled = true;
		MainGame.Instance.miniMapCamera.enabled = true;
		locked = false;
	}
}
