/*
 * Makes a mesh see-through while it overlaps objects on layer 19. Trigger entry counts the contact
 * and switches every cached renderer to the transparent shader at alpha 0.3. Trigger exit
 * decrements the count and runs FadeIn, which puts the original shaders back.
 */
using UnityEngine;
using System.Collections;

public class CollisionAlphaFade : MonoBehaviour
{


	[SerializeField] private Shader transparentShader;
	
	[SerializeField] private GameObject meshParent;
	[SerializeField] private MeshRenderer[] mrs;
	[SerializeField] private Shader[] originalShaders;

	internal bool fadeOut;
	private float initialColorChange = 0.25f;
	private int collisionCount;

	private void Awake()
	{
		mrs = meshParent.GetComponentsInChildren<MeshRenderer>(true);
		// originalShaders[i] belongs to mrs[i], and SetAlpha relies on that pairing.
		originalShaders = new Shader[mrs.Length];

		for(int i = 0; i < mrs.Length; i++)
		{
			MeshRenderer mr = mrs[i];
			originalShaders[i] = mr.material.shader;
		}
	}

	private void Update ()
	{
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.layer == 19)
		{
			CollisionAlphaFade alphaFade = other.gameObject.GetComponentInChildren<CollisionAlphaFade>();

			if(alphaFade != null && FadeOther(alphaFade))
			{
			}

			collisionCount++;

			fadeOut = true;
			SetAlpha(0.3f);
		}
	}
	void OnTriggerStay(Collider other)
	{
		
	}
	void OnTriggerExit(Collider other)
	{
		if (other.gameObject.layer == 19)
		{
			Debug.Log(Time.frameCount + " OnTriggerExit " + collisionCount + " " + other + " " + other.gameObject.layer);
																					
			Debug.Log(this + " OnTriggerExit " + collisionCount + " " + other.gameObject + " " + other.gameObject.layer);
			collisionCount--;
			StartCoroutine(FadeIn());
		}
	}

	private bool FadeOther(CollisionAlphaFade alphaFade)
	{
		if(alphaFade == null)
			return false;

		if(alphaFade.fadeOut)
			return true;

		// Compares squared diagonal lengths: an other collider of size (2,2,2) gives 12, which is
		// under 48 for (4,4,4), so this returns true.
		if(alphaFade.gameObject.collider.bounds.size.sqrMagnitude < collider.bounds.size.sqrMagnitude)
			return true;



		return false;
	}


	private IEnumerator FadeOut()
	{
		fadeOut = true;
		SetAlpha(0.3f);
		yield return 0;
	}

	private IEnumerator FadeIn()
	{
		fadeOut = false;

		
		SetAlpha(1f);

		yield return 0;
	}
	
	private void SetAlpha(float alpha)
	{
		// Restoring only switches the shader back; the colour alpha set earlier stays on the
		// material.
		bool transparemt = alpha < 1f;

		for(int i = 0; i < mrs.Length; i++)
		{
			MeshRenderer mr = mrs[i];
			
			if(transparemt)
			{
				mr.material.shader = transparentShader;
				Color c = mr.material.color;
				c.a = alpha;
				mr.material.color = c;
			}
			else
			{
				mr.material.shader = originalShaders[i];
			}

		}


	}
}
