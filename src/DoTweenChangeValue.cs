/*
 * Turns this transform about the Y axis to face goToMove. The first Update creates one reusable,
 * speed-based, linear tween, and every frame after that retargets it to the target's current
 * position.
 */
using DG.Tweening;
using UnityEngine;

public class DoTweenChangeValue : MonoBehaviour
{
	[SerializeField]
	private Vector3 pos;
	[SerializeField]
	private GameObject goToMove;
	private Tweener moveTween;

	private Tweener rotationTweener;

	[SerializeField]
	private float duration = 100;

	void Update ()
	{
		if (rotationTweener == null)
		{
			rotationTweener = transform
				.DOLookAt(Vector3.zero, duration, AxisConstraint.Y)
				.SetSpeedBased(true)
				.SetEase(Ease.Linear)
				.SetAutoKill(false);
		}
		
		rotationTweener.ChangeEndValue(goToMove.transform.position, duration, true);
	}
}
