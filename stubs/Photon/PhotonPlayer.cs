// Stand-in for PUN classic's PhotonPlayer and PhotonMessageInfo: a player of the room (actor number, name,
// properties) and the sender/time that come with an RPC or OnPhotonInstantiate.
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class PhotonPlayer
{
    public readonly bool isLocal;
    private int actorID;
    private string nameField = string.Empty;
    private readonly Hashtable customPropertiesField = new Hashtable();

    public PhotonPlayer(bool isLocal, int actorID, string name)
    {
        this.isLocal = isLocal;
        this.actorID = actorID;
        nameField = name ?? string.Empty;
    }

    /// <summary>Actor number in the room: 1 for the local player offline, -1 outside a room online.</summary>
    public int ID
    {
        get { return actorID; }
    }

    public string name
    {
        get { return nameField; }
        set
        {
            if (!isLocal)
            {
                UnityEngine.Debug.LogError("Error: Cannot change the name of a remote player!");
                return;
            }
            nameField = value ?? string.Empty;
            PhotonNetwork.SendPlayerName(this);
        }
    }

    /// <summary>A remote player's name as the server reports it.</summary>
    internal void SetName(string newName)
    {
        nameField = newName ?? string.Empty;
    }

    public Hashtable customProperties
    {
        get { return customPropertiesField; }
    }

    public bool isMasterClient
    {
        get { return PhotonNetwork.inRoom && PhotonNetwork.MasterClientId == actorID; }
    }

    internal void ChangeID(int newID)
    {
        actorID = newID;
    }

    /// <summary>The player of the current room with that actor number (the local player included), or null.</summary>
    public static PhotonPlayer Find(int ID)
    {
        return PhotonNetwork.FindPlayer(ID);
    }

    public override string ToString()
    {
        return string.Format("#{0:00} '{1}'", actorID, nameField);
    }

    public string ToStringFull()
    {
        return string.Format("#{0:00} '{1}'{2}{3} {4}", actorID, nameField, isLocal ? " (local)" : string.Empty,
            isMasterClient ? " (master)" : string.Empty, customPropertiesField);
    }
}

/// <summary>Who sent an RPC or instantiated an object, and when (PhotonNetwork.time).</summary>
public class PhotonMessageInfo
{
    public readonly PhotonPlayer sender;
    private readonly double time;

    public PhotonMessageInfo(PhotonPlayer player, double timestamp)
    {
        sender = player;
        time = timestamp;
    }

    public override string ToString()
    {
        return string.Format("[PhotonMessageInfo: Sender='{0}' Senttime={1}]", sender, time);
    }
}
