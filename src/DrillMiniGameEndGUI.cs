/*
 * Plays the minigame result sequence as a coroutine. Labels fade in one by one at one-second
 * real-time steps, then the hit accuracy counts up, then the estimated reservoir counts up. The
 * accuracy also drives the oil range bar and is written to DrillGameResultReceiver together with
 * the drill's expenses.
 */
using System;
using UnityEngine;
using System.Collections;

public class DrillMiniGameEndGUI : MonoBehaviour {
	public UITweener titleLabel;
	public UITweener reservoirLabel;
	public UITweener reservoirValue;
	public UITweener hitLabel;
	public UITweener hitValue;
	public UITweener calculatedReservoirLabel;
	public UITweener calculatedReservoirValue;
	public UIButton acceptResultButton;
	public RangeBar oilPercentRange;
	public GameObject[] disableLabels;

	private UILabel title;
	private UILabel hit;
	private UILabel reservoir;
	private UILabel calculatedReservoir;

	public void ShowHighscore(DrillController drill, Vector2 reservoirSize, Vector2 reservoirPercentSize) {	
		StartCoroutine(calculateHighscore(drill, reservoirSize, reservoirPercentSize));
	}
	
	/// <summary>
	/// All labels start transparent and each tweener restarts from its beginning, so the sequence
	/// can run again on the same object.
	/// </summary>
	IEnumerator calculateHighscore(DrillController drill, Vector2 reservoirSize, Vector2 reservoirPercentSize) {
		
		foreach(GameObject label in disableLabels) {
			label.SetActive(false);
		}
		
		title = titleLabel.GetComponent<UILabel>();
		hit = hitValue.GetComponent<UILabel>();
		reservoir = reservoirValue.GetComponent<UILabel>();
		calculatedReservoir = calculatedReservoirValue.GetComponent<UILabel>();

		title.alpha = 0;
		hitLabel.GetComponent<UILabel>().alpha = 0;
		hit.alpha = 0;
		reservoirLabel.GetComponent<UILabel>().alpha = 0;
		calculatedReservoirLabel.GetComponent<UILabel>().alpha = 0;
		reservoir.alpha = 0;
		calculatedReservoir.alpha = 0;
		
		// When no oil was hit, the title keeps its preset text.
		if (drill.HasHitOil) {
			title.text = "YOU HIT OIL!";			
		}

		yield return StartCoroutine(this.WaitInRealTime(1f));
		titleLabel.ResetToBeginning();
		titleLabel.PlayForward();

		yield return StartCoroutine(this.WaitInRealTime(1f));
		reservoirLabel.ResetToBeginning();
		reservoirLabel.PlayForward();
		
		yield return StartCoroutine(this.WaitInRealTime(1f));
		reservoirValue.ResetToBeginning();
		reservoirValue.PlayForward();
		
		reservoir.text = NumberToStringConverter.IntToString((int)reservoirSize.x) + " - " + NumberToStringConverter.IntToString((int)reservoirSize.y);
		yield return StartCoroutine(this.WaitInRealTime(1f));
		hitLabel.ResetToBeginning();
		hitLabel.PlayForward();
		
		yield return StartCoroutine(this.WaitInRealTime(1f));
		hitValue.ResetToBeginning();
		hitValue.PlayForward();
		
		float accuracy;
		if (drill.HasHitOil) {
			// Ratio of optimal to actual oil distance, capped at 1, minus a random amount up to
			// 0.02. For example, 80 over 100 gives 0.8, shown as roughly 78 to 80%.
			accuracy = Mathf.Clamp01(TerrainController.GetOptimalOilDistance() / TerrainController.GetOilDistance(drill)) - UnityEngine.Random.Range(0.0f, 0.02f);
		} else {
			accuracy = 0;
		}
		
		// animate numbers
		for (float i = 1.0f; i <= 100.0f; i += 3.0f) {
			hit.text = (accuracy * i).ToString("0") + "%";
			yield return StartCoroutine(this.WaitInRealTime(0.03f));
		}
		
		// show oil
		oilPercentRange.MinMaxRange = reservoirPercentSize * accuracy;
		DrillGameResultReceiver.instance.DrillGameResult = accuracy;
		DrillGameResultReceiver.instance.MoneySpent = drill.Expenses;
		
		// show new calculated reservoir
		calculatedReservoirLabel.ResetToBeginning();
		calculatedReservoirLabel.PlayForward();
		yield return StartCoroutine(this.WaitInRealTime(1f));
		
		calculatedReservoirValue.ResetToBeginning();
		calculatedReservoirValue.PlayForward();
		
		// Interpolates within the reservoir range by accuracy. For a range of 1000-2000 and
		// accuracy 0.5, totalBarrels is 1500 and the shown range counts up toward 495-1500.
		float reservoirRange = reservoirSize.y - reservoirSize.x;
		float totalBarrels = reservoirSize.x + reservoirRange * accuracy;
		Vector2 calculatedReservoirSize = new Vector2(totalBarrels * 0.33f, totalBarrels);
		
		// Counts up in steps of 0.03, one step every 0.03 s of real time.
		for (float i = 0.01f; i <= 1.0f; i += 0.03f) {
			calculatedReservoir.text = NumberToStringConverter.IntToString((int)(calculatedReservoirSize.x * i)) + " - " + NumberToStringConverter.IntToString((int)(calculatedReservoirSize.y * i));
			yield return StartCoroutine(this.WaitInRealTime(0.03f));
		}
	}
}
