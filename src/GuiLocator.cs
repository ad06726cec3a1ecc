/*
 * Singleton locator that holds one implementation of each GUI interface, such as the level select
 * globe, tycoon screens, main and multiplayer menus, and lobby views. Screens register through the
 * matching Provide overload, which replaces any earlier one. Other code reads the properties on
 * Instance, which stay null until something is provided.
 */
using UnityEngine;

public class GuiLocator : SingletonInstantiatingMonoBehaviour<GuiLocator> {
	
	/// <summary>
	/// The overload, and so the slot that is filled, is chosen from the argument's compile-time
	/// type.
	/// </summary>
	public static void Provide(IGuiLevelSelectGlobe service) {
		Instance.GuiInGlobe = service;
	}
	
	public static void Provide(IGuiTycoonHud service) {
		Instance.GuiTycoonHud = service;
	}
	
	public static void Provide(IGuiTycoon service) {
		Instance.GuiTycoon = service;
	}
	
	public static void Provide(IMainMenu service) {
		Instance.GuiMainMenu = service;
	}
	
	public static void Provide(IMultiplayerMenu service) {
		Instance.GuiMultiplayerMenu = service;
	}
	
	public static void Provide(ILobbyRoomsList service) {
		Instance.GuiLobbyRoomsList = service;
	}
	
	public static void Provide(ILobbyRoom service) {
		Instance.GuiLobbyRoom = service;
	}
	
	public IGuiLevelSelectGlobe GuiInGlobe {
		get;
		private set;
	}
	
	public IGuiTycoonHud GuiTycoonHud {
		get;
		private set;
	}
	
	public IGuiTycoon GuiTycoon {
		get;
		private set;
	}

	public IMainMenu GuiMainMenu {
		get;
		private set;
	}
	
	public IMultiplayerMenu GuiMultiplayerMenu {
		get;
		private set;
	}
	
	public ILobbyRoomsList GuiLobbyRoomsList {
		get;
		private set;
	}
	
	public ILobbyRoom GuiLobbyRoom {
		get;
		private set;
	}
}
