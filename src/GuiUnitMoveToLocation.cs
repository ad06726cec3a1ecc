/*
 * A temporary marker that follows a world position on screen and then removes itself. Each frame
 * it projects the target through the main camera and disables its widgets while the point is off
 * screen. Otherwise it moves to the matching point of the UI camera tagged MainGameUiCamera.
 * TimeVisible seconds after Start, or after RemoveNow, it reverses its scale tween and destroys
 * itself once the tween duration plus 0.1 seconds has passed.
 */
using System;
using System.Collections;
using UnityEngine;

public class GuiUnitMoveToLocation : MonoBehaviour, IGuiUnitToLocation
{
	private const string MainGameUiCameraTag = "MainGameUiCamera";

	public float TimeVisible = 2f;

	protected Vector3 moveToLocation;

	protected bool mVisible = true;

	protected float endTime;

	private UnityEngine.Camera mainCamera;

	private UnityEngine.Camera uiCamera;

	private Vector3 mPos;

	private TweenScale tweener;

	private UnityEngine.Camera mainGameUiCamera
	{
		get
		{
			for (int i = 0; i < UICamera.list.size; i++)
			{
				UICamera uICamera = UICamera.list.buffer[i];
				// Picks the first enabled, active NGUI camera carrying the tag, or null when none
				// matches.
				if (!(uICamera == null) && uICamera.enabled && NGUITools.GetActive(uICamera.gameObject) && uICamera.tag.Equals(MainGameUiCameraTag))
				{
					return uICamera.cachedCamera;
				}
			}
			return null;
		}
	}

	private void Awake()
	{
		this.mainCamera = UnityEngine.Camera.main;
		this.uiCamera = this.mainGameUiCamera;
		this.tweener = base.GetComponentInChildren<TweenScale>();
	}

	private void Start()
	{
		this.endTime = Time.time + this.TimeVisible;
	}

	public void SetLocation(Vector3 movePosition)
	{
		this.moveToLocation = movePosition;
	}

	private void Update()
	{
		if (this.mainCamera == null)
		{
			this.mainCamera = UnityEngine.Camera.main;
			return;
		}
		this.mPos = this.mainCamera.WorldToViewportPoint(this.moveToLocation);
		// The point counts as visible when it is in front of the camera and strictly inside the 0
		// to 1 viewport on both axes.
		bool flag = this.mPos.z > 0f && this.mPos.x > 0f && this.mPos.x < 1f && this.mPos.y > 0f && this.mPos.y < 1f;
		if (this.mVisible != flag)
		{
			this.mVisible = flag;
			UIWidget[] componentsInChildren = base.gameObject.GetComponentsInChildren<UIWidget>();
			foreach (UIWidget uIWidget in componentsInChildren)
			{
				uIWidget.enabled = this.mVisible;
			}
		}
		if (this.mVisible)
		{
			this.mPos = this.uiCamera.ViewportToWorldPoint(this.mPos);
			this.mPos.z = 0f;
			base.transform.position = this.mPos;
		}
		// Once endTime has passed, this test holds every frame, so a new destroy coroutine starts
		// and the tween is reversed again each frame until the object is gone.
		if (this.endTime < Time.time)
		{
			base.StartCoroutine(this.DestroyMe(this.tweener.duration + 0.1f));
			this.tweener.PlayReverse();
		}
	}

	public void RemoveNow()
	{
		this.endTime = Time.time;
	}

	private IEnumerator DestroyMe(float dieTime)
	{
		yield return new WaitForSeconds(dieTime);
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
