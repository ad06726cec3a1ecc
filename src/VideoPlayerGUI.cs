/*
 * Reparents the video overlay under the first live UIRoot on the gui2d layer, resets its local
 * transform and anchors topRect to that root with zero offsets. Without such a root the overlay
 * stays where it is.
 */
using UnityEngine;

public class VideoPlayerGUI : SingletonInstantiatingMonoBehaviour<VideoPlayerGUI>
{
	public UITexture movieTexture;

	public UIRect topRect;

	private void Awake()
	{
		UIRoot uIRoot = null;
		for (int i = 0; i < UIRoot.list.Count; i++)
		{
			if ((bool)UIRoot.list[i] && UIRoot.list[i].gameObject.layer == LayerMask.NameToLayer("gui2d"))
			{
				uIRoot = UIRoot.list[i];
				break;
			}
		}
		if (uIRoot != null)
		{
			base.transform.parent = uIRoot.transform;
			base.transform.localPosition = Vector3.zero;
			base.transform.localRotation = Quaternion.identity;
			base.transform.localScale = Vector3.one;
			topRect.SetAnchor(uIRoot.gameObject, 0, 0, 0, 0);
		}
	}
}
