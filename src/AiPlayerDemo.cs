/*
 * Plays a scripted AI opponent for a demo: it skips base.Start, so no game events start
 * ActionRoutine, and instead one coroutine drives the inherited steps against two licenses set in
 * the inspector. The routine buys the first license, its seismic and drill rig, waits for
 * hasTesterFinnishedDrill, then buys the second license, builds production, maybe a tanker, and
 * sails the explorer toward its base.
 */
using System.Collections;
using System.Collections.Generic;
using Photon;
using UnityEngine;

public class AiPlayerDemo : AiPlayer {

	public License firstLicenseToBuy;
	public License secondLicenseToBuyout;

	internal bool hasTesterFinnishedDrill;

	private static AiPlayerDemo instance;
	public static AiPlayerDemo Instance {
		get {
			if(instance == null) {
				// Looked up once by scene search and cached; logs an error if none exists.
				instance = (AiPlayerDemo) FindObjectOfType(typeof(AiPlayerDemo));
				if (instance == null) {
					Debug.LogError (string.Format("No AiPlayerDemo found in scene"));
				}
			}
			
			return instance;
		}
	}

	protected override void Start () {
		StartCoroutine(SimpleAiDemo());
	}

	protected override void Update () {
		base.Update();
	}

	private IEnumerator SimpleAiDemo() {
		float reactionDelay = 1;
		
		// These locals hide the inherited fields, so WaitForReactionAndCheck still uses the field
		// value. On Normal: 0.6 s reaction, 6 s long wait.
		float reactionTime = reactionDelay-0.4f*(int)difficulty;
		float longReactionTime = reactionTime * 10;

		yield return new WaitForSeconds(longReactionTime);
		// Adds 0.4 s per difficulty level, for example 0.4 s on Normal.
		yield return new WaitForSeconds(reactionDelay-reactionTime);
		Debug.Log(explorerUnit+"SimpleAiDemo reactionTime:"+reactionTime+" ");
		
		if (!explorerUnit.IsMoving()) {
			Vector3 hackOffset = new Vector3(-85.0f, 0, 85.0f);
			// Subtracting the offset aims the ship 85 units off the license centre on x and z.
			explorerUnit.MoveTo(firstLicenseToBuy.centerPosition-hackOffset);
			Debug.Log(explorerUnit+"MoveTo firstLicenseToBuy");
			yield return StartCoroutine(ExploreAndPurchaseLicenses());
		}

		Debug.Log(explorerUnit+"Fase 2 buy seismic");
		Building licenseMarker = firstLicenseToBuy.licenseMarker;
		yield return StartCoroutine(MakeSeismic(licenseMarker));
		yield return new WaitForSeconds(15+reactionTime);
		yield return StartCoroutine(MakeDrillrig());

		do {
			// Checks once per second until hasTesterFinnishedDrill becomes true.
			yield return new WaitForSeconds(1);
		} while (!hasTesterFinnishedDrill);

		Debug.Log(explorerUnit+"Fase 3");
		yield return new WaitForSeconds(1);

		explorerUnit.MoveTo(secondLicenseToBuyout.centerPosition);
		Debug.Log(explorerUnit+"MoveTo secondLicenseToBuyout");
		yield return StartCoroutine(ExploreAndPurchaseLicenses());
		yield return StartCoroutine(MakeProductionPlatform());

		yield return new WaitForSeconds(5+reactionTime);
		if (ShouldWeBuildMoreTankers())	{
			yield return StartCoroutine(BuildUnitWhenPossible(UnitType.OilTanker));
		}
		explorerUnit.MoveTo(explorerUnit.Owner.mainBase.spawnPoint.transform.position/2);
	}
}
