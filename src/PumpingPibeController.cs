/*
 * Animates the pumping rig from a 0..1 factor by rotating the two pipe transforms in opposite
 * directions around Y and lengthening the bubble lifetimes. The factor is clamped first. With a
 * factor of 0.75, the pipes turn to -33.75° and +33.75° and bubbles live 0.7 s.
 */
using UnityEngine;

public class PumpingPibeController : MonoBehaviour 
{
    private const float MAX_PIBE_ROTATION = 45; //how much the pibe can pump down
    
	[SerializeField] private Transform leftPibeAnimator;
	[SerializeField] private Transform rightPibeAnimator;
	
	[SerializeField] private ParticleSystem bubblesRight;
	[SerializeField] private ParticleSystem bubblesLeft;
	[SerializeField] private ParticleSystem waterBurst;

	private float bubblesMinLifetime = 0.1f; 
	private float bubblesLiftetimeChange = 0.8f;
	
	void Start () 
	{
		// The water burst starts paused and is not resumed anywhere here.
		waterBurst.Pause();
	}
	
	/// <summary>
	/// Accepted value between 0 to 1
	/// </summary>
	/// <param name="rotationFactor"></param>
	public void SetPibeRotationRelative ( float rotationFactor ) 
	{
		rotationFactor = Mathf.Clamp01(rotationFactor);

        // Setting world rotation replaces any rotation the pipes had, leaving only the Y angle.
        leftPibeAnimator.rotation = Quaternion.Euler(0, -rotationFactor*MAX_PIBE_ROTATION , 0);
		rightPibeAnimator.rotation = Quaternion.Euler(0, rotationFactor*MAX_PIBE_ROTATION , 0);

		// Lifetime runs linearly from 0.1 s at factor 0 up to 0.9 s at factor 1.
		float newLifetime = bubblesMinLifetime + (rotationFactor * bubblesLiftetimeChange);
		
		bubblesRight.startLifetime = newLifetime;
		bubblesLeft.startLifetime = newLifetime;
	}
	
	void Update () 
	{
	}
}
