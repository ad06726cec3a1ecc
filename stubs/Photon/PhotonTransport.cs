// Stand-in for PUN classic's connection layer and server settings: ServerSettings (the PhotonServerSettings
// asset: here PhotonServerSettings.txt, key=value lines "address" and "port", next to the program or in the
// working folder, or --param photon=host:port; default 127.0.0.1:5055, never the cloud) and the online
// transport to the local Photon server stand-in (stubs/Services): a TCP connection with one JSON object a
// line, read on a background thread into a queue that PhotonNetwork handles on the main thread each frame.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>Where ConnectUsingSettings connects (PUN's PhotonServerSettings, self-hosted).</summary>
public class ServerSettings
{
    public const string FileName = "PhotonServerSettings.txt";

    public string ServerAddress = "127.0.0.1";
    public int ServerPort = 5055;

    /// <summary>The settings file in the base directory, then the working folder, then "--param photon=host:port".</summary>
    internal static ServerSettings Load()
    {
        ServerSettings settings = new ServerSettings();
        foreach (string folder in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
        {
            string path = Path.Combine(folder, FileName);
            if (!File.Exists(path))
            {
                continue;
            }
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                int eq = line.IndexOf('=');
                if (line.StartsWith("#") || eq <= 0)
                {
                    continue;
                }
                string key = line.Substring(0, eq).Trim().ToLowerInvariant();
                string value = line.Substring(eq + 1).Trim();
                int port;
                if (key == "address")
                {
                    settings.ServerAddress = value;
                }
                else if (key == "port" && int.TryParse(value, out port))
                {
                    settings.ServerPort = port;
                }
            }
        }
        string param = RequestParameters.GetValue("photon");
        if (!string.IsNullOrEmpty(param))
        {
            int colon = param.LastIndexOf(':');
            int port;
            if (colon > 0 && int.TryParse(param.Substring(colon + 1), out port))
            {
                settings.ServerAddress = param.Substring(0, colon);
                settings.ServerPort = port;
            }
            else
            {
                settings.ServerAddress = param;
            }
        }
        return settings;
    }
}

/// <summary>The socket to the server: connects and reads on a background thread; messages wait in a queue.</summary>
internal sealed class PhotonTransport
{
    // Marks put into the queue by the reader thread.
    internal const string Opened = "_opened";
    internal const string FailedToOpen = "_failed";
    internal const string Lost = "_lost";

    private readonly string host;
    private readonly int port;
    private readonly ConcurrentQueue<JsonObject> incoming = new ConcurrentQueue<JsonObject>();
    private readonly object writeLock = new object();
    private TcpClient client;
    private StreamWriter writer;
    private volatile bool closed;

    internal PhotonTransport(string host, int port)
    {
        this.host = host;
        this.port = port;
    }

    internal void Start()
    {
        Thread thread = new Thread(Run) { IsBackground = true, Name = "PhotonTransport" };
        thread.Start();
    }

    internal bool TryReceive(out JsonObject message)
    {
        return incoming.TryDequeue(out message);
    }

    internal bool TryPeek(out JsonObject message)
    {
        return incoming.TryPeek(out message);
    }

    internal void Send(JsonObject message)
    {
        if (closed)
        {
            return;
        }
        try
        {
            lock (writeLock)
            {
                if (writer != null)
                {
                    writer.WriteLine(message.ToJsonString());
                }
            }
        }
        catch (Exception)
        {
            // The reader thread reports the lost connection.
        }
    }

    internal void Close()
    {
        closed = true;
        try
        {
            if (client != null)
            {
                client.Close();
            }
        }
        catch (Exception)
        {
        }
    }

    private void Run()
    {
        try
        {
            client = new TcpClient();
            client.NoDelay = true;
            client.Connect(host, port);
            lock (writeLock)
            {
                writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
            }
        }
        catch (Exception e)
        {
            if (!closed)
            {
                incoming.Enqueue(new JsonObject { ["op"] = FailedToOpen, ["message"] = e.Message });
            }
            return;
        }
        incoming.Enqueue(new JsonObject { ["op"] = Opened });
        try
        {
            StreamReader reader = new StreamReader(client.GetStream(), new UTF8Encoding(false));
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                if (line.Length > 0)
                {
                    incoming.Enqueue(JsonNode.Parse(line).AsObject());
                }
            }
        }
        catch (Exception)
        {
        }
        if (!closed)
        {
            incoming.Enqueue(new JsonObject { ["op"] = Lost });
        }
    }
}

/// <summary>
/// Values on the wire: null, bool, int and string as plain JSON; every other type PUN can send as
/// {"$": type, "v": value} (long, float, double, byte, short, Vector2/3, Quaternion, Color, arrays, Hashtable).
/// An enum goes as its underlying number, as the game reads them back ((Location)(int)data[0]).
/// </summary>
internal static class PhotonWire
{
    internal static JsonNode Encode(object value)
    {
        if (value == null)
        {
            return null;
        }
        if (value is Enum)
        {
            value = Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()), CultureInfo.InvariantCulture);
        }
        switch (value)
        {
            case bool b: return JsonValue.Create(b);
            case int i: return JsonValue.Create(i);
            case string s: return JsonValue.Create(s);
            case long l: return Tagged("l", JsonValue.Create(l));
            case float f: return Tagged("f", JsonValue.Create(f));
            case double d: return Tagged("d", JsonValue.Create(d));
            case byte by: return Tagged("b", JsonValue.Create(by));
            case short sh: return Tagged("s", JsonValue.Create(sh));
            case Vector2 v2: return Tagged("v2", Numbers(v2.x, v2.y));
            case Vector3 v3: return Tagged("v3", Numbers(v3.x, v3.y, v3.z));
            case Quaternion q: return Tagged("q", Numbers(q.x, q.y, q.z, q.w));
            case Color c: return Tagged("c", Numbers(c.r, c.g, c.b, c.a));
            case Hashtable h: return Tagged("h", EncodePairs(h));
            // A Dictionary of any key and value types is copied into a Hashtable and arrives on
            // the other side as a Hashtable, whereas Photon's own protocol gives a typed
            // Dictionary back with the same key and value types.
            case IDictionary dict:
                {
                    Hashtable copy = new Hashtable();
                    foreach (DictionaryEntry entry in dict)
                    {
                        copy[entry.Key] = entry.Value;
                    }
                    return Tagged("h", EncodePairs(copy));
                }
            case Array array:
                {
                    JsonArray items = new JsonArray();
                    foreach (object item in array)
                    {
                        items.Add(Encode(item));
                    }
                    JsonObject tagged = Tagged("a", items);
                    Type element = array.GetType().GetElementType();
                    if (element != typeof(object))
                    {
                        tagged["t"] = element.IsEnum ? Enum.GetUnderlyingType(element).FullName : element.FullName;
                    }
                    return tagged;
                }
        }
        // PUN classic registers PhotonPlayer as a custom type and can send it, but here a
        // PhotonPlayer argument falls through to this line and goes out as null, just like any
        // other type the switch above does not handle.
        Debug.LogError("Photon: cannot serialize a value of type " + value.GetType().FullName + ": " + value);
        return null;
    }

    internal static object Decode(JsonNode node)
    {
        if (node == null)
        {
            return null;
        }
        if (node is JsonValue value)
        {
            bool b;
            int i;
            string s;
            if (value.TryGetValue(out b))
            {
                return b;
            }
            if (value.TryGetValue(out s))
            {
                return s;
            }
            if (value.TryGetValue(out i))
            {
                return i;
            }
            return (double)value;
        }
        JsonObject tagged = node as JsonObject;
        if (tagged == null || tagged["$"] == null)
        {
            return null;
        }
        JsonNode v = tagged["v"];
        switch ((string)tagged["$"])
        {
            case "l": return (long)v;
            case "f": return (float)v;
            case "d": return (double)v;
            case "b": return (byte)v;
            case "s": return (short)v;
            case "v2": return new Vector2((float)v[0], (float)v[1]);
            case "v3": return new Vector3((float)v[0], (float)v[1], (float)v[2]);
            case "q": return new Quaternion((float)v[0], (float)v[1], (float)v[2], (float)v[3]);
            case "c": return new Color((float)v[0], (float)v[1], (float)v[2], (float)v[3]);
            case "h": return DecodePairs(v as JsonArray);
            case "a":
                {
                    JsonArray items = v as JsonArray ?? new JsonArray();
                    string typeName = (string)tagged["t"];
                    Type element = typeName == null ? typeof(object) : Type.GetType(typeName) ?? typeof(PhotonWire).Assembly.GetType(typeName) ?? typeof(object);
                    Array array = Array.CreateInstance(element, items.Count);
                    for (int i = 0; i < items.Count; i++)
                    {
                        array.SetValue(Decode(items[i]), i);
                    }
                    return array;
                }
        }
        return null;
    }

    internal static JsonArray EncodeArgs(object[] args)
    {
        JsonArray list = new JsonArray();
        if (args != null)
        {
            foreach (object arg in args)
            {
                list.Add(Encode(arg));
            }
        }
        return list;
    }

    internal static object[] DecodeArgs(JsonNode node)
    {
        JsonArray list = node as JsonArray;
        if (list == null)
        {
            return null;
        }
        object[] args = new object[list.Count];
        for (int i = 0; i < args.Length; i++)
        {
            args[i] = Decode(list[i]);
        }
        return args;
    }

    /// <summary>Custom properties: the string keys only, as PUN's custom properties (a null value deletes).</summary>
    internal static JsonObject EncodeProperties(Hashtable properties)
    {
        JsonObject result = new JsonObject();
        if (properties != null)
        {
            foreach (KeyValuePair<object, object> entry in properties)
            {
                string key = entry.Key as string;
                if (key != null)
                {
                    result[key] = Encode(entry.Value);
                }
            }
        }
        return result;
    }

    internal static Hashtable DecodeProperties(JsonNode node)
    {
        Hashtable result = new Hashtable();
        JsonObject properties = node as JsonObject;
        if (properties != null)
        {
            foreach (KeyValuePair<string, JsonNode> entry in properties)
            {
                result[entry.Key] = Decode(entry.Value);
            }
        }
        return result;
    }

    private static JsonObject Tagged(string type, JsonNode value)
    {
        return new JsonObject { ["$"] = type, ["v"] = value };
    }

    private static JsonArray Numbers(params float[] values)
    {
        JsonArray list = new JsonArray();
        foreach (float f in values)
        {
            list.Add(JsonValue.Create(f));
        }
        return list;
    }

    private static JsonArray EncodePairs(Hashtable table)
    {
        JsonArray pairs = new JsonArray();
        foreach (KeyValuePair<object, object> entry in table)
        {
            pairs.Add(new JsonArray(Encode(entry.Key), Encode(entry.Value)));
        }
        return pairs;
    }

    private static Hashtable DecodePairs(JsonArray pairs)
    {
        Hashtable table = new Hashtable();
        if (pairs != null)
        {
            foreach (JsonNode pair in pairs)
            {
                object key = Decode(pair[0]);
                if (key != null)
                {
                    table[key] = Decode(pair[1]);
                }
            }
        }
        return table;
    }
}
