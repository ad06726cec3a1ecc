/*
 * Keeps a UI sprite over a world position as seen by a drill camera. Setup supplies the point, the
 * camera and two screen anchors; until it runs, Update does nothing.
 */
using UnityEngine;

public class PocketGUI : MonoBehaviour
{
	private	Vector3			worldPosition;
	private Transform		screenPositionLeft;
	private Transform		screenPositionRight;

	private Camera			drillCamera				= null;

	private Vector3			mPos;
	private UISprite		sprite					= null;

	protected void Start ()
	{
		sprite = GetComponent<UISprite>();
	}


	protected void Update ()
	{
		if (drillCamera == null)
		{
			return;
		}

		mPos = drillCamera.WorldToViewportPoint(worldPosition);
		const float dif = 0.1f;

		// The sprite shows while the viewport point lies within 0.1 beyond each edge of 0..1. It
		// is placed linearly between the anchors, e.g. x = 0.5 lands midway.
		if (mPos.x > -dif && mPos.x < 1f + dif && mPos.y > -dif && mPos.y < 1f + dif)
		{
			sprite.enabled = true;

			Vector2 diffVec = new Vector2(screenPositionRight.localPosition.x - screenPositionLeft.localPosition.x,
									screenPositionRight.localPosition.y - screenPositionLeft.localPosition.y);

			this.transform.localPosition = new Vector3	(screenPositionLeft.localPosition.x + diffVec.x * mPos.x,
														screenPositionLeft.localPosition.y + diffVec.y * mPos.y,
														0);
		}
		else
		{
			sprite.enabled = false;
		}
	}

	public void Setup(Vector3 worldPos, Transform screenPosLeft, Transform screenPosRight, Camera mCamera)
	{
		drillCamera			= mCamera;
		worldPosition		= worldPos;
		screenPositionLeft	= screenPosLeft;
		screenPositionRight = screenPosRight;
	}
}
