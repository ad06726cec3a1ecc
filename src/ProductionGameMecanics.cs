/*
 * Maps the minigame slider position and precision score to oil-barrel yields. The slider
 * interpolates linearly between two ranges: the full total down to a third of it, and 40000 up to
 * 80000 barrels per minute. Scores below 0.3 are raised to 0.3 before they scale these maxima.
 */
using System;
using UnityEngine;

public class ProductionGameMecanics
{
	//spcific stats to how the heat map work
	private float leftBarrels;
	private float rightBarrels;
	private float leftBarrelsPrMinute = 40000;
	private float rightBarrelsPrMinute = 80000;
    
    float WORST_SCORE_POSSIBLE = 0.3f; //to avoid 0

	public ProductionGameMecanics(float barrelsTotal) 
	{
		leftBarrels = barrelsTotal;
		// With 1000 barrels, the slider runs from 1000 at 0 down to 330 at 1.
		rightBarrels = leftBarrels*0.33f;//because the heatmap use this ratio
	}

	public void OilBarrelsCalculator(double val, IProductionGameGui guiMinigame)
    {
		// Values are truncated to whole numbers only for display, and the unrounded floats stay in
		// the getters.
		int barrels = (int)GetBarrelsTotal(val);
		int barrelsPrMinute = (int)GetBarrelsPrMinute(val);

		guiMinigame.SetBarrelsTotal(GUIString.BarrelsTotal + LannevoIntToStringConverter.IntToString(barrels));
		guiMinigame.SetBarrelsPrDay( GUIString.BarrelsPrMinute +LannevoIntToStringConverter.IntToString(barrelsPrMinute));
    }

	public float GetBarrelsTotal(double val)
	{
        // Mathf.Lerp clamps val to 0..1, so out-of-range sliders pin to the ends. A slider of 0.5
        // on 1000 barrels gives 665.
        float barrels = Mathf.Lerp(leftBarrels, rightBarrels, (float)val);
        return Math.Max(1, barrels);
    }
    
	public float GetBarrelsPrMinute(double val) 
	{
        // A slider of 0.5 gives 60000, and the floor of 1 cannot trigger with these positive
        // bounds.
        return Math.Max(1, Mathf.Lerp(leftBarrelsPrMinute, rightBarrelsPrMinute, (float) val));
	}

    
    public float GetBarrelsFromScore(float score, double sliderVal)
    {
        float maxBarrels = GetBarrelsTotal(sliderVal);
        float res = maxBarrels * Math.Max(WORST_SCORE_POSSIBLE, score);
        Debug.Log("GetBarrelsFromScore " + score + " ~ " + res);
        return res;
    }
    
	public float GetBarrelsPrMinuteFromScore(float score, double sliderVal)
    {
	    return GetBarrelsPrMinute(sliderVal) * Math.Max(WORST_SCORE_POSSIBLE, score);
    }
    
}
