/*
 * Animates a shader cutoff angle on this object's material from the full-circle value 2π toward a
 * fixed open angle with a DOTween tween. OnDestroy frees the material instance created by reading
 * renderer.material.
 */
using UnityEngine;
using DG.Tweening;

public class Heatmap : MonoBehaviour
{
	const float angleStart = 2 * Mathf.PI; //or closed
	const float angleOpen = 4.649557f;

	void Start () {
		renderer.material.SetFloat("_CutoffAngle", angleStart);	
		renderer.material.SetVector("worldPosition2D", transform.position);
		Matrix4x4 test = Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0.0f, 0.0f, -11.0f), Vector3.one); 
		renderer.material.SetMatrix("meshRotationAdjustment", test);
	}

	public void Unfold(float delay, float time) {
		renderer.material.SetFloat("_CutoffAngle", angleStart); 

		// SetUpdate(true) runs the tween on unscaled time, so it still plays while Time.timeScale
		// is zero.
		DOTween.To(HeatmapUnfold, angleStart, angleOpen, time).SetUpdate(true).SetEase(Ease.InOutBack).SetDelay(delay);
	}

	public void OnBeginGame() {

	}

	#region Popup Animation
	void HeatmapUnfold(float tweenVal) {
		renderer.material.SetFloat("_CutoffAngle", tweenVal); 
	}
	void OnDestroy() {
		DestroyImmediate(renderer.material);
	}
	#endregion


	void Update () {
	}
}
