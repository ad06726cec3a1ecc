/*
 * A globe marker for one level that follows a world transform through its GuiWorldTransform base
 * and fades by depth. ToggleCircleAndInfo plays the alpha and scale tweens forward or back to
 * match the toggle and reports the new value to the callback from SetOnToggleChanged. Two flags
 * gate the toggle: CanBeVisible sets permission and writes it straight to the toggle, while
 * ShouldShowIfVisible turns the toggle on only while permission holds. id is assigned by the globe
 * and handed to the start callback.
 */
using UnityEngine;
using System;
using NGUI;


public class GuiLocationMarker : GuiWorldTransform, IGuiLocationMarker
{
    [SerializeField]
    private UILabel locationLabel;
    [SerializeField]
    private UILabel objectiveLabel;
    [SerializeField]
    private UILabel difficultyLabel;
    [SerializeField]
    private TweenAlpha tweenAlpha;
    [SerializeField]
    private TweenScale tweenScale;
    [SerializeField]
    private UIToggle toggle;
    [SerializeField]
    private UIButton start;
    public int id;
    private UIWidget locationWidget;

    private event Action<bool> OnToggleChanged;

    public bool IsSelected { get; set; }

    private bool canBeVissible = true;

    private void Awake()
    {
        locationWidget = GetComponent<UIWidget>();
    }

    protected override void Update()
    {
        base.Update();
        // Selected markers are fully opaque. Otherwise world z maps onto 0..1 with clamping: z 0.5
        // gives 0 (alpha .25), z 0 gives .5 (alpha .625), z -0.5 or less gives 1 (alpha 1).
        float transition = IsSelected ? 1 : Mathf.InverseLerp(.5f, -.5f, worldTransform.position.z);
        locationWidget.alpha = Mathf.Lerp(.25f, 1, transition);
    }

    public void SetLocationText(string text)
    {
        locationLabel.text = text;
    }

    public void SetLocationWorldTransform(Transform t)
    {
        // Zero offsets place the marker exactly at the level transform.
        Setup(t, Vector3.zero, Vector3.zero);
    }

    public void SetStartButtonCallback(Action<int> callback)
    {
        // The lambda reads id when the click happens, so an id assigned after registration still
        // applies. Each call adds another handler.
        start.onClick.Add(new EventDelegate(() =>
        {
            callback(id);
        }));
    }

    public void ToggleCircleAndInfo()
    {
        if (toggle.value)
        {
            ShowCircleAndInfo();
        }
        else
        {
            HideCircleAndInfo();
        }
        if (OnToggleChanged != null)
        {
            OnToggleChanged(toggle.value);
        }
    }


    public void CanBeVisible(bool state)
    {
        canBeVissible = state;
        // Writing the toggle directly means CanBeVisible(true) opens the marker without
        // ShouldShowIfVisible.
        toggle.value = canBeVissible;
    }

    public void ShouldShowIfVisible(bool state)
    {
        bool newState = canBeVissible && state;
        // Writes only on change, so an unchanged state does not touch the toggle.
        if (newState != toggle.value)
        {
            toggle.value = newState;
        }
    }

    public void SetObjectiveAndDifficultyText(string objective, string difficulty)
    {
        objectiveLabel.text = objective;
        difficultyLabel.text = difficulty;
    }

    public void SetOnToggleChanged(Action<bool> callback)
    {
        // Replaces any earlier callback instead of adding to it.
        OnToggleChanged = callback;
    }

    private void ShowCircleAndInfo()
    {
        tweenAlpha.PlayForward();
        tweenScale.PlayForward();
        IsSelected = true;
    }

    private void HideCircleAndInfo()
    {
        tweenAlpha.PlayReverse();
        tweenScale.PlayReverse();
        IsSelected = false;
    }
}
