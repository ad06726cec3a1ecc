/*
 * Runs one player's drill in the drilling minigame. Each frame it turns joystick axes or touches
 * into a rate of penetration (ROP) and a target angle. It then moves and turns the drill, lays
 * down pipe points drawn by two line renderers, wears down the bit and adds up time and money.
 * Setup has to run before Start, because Start adds to the waypoints list that Setup creates. Gas
 * pockets, oil hits and forced ends arrive through public methods, whose coroutines clear
 * drillIsReleased, the flag that gates all movement. In playback mode the drill instead follows
 * waypoints loaded from a file.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The touch handlers below take FingerDownEvent, FingerMotionEvent and FingerUpEvent arguments.
/// The Rigidbody is made kinematic while reversing, and the LineRenderer on this object becomes the
/// pipe trail in Setup.
/// </summary>
[RequireComponent(typeof(FingerDownDetector))]
[RequireComponent(typeof(FingerUpDetector))]
[RequireComponent(typeof(FingerMotionDetector))]
[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(LineRenderer))]
public class DrillController : MonoBehaviour {
	//Drilling controls
	public float forwardForceMultiplier = 4000;
	public float rateOfPenetrationChangeMultiplier = 0.1f;
	public float targetAngleChangeMultiplier = 5f;
	public float angleSmoothOnRelease = 0.1f;
	/// <summary>
	/// Evaluated at the ROP (0..1) to scale each frame's rotation step toward targetAngle.
	/// </summary>
	public AnimationCurve turningOverVelocity;
	/// <summary>
	/// Cap, in degrees per frame, on the rotation step before the curve scales it.
	/// </summary>
	public float maxTorque = 2f;
	/// <summary>
	/// The drill must be at least this far from lastWaypoint before UpdatePipeTrail adds a new pipe
	/// point.
	/// </summary>
	public float waypointDistance = 0.1f;
	/// <summary>
	/// reverseProgress grows by -ROP * reverseSpeed each frame, e.g. ROP -0.5 gives 0.15 per frame,
	/// so a segment takes about 7 frames.
	/// </summary>
	public float reverseSpeed = 0.3f;
	
	/// <summary>
	/// depth = (startDepth - y) * depthMultiplier, so 2 units below the start reads 110.
	/// </summary>
	public float depthMultiplier = 55;
	
	//Rate of Penetration between -0.5 and 1 (-1000 - 2000ft/h)
	private float rateOfPenetration;
	/// <summary>
	/// Degrees, clamped to -90..90 in Update.
	/// </summary>
	private float targetAngle;
	
	/// <summary>
	/// True while a touch on the game view steers the drill; it blocks axis input in Update.
	/// </summary>
	private bool fingerDown;
	
	//Drill hardness and integrity
	public float rpmMultiplier = 4000.0f;
	/// <summary>
	/// Scales the terrain layer's wear curve on each 0.05 s tick of UpdateDrillIntegrity.
	/// </summary>
	public float bitIntegrityLoss = 0.4f;
	
	/// <summary>
	/// Runs from 100 down; at 0 or below Update triggers a bit replacement.
	/// </summary>
	private float bitIntegrity = 100f;
	/// <summary>
	/// Added to drillBitCosts on each finished replacement and passed to the GUI animation.
	/// </summary>
	public int bitPrice = 500000;
	
	public LayerMask touchMask;
	
	//Transforms of the drill for GUI calculations
	private Transform touchRotation;
	/// <summary>
	/// Child transform pointed at oilWorldPos so OilAngle can read its Euler angles.
	/// </summary>
	private Transform oilTargetRotation;
		
	//Vertical distance from the drill tip to the bottom of the screen.
	private float pixelsFromDrillToScreenBottom;
	
	//Difficulty settings
	private float hourlyCost = 5124.3438f;
	/// <summary>
	/// Integrity points drained by one gas pocket hit.
	/// </summary>
	private float gasPocketIntegrityLoss = 40.0f;
	
	//Miscellaneous
	public ParticleSystem[] particleSystems;
	/// <summary>
	/// Turns touch viewport points into rays and pipe points into viewport positions.
	/// </summary>
	private Camera drillCamera;
	
	//Drill Path
	private Transform drillPoint;
	
	//Store waypoints to follow after a drill bit has been replaced. Used to give the illusion that the drill has not resetted.
	private List<Waypoint> waypoints;
	/// <summary>
	/// Points forming the visible pipe; reversing pops them from the end, and ResetMiniGame reseeds
	/// both lists.
	/// </summary>
	private List<Waypoint> pipepoints;
	/// <summary>
	/// Newest pipe point while drilling, or the point the drill is backing toward while reversing.
	/// </summary>
	private Waypoint lastWaypoint;
	private LineRenderer trail;
	/// <summary>
	/// Child "Tunnel" renderer, drawn 0.01 units further along z than the trail.
	/// </summary>
	private LineRenderer tunnel;
	
	/// <summary>
	/// Pose where the current reverse segment began; reversing lerps from it to lastWaypoint.
	/// </summary>
	private Waypoint waypointSeqmentStart;
	private int currentWaypointSeqment;
	private float reverseProgress;
	/// <summary>
	/// False while a bit is being drained or replaced and after the game ends; it gates input,
	/// movement, costs and wear.
	/// </summary>
	private bool drillIsReleased = true;
	
	private float depth;
	private float startDepth;
	public float Depth {
		get {
			return depth;
		}
	}
	
	//Drill RPM
	public float DrillRPM {
		get {
			// ROP 0.5 gives 2000 RPM; any ROP at or below 0.0275, reversing included, gives the
			// 110 floor.
			return Mathf.Clamp(rateOfPenetration*4000.0f, 110.0f, 4000);
		}
	}
	
	public float DrillROPError {
		get {
			// How far the ROP exceeds the current layer's maxROP, clamped to 0..1, and only for a
			// live, running drill.
			if(drillIsReleased && !isPlayingBackRecording)
				return Mathf.Clamp01(rateOfPenetration - TerrainController.CurrentTerrainLayer(this).maxROP);
			
			return 0;
		}
	}
	
	//Drill angle
	public float DrillAngle {
		get {
			return transform.rotation.eulerAngles.z;
		}
	}
	
	public float CurrentAngle {
		get {
			// Maps raw z above 100 to negative, so 350 reads as -10.
			if(transform.rotation.eulerAngles.z > 100.0f)
				return transform.rotation.eulerAngles.z - 360.0f;
			else
				return transform.rotation.eulerAngles.z;
		}
	}
	
	//Drill integrity
	public float BitIntegrity {
		get {
			// Scales 0..100 to 0..1 for the GUI.
			return bitIntegrity*0.01f;
		}
	}
	
	//Amount of dollars spent
	public float Expenses {
		get {
			return totalDollarsSpent;
		}
	}
	
	//Timespent on the drill
	private class ProjectTime {
		public float days;
		public float hours;
		
		public ProjectTime() {
			days = 0;
			hours = 0;
		}
		
		/// <summary>
		/// Each real second counts as 4.8 game hours, so a game day takes 5 s. Once hours pass 24
		/// they restart at 0 and days goes up by one.
		/// </summary>
		public void AddTime(float timeToAdd) {
			hours += timeToAdd*4.8f;
			if(hours > 24) {
				hours = 0;
				days++;
			}
		}
	}
	
	private ProjectTime timeElapsed;
	private float projectCost;
	private float totalDollarsSpent;
	
	public float TargetAngle {
		get {
			//Represent the target as a number between -90 and 90.
			float target = (targetAngle - CurrentAngle);
			
			if(Mathf.Abs(target) < 90) {
				target = 0;
			}
			else if(target > 0)
				target -= 90;
			else if(target < 0)
				target += 90;
			
			return targetAngle - transform.rotation.eulerAngles.z - target;
		}
	}
	
	public float OilAngle {
		get {
			//Calculate GUI parameters for the GUI angle indicators.
			oilTargetRotation.LookAt(oilWorldPos);
				
			if(oilTargetRotation.rotation.eulerAngles.y < 90) {
				if(oilTargetRotation.rotation.eulerAngles.x > 90) {
					return 90 + (360 - oilTargetRotation.rotation.eulerAngles.x);
				}
				else {
					return 90 - oilTargetRotation.rotation.eulerAngles.x;
				}
			}
			else {
				if(oilTargetRotation.rotation.eulerAngles.x > 90) {
					return -90 - (360 - oilTargetRotation.rotation.eulerAngles.x);
				}
				else {
					return oilTargetRotation.rotation.eulerAngles.x - 90;
				}
			}
		}
	}
	
	public float ProjectExpenses {
		get {
			return projectCost;
		}
	}
	
	public int DrillBitCost {
		get {
			return drillBitCosts;
		}
	}
	
	public int BitsUsed {
		get {
			return bitsUsed;
		}
	}
	
	private int bitsUsed;
	private int drillBitCosts;
	
	public Transform DrillPoint {
		get {
			return drillPoint;
		}
	}
	
	/// <summary>
	/// Input axis names set in Setup; "Vertical1" marks player 1 for the sound controller.
	/// </summary>
	private string verticalAxis;
	private string horizontalAxis;
	
	private bool drillingStarted = false;
	
	/// <summary>
	/// Oil pocket centre in world space, computed once in Start.
	/// </summary>
	private Vector3 oilWorldPos;
	
	public bool HasHitOil {
		get {
			return oilHit;
		}
	}
	
	private DrillPlayerGUI drillGui;
	public List<Waypoint> PipePoints {
		get {
			return pipepoints;
		}
	}
	
	private DrillGameController gameController;
	public DrillGameController GameController {
		get {
			return gameController;
		}
	}
	
	private bool oilHit = false;
	private Collider gameViewCollider;
	
	//Variables for playing back a recording
	private bool isPlayingBackRecording;
	private float playbackStartTime;
	/// <summary>
	/// Index of the waypoint playback is leaving; it starts at 1 and wraps back to 1.
	/// </summary>
	private int currentPlaybackWaypoint;
	private IDrillGameGUIFadeInOut highscoreGUI;
	private bool isPlayer1;
	private bool gameEnded = false;
	private Vector3 drillStartPosition;
	private Quaternion drillStartRotation;
	/// <summary>
	/// Real time at the end of the previous Update, so the project clock counts only frames while
	/// the drill runs.
	/// </summary>
	private float realtimeSinceLastUpdate;
	
	// Use this for initialization
	void Start () {
		// In playback the start pose is not added, so the loaded waypoints stay as read from the
		// file.
		gameEnded = false;
		
		touchRotation = transform.FindChild("TouchRotation");
		oilTargetRotation = transform.FindChild("OilTargetRotation");
		drillPoint = transform.FindChild("DrillPoint");
		pipepoints = new List<Waypoint>();
		tunnel = transform.FindChild("Tunnel").GetComponent<LineRenderer>();
		
		lastWaypoint = new Waypoint(transform.position, transform.rotation, Time.time, 0);
		
		if(!isPlayingBackRecording) {
			waypoints.Add(lastWaypoint);
			pipepoints.Add(lastWaypoint);
		}
		
		timeElapsed = new ProjectTime();
		depth = 0;
		
		//Setup drill start position
		startDepth = transform.position.y;
		
		//Setup oil world position
		Vector3 terrainSize = TerrainController.terrainUpperRightWorld - TerrainController.terrainLowerLeftWorld;
		// The oil pocket midpoint in splat texture pixels is normalised and spread across the
		// terrain rectangle, with texture y mapped to world y. A midpoint at 256 of a 512-wide
		// texture lands halfway across.
		float xPos = (float)TerrainController.CurrentLevel.oilPocket.midPointX / TerrainController.splatTex.width;
		float zPos = (float)TerrainController.CurrentLevel.oilPocket.midPointY / TerrainController.splatTex.height;
		
		oilWorldPos = TerrainController.terrainLowerLeftWorld + new Vector3(terrainSize.x*xPos, terrainSize.y*zPos, 0);

		// Kept so ResetMiniGame can put the drill back.
		drillStartPosition = transform.position;
		drillStartRotation = transform.rotation;
	}
	
	//Setup this object if it is controlled by a player
	//drillColor: Color of the drill object
	//pipeColor: Color of the drill trail
	public void Setup(DrillGameController controller, Camera drillCam, string verticalAxisName, string horizontalAxisName, Color drillColor, Color pipeColor, bool playbackRecording) {
		gameController = controller;
		drillCamera = drillCam;
		verticalAxis = verticalAxisName;
		horizontalAxis = horizontalAxisName;
		// The LineRenderer on this object draws the pipe; tunnel is the child renderer found in
		// Start.
		trail = gameObject.GetComponent<LineRenderer>();
		trail.material.color = pipeColor;
		
		//Setup drillbits color
		MeshRenderer[] components = transform.FindChild("Model").GetComponentsInChildren<MeshRenderer>();
        foreach(MeshRenderer renderer in components)
		{
			renderer.material.color = drillColor;
		}
		
		waypoints = new List<Waypoint>();
				
		isPlayer1 = verticalAxisName == "Vertical1";
				
		DrillGameSoundController.SetDrillState(isPlayer1, DrillGameSoundController.SoundState.Drilling);
		
		//This is a high score replay. Instead of registering waypoints, read from file to find waypoints.
		if(playbackRecording) {	
			// Replay mode reads waypoints.bin from the data folder, keeps the file's order and
			// timestamps, and starts playing at index 1.
			isPlayingBackRecording = true;
			playbackStartTime = Time.time;
			
			//Find the application directory..
			string filePath = Application.dataPath;	
			
			WaypointSerializer serializer = new WaypointSerializer();
			PathWayPoints allPathWayPoints = serializer.DeSerializeObject(Path.Combine(filePath, "waypoints.bin"));
			
			currentPlaybackWaypoint = 1;
			
			//Read waypoint list and create waypoints that can be read by the curent framework.
			foreach(DrillPathSerializer pathSerializer in allPathWayPoints.Waypoints) {
				waypoints.Add(pathSerializer.DeserializedWaypoint);				
			}		
			
			DrillGameSoundController.SetDrillState(isPlayer1, DrillGameSoundController.SoundState.ScreenSaver);
		}
		
		//Add this drill to the terrain controller, so we can get the depth etc.
		TerrainController.AddDrill(this);
		
        // Integrity loop that runs for the object's lifetime at 0.05 s real-time steps.
        StartCoroutine(UpdateDrillIntegrity());
	}
	
	public void ResetMiniGame() {
		// Returns to the start pose, clears both point lists and reseeds them with one start
		// waypoint. Project time, bitsUsed and drillBitCosts are not reset.
		drillingStarted = false;
		gameEnded = false;
		oilHit = false;
		drillIsReleased = true;
		pipepoints.Clear();
		waypoints.Clear();
		
		transform.position = drillStartPosition;
		transform.rotation = drillStartRotation;
		
		lastWaypoint = new Waypoint(transform.position, transform.rotation, Time.time, 0);
		waypoints.Add(lastWaypoint);
		pipepoints.Add(lastWaypoint);
		
		depth = 0;
		rateOfPenetration = 0;
		targetAngle = 0;
		bitIntegrity = 100f;
		
		DrillGameSoundController.SetDrillState(isPlayer1, DrillGameSoundController.SoundState.Drilling);
		
		// With ROP at 0 this takes the redraw branch: the single point plus the current position.
		UpdatePipeTrail(true);
	}
	
	//Call in the start method of the GUI
	public void SetGUI(DrillPlayerGUI gui) {
		// Needed before any gas pocket, oil hit or touch, since those use drillGui and
		// gameViewCollider.
		drillGui = gui;
		
		gameViewCollider = drillGui.gameView.collider;
	}

	public void SetHighscoreGUI(IDrillGameGUIFadeInOut gui) {
		highscoreGUI = gui;
	}
	public DrillPlayerGUI PlayerGUI {
		get {
			return drillGui;
		}
	}
	
	public void StartDrilling() {
		drillingStarted = true;
	}
	
	//Register events..
	public void GasPocketHit() {	
		// Ignored once the game has ended. If the loss would take integrity to 0 or below, the
		// drain ends in a bit replacement; for example integrity 35 and loss 40 replaces the bit.
		// Either way the drill is held until the coroutine releases it.
		if(!gameEnded) {
			if(bitIntegrity - gasPocketIntegrityLoss <= 0) {
				drillIsReleased = false;
				StartCoroutine(DecreaseDrillBit(gasPocketIntegrityLoss, true));
			}
			else {
				drillIsReleased = false;
				StartCoroutine(DecreaseDrillBit(gasPocketIntegrityLoss, false));
			}
			DrillGameSoundController.SetDrillState(isPlayer1, DrillGameSoundController.SoundState.GasPocketHit);
			drillGui.GasPocketHit();
		}
	}
	
	//Force the drill to stop..
	public void ForceEnd() {
		gameEnded = true;
		// The stop sound is set only if the drill was still running.
		if(drillIsReleased)
			DrillGameSoundController.SetDrillState(isPlayer1, DrillGameSoundController.SoundState.StopDrill);
		drillIsReleased = false;
	}
	
	public void OilHit() {
		gameEnded = true;
		DrillGameSoundController.SetDrillState(isPlayer1, DrillGameSoundController.SoundState.StopDrill);
		oilHit = true;
		drillIsReleased = false;
		
		drillGui.ShowWaitGui();
		gameController.CheckForGameEnd();
	}

	#region Drill Bit Replacement methods
	//Replaces the drill bit (animation,waypoints etc) and calculates the integrity decrease 	
    IEnumerator DecreaseDrillBit(float amount, bool replaceBit) {
		// Drains one point per step. timeStep is 0.5 / amount and progress gains 1 / amount per
		// step, so about amount points go in about 0.5 s of real time. With 40, that is 40 steps
		// of 0.0125 s.
		drillGui.StopDrill(replaceBit);
		
		float timeStep = 0.5f / amount;
		float progress = 0f;
		while(progress < 1.0f) {
			progress += timeStep * 2;
			bitIntegrity--;
			yield return StartCoroutine(this.WaitInRealTime(timeStep));

		}
		if(replaceBit) {
			StartCoroutine(ReplaceDrillBit(2.5f));
		}
		else
		{
			// After a half-second pause the drill runs again, unless the game ended meanwhile.
			yield return StartCoroutine(this.WaitInRealTime(0.5f));
			if(!gameEnded) {
				drillIsReleased = true; 
			}
		}
    }
	
	//Replaces the drill bit. 
	//waitTime: Determines the animation time of the retracting/inserting drill bit.
	IEnumerator ReplaceDrillBit(float waitTime) {
		// ROP is zeroed and the GUI animates for waitTime real seconds. The second check means a
		// bit that finishes after the game ended is neither charged nor released.
		if(!gameEnded) {
			StartCoroutine(drillGui.ReplaceDrillBit(waitTime, bitPrice));
			rateOfPenetration = 0;
			DrillGameSoundController.SetDrillState(isPlayer1, DrillGameSoundController.SoundState.ReplaceDrillBit);
			yield return StartCoroutine(this.WaitInRealTime(waitTime));
			if(!gameEnded) {
				bitIntegrity = 100.0f;
				bitsUsed++;
				drillBitCosts += bitPrice;
				drillIsReleased = true;
			}
		}
	}
	
	#endregion
	// Update is called once per frame
	void Update () {
		//Only drill if the game has been started
		if(drillingStarted && !DrillGameController.isShowingKnowledgeBase) {	

			//Check if fingers are used instead of keyboard; event players steer by their joysticks' axes
			if(!fingerDown && drillIsReleased) {
				// targetAngle moves halfway toward axis * 90 each frame, so full stick from 0
				// gives 45, 67.5, 78.75 and so on.
				rateOfPenetration = Input.GetAxis(verticalAxis);
				targetAngle -= (targetAngle - Input.GetAxis(horizontalAxis)*90)*0.5f;
			}
			
			rateOfPenetration = Mathf.Clamp(rateOfPenetration, -0.5f, 1);
			targetAngle = Mathf.Clamp(targetAngle, -90, 90);
			
			if(drillIsReleased) {
                //Drill is still running
				if(rateOfPenetration > 0) {
					// A positive ROP hands the drill back to physics.
					rigidbody.isKinematic = false;
				}
				//Pull drill up
				else {
					// On the first frame of reversing, the pose is captured as the segment start
					// and also stored in waypoints, so a replay shows the pull-back.
					if(!rigidbody.isKinematic) {
						rigidbody.isKinematic = true;
						StartReversingSegment();
						waypoints.Add(waypointSeqmentStart);
					}

					reverseProgress += -rateOfPenetration * reverseSpeed;
					reverseProgress = Mathf.Clamp01(reverseProgress);
					
					// Backs the drill along a straight line from the segment start to the newest
					// remaining pipe point.
					transform.position = Vector3.Lerp(waypointSeqmentStart.position, lastWaypoint.position, reverseProgress);
					transform.rotation = Quaternion.Lerp(waypointSeqmentStart.rotation, lastWaypoint.rotation, reverseProgress);
					
					// When a segment finishes, its end point is popped and the next segment
					// begins. The first pipe point is never removed, so the drill stops at the
					// start.
					if(reverseProgress == 1 && pipepoints.Count > 1) {
						pipepoints.RemoveAt(pipepoints.Count-1);
						StartReversingSegment();
					}
				}
				
				// Wear from UpdateDrillIntegrity ends here with a 3 s replacement.
				if(bitIntegrity <= 0) {
					drillIsReleased = false;
					drillGui.StopDrill(true);
					StartCoroutine(ReplaceDrillBit(3.0f));
				}
				
				timeElapsed.AddTime(Time.realtimeSinceStartup - realtimeSinceLastUpdate);
			
				// Only whole hours are billed: 1 day and 5.7 hours costs 29 * hourlyCost.
				projectCost = (((timeElapsed.days*24) + (int)timeElapsed.hours) * hourlyCost);
				totalDollarsSpent = projectCost + drillBitCosts;
				
					
				if(DrillGameController.version == DrillGameController.GameVersion.MiniGame)
					DrillGameResultReceiver.instance.MoneySpent = totalDollarsSpent;
				
				// Positive as the drill goes below its start height.
				depth = (startDepth - transform.position.y)*depthMultiplier;
				
				//Update pipe
				UpdatePipeTrail(true);
			}	
		}
		
		//When playing back a recording.
		if(isPlayingBackRecording) {
			//Get correct time with current playback time...
			float currentTime = Time.time - playbackStartTime;
			// Replay runs on the recording's own timestamps at real speed, measured from waypoint
			// 1.
			float time = waypoints[1].time + currentTime;
			
			//End of recording. Restart
			if(currentPlaybackWaypoint == waypoints.Count-6) {
				highscoreGUI.FadeInOutGameView();
			}

			#region == Waypoint positioning ==
			if(currentPlaybackWaypoint < waypoints.Count-1) {
				//Update latest waypoint
				if(time >= waypoints[currentPlaybackWaypoint+1].time) {
					currentPlaybackWaypoint++;
				}
				
				if(currentPlaybackWaypoint >= waypoints.Count-1) {
					// Past the last segment, playback wraps to waypoint 1, snaps the pose and
					// clears the pipe.
					currentPlaybackWaypoint = 1;
					playbackStartTime = Time.time;
					transform.position = waypoints[currentPlaybackWaypoint].position;
					transform.rotation = waypoints[currentPlaybackWaypoint].rotation;
					rateOfPenetration = waypoints[currentPlaybackWaypoint].rateOfPenetration;
					pipepoints.Clear();
					UpdatePipeTrail(false);
				}
				else {
					//Position this drill. Normalize to use slerp..
					float normalizedTime = (time-waypoints[currentPlaybackWaypoint].time)/(waypoints[currentPlaybackWaypoint+1].time-waypoints[currentPlaybackWaypoint].time);
					
					transform.position = Vector3.Lerp(waypoints[currentPlaybackWaypoint].position, waypoints[currentPlaybackWaypoint+1].position, normalizedTime);
					transform.rotation = Quaternion.Lerp(waypoints[currentPlaybackWaypoint].rotation, waypoints[currentPlaybackWaypoint+1].rotation, normalizedTime);
					rateOfPenetration = Mathf.Lerp(waypoints[currentPlaybackWaypoint].rateOfPenetration, waypoints[currentPlaybackWaypoint+1].rateOfPenetration, normalizedTime);
					UpdatePipeTrail(false);
				}
			}
			#endregion
		}
		
		// The pitch follows the ROP in every mode, playback included.
		DrillGameSoundController.SetDrillPitch(isPlayer1, rateOfPenetration);
		
		realtimeSinceLastUpdate = Time.realtimeSinceStartup;
		
		// Live steering only; playback has already placed the transform above.
		if(!drillingStarted || !drillIsReleased || DrillGameController.isShowingKnowledgeBase)
			return;
		
		//Turn towards the target angle and move the drill forward
		if(rateOfPenetration > 0) {
			float deltaTime = Time.unscaledDeltaTime - float.Epsilon;
			float angleDifference = targetAngle - CurrentAngle;
			// The step is the angle gap capped at ±maxTorque and scaled by the curve; a 10 degree
			// gap with maxTorque 2 and curve 0.5 turns 1 degree this frame.
			float torque = Mathf.Clamp(angleDifference, -maxTorque, maxTorque) * turningOverVelocity.Evaluate(rateOfPenetration / 1.0f);
			transform.Rotate(torque * Vector3.forward);
			
			// Speed is capped at the layer's maxROP. ROP 1 with maxROP 0.6 gives 2400, moving 2.4
			// units per real second along -up.
			float forwardForce = Mathf.Clamp(rateOfPenetration, 0, TerrainController.CurrentTerrainLayer(this).maxROP) * forwardForceMultiplier;
			Vector3 movement = transform.up * -1 * forwardForce;
			transform.position = transform.position + movement * deltaTime / 1000.0f;
		}
		
		//Particles and animation speed follow the rate of penetration
		float normalizedROP = Mathf.Clamp01(rateOfPenetration / 1.0f);
		if(normalizedROP > 0) {
			foreach(ParticleSystem system in particleSystems) {
				// Emits 1 particle below ROP 0.5, 2 from 0.5 and 3 at full ROP.
				system.Emit((int)(normalizedROP*2) + 1);
			}
		}
		
		foreach(AnimationState state in animation) {
			// Animation speed runs from 0.5 at rest up to 3.
			state.speed = Mathf.Clamp(normalizedROP / 1.0f * 3 + 0.5f, -0.8f, 3);
		}
	}

	private IEnumerator UpdateDrillIntegrity() {
		// Each tick removes curve(ROP) * bitIntegrityLoss, so a curve value of 1 costs 0.4 per
		// tick, 8 per second, about 12.5 s from full. Nothing is lost while the drill is stopped
		// or reversing.
		while(true) {
			if(drillingStarted && !DrillGameController.isShowingKnowledgeBase && drillIsReleased && rateOfPenetration > 0)
				bitIntegrity -= TerrainController.CurrentTerrainLayer(this).bitIntegrityLossOverROP.Evaluate(Mathf.Clamp01(rateOfPenetration / 1.0f)) * bitIntegrityLoss;
			
			yield return StartCoroutine(this.WaitInRealTime(0.05f));
		}	
    }
	
	void OnDestroy() {
		StopCoroutine(UpdateDrillIntegrity());
		// Silences this player's drill sound and unregisters the drill from the terrain
		// controller.
		DrillGameSoundController.SetDrillState(isPlayer1, DrillGameSoundController.SoundState.NotDrilling);
		TerrainController.RemoveDrill(this);
	}
	
	//Starts to retract the drill into the pipe
	private void StartReversingSegment() {
		// The next target is the last pipe point and the segment starts at the current pose.
		lastWaypoint = pipepoints[pipepoints.Count-1];
		waypointSeqmentStart = new Waypoint(transform.position, transform.rotation, Time.time, rateOfPenetration);
		
		reverseProgress = 0;
	}
	
	//Update the pipe trail
	private void UpdatePipeTrail(bool recordWayPoints) {
		// Moving forward, a point is added only after waypointDistance of travel, and then both
		// renderers are rebuilt from all pipe points. The texture tiles once per unit of pipe
		// length. Otherwise the pipe is drawn to the drill's current position as an extra vertex.
		// recordWayPoints is honoured only in the MiniGame version.
		float lineLength = 0;
		
		if(rateOfPenetration > 0) {
			//Check waypoint distance
			if(Vector3.Distance(transform.position, lastWaypoint.position) >= waypointDistance) {
				lastWaypoint = new Waypoint(transform.position, transform.rotation, Time.time, rateOfPenetration);
				if(recordWayPoints && DrillGameController.version == DrillGameController.GameVersion.MiniGame)
					waypoints.Add(lastWaypoint);
				pipepoints.Add(lastWaypoint);
				trail.SetVertexCount(pipepoints.Count);
				tunnel.SetVertexCount(pipepoints.Count);
				for(int i = 0; i < pipepoints.Count; i++) {
					trail.SetPosition(i, pipepoints[i].position);
					tunnel.SetPosition(i, pipepoints[i].position + Vector3.forward*0.01f);
					
					if(i > 0)
						lineLength += Vector3.Distance(pipepoints[i].position, pipepoints[i-1].position);
				}
				
				tunnel.material.mainTextureScale = new Vector2(lineLength, 1);
				trail.material.mainTextureScale = new Vector2(lineLength, 1);
			}
		}
		else {
			trail.SetVertexCount(pipepoints.Count+1);
			tunnel.SetVertexCount(pipepoints.Count+1);
			for(int i = 0; i < pipepoints.Count; i++) {
				trail.SetPosition(i, pipepoints[i].position);
				tunnel.SetPosition(i, pipepoints[i].position + Vector3.forward*0.01f);
				if(i > 0)
					lineLength += Vector3.Distance(pipepoints[i].position, pipepoints[i-1].position);
			}
			trail.SetPosition(pipepoints.Count, transform.position);
			tunnel.SetPosition(pipepoints.Count, transform.position);
			trail.material.mainTextureScale = new Vector2(lineLength, 1);
		}
	}
	
	#region Touch Input
	
	private void OnFingerDown(FingerDownEvent e) {
		UseFingerControls(e);
	}
	
	private void OnFingerMove(FingerMotionEvent e) {
		// Moves keep steering only if the touch began on the game view.
		if(fingerDown)
			UseFingerControls(e);
	}
	
	private void OnFingerStationary(FingerMotionEvent e) {
		if(fingerDown)
			UseFingerControls(e);
	}
	
	private void OnFingerUp(FingerUpEvent e) {
		// Releasing hands control back to the joystick axes.
		fingerDown = false;
	}
	
	//Calculate the 2d hit position in the LCD view		
	public bool CheckHit(RaycastHit uiHitPoint, out Vector3 normalizedHitPoint)
	{
		// Casts along +z from the UI hit and maps the point from the game view's centred local
		// space to 0..1; with width 2, local x 0.5 gives 0.75. It returns true only if the UI
		// camera also hits and that hit is the game view collider; otherwise the output is zero.
		RaycastHit hit;
		if(Physics.Raycast(uiHitPoint.point, Vector3.forward, out hit)) {
			normalizedHitPoint = drillGui.gameView.transform.InverseTransformPoint(hit.point);
			
			normalizedHitPoint.x += drillGui.gameView.localSize.x*0.5f;
			normalizedHitPoint.x = normalizedHitPoint.x / drillGui.gameView.localSize.x;
			normalizedHitPoint.y += drillGui.gameView.localSize.y*0.5f;
			normalizedHitPoint.y = normalizedHitPoint.y / drillGui.gameView.localSize.y;
			normalizedHitPoint.z = 0;
			
			if(UICamera.Raycast(UICamera.lastTouchPosition) && uiHitPoint.collider == gameViewCollider) {
				return true;
			}
		}

		normalizedHitPoint = Vector3.zero;
		return false;
	}

	private void UseFingerControls(FingerEvent e) {
		//Only drill if the game has been started
		if(!drillingStarted || gameEnded || DrillGameController.isShowingKnowledgeBase) {
			return;
		}
		
		Vector3 normalizedHitPoint;
		if(!CheckHit(UICamera.lastHit, out normalizedHitPoint)) {
			return;
		}
		
		// From here on, axis input is suppressed until OnFingerUp.
		fingerDown = true;
		
		RaycastHit touchHit;
		Ray touchRay = drillCamera.ViewportPointToRay(normalizedHitPoint);

		//Rotate drill, find the target angle...
		if(Physics.Raycast(touchRay, out touchHit, 100, touchMask.value)) {
			touchRotation.LookAt(touchHit.point);
						
			// Converts the touch direction to a target angle the same way OilAngle does, with 100
			// as the threshold; y below 100 and x 30 gives 60.
			if(touchRotation.rotation.eulerAngles.y < 100) {
				if(touchRotation.rotation.eulerAngles.x > 90) {
					targetAngle = 90 + (360 - touchRotation.rotation.eulerAngles.x);
				}
				else {
					targetAngle = 90 - touchRotation.rotation.eulerAngles.x;
				}
			}
			else {
				if(touchRotation.rotation.eulerAngles.x > 100) {
					targetAngle = -90 - (360 - touchRotation.rotation.eulerAngles.x);
				}
				else {
					targetAngle = touchRotation.rotation.eulerAngles.x - 90;
				}
			}
		}
		
		if(drillIsReleased) {
			//Drill forward
			
			//Make sure drill is not drilling on tunnel.
			bool frontDrillPointClear = true;
			// Checks up to the 49 newest pipe points, never index 0; with 10 points it checks 9
			// down to 1.
			for(int i = pipepoints.Count-1; i > Mathf.Clamp(pipepoints.Count-50, 0, pipepoints.Count); i--) {
				Vector3 pipepointViewport = drillCamera.WorldToViewportPoint(pipepoints[i].position);
				pipepointViewport.z = 0;	
				
				// A touch within 0.08 of the pipe in the viewport reverses the drill instead.
				if(Vector3.Distance(pipepointViewport, normalizedHitPoint) < 0.08f) {
					frontDrillPointClear = false;
					break;
				}
			}
			
			if(frontDrillPointClear) {
				Vector3 direction = new Vector3(0.5f, 0.64f, 0) - normalizedHitPoint;
				// Speed grows with the touch's viewport distance from (0.5, 0.64); 0.288 away
				// gives ROP 0.5, and 0.576 or more gives full speed.
				rateOfPenetration = Mathf.Clamp(direction.magnitude / 0.576f, -0.5f, 1);
			}
			else {
				rateOfPenetration = -0.5f;
				targetAngle = 0;
			}
			
			// A dead zone: touches within about 0.029 of that point stop the drill and straighten
			// it.
			if(frontDrillPointClear && rateOfPenetration < 0.05f) {
				targetAngle = 0;
				rateOfPenetration = 0;
			}
		}
	}
	#endregion
	
	//Path point
	public class Waypoint
	{
		/// <summary>
		/// Pose, Time.time stamp and ROP; used for pipe drawing, reversing and replay.
		/// </summary>
		public Vector3 position;
		public Quaternion rotation;
		public float time;
		public float rateOfPenetration;

		public Waypoint(Vector3 pos, Quaternion rot, float timeStamp, float ROP)
		{
			rateOfPenetration = ROP;
			position = pos;
			rotation = rot;
			time = timeStamp;
		}
	}
}
