using System;

/// <summary>Info about the online state of one friend.</summary>
public class FriendInfo
{
    /// <summary>Name of the player.</summary>
    public string Name { get; protected internal set; }

    /// <summary>Connection state of the player. Only on Master Server.</summary>
    public bool IsOnline { get; protected internal set; }

    /// <summary>In which room the player is. Only on Master Server.</summary>
    public string Room { get; protected internal set; }

    /// <summary>Indicates if the player is online and in a room.</summary>
    public bool IsInRoom { get { return IsOnline && !String.IsNullOrEmpty(this.Room); } }

    public override string ToString()
    {
        // The output is "Name\t is: state". Offline takes precedence over a room, and an online
        // player without a room shows "on master".
        return string.Format("{0}\t is: {1}", this.Name, !this.IsOnline ? "offline" : this.IsInRoom ? "playing" : "on master");
    }
}
