/*
 * Keeps one lobby slot's player data as a Photon scene object. CreatePlayerContainer packs uid,
 * slot index, Photon player id, color, AI flag and difficulty into instantiation data. Awake on
 * each client unpacks that data, stores itself in NetworkRoom.allPlayers at that index, and calls
 * SetPlayerIndex and OnPlayerChangedColor. For an AI slot, the owning client re-broadcasts
 * difficulty and color when someone connects, and OnDestroy drops the uid's color entry.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public class PlayerContainer : Photon.MonoBehaviour
{
	[SerializeField]
	internal int index;
	[SerializeField]
	internal int uid;
	internal PhotonPlayer photonPlayer;
	[SerializeField]
	internal BasePlayer player;
	[SerializeField]
	internal bool isAi;
	[SerializeField]
	internal AiPlayer.Difficulty aiDifficulty;
	[SerializeField]
	internal int playerColorIndex;
	[SerializeField]
	internal bool isLoaded;

	public static PlayerContainer CreatePlayerContainer(
		int playerUId,
		int index, int photonId,
		int colorId,
		[Optional, DefaultParameterValue(false)] bool isAi,
		[Optional, DefaultParameterValue(AiPlayer.Difficulty.None)] AiPlayer.Difficulty difficulty)
	{
		// Awake reads this array by position: 0 uid, 1 index, 2 Photon id, 3 color, 4 isAi, 5
		// difficulty, so the order must match.
		object[] instantiationData = new object[] { playerUId, index, photonId, colorId, isAi, difficulty };

		GameObject createdPlayerObject = PhotonNetwork.InstantiateSceneObject("Network/PlayerContainer", Vector3.zero, Quaternion.identity, 0, instantiationData);

        PlayerContainer playerContainer = createdPlayerObject.GetComponent<PlayerContainer>();

		return playerContainer;
	}

	private void Awake()
	{
		DontDestroyOnLoad(gameObject);

		uid = (int)photonView.instantiationData[0];
		index = (int)photonView.instantiationData[1];
		int photonId = (int)photonView.instantiationData[2];
		photonPlayer = PhotonPlayer.Find(photonId);
		playerColorIndex = (int)photonView.instantiationData[3];

		transform.parent = NetworkConnect.Instance.transform;

		isAi = (bool)photonView.instantiationData[4];
		// The difficulty is unboxed through its underlying int and then converted back to the
		// enum.
		aiDifficulty = (AiPlayer.Difficulty)(int)photonView.instantiationData[5];

		Debug.Log(index + " PlayerContainer.Awake " + ToString());

		// The slot must be filled before SetPlayerIndex, which warns and returns early if
		// allPlayers[index] is still null.
		SingletonMonoBehaviour<NetworkRoom>.Instance.allPlayers[index] = this;
		SingletonMonoBehaviour<NetworkRoom>.Instance.SetPlayerIndex(index, photonId, uid, playerColorIndex);
		SingletonMonoBehaviour<NetworkRoom>.Instance.OnPlayerChangedColor(index, playerColorIndex);
	}

    private void OnDestroy()
    {
        if(PlayerColorController.Present)
        {
			PlayerColorController pcc = SingletonInstantiatingMonoBehaviour<PlayerColorController>.Instance;
            if(pcc.PlayerUid2PlayerColor.ContainsKey(uid))
            {
                pcc.PlayerUid2PlayerColor.Remove(uid);
            }
        }
    }

    public void OnPhotonPlayerConnected(PhotonPlayer photonPlayer)
	{
		// Only the owner of an AI slot re-sends its state, so a newly connected player gets one
		// copy of the difficulty and color, not one from every client.
		if (photonView.isMine && isAi)
		{
			SingletonMonoBehaviour<NetworkRoom>.Instance.OnAiPlayerChangedDifficulty(index, aiDifficulty);
			SingletonMonoBehaviour<NetworkRoom>.Instance.OnPlayerChangedColor(index, playerColorIndex);
		}
	}

	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
	}

	public void OnDisconnectedFromPhoton()
	{
	}

	public void UpdateData()
	{
		if (photonView.isMine)
		{
			Debug.Log("UpdateData " + uid + " " + index + " " + playerColorIndex);
			// Only slots 0, 1 and 3 are written back; Photon id, AI flag and difficulty keep their
			// creation values.
			photonView.instantiationData[0] = uid;
			photonView.instantiationData[1] = index;
			photonView.instantiationData[3] = playerColorIndex;
		}
	}

	public override string ToString()
	{
		string temp = base.ToString();

		temp += " index:" + index + " uid:" + uid + " ";
		if (photonPlayer == null)
		{
			temp += "photonPlayer null";
		}
		else
		{
			temp += " name:" + photonPlayer.name;
			temp += " phId:" + photonPlayer.ID;
		}

		temp += " isAi:" + isAi;
		temp += " colorIndex:" + playerColorIndex;
		temp += " isLoaded:" + isLoaded;

		return temp;
	}
}
