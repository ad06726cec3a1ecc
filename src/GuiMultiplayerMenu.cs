/*
 * Drives the local-network section of the multiplayer menu as a state machine over LANMenuState.
 * ShowMenu picks the start state: disabled outside local mode, connected if Photon already is,
 * otherwise discovery. Discovery either finds a host and moves to connecting or falls back to
 * manual entry, where the connect button supplies the host. Connecting polls Photon for up to 30
 * seconds and ends in connected or manual entry. A reported connection failure while connected
 * moves to failed, which returns to the start menu if this menu is fully shown.
 * LocalNetwork.HostString holds the current host across states.
 */
using System.Collections;
using UnityEngine;

public class GuiMultiplayerMenu : MonoBehaviour, IMultiplayerMenu
{
	private const float connectionTimeout = 30f;

	[SerializeField]
	private UIButton connectButton;

	[SerializeField]
	private UIButton createButton;

	[SerializeField]
	private UIButton joinButton;

	[SerializeField]
	private UIButton mainMenuButton;

	[SerializeField]
	private UILabel infoText;

	[SerializeField]
	private UIInput inputServerIP;

	[SerializeField]
	private GameObject localServerPanel;

	[SerializeField]
	private GameObject manualConnectGroup;

	private UIWidget widget;

	private LANMenuState state;

	private void Awake()
	{
		GuiLocator.Provide(this);
		this.widget = base.GetComponent<UIWidget>();
		// Button handlers are attached only in local mode.
		if (LocalNetwork.IsLocalMode())
		{
			this.SetupEvents();
		}
	}

	public void ShowMenu()
	{
		this.InitState();
	}

	public void HandleConnectionFail()
	{
		if (!LocalNetwork.IsLocalMode())
		{
			return;
		}
		// Failures are acted on only in the connected state; in any other state the report is
		// ignored.
		if (this.state != LANMenuState.CONNECTED)
		{
			return;
		}
		base.StopAllCoroutines();
		this.SetState(LANMenuState.FAILED);
	}

	private void SetupEvents()
	{
		this.connectButton.onClick.Add(new EventDelegate(delegate
		{
			this.OnConnectButtonPressed();
		}));
		this.mainMenuButton.onClick.Add(new EventDelegate(delegate
		{
			this.OnMainMenuButtonPressed();
		}));
	}

	private void InitState()
	{
		if (!LocalNetwork.IsLocalMode())
		{
			this.SetState(LANMenuState.DISABLED);
			return;
		}
		if (PhotonNetwork.connectionState == ConnectionState.Connected)
		{
			this.SetState(LANMenuState.CONNECTED);
			return;
		}
		this.SetState(LANMenuState.DISCOVERY);
	}

	private void SetState(LANMenuState newState)
	{
		// Runs before the equality check, so the panel's active flag is set even when the state
		// does not change; DISABLED has no case below and only hides the panel and stops
		// coroutines.
		this.CheckDisabledState(newState);
		if (newState == this.state)
		{
			return;
		}
		this.state = newState;
		// Each state starts with manual entry hidden and create and join disabled; only the
		// connected state re-enables the two buttons.
		this.ResetUIState();
		switch (newState)
		{
		case LANMenuState.DISCOVERY:
			this.OnSetStateDiscovery();
			break;
		case LANMenuState.CONNECTING:
			this.OnSetStateConnecting();
			break;
		case LANMenuState.MANUAL_HOST:
			this.OnSetStateManualHost();
			break;
		case LANMenuState.CONNECTED:
			this.OnSetStateConnected();
			break;
		case LANMenuState.FAILED:
			this.OnSetStateFailed();
			break;
		}
	}

	private void CheckDisabledState(LANMenuState newState)
	{
		if (newState == LANMenuState.DISABLED)
		{
			base.StopAllCoroutines();
			this.localServerPanel.SetActive(false);
		}
		else
		{
			this.localServerPanel.SetActive(true);
		}
	}

	private void ResetUIState()
	{
		this.manualConnectGroup.SetActive(false);
		this.createButton.isEnabled = false;
		this.joinButton.isEnabled = false;
	}

	private void OnSetStateDiscovery()
	{
		this.SafeDisconnect();
		LocalNetwork.HostString = string.Empty;
		this.infoText.text = GUIString.LocalizeKey2GuiString(ELocalizeKey.Discovering, new string[0]);
		// The result callback routes to connecting or to manual entry.
		SingletonInstantiatingMonoBehaviourSimple<LocalServerDiscovery>.Instance.StartDiscovery(new LocalServerDiscovery.DiscoveryResultDelegate(this.OnServerDiscoveryResult));
	}

	private void OnSetStateConnecting()
	{
		this.infoText.text = GUIString.LocalizeKey2GuiString(ELocalizeKey.Connecting, new string[]
		{
			"SERVER",
			LocalNetwork.HostString
		});
		base.StartCoroutine(this.WaitForConnectionCoroutine());
	}

	private void OnSetStateManualHost()
	{
		this.SafeDisconnect();
		LocalNetwork.HostString = string.Empty;
		this.infoText.text = GUIString.LocalizeKey2GuiString(ELocalizeKey.ManualConnection, new string[0]);
		this.manualConnectGroup.SetActive(true);
	}

	private void OnSetStateFailed()
	{
		this.infoText.text = string.Empty;
		if (this.IsOpen())
		{
			this.ForceGoToMenu();
		}
	}

	private void OnSetStateConnected()
	{
		this.infoText.text = GUIString.LocalizeKey2GuiString(ELocalizeKey.Connected, new string[]
		{
			"SERVER",
			LocalNetwork.HostString
		});
		this.createButton.isEnabled = true;
		this.joinButton.isEnabled = true;
	}

	private void OnConnectButtonPressed()
	{
		LocalNetwork.HostString = this.inputServerIP.value;
		this.SetState(LANMenuState.CONNECTING);
	}

	private void OnMainMenuButtonPressed()
	{
		if (!LocalNetwork.IsLocalMode())
		{
			return;
		}
		this.Reset();
	}

	private void OnServerDiscoveryResult(string hostName)
	{
		LocalNetwork.HostString = hostName;
		if (!string.IsNullOrEmpty(hostName))
		{
			this.SetState(LANMenuState.CONNECTING);
		}
		else
		{
			this.SetState(LANMenuState.MANUAL_HOST);
		}
	}

	private void Reset()
	{
		// Assigned directly, bypassing SetState, so no panel or label changes happen here.
		this.state = LANMenuState.DISABLED;
		SingletonInstantiatingMonoBehaviourSimple<LocalServerDiscovery>.Instance.StopDiscovery();
		base.StopAllCoroutines();
		// An established connection is kept; otherwise any pending attempt is dropped and the host
		// cleared.
		if (PhotonNetwork.connectionState != ConnectionState.Connected)
		{
			this.SafeDisconnect();
			LocalNetwork.HostString = string.Empty;
		}
	}

	private bool IsOpen()
	{
		// Exact comparison, so during a fade the menu counts as closed.
		return this.widget.alpha == 1f;
	}

	private void SafeDisconnect()
	{
		if (PhotonNetwork.connectionState == ConnectionState.Connecting || PhotonNetwork.connectionState == ConnectionState.Connected)
		{
			PhotonNetwork.Disconnect();
		}
	}

	private void ForceGoToMenu()
	{
		this.Reset();
		SingletonInstantiatingMonoBehaviour<GuiLocator>.Instance.GuiMainMenu.ShowStartMenu();
		// Fades this menu out by playing its alpha tween backwards.
		base.GetComponent<TweenAlpha>().PlayReverse();
	}

	private IEnumerator WaitForConnectionCoroutine()
	{
		float timer = 0f;
		// The timer sums Time.deltaTime once per frame, so the wait ends after about 30 seconds of
		// game time or as soon as Photon reports connected.
		while (PhotonNetwork.connectionState != ConnectionState.Connected && timer < connectionTimeout)
		{
			timer += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		if (PhotonNetwork.connectionState != ConnectionState.Connected)
		{
			this.SetState(LANMenuState.MANUAL_HOST);
		}
		else
		{
			this.SetState(LANMenuState.CONNECTED);
		}
		yield break;
	}
}
