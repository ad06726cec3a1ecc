/*
 * Main game GUI contract that holds the seismic, drilling, production, debrief and unit panel
 * GUIs. It also creates typed panels by GuiPanelType and reports whether the mouse is over the
 * GUI, either at the current pointer or at given coordinates. It toggles visibility, holds and
 * toggles objective text, shows popups built from GuiPanelSidePair panels that follow a Transform
 * and can be extended or retitled, and shows or hides modal panels.
 */
using UnityEngine;

public interface IGuiTycoon {
	ISeismicGameGui SeismicGameGui{get;set;}
	IDrillingGameGui DrillingGameGui{get;set;}
	IProductionGameGui ProductionGameGui{get;set;}
	IDebriefGui DebriefGui{get;set;}
	IUnitPanel UnitPanel{get;set;}
	T CreateNewPanel<T>(GuiPanelType panelType) where T : class; // gives access to panel action via cast
	bool IsMouseOverGUI();	
	bool IsMouseOverGUI(double x, double y);
	void SetVisible (bool b) ; //sets visible state to hit event will switch state
	void DestroyGui ();

	string ObjectiveText { get; set;}	
	void ObjectiveToogle();
	void ShowPopup(string panelTitel, Transform follow, Color headerColor, params GuiPanelSidePair[] panels);
	void ShowPopup(string panelTitel, string panelText, Transform follow, Color headerColor, params GuiPanelSidePair[] panels);
	void AddToPopup(params GuiPanelSidePair[] panels);
	void HidePopup();
	void UpdatePopupText(string panelTitel, string panelText);
	
	void ShowModal(IGuiPanel modal);
	void HideModal(IGuiPanel modal);
}
