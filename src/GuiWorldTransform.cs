/*
 * The base class that pins a UI element to a world transform. Each frame it projects the target
 * plus worldOffset into the main camera's viewport. When that point is behind the camera or off
 * screen, it hides the element through its UIPanel or UIWidget alpha. Otherwise it places the
 * element at the matching UI camera point, plus guiOffset in local space. Nothing moves until
 * Setup provides a transform.
 */
using UnityEngine;

public class GuiWorldTransform : MonoBehaviour, IGuiWorldTransform
{
	protected Transform worldTransform;

	protected Vector3 worldOffset = Vector3.zero;

	protected Vector3 guiOffset = Vector3.zero;

	protected bool mVisible = true;

	private UnityEngine.Camera mainCamera;

	private UnityEngine.Camera uiCamera;

	private Vector3 mPos;

	private UIPanel uiPanel;

	private UIWidget uiWidget;

	protected void Start()
	{
		this.mainCamera = UnityEngine.Camera.main;
		this.uiCamera = UICamera.mainCamera;
		this.uiPanel = base.GetComponent<UIPanel>();
		this.uiWidget = base.GetComponent<UIWidget>();
	}

	protected virtual void Update()
	{
		if (this.worldTransform == null)
		{
			return;
		}
		// A missing camera is looked up again and the frame is skipped.
		if (this.mainCamera == null)
		{
			this.mainCamera = UnityEngine.Camera.main;
			return;
		}
		if (this.uiCamera == null)
		{
			this.uiCamera = UICamera.mainCamera;
			return;
		}
		this.mPos = this.mainCamera.WorldToViewportPoint(this.worldTransform.position + this.worldOffset);
		// Visible means in front of the camera and strictly inside the 0 to 1 viewport on both
		// axes; alpha is written only when this changes.
		bool flag = this.mPos.z > 0f && this.mPos.x > 0f && this.mPos.x < 1f && this.mPos.y > 0f && this.mPos.y < 1f;
		if (this.mVisible != flag)
		{
			this.mVisible = flag;
			this.SetAlpha((!this.mVisible) ? 0 : 1);
		}
		if (this.mVisible)
		{
			this.mPos = this.uiCamera.ViewportToWorldPoint(this.mPos);
			this.mPos.z = 0f;
			base.transform.position = this.mPos;
			base.transform.localPosition += this.guiOffset;
		}
	}

	public void Setup(Transform worldTrans, Vector3 wOffset, Vector3 gOffset)
	{
		this.worldTransform = worldTrans;
		this.worldOffset = wOffset;
		this.guiOffset = gOffset;
	}

	private void SetAlpha(float amount)
	{
		// The panel alpha is preferred; the widget alpha is used only when there is no UIPanel.
		if (this.uiPanel != null)
		{
			this.uiPanel.alpha = amount;
		}
		else if (this.uiWidget != null)
		{
			this.uiWidget.alpha = amount;
		}
	}
}
