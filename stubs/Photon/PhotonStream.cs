// Stand-in for PUN classic's PhotonStream: the ordered list of values that OnPhotonSerializeView writes
// (isWriting) or reads back. Values are kept as written; nothing is sent anywhere.
using System.Collections.Generic;
using UnityEngine;

public class PhotonStream
{
    private readonly bool write;
    private readonly List<object> data;
    private int readIndex;

    public PhotonStream(bool write, object[] incomingData)
    {
        this.write = write;
        data = incomingData == null ? new List<object>() : new List<object>(incomingData);
    }

    public bool isWriting
    {
        get { return write; }
    }

    public int Count
    {
        get { return data.Count; }
    }

    public void SendNext(object obj)
    {
        if (!write)
        {
            Debug.LogError("Error: you cannot write/send to a stream that is in read mode!");
            return;
        }
        data.Add(obj);
    }

    public object ReceiveNext()
    {
        if (write)
        {
            Debug.LogError("Error: you cannot read this stream for you are writing!");
            return null;
        }
        if (readIndex >= data.Count)
        {
            Debug.LogError("Error: the stream has no more values to read (" + data.Count + " were written).");
            return null;
        }
        return data[readIndex++];
    }

    public object[] ToArray()
    {
        return data.ToArray();
    }

    public void Serialize(ref bool value)
    {
        SerializeValue(ref value);
    }

    public void Serialize(ref int value)
    {
        SerializeValue(ref value);
    }

    public void Serialize(ref float value)
    {
        SerializeValue(ref value);
    }

    public void Serialize(ref string value)
    {
        SerializeValue(ref value);
    }

    public void Serialize(ref Vector2 value)
    {
        SerializeValue(ref value);
    }

    /// <summary>Writing appends the value; reading replaces it with the next value, if there is one.</summary>
    private void SerializeValue<T>(ref T value)
    {
        if (write)
        {
            data.Add(value);
        }
        else if (readIndex < data.Count)
        {
            value = (T)data[readIndex++];
        }
    }
}
