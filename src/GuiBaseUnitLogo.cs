/*
 * Keeps a world-anchored logo over one BaseUnit and refreshes its readout from the unit, its
 * license zone and global events. SetBaseUnit must be called first: it stores the unit, anchors
 * the logo through the inherited Setup, and subscribes unit callbacks and three EventManager
 * events that all funnel into UpdateGui. OnDestroy removes the two unit callbacks and the
 * EventManager subscriptions. Update chooses one of four safety sprites each frame from the unit's
 * safety maintenance value. Selection expands the logo by reversing tweens and raising the panel
 * depth, and deselection plays them forward and lowers it.
 */
using System;
using UnityEngine;

public class GuiBaseUnitLogo : GuiWorldTransform, IGuiBaseUnitLogo
{
	[SerializeField]
	private UISprite spriteLogo;

	[SerializeField]
	private UISprite spriteIcon;

	[SerializeField]
	private UISprite safetyLow;

	[SerializeField]
	private UISprite safetyMediumLow;

	[SerializeField]
	private UISprite safetyMediumHigh;

	[SerializeField]
	private UISprite safetyHigh;

	[SerializeField]
	private UISprite spriteBbl;

	[SerializeField]
	private UISprite lockedSprite;

	[SerializeField]
	private UISprite shutdownSprite;

	[SerializeField]
	private UISprite movementLockedSprite;

	/// <summary>
	/// SetBaseUnit scans this array and calls Setup for every entry whose type matches the unit, so
	/// with duplicate types the last match wins, and with no match the logo is never anchored and
	/// does not move.
	/// </summary>
	[SerializeField]
	private GuiBaseUnitLogo.UnitLogoPosition[] unitLogoPositions;

	[SerializeField]
	private UILabel labelName;

	[SerializeField]
	private UIButton buttonLogo;

	[SerializeField]
	private UILabel labelPotential;

	[SerializeField]
	private RangeBar rangeBarOil;

	[SerializeField]
	private UILabel rangeBarLabel;

	[SerializeField]
	private TweenWidth tweenWidth;

	[SerializeField]
	private TweenHeight tweenHeight;

	private BaseUnit unit;

	private UIPanel panel;

	/// <summary>
	/// Set by Shutdown; while true, Update hides all safety sprites.
	/// </summary>
	private bool safetyShutdown;

	/// <summary>
	/// Set by Lock; while true, Update hides all safety sprites.
	/// </summary>
	private bool safetyLockdown;

	/// <summary>
	/// True for helicopters and research ships, which get no oil readout in UpdateGui and also
	/// animate their height on selection.
	/// </summary>
	private bool exploreUnit;

	/// <summary>
	/// False when no unit is set or the unit is a helicopter, research ship, license marker or
	/// seismic marker.
	/// </summary>
	private bool UnitHasSafetyMaintenance
	{
		get
		{
			if (this.unit != null && this.unit.type != UnitType.Helicopter && this.unit.type != UnitType.ResearchShip && this.unit.type != UnitType.LicenseMarker && this.unit.type != UnitType.SeismicMarker)
			{
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Starts with the name label and every safety sprite hidden; the panel is cached because the
	/// selection handlers change its depth.
	/// </summary>
	private void Awake()
	{
		this.labelName.gameObject.SetActive(false);
		this.safetyLow.enabled = false;
		this.safetyMediumLow.enabled = false;
		this.safetyMediumHigh.enabled = false;
		this.safetyHigh.enabled = false;
		this.panel = base.GetComponent<UIPanel>();
	}

	protected void Update()
	{
		// The base class projects the anchor to the screen before the safety icon is chosen.
		base.Update();
		// Quarter thresholds are tested from the top down. For example, a value of 0.6 fails the
		// 0.75 test and passes 0.5, so the medium-high sprite is lit. Any value under 0.25 lights
		// the low sprite.
		if (!this.UnitHasSafetyMaintenance || this.safetyShutdown || this.safetyLockdown)
		{
			this.safetyLow.enabled = false;
			this.safetyMediumLow.enabled = false;
			this.safetyMediumHigh.enabled = false;
			this.safetyHigh.enabled = false;
		}
		else if (this.unit.SafetyMaintenanceValue >= 0.75f)
		{
			this.Enable(this.safetyHigh);
		}
		else if (this.unit.SafetyMaintenanceValue >= 0.5f)
		{
			this.Enable(this.safetyMediumHigh);
		}
		else if (this.unit.SafetyMaintenanceValue >= 0.25f)
		{
			this.Enable(this.safetyMediumLow);
		}
		else if (this.unit.SafetyMaintenanceValue < 0.25f)
		{
			this.Enable(this.safetyLow);
		}
	}

	/// <summary>
	/// EventManager subscriptions are removed only when a manager is present.
	/// </summary>
	protected void OnDestroy()
	{
		Debug.Log("GuiBaseUnitLogo.OnDestroy");
		if (this.unit != null)
		{
			this.unit.onGetNewLicenseZone -= this.UpdateGui;
			this.unit.onSafetyMaintenanceChanged -= this.UpdateGui;
		}
		if (SingletonMonoBehaviour<global::EventManager>.Present)
		{
			SingletonInstantiatingMonoBehaviour<global::EventManager>.Instance.UnSubscribeToAll(this);
		}
	}

	/// <summary>
	/// Shows one safety sprite and hides the other three. Each enabled flag is written only when it
	/// changes, so repeating the same sprite every frame does nothing after the first call.
	/// </summary>
	private void Enable(UISprite sprite)
	{
		if (sprite != this.safetyLow && this.safetyLow.enabled)
		{
			this.safetyLow.enabled = false;
		}
		if (sprite != this.safetyMediumLow && this.safetyMediumLow.enabled)
		{
			this.safetyMediumLow.enabled = false;
		}
		if (sprite != this.safetyMediumHigh && this.safetyMediumHigh.enabled)
		{
			this.safetyMediumHigh.enabled = false;
		}
		if (sprite != this.safetyHigh && this.safetyHigh.enabled)
		{
			this.safetyHigh.enabled = false;
		}
		if (!sprite.enabled)
		{
			Debug.Log("Turn On " + sprite);
			sprite.enabled = true;
		}
	}

	/// <summary>
	/// UpdateGui, the selection handlers and Update's safety check all read the unit stored here,
	/// so this must run before any of them.
	/// </summary>
	public void SetBaseUnit(BaseUnit bu)
	{
		this.unit = bu;
		bu.SetUnitLogoGui(this);
		// The logo sprite is hidden on every client except the Photon master client.
		if (!PhotonNetwork.isMasterClient)
		{
			this.spriteLogo.gameObject.SetActive(false);
		}
		this.exploreUnit = (bu.type == UnitType.Helicopter || bu.type == UnitType.ResearchShip);
		for (int i = 0; i < this.unitLogoPositions.Length; i++)
		{
			if (this.unitLogoPositions[i].type == bu.type)
			{
				// The gui offset (0, 30, 0) is added in local space after projection, which lifts
				// the logo above the anchored point.
				base.Setup(bu.transform, this.unitLogoPositions[i].worldOffset, new Vector3(0f, 30f, 0f));
			}
		}
		this.labelName.text = this.unit.GetPrettyName();
		this.labelName.gameObject.SetActive(false);
		base.gameObject.name = "guiLogo " + bu.gameObject.name;
		this.labelPotential.gameObject.SetActive(false);
		this.rangeBarOil.gameObject.SetActive(false);
		// The icon name is set now, but the icon stays off until SetExpand(false) below enables it
		// again.
		this.spriteIcon.spriteName = bu.GetUnitIconName();
		this.spriteIcon.enabled = false;
		// The unit callbacks and the license and seismic events all route to UpdateGui, so the
		// readout follows license, seismic and safety changes.
		bu.onGetNewLicenseZone += this.UpdateGui;
		bu.onSafetyMaintenanceChanged += this.UpdateGui;
		SingletonInstantiatingMonoBehaviour<global::EventManager>.Instance.SubscribeTo(global::EventManager.Event.LicensePurchased, new global::EventManager.OnEventCallback(this.UpdateGui));
		SingletonInstantiatingMonoBehaviour<global::EventManager>.Instance.SubscribeTo(global::EventManager.Event.SeismicPurchased, new global::EventManager.OnEventCallback(this.UpdateGui));
		SingletonInstantiatingMonoBehaviour<global::EventManager>.Instance.SubscribeTo(global::EventManager.Event.SeismicPlayed, new global::EventManager.OnEventCallback(this.UpdateGui));
		bu.onSelected += this.ShowSelection;
		bu.onDeSelected += this.ShowDeselection;
		// Ends collapsed. ShowDeselection lowers the panel depth by one here as well, so after
		// setup the depth sits one below its starting value until the unit is selected.
		this.UpdateGui(this.unit.licenseZone);
		this.SetExpand(false);
		this.ShowDeselection();
	}

	/// <summary>
	/// Reverses the width tween, and the height tween for exploration units. It raises the depth by
	/// one, and ShowDeselection subtracts it again.
	/// </summary>
	private void ShowSelection()
	{
		if (this.tweenWidth != null)
		{
			this.tweenWidth.PlayReverse();
		}
		if (this.tweenHeight != null && this.exploreUnit)
		{
			this.tweenHeight.PlayReverse();
		}
		this.panel.depth++;
		this.SetExpand(true);
	}

	/// <summary>
	/// If the width tween is missing, it is fetched from this GameObject before playing forward.
	/// </summary>
	private void ShowDeselection()
	{
		if (this.tweenWidth == null)
		{
			Debug.LogError("tweenWidth was null ");
			this.tweenWidth = base.GetComponent<TweenWidth>();
		}
		this.tweenWidth.PlayForward();
		if (this.exploreUnit)
		{
			this.tweenHeight.PlayForward();
		}
		this.panel.depth--;
		this.SetExpand(false);
	}

	/// <summary>
	/// Expanded shows the bubble and name and hides the small icon, and collapsed does the reverse.
	/// UpdateGui then runs, and for exploration units it turns the bubble off again.
	/// </summary>
	private void SetExpand(bool state)
	{
		this.spriteIcon.enabled = !state;
		this.spriteBbl.gameObject.SetActive(state);
		this.labelName.gameObject.SetActive(state);
		this.UpdateGui();
	}

	/// <summary>
	/// This parameterless overload serves as the event callback and reads the unit's current
	/// license zone.
	/// </summary>
	private void UpdateGui()
	{
		this.UpdateGui(this.unit.licenseZone);
	}

	/// <summary>
	/// Chooses what the potential label or the oil range bar shows, based on license state,
	/// ownership and unit kind. Exploration units return early with every readout hidden.
	/// </summary>
	private void UpdateGui(License li)
	{
		if (this.exploreUnit)
		{
			this.labelPotential.gameObject.SetActive(false);
			this.rangeBarOil.gameObject.SetActive(false);
			this.spriteBbl.gameObject.SetActive(false);
			return;
		}
		this.labelName.text = ((!this.unit.shutDown) ? this.unit.GetPrettyName() : GUIString.HeadlineUnitShutDown);
		// Ownership compares the license owner with the unit's owner.
		bool flag = li.owner == this.unit.Owner;
		Reservoir reservoirFound = li.reservoirFound;
		// A license held by anyone else shows the bought text in gray, whatever its state.
		if (li.state != License.State.Unowned && !flag)
		{
			this.labelPotential.text = GUIString.Bought;
			this.labelPotential.color = ColorHelper.TordatraGray;
			this.ShowOilLabel(true);
		}
		else if (li.state == License.State.Unowned)
		{
			// Deep drill ships show an availability text in place of the potential estimate.
			if (this.unit.specificType == UpgradeUnitType.DeepDrillShip)
			{
				this.labelPotential.text = GUIString.AvailableCaps;
				this.labelPotential.color = ColorHelper.TordatraGray;
				this.ShowOilLabel(true);
			}
			else
			{
				this.labelPotential.text = Reservoir.PotentialSizeToPrettyString(li.potentialSize);
				this.labelPotential.color = Reservoir.PotentialSizeToPrettyColor(li.potentialSize);
				this.ShowOilLabel(true);
			}
		}
		else if (li.state == License.State.Owned)
		{
			if (this.unit.specificType == UpgradeUnitType.DeepDrillShip)
			{
				this.labelPotential.text = GUIString.SeismicAnalysisNotDoneYet;
				this.labelPotential.color = ColorHelper.TordatraGray;
				this.ShowOilLabel(true);
			}
			else
			{
				this.labelPotential.text = Reservoir.ExpectedSizeToPrettyString(li.expectedSize);
				this.labelPotential.color = Reservoir.ExpectedSizeToColor(li.expectedSize);
				this.ShowOilLabel(true);
			}
		}
		else if (reservoirFound != null)
		{
			// Reached only for a license owned by the unit's owner, in a state other than Unowned
			// or Owned, with a found reservoir.
			if (this.unit.IsUnit())
			{
				if (this.unit.specificType == UpgradeUnitType.DeepDrillShip)
				{
					// Relies on License.State ordering: Production and every later state count as
					// producing.
					if (li.state >= License.State.Production)
					{
						this.labelPotential.text = GUIString.YouAreProducingOil;
						this.labelPotential.color = ColorHelper.TordatraGray;
						this.ShowOilLabel(true);
					}
					else if (li.state == License.State.SeismicPlayed || li.state == License.State.Drilling || li.state == License.State.DrillingPlayed)
					{
						Vector2 sizeRange = reservoirFound.sizeRange;
						this.UpdateOilBar(reservoirFound.procentRange, sizeRange.x, sizeRange.y);
						this.ShowOilLabel(false);
					}
					else
					{
						this.labelPotential.text = GUIString.OilRigAlreadyHere;
						this.labelPotential.color = ColorHelper.TordatraGray;
						this.ShowOilLabel(true);
					}
				}
				else
				{
					this.labelPotential.text = GUIString.LicenseOwnedByYou;
					this.labelPotential.color = ColorHelper.TordatraGray;
					this.ShowOilLabel(true);
				}
			}
			else
			{
				// For objects that are not units, the bar shows the reservoir's size range during
				// seismic or drilling. After drilling or in production it shows a third of the
				// total barrels up to the total, so 900 barrels gives 297 - 900. In any other
				// state the bar keeps its previous values but is still made visible.
				Vector2 vector;
				if (li.state == License.State.SeismicPlayed || li.state == License.State.Drilling)
				{
					vector = reservoirFound.sizeRange;
					this.UpdateOilBar(reservoirFound.procentRange, vector.x, vector.y);
				}
				else if (li.state == License.State.DrillingPlayed || li.state == License.State.Production)
				{
					vector = new Vector2(reservoirFound.totalBarrels * 0.33f, reservoirFound.totalBarrels);
					this.UpdateOilBar(reservoirFound.procentRange, vector.x, vector.y);
				}
				this.ShowOilLabel(false);
			}
		}
		else
		{
			// With no reservoir found yet, the label falls back to the potential estimate.
			this.labelPotential.text = Reservoir.PotentialSizeToPrettyString(li.potentialSize);
			this.labelPotential.color = Reservoir.PotentialSizeToPrettyColor(li.potentialSize);
			this.ShowOilLabel(true);
		}
	}

	/// <summary>
	/// Exactly one of the label and the bar is active after each call.
	/// </summary>
	private void ShowOilLabel(bool showLabel)
	{
		this.labelPotential.gameObject.SetActive(showLabel);
		this.rangeBarOil.gameObject.SetActive(!showLabel);
	}

	/// <summary>
	/// Handlers are added without clearing, so each call stacks another click action. An unassigned
	/// button is ignored.
	/// </summary>
	public void SetLogoButton(Action action)
	{
		if (this.buttonLogo != null)
		{
			this.buttonLogo.onClick.Add(new EventDelegate(new EventDelegate.Callback(action.Invoke)));
		}
	}

	/// <summary>
	/// Besides toggling the icon, the lock flag makes Update hide the safety sprites.
	/// </summary>
	public void Lock(bool isLocked)
	{
		this.lockedSprite.gameObject.SetActive(isLocked);
		this.lockedSprite.enabled = isLocked;
		this.safetyLockdown = isLocked;
	}

	public void Shutdown(bool isShutdown)
	{
		this.shutdownSprite.gameObject.SetActive(isShutdown);
		this.shutdownSprite.enabled = isShutdown;
		this.safetyShutdown = isShutdown;
	}

	/// <summary>
	/// Toggles only the icon and leaves the safety display alone, unlike Lock and Shutdown.
	/// </summary>
	public void LockMovement(bool isLocked)
	{
		this.movementLockedSprite.gameObject.SetActive(isLocked);
		this.movementLockedSprite.enabled = isLocked;
	}

	/// <summary>
	/// Both bounds are floored before formatting, so 1200.7 and 3400.2 become the converter's
	/// strings for 1200 and 3400, joined by " - ".
	/// </summary>
	public void UpdateOilBar(Vector2 minMaxRange, float barRange1, float barRange2)
	{
		string text = LannevoIntToStringConverter.IntToString(Mathf.FloorToInt(barRange1));
		text = text + " - " + LannevoIntToStringConverter.IntToString(Mathf.FloorToInt(barRange2));
		this.UpdateOilBar(minMaxRange, text);
	}

	public void UpdateOilBar(Vector2 minMaxRange, string barText)
	{
		this.rangeBarOil.MinMaxRange = minMaxRange;
		this.rangeBarLabel.text = barText;
	}

	/// <summary>
	/// An Inspector entry that pairs a unit type with the world offset the logo is anchored at.
	/// </summary>
	[Serializable]
	public struct UnitLogoPosition
	{
		public UnitType type;

		public Vector3 worldOffset;
	}
}
