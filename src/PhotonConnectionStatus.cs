/*
 * Copies Photon's connection state, connected flag, lobby type and name, and in-lobby flag into
 * the labels and toggles every frame.
 */
using UnityEngine;

public class PhotonConnectionStatus : MonoBehaviour {
	[SerializeField]
	UILabel connectionState;
	[SerializeField]
	UILabel lobbyName;
	[SerializeField]
	UIToggle isConnectedToggle;
	[SerializeField]
	UIToggle isLobbyConnectedToggle;

	void Update() {
		this.connectionState.text = "Connection State: " + PhotonNetwork.connectionState.ToString();
		this.isConnectedToggle.value = PhotonNetwork.connected;
		this.lobbyName.text = "Lobby: " + PhotonNetwork.lobby.Type + ", name: " + PhotonNetwork.lobby.Name;
		this.isLobbyConnectedToggle.value = PhotonNetwork.insideLobby;
	}
}
