/*
 * Plays the event game's end-of-round tally for one drill as a single coroutine. It hides every
 * result label, then reveals the title, accuracy, project expenses, bit expenses and score in
 * turn, counting each number up over about a second. The score it computes goes to the game
 * controller for temporary saving and a top-15 check. After a pause, control passes to the
 * controller's highscore entry. The GameObject must be active when ShowHighscore is called, since
 * the sequence runs as a coroutine on this component.
 */
using System;
using System.Collections;
using UnityEngine;

public class DrillPlayerEndGUI : MonoBehaviour
{
	public UITweener			titleLabel;
	public UITweener			reservoirLabel;
	public UITweener			reservoirValue;
	public UITweener			hitLabel;
	public UITweener			hitValue;
	public UITweener			expensesLabel;
	public UITweener			expensesValue;
	public UITweener			bitsLabel;
	public UITweener			bitsValue;
	public UITweener			scoreLabel;
	public UITweener			scoreValue;
	public UITweener			highscoreLabel;

	public GameObject[] 		disableLabels;

	/// <summary>
	/// Labels fetched from the tweeners on each run; bitsUsed is the label under bitsLabel and
	/// bitPrice the one under bitsValue.
	/// </summary>
	private UILabel				title				= null;
	private UILabel				hit					= null;
	private UILabel				expenses			= null;
	private UILabel				bitsUsed			= null;
	private UILabel				bitPrice			= null;
	private UILabel				score				= null;


	public void ShowHighscore(DrillController drill)
	{
		StartCoroutine(this.calculateHighscore(drill));
	}

	private IEnumerator calculateHighscore(DrillController drill)
	{
		foreach(GameObject label in this.disableLabels)
		{
			label.SetActive(false);
		}


		// Every label's alpha is zeroed first so each stays invisible until its turn, and a replay
		// starts from a blank screen.
		this.title = this.titleLabel.GetComponent<UILabel>();
		this.title.alpha = 0;

		this.hit = this.hitValue.GetComponent<UILabel>();
		this.hit.alpha = 0;

		this.expenses = this.expensesValue.GetComponent<UILabel>();
		this.expenses.alpha = 0;

		this.bitsUsed = this.bitsLabel.GetComponent<UILabel>();
		this.bitsUsed.alpha = 0;

		this.bitPrice = this.bitsValue.GetComponent<UILabel>();
		this.bitPrice.alpha = 0;

		this.score = this.scoreValue.GetComponent<UILabel>();
		this.score.alpha = 0;

		this.reservoirLabel.GetComponent<UILabel>().alpha = 0;
		this.reservoirValue.GetComponent<UILabel>().alpha = 0;
		this.hitLabel.GetComponent<UILabel>().alpha = 0;
		this.expensesLabel.GetComponent<UILabel>().alpha = 0;
		this.scoreLabel.GetComponent<UILabel>().alpha = 0;
		this.highscoreLabel.GetComponent<UILabel>().alpha = 0;


		//display title
		if (drill.HasHitOil)
		{
			this.title.text = "GREAT JOB\nYOU HIT OIL";
		}
		else
		{
			this.title.text = "SADLY YOU DID\nNOT HIT OIL";
		}

		yield return new WaitForSeconds(1f);
		this.titleLabel.ResetToBeginning();
		this.titleLabel.PlayForward();
		yield return new WaitForSeconds(1f);


		//hit percentage
		this.reservoirLabel.ResetToBeginning();
		this.reservoirLabel.PlayForward();
		yield return new WaitForSeconds(1f);

		this.reservoirValue.ResetToBeginning();
		this.reservoirValue.PlayForward();
		yield return new WaitForSeconds(1f);

		this.hitLabel.ResetToBeginning();
		this.hitLabel.PlayForward();
		yield return new WaitForSeconds(1f);

		this.hitValue.ResetToBeginning();
		this.hitValue.PlayForward();

		//calculate hit percentage
		float accuracy = 150f;

		if(drill.HasHitOil)
		{
			// Optimal over actual distance is clamped to 0..1 and lowered by up to 0.02 at random,
			// then only a quarter of the shortfall is kept. Example: a ratio of 0.8 with no random
			// drop gives 1 - 0.2 * 0.25 = 0.95, shown as 95%.
			accuracy = Mathf.Clamp01(TerrainController.GetOptimalOilDistance()/TerrainController.GetOilDistance(drill)) - UnityEngine.Random.Range(0f,0.02f);
			accuracy = 1 - ((1-accuracy) * 0.25f);
		}
		else
		{
			accuracy = 0f;
		}


		// i runs 1, 4, ... 100 in 34 steps of 0.03 s, so the last text shown is the full value,
		// accuracy * 100.
		for (float i = 1; i <= 100f; i+=3)
		{
			this.hit.text = (accuracy*i).ToString("0")+"%";
			yield return new WaitForSeconds(0.03f);
		}


		//Expenses
		this.expensesLabel.ResetToBeginning();
		this.expensesLabel.PlayForward();
		yield return new WaitForSeconds(1f);

		//calculate Expenses 
		float projectExpenses = drill.ProjectExpenses * 0.01f;

		this.expensesValue.ResetToBeginning();
		this.expensesValue.PlayForward();

		// projectExpenses is one hundredth of the total, so step 100 shows the whole amount. Group
		// separators become dots, e.g. 1,250,000 shows as $ -1.250.000 under a culture that groups
		// with commas.
		for (float i = 1; i <= 100f; i+=3)
		{
			this.expenses.text = "$ -"+(projectExpenses*i).ToString("#,##0").Replace(',', '.');
			yield return new WaitForSeconds(0.03f);
		}

		this.bitsUsed.text = "Bits used (" +drill.BitsUsed.ToString() + "x500.000)";
		this.bitsLabel.ResetToBeginning();
		this.bitsLabel.PlayForward();
		yield return new WaitForSeconds(1f);

		int bitExpenses = drill.BitsUsed * drill.bitPrice;

		// A zero bit cost is written once as $ 0, and the count-up below leaves it alone.
		if (bitExpenses == 0)
		{
			this.bitPrice.text = "$ 0";
		}


		this.bitsValue.ResetToBeginning();
		this.bitsValue.PlayForward();
		for (float i = 0.01f; i <= 1f; i+=0.03f)
		{
			if (bitExpenses != 0)
			{
				this.bitPrice.text = "$ -"+Mathf.CeilToInt(bitExpenses * i).ToString("#,##0").Replace(',', '.');
			}

			yield return new WaitForSeconds(0.03f);
		}
		yield return new WaitForSeconds(1f);

		//Score
		this.scoreLabel.ResetToBeginning();
		this.scoreLabel.PlayForward();
		yield return new WaitForSeconds(1f);

		//calculate score
		const float max = 8000000f;	
		// Score is 8,000,000 scaled by accuracy, minus both expense totals, truncated to int.
		// Example: accuracy 0.95, bit cost 1,000,000 and project expenses 2,000,000 give
		// 4,600,000.
		int finalScore = (int)(max * accuracy - bitExpenses - drill.ProjectExpenses);

		drill.GameController.TempSavePlayerScore(drill, finalScore);

		// The count-up multiplies this by at most 100, so the shown figure loses the last two
		// digits: 4,600,037 ends as 4.600.000.
		int finalScorePercent = (int)(finalScore * 0.01f);

		if (finalScore < 0)
		{
			this.score.color = Color.red;
		}
		else
		{
			this.score.color = Color.black;
		}

		this.scoreValue.ResetToBeginning();
		this.scoreValue.PlayForward();

		for (int i = 1; i <= 100; i+=3)
		{
			this.score.text = "$ "+(finalScorePercent*i).ToString("#,##0").Replace(',', '.');
			yield return new WaitForSeconds(0.03f);
		}

		if (drill.GameController.HighscoreController.IsScoreTop15(finalScore))
		{
			this.highscoreLabel.ResetToBeginning();
			this.highscoreLabel.PlayForward();
		}

		yield return new WaitForSeconds(2.5f);
		drill.GameController.EnterHighscore();
	}
}
