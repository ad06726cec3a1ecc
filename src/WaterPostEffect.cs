/*
 * Draws a post-processing pass: each rendered frame is redrawn through every pass of
 * waterCompositionMaterial onto a quad at the camera's near plane, or copied unchanged when no
 * material is set. The component disables itself for its first frame and then re-enables.
 */
using UnityEngine;
using System.Collections;


public class WaterPostEffect : MonoBehaviour
{
	public Material waterCompositionMaterial = null;

	public WaterPostEffect() {
	}

	private void Start()
	{
		StartCoroutine(Hack());
	}

	private IEnumerator Hack()
	{
		// Off for one frame, then on again from the next frame.
		enabled = false;
		yield return 0;
		enabled = true;
	}

	private void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		float camNear = this.camera.nearClipPlane;
		// Half the vertical field of view in radians.
		float camFov = 0.017453292f * (this.camera.fieldOfView / 2);
		float camNearHeight = camNear / Mathf.Cos(camFov);
		// Hypotenuse times sine equals near times tangent, the near plane's half-height: 60° and
		// 0.3 give about 0.173.
		float camNearWidth = Mathf.Sin(camFov) * camNearHeight;
        
		// The 1.01 factor puts the quad just past the near plane and slightly enlarges it, so it
		// is not clipped.
		Vector3 nearClipPos = this.transform.position + this.transform.forward * camNear * 1.01f;
		Vector3 nearClipRight = this.transform.right * this.camera.aspect * camNearWidth * 1.01f;
		Vector3 nearClipUp = this.transform.up * camNearWidth * 1.01f;
		
		if (waterCompositionMaterial != null)
		{
			RenderTexture.active = destination;
			waterCompositionMaterial.SetTexture("_MainTex", source);
			GL.PushMatrix();
			GL.Clear (true, false, Color.black);
			
			for (int i = 0; i < waterCompositionMaterial.passCount; i++)
			{
				waterCompositionMaterial.SetPass(i);    
				GL.Begin(GL.QUADS);
				// Texture coordinates run from (0,0) bottom-left to (1,1) top-right around the
				// quad, in step with its corners.
				GL.TexCoord2(0.0f, 0.0f);
				GL.Vertex(nearClipPos - nearClipUp - nearClipRight);
				GL.TexCoord2(1.0f, 0.0f);
				GL.Vertex(nearClipPos - nearClipUp + nearClipRight);
				GL.TexCoord2(1.0f, 1.0f);
				GL.Vertex(nearClipPos + nearClipUp + nearClipRight);
				GL.TexCoord2(0.0f, 1.0f);
				GL.Vertex(nearClipPos + nearClipUp - nearClipRight);
                GL.End();
            }
            
            GL.PopMatrix();
            
        } else {
            Graphics.Blit(source, destination);
        }
    }
}
