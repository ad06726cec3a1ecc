// Stand-in for PUN classic's RoomInfo, Room, RoomOptions and TypedLobby: plain room state. Room property
// changes are merged locally and announced with OnPhotonCustomRoomPropertiesChanged; online they (and
// maxPlayers/open/visible) also go to the server, which tells the room's other players.
using System.Collections.Generic;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>A room as listed in the lobby: name, properties visible there, player counts.</summary>
public class RoomInfo
{
    protected string nameField;
    protected Hashtable customPropertiesField = new Hashtable();
    protected int maxPlayersField;
    protected int playerCountField;
    protected bool openField = true;
    protected bool visibleField = true;

    protected internal RoomInfo(string roomName, Hashtable properties)
    {
        nameField = roomName;
        MergeProperties(properties);
    }

    public string name
    {
        get { return nameField; }
    }

    public Hashtable customProperties
    {
        get { return customPropertiesField; }
    }

    public int maxPlayers
    {
        get { return maxPlayersField; }
    }

    /// <summary>The room we are in counts its players; a listed room keeps the count it was listed with.</summary>
    public int playerCount
    {
        get
        {
            if (PhotonNetwork.room != null && ReferenceEquals(PhotonNetwork.room, this))
            {
                return PhotonNetwork.playerList.Length;
            }
            return playerCountField;
        }
    }

    /// <summary>A listed room's (or, playerCount aside, the joined room's) counts and flags as the server gave them.</summary>
    internal void SetListing(int playerCount, int maxPlayers, bool open, bool visible)
    {
        playerCountField = playerCount;
        maxPlayersField = maxPlayers;
        openField = open;
        visibleField = visible;
    }

    /// <summary>Copies string-keyed entries into customProperties; a null value removes the key. Returns what changed.</summary>
    protected internal Hashtable MergeProperties(Hashtable properties)
    {
        Hashtable changed = new Hashtable();
        if (properties == null)
        {
            return changed;
        }
        foreach (KeyValuePair<object, object> entry in properties)
        {
            if (!(entry.Key is string))
            {
                continue;
            }
            if (entry.Value == null)
            {
                customPropertiesField.Remove(entry.Key);
            }
            else
            {
                customPropertiesField[entry.Key] = entry.Value;
            }
            changed[entry.Key] = entry.Value;
        }
        return changed;
    }

    public override string ToString()
    {
        return string.Format("Room: '{0}' {1},{2} {3}/{4} players.", nameField, visibleField ? "visible" : "hidden",
            openField ? "open" : "closed", playerCount, maxPlayersField);
    }
}

/// <summary>The room this client is in (PhotonNetwork.room).</summary>
public class Room : RoomInfo
{
    internal Room(string roomName, RoomOptions options) : base(roomName, options != null ? options.customRoomProperties : null)
    {
        if (options != null)
        {
            maxPlayersField = options.maxPlayers;
            openField = options.isOpen;
            visibleField = options.isVisible;
        }
    }

    public new int maxPlayers
    {
        get { return maxPlayersField; }
        set
        {
            maxPlayersField = value;
            PhotonNetwork.SendRoomFlag(this, "maxPlayers", value);
        }
    }

    public bool open
    {
        get { return openField; }
        set
        {
            openField = value;
            PhotonNetwork.SendRoomFlag(this, "open", value);
        }
    }

    public bool visible
    {
        get { return visibleField; }
        set
        {
            visibleField = value;
            PhotonNetwork.SendRoomFlag(this, "visible", value);
        }
    }

    /// <summary>
    /// Merges the given string-keyed properties (a null value deletes the key) and tells every object
    /// through OnPhotonCustomRoomPropertiesChanged(Hashtable of the changed keys).
    /// </summary>
    public bool SetCustomProperties(Hashtable propertiesToSet)
    {
        if (propertiesToSet == null)
        {
            return false;
        }
        Hashtable changed = MergeProperties(propertiesToSet);
        if (ReferenceEquals(PhotonNetwork.room, this))
        {
            PhotonNetwork.SendProperties(0, propertiesToSet);
            PhotonNetwork.SendMonoMessage("OnPhotonCustomRoomPropertiesChanged", changed);
        }
        return true;
    }
}

/// <summary>Options for CreateRoom.</summary>
public class RoomOptions
{
    public bool isVisible = true;
    public bool isOpen = true;
    public byte maxPlayers;
    public Hashtable customRoomProperties;
    public string[] customRoomPropertiesForLobby = new string[0];
}

/// <summary>A lobby by name and type; the default lobby has no name.</summary>
public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();

    public string Name;
    public LobbyType Type;

    public TypedLobby()
    {
        Name = string.Empty;
        Type = LobbyType.Default;
    }

    public override string ToString()
    {
        return string.Format("Lobby '{0}'[{1}]", Name, Type);
    }
}
