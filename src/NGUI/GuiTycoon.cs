/*
 * Central holder of the in-game NGUI panels. Awake finds the first child implementing each panel
 * interface, clones the upgrade panel twice for tech and misc variants, and collects every child
 * IGuiPanel. Awake then registers with GuiLocator and announces GuiStarted next frame, and Start
 * hides every collected panel. Popups are built on UnitPanel: ShowPopup and AddToPopup record the
 * panels they receive, and HidePopup destroys those panels' game objects, so panels handed in
 * belong to the popup afterwards. While a modal is showing, popup calls are refused until
 * HideModal clears the flag. CreateNewPanel clones registered templates under UnitPanel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NGUI
{
	public class GuiTycoon : MonoBehaviour, IGuiTycoon
	{
		/// <summary>
		/// Set by ShowModal and cleared by HideModal; blocks ShowPopup and AddToPopup while true.
		/// </summary>
		private bool modalShowing;

		private readonly List<IGuiPanel> allPanels = new List<IGuiPanel>();

		/// <summary>
		/// Panels from AddToPopup; together with newPanels they are destroyed and cleared by
		/// DestroyAllPanels.
		/// </summary>
		private readonly List<IGuiPanel> addedPanels = new List<IGuiPanel>();

		/// <summary>
		/// Panels from ShowPopup; a non-empty list on the next ShowPopup means HidePopup was not
		/// called in between.
		/// </summary>
		private readonly List<IGuiPanel> newPanels = new List<IGuiPanel>();

		/// <summary>
		/// Only IMessageButtonGui is registered, in Awake, so CreateNewPanel works only for that
		/// type.
		/// </summary>
		private Dictionary<Type, IGuiPanel> templatePanels = new Dictionary<Type, IGuiPanel>();

		public ISeismicGameGui SeismicGameGui { get; set; }

		public IDrillingGameGui DrillingGameGui { get; set; }

		public IProductionGameGui ProductionGameGui { get; set; }

		public IUnitPanel UnitPanel { get; set; }

		private IEntityInfoGui EntityInfoGui { get; set; }

		private IUpgradeGui UpgradeGui { get; set; }

		private IUpgradeGui UpgradeMiscGui { get; set; }

		private IUpgradeGui UpgradeTechGui { get; set; }

		private IPotentialGui PotentialGui { get; set; }

		private IEstimatedPotentialGui EstimatedPotentialGui { get; set; }

		private IMessageValueGui MessageValueGui { get; set; }

		private ILicenseStatusGui LicenseStatusGui { get; set; }

		public IDebriefGui DebriefGui { get; set; }

		public IMessageButtonGui MessageButtonPanel { get; set; }

		public ISafetyMaintenanceGui SafetyMaintenanceGui { get; set; }

		public IMinigameStarterGui MinigameStarterGui { get; set; }

		private void Awake()
		{
			this.SeismicGameGui = this.GetFirstTypeInMonoChildren<ISeismicGameGui>();
			this.DrillingGameGui = this.GetFirstTypeInMonoChildren<IDrillingGameGui>();
			this.ProductionGameGui = this.GetFirstTypeInMonoChildren<IProductionGameGui>();
			this.UnitPanel = this.GetFirstTypeInMonoChildren<IUnitPanel>();
			this.EntityInfoGui = this.GetFirstTypeInMonoChildren<IEntityInfoGui>();
			this.UpgradeGui = this.GetFirstTypeInMonoChildren<IUpgradeGui>();
			this.PotentialGui = this.GetFirstTypeInMonoChildren<IPotentialGui>();
			this.EstimatedPotentialGui = this.GetFirstTypeInMonoChildren<IEstimatedPotentialGui>();
			this.MessageValueGui = this.GetFirstTypeInMonoChildren<IMessageValueGui>();
			this.LicenseStatusGui = this.GetFirstTypeInMonoChildren<ILicenseStatusGui>();
			this.DebriefGui = this.GetFirstTypeInMonoChildren<IDebriefGui>();
			this.MessageButtonPanel = this.GetFirstTypeInMonoChildren<IMessageButtonGui>();
			this.SafetyMaintenanceGui = this.GetFirstTypeInMonoChildren<ISafetyMaintenanceGui>();
			this.MinigameStarterGui = this.GetFirstTypeInMonoChildren<IMinigameStarterGui>();
			// If no message button panel was found, the null stored here makes CreateNewPanel log
			// an error and return null.
			this.templatePanels.Add(typeof(IMessageButtonGui), this.MessageButtonPanel);
			Component component = this.UpgradeGui as Component;
			if (component != null)
			{
				// Both clones go under the same parent as the original upgrade panel and are added
				// to allPanels so Start hides them too.
				GameObject gameObject = component.transform.parent.gameObject;
				Component component2 = NGUITools.AddChild(gameObject, component.gameObject).GetComponent<Component>();
				this.UpgradeTechGui = component2.GetFirstTypeInMonoChildren<IUpgradeGui>();
				this.allPanels.Add(this.UpgradeTechGui as IGuiPanel);
				component2 = NGUITools.AddChild(gameObject, component.gameObject).GetComponent<Component>();
				this.UpgradeMiscGui = component2.GetFirstTypeInMonoChildren<IUpgradeGui>();
				this.allPanels.Add(this.UpgradeMiscGui as IGuiPanel);
			}
			MonoBehaviour[] componentsInChildren = base.GetComponentsInChildren<MonoBehaviour>();
			foreach (MonoBehaviour monoBehaviour in componentsInChildren)
			{
				if (monoBehaviour is IGuiPanel)
				{
					this.allPanels.Add(monoBehaviour as IGuiPanel);
				}
			}
			// Runs before any popup exists, so here it only hides UnitPanel.
			this.HidePopup();
			GuiLocator.Provide(this);
			SingletonInstantiatingMonoBehaviour<EventManager>.Instance.TriggerEventNextFrame(EventManager.Event.GuiStarted);
		}

		private void Start()
		{
			using (List<IGuiPanel>.Enumerator enumerator = this.allPanels.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					IGuiPanel guiPanel = enumerator.Current;
					// Null entries, such as an upgrade clone that is not an IGuiPanel, are logged
					// and skipped.
					if (guiPanel == null)
					{
						Debug.LogError("A gui pane was null, bad boy!");
					}
					else
					{
						guiPanel.Hide();
					}
				}
			}
		}

		private void OnDisable()
		{
			Debug.Log("GuiTycoon disabled, should only happen on application quit.");
		}

		public T CreateNewPanel<T>(GuiPanelType panelType) where T : class
		{
			Type typeFromHandle = typeof(T);
			if (!this.templatePanels.ContainsKey(typeFromHandle))
			{
				Debug.LogError("We don't have that type as a template :s I'm sorry " + typeFromHandle);
				return (T)((object)null);
			}
			IGuiPanel guiPanel = this.templatePanels[typeFromHandle];
			if (guiPanel == null)
			{
				Debug.LogError("templatePanel null");
				return (T)((object)null);
			}
			MonoBehaviour monoBehaviour = guiPanel as MonoBehaviour;
			if (monoBehaviour == null)
			{
				Debug.LogError("templatePanel must also be a MonoBehaviour.");
				return (T)((object)null);
			}
			// The clone is parented to the UnitPanel object, so creation returns null if UnitPanel
			// is not a MonoBehaviour.
			MonoBehaviour monoBehaviour2 = this.UnitPanel as MonoBehaviour;
			if (monoBehaviour2 == null)
			{
				Debug.LogError("could not find parent panel behaviour.");
				return (T)((object)null);
			}
			GameObject gameObject = NGUITools.AddChild(monoBehaviour2.gameObject, monoBehaviour.gameObject);
			// Any "Clone" in the instance name is replaced with the panel type's name, which tells
			// instances apart.
			gameObject.name = gameObject.name.Replace("Clone", panelType.ToString());
			gameObject.SetActive(true);
			T firstTypeInMonoChildren = gameObject.GetFirstTypeInMonoChildren<T>();
			// The clone must hold at least one GuiPanelButton, inactive ones included; it is given
			// the panel type and hidden before the panel is returned.
			GuiPanelButton guiPanelButton = gameObject.GetComponentsInChildren<GuiPanelButton>(true)[0];
			guiPanelButton.SetPanelType(panelType);
			guiPanelButton.Hide();
			return firstTypeInMonoChildren;
		}

		public bool IsMouseOverGUI()
		{
			return UICamera.hoveredObject != null;
		}

		public bool IsMouseOverGUI(double x, double y)
		{
			// The coordinates are not used; the answer comes from NGUI's hovered object alone.
			return UICamera.hoveredObject != null;
		}

		public void SetVisible(bool state)
		{
			Debug.Log("SetVisible:" + state);
		}

		public void DestroyGui()
		{
			Debug.Log("DestroyGui");
		}

		public string ObjectiveText { get; set; }

		public void ObjectiveToogle()
		{
			Debug.Log("ObjectiveToogle");
		}

		public void ShowPopup(string panelTitel, string panelText, Transform follow, Color headerColor, params GuiPanelSidePair[] panels)
		{
			if (this.modalShowing)
			{
				return;
			}
			// Text is set only when no modal is showing, then the overload below does the rest.
			this.UnitPanel.PanelText = panelText;
			this.ShowPopup(panelTitel, follow, headerColor, panels);
		}

		public void ShowPopup(string panelTitel, Transform follow, Color headerColor, params GuiPanelSidePair[] panels)
		{
			if (this.modalShowing)
			{
				return;
			}
			// A popup still open is closed first, destroying its panels, before the new ones are
			// recorded.
			if (this.newPanels.Count > 0)
			{
				Debug.LogWarning("ShowPopup called before HidePopup()");
				this.HidePopup();
			}
			string text = " ShowPopup " + panelTitel + "\nPanels: ";
			foreach (GuiPanelSidePair guiPanelSidePair in panels)
			{
				this.newPanels.Add(guiPanelSidePair.guiPanel);
			}
			foreach (IGuiPanel guiPanel in this.newPanels)
			{
				text = text + guiPanel + ", ";
			}
			// Only ShowPopup's panels are recorded in newPanels; the log also lists panels added
			// since the last hide.
			this.UnitPanel.AddPanelButtons(panels);
			text += "\nAdd panels: ";
			foreach (IGuiPanel guiPanel2 in this.addedPanels)
			{
				text = text + guiPanel2 + ", ";
			}
			Debug.Log(text);
			this.UnitPanel.PanelTitel = panelTitel;
			this.UnitPanel.PanelTitelColor = headerColor;
			this.UnitPanel.Show(follow);
		}

		public void UpdatePopupText(string panelTitel, string panelText)
		{
			this.UnitPanel.PanelTitel = panelTitel;
			this.UnitPanel.PanelText = panelText;
		}

		public void AddToPopup(params GuiPanelSidePair[] panels)
		{
			if (this.modalShowing)
			{
				Debug.LogError("AddToPopup.modalShowing ");
				return;
			}
			string text = " AddToPopup panels: ";
			foreach (GuiPanelSidePair guiPanelSidePair in panels)
			{
				text = text + guiPanelSidePair.guiPanel + ", ";
				this.addedPanels.Add(guiPanelSidePair.guiPanel);
			}
			this.UnitPanel.AddPanelButtons(panels);
			Debug.Log(text);
		}

		private void DestroyAllPanels()
		{
			foreach (IGuiPanel guiPanel in this.newPanels)
			{
				MonoBehaviour monoBehaviour = guiPanel as MonoBehaviour;
				if (monoBehaviour != null)
				{
					// DestroyImmediate removes the objects within this call rather than at the end
					// of the frame.
					UnityEngine.Object.DestroyImmediate(monoBehaviour.gameObject);
				}
			}
			foreach (IGuiPanel guiPanel2 in this.addedPanels)
			{
				MonoBehaviour monoBehaviour2 = guiPanel2 as MonoBehaviour;
				if (monoBehaviour2 != null)
				{
					UnityEngine.Object.DestroyImmediate(monoBehaviour2.gameObject);
				}
			}
			this.newPanels.Clear();
			this.addedPanels.Clear();
		}

		public void HidePopup()
		{
			Debug.Log("HidePopup");
			this.UnitPanel.Hide();
			this.DestroyAllPanels();
		}

		public void ShowModal(IGuiPanel modal)
		{
			this.DestroyAllPanels();
			// Any popup is torn down before the modal is shown, and the flag then keeps new popups
			// out.
			this.HidePopup();
			modal.Show();
			this.modalShowing = true;
		}

		public void HideModal(IGuiPanel modal)
		{
			// Hiding clears the flag whichever panel is passed.
			modal.Hide();
			this.modalShowing = false;
		}
	}
}
