/*
 * Networked placeholder shown while a unit is being built. Start reads {owner uid, build time}
 * from the instantiation data, parents itself under the owner and moves its renderers onto a
 * private material copy. On the owning client only, it also shows the fill quad and a HUD bar.
 * Update blends that copy's colour and the fill by elapsed real time, and OnDestroy removes the
 * bar when the build task destroys the placeholder.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using DG.Tweening.Core;
using Pathfinding;
using Pathfinding.RVO;

public class BaseUnitConstruction : MonoBehaviour
{
	[SerializeField]
	private Color startColor;
	[SerializeField]
	private Color endColor;
	[SerializeField]
	private Material meshMaterial;
	[SerializeField]
	private QuadFiller quadFiller;

	private float startTime;
	private float endTime;

	private Material materialCopy;
	private PhotonView pv;


	private Bounds bounds;

	private void Start()
	{
		pv = GetComponent<PhotonView>();
		var owner = (int)pv.instantiationData[0];
		var buildTime = (float)pv.instantiationData[1];
		var player = BasePlayer.FindPlayerFromUid(owner);
		transform.parent = player.transform;

		startTime = Time.realtimeSinceStartup;
		endTime = startTime + buildTime;

		// A per-instance copy, so the colour blend does not touch other placeholders that share
		// the material.
		materialCopy = new Material(meshMaterial);
		var mrs = GetComponentsInChildren<MeshRenderer>();
		foreach(var mr in mrs)
		{
			if(mr.sharedMaterial == meshMaterial)
				mr.sharedMaterial = materialCopy;
		}

		if (pv.isMine)
		{
			quadFiller.gameObject.SetActive(true);
			if( buildTime > 1f ) //anything below 1 sec. is considered an animation, no quick and needy bar
				SingletonInstantiatingMonoBehaviour<GuiLocator>.Instance.GuiTycoonHud.AddContructionGui(transform,buildTime);
		}
		else
			quadFiller.gameObject.SetActive(false);

		if( collider != null )
		{
			
			bounds = new Bounds(transform.position, Vector3.zero);
			var colliders = GetComponentsInChildren<Collider>();
			foreach(var c in colliders)
				bounds.Encapsulate(c.bounds);
			
			var boundsS = collider.bounds.size;
			// Expand adds 180 to the total size, 90 on each side, before the pathfinding graph is
			// rebuilt inside that box.
			bounds.Expand(180f);
			
			var gquo = new GraphUpdateObject(bounds);
			gquo.updatePhysics = true;
			AstarPath.active.UpdateGraphs(gquo, 0.01f);
			
			var rvo = gameObject.AddComponent<RVOController>();
			if(rvo != null)
			{
				var dosRVORad = new DOSetter<float>(value => 
				                                    {
					rvo.radius = value;
				});
				
				// The RVO radius tweens from 60 to the collider's x size over the build time.
				var keyRVO = DOTween.To(dosRVORad, 60, boundsS.x, buildTime);
				keyRVO.SetEase(Ease.InOutBack);
			}
			
			StartCoroutine(ValidateGraph());	
		}
	}

	private void Update()
	{
		// Fraction of build time elapsed: a 4 s build gives 0.25 after 1 s. Color.Lerp clamps this
		// value, but the fill receives it unclamped.
		float lerpTime = (Time.realtimeSinceStartup - startTime) / (endTime - startTime);
		materialCopy.SetColor("_Color", Color.Lerp(startColor, endColor, lerpTime));

		if (pv.isMine)
		{
			quadFiller.FillAmount = lerpTime;
		}
	}

	void OnDestroy()
	{
		if(pv != null && pv.isMine)
			SingletonInstantiatingMonoBehaviour<GuiLocator>.Instance.GuiTycoonHud.RemoveContructionBar(transform);
	}

	void OnDrawGizmosSelected ()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawWireCube( bounds.center, bounds.size);   
	}

	IEnumerator ValidateGraph ()
	{
		yield return new WaitForSeconds(0.1f);
	}
}
