/*
 * Routes the production mini-game's sounds through the SoundController singleton. The ambient loop
 * fades in and out through tweens that call Fade, and one-shot effects share a single effects
 * source. GameDidStop stops the effects and then fades the ambient out over 0.9 seconds.
 */
using UnityEngine;

public class ProductionGameAudioController : MonoBehaviour {

	public void StartAmbient(){
		SoundController.Instance.PlayProductionAmbient();
		// Volume starts at zero so the tween fades the ambient in from silence to 0.65 over 2.6
		// seconds, on unscaled time.
		SoundController.Instance.productionGameAmbientSource.volume = 0;
        DG.Tweening.TweenSettingsExtensions.SetUpdate<DG.Tweening.Tweener>(DG.Tweening.DOTween.To(new DG.Tweening.Core.DOSetter<float>(Fade), 0f, 0.65f, 2.6f), true
		);

	}

	public void StopAmbient(float time){
		SoundController.Instance.StopProductionAmbient();
		DG.Tweening.TweenSettingsExtensions.SetUpdate<DG.Tweening.Tweener>(DG.Tweening.DOTween.To(new DG.Tweening.Core.DOSetter<float>(Fade), .65f, 0f, time), true
		);
	}

	/// <summary>
	/// Tween values are scaled by the effects volume: level 0.65 with VolumeFx 0.5 sets 0.325.
	/// </summary>
	public void Fade(float level){
		SoundController.Instance.productionGameAmbientSource.volume =  level * SoundController.Instance.VolumeFx;
	}


	public void GameInMotion(){
		SoundController.Instance.PlayProductionMotion();
	}

	public void PibesAreMoving(){
		SoundController.Instance.productionGameEffectsSource.clip = SoundController.Instance.produtionPibesStartMovement;
		SoundController.Instance.productionGameEffectsSource.loop = false;
		SoundController.Instance.productionGameEffectsSource.volume = .4f * SoundController.Instance.VolumeFx;
		SoundController.Instance.productionGameEffectsSource.Play();
	}

	public void PibesDidStiop(){
		// The movement clip is cut first, then the stop sound plays at full effects volume.
		SoundController.Instance.StopProductionEffects();
		SoundController.Instance.productionGameEffectsSource.volume = 1f * SoundController.Instance.VolumeFx;
		SoundController.Instance.PlayProductionPibesStop();
	}

	public void StopEffects(){
		SoundController.Instance.StopProductionEffects();
	}

	public void GameCompleted(){
		SoundController.Instance.productionGameEffectsSource.Stop();
		SoundController.Instance.productionGameEffectsSource.clip = SoundController.Instance.productionGameSteamBurst;
		SoundController.Instance.productionGameEffectsSource.volume = .5f * SoundController.Instance.VolumeFx;
		SoundController.Instance.productionGameEffectsSource.loop = false;
		SoundController.Instance.productionGameEffectsSource.Play();
	}

	public void GameDidStop(){
		StopEffects();
		StopAmbient(.9f);
	}
}
