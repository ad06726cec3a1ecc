/*
 * Draws a selected unit's info panel that follows a world transform through the GuiWorldTransform
 * base, with a title, text, a close button and two grids of side-panel buttons. Show starts the
 * follow and fades the panel in. Update keeps fading in only while the unit is selected and
 * mVisible is true, and fades out otherwise. AddPanelButtons moves buttons out of other panels
 * into the grids, and Hide destroys them again.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuiUnitPanel : GuiWorldTransform, IUnitPanel
{
	[SerializeField] private UIGrid leftGridPanelHolder;
	[SerializeField] private UIGrid rightGridPanelHolder;
	[SerializeField] private UIWidget unitWidget;
	[SerializeField] private UILabel labelTitel;
	[SerializeField] private UILabel labelText;
	[SerializeField] private UIButton buttonClose;
	[SerializeField] private Collider backgroundCollider;
	[SerializeField] private TweenAlpha tweenAlpha;
	private bool unitIsSelected;
	
	private List<GuiPanelButton> buttons = new List<GuiPanelButton>();
	
	private void Awake()
	{
	}
	
	private IEnumerator DelayedReposition()
	{
		// Waits one frame before repositioning, so the grids lay out after this frame's changes
		// from Show.
		yield return 0;
		
		leftGridPanelHolder.Reposition();
		leftGridPanelHolder.repositionNow = true;

		rightGridPanelHolder.Reposition();
		rightGridPanelHolder.repositionNow = true;
	}
	
	#region IUnitPanel Members

	public string PanelTitel
	{
		set { labelTitel.text = value; }
	}
	
	public string PanelText
	{
		set { labelText.text = value; }
	}
	
	public Color PanelTitelColor
	{
		set { labelTitel.color = value; }
	}

	public void Show(Transform follow)
	{
		unitIsSelected = true;
		unitWidget.enabled = true;
		tweenAlpha.PlayForward();
		
		backgroundCollider.enabled = true;
		Setup(follow, new Vector3(0f, 0f, 0f),  new Vector3(0f, -40f, 0f));
		StartCoroutine(DelayedReposition());
	}
	
	protected override void Update()
	{
		base.Update();
		
		if (unitIsSelected && mVisible)
		{
			tweenAlpha.PlayForward();
		}
		else
		{
			tweenAlpha.PlayReverse();
		}
	}
	
	public void Hide()
	{
		unitWidget.enabled = false;
		tweenAlpha.PlayReverse();
		
		backgroundCollider.enabled = false;
		unitIsSelected = false;
		
		DestroyPanelButtons();
	}
	
	private void DestroyPanelButtons()
	{
		// Entries that were already destroyed compare equal to null in Unity and are skipped; each
		// callback is cleared before its button is destroyed.
		foreach (var b in buttons)
		{
			if (b == null)
			{
				continue;
			}

			b.onCallbackToggle = null;
			DestroyImmediate(b.gameObject);
		}
		
		buttons.Clear();
	}
	
	public void SetCloseButton(Action onClose)
	{
		buttonClose.onClick.Clear();
		buttonClose.onClick.Add(new EventDelegate(new EventDelegate.Callback(onClose)));
	}
	
	public void AddPanelButtons(GuiPanelSidePair[] newPanels)
	{
		foreach (var p in newPanels)
		{
			var mono = p.guiPanel as MonoBehaviour;
			if (mono == null)
			{
				Debug.LogError("AddPanelButtons " + p + " didn't have guiPanel, what is it going to show?\nTake a look at 'Message Button'");
				continue;
			}
			
			// Searches inactive children too and takes only the first GuiPanelButton; a panel with
			// none is logged and skipped.
			var panelButtons = mono.GetComponentsInChildren<GuiPanelButton>(true);
			if (panelButtons.Length <= 0)
			{
				Debug.LogError("AddPanelButtons " + mono + " didn't have GuiPanelButton, how is it going to show?\nTake a look at 'Message Button'");
				continue;
			}
			
			var pb = panelButtons[0];
			// leftOrRight true puts the button in the right grid, and false puts it in the left
			// grid.
			pb.transform.parent = p.leftOrRight ? rightGridPanelHolder.transform : leftGridPanelHolder.transform;
			pb.onCallbackToggle = OnCallbackToggle;
			buttons.Add(pb);
		}
		
		leftGridPanelHolder.Reposition();
		rightGridPanelHolder.Reposition();
	}
	
	private void OnCallbackToggle()
	{
		// A toggle on any one button hides every registered button, including the one that fired.
		foreach (var b in buttons)
		{
			b.Hide();
		}
	}

	#endregion
}
