using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The start's parameters (in the web player these were the page's URL parameters). They are read
/// from the settings file RequestParameters.txt (key=value lines, # starts a comment) in the
/// program's base directory and then in the working directory, and from the command line
/// (--param key=value, repeatable); a later source wins. Keys are case-sensitive.
/// "domain" (host or host:port) points the video config, the Facebook config and the mail service
/// at a server of choice, e.g. domain=127.0.0.1:8080.
/// They are loaded on first use from the process's command line, or by the start through Load.
/// </summary>
public static class RequestParameters
{
    public const string FileName = "RequestParameters.txt";
    public const string DefaultHostname = "127.0.0.1";

    private static readonly Dictionary<string, string> parameters = new Dictionary<string, string>(StringComparer.Ordinal);
    private static bool isLoaded;

    public static bool IsLoaded
    {
        get
        {
            EnsureLoaded();
            return isLoaded;
        }
    }

    public static bool HasKey(string key)
    {
        EnsureLoaded();
        return key != null && parameters.ContainsKey(key);
    }

    /// <summary>
    /// The value as given, or the empty string for a key that is not set.
    /// </summary>
    public static string GetValue(string key)
    {
        EnsureLoaded();
        string value;
        return key != null && parameters.TryGetValue(key, out value) ? value : string.Empty;
    }

    /// <summary>
    /// The host the game's own services are reached at: the "domain" value, or 127.0.0.1.
    /// </summary>
    public static string GetHostname()
    {
        string domain = GetValue("domain");
        return string.IsNullOrEmpty(domain) ? DefaultHostname : domain;
    }

    /// <summary>
    /// (Re)reads the settings files and then the given command-line arguments.
    /// </summary>
    public static void Load(string[] args)
    {
        parameters.Clear();
        string baseFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FileName);
        string workingFile = Path.Combine(Directory.GetCurrentDirectory(), FileName);
        ReadFile(baseFile);
        if (!string.Equals(Path.GetFullPath(baseFile), Path.GetFullPath(workingFile), StringComparison.Ordinal))
        {
            ReadFile(workingFile);
        }
        ReadArguments(args);
        isLoaded = true;
        Debug.Log("RequestParameters: " + parameters.Count + " parameter(s)" + (HasKey("domain") ? ", domain=" + GetValue("domain") : string.Empty));
    }

    private static void EnsureLoaded()
    {
        if (!isLoaded)
        {
            Load(Environment.GetCommandLineArgs());
        }
    }

    private static void ReadFile(string path)
    {
        if (!File.Exists(path))
        {
            return;
        }
        foreach (string rawLine in File.ReadAllLines(path))
        {
            string line = rawLine.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            AddPair(line);
        }
    }

    private static void ReadArguments(string[] args)
    {
        if (args == null)
        {
            return;
        }
        for (int i = 0; i < args.Length; i++)
        {
            string arg = args[i];
            if (arg == "--param" && i + 1 < args.Length)
            {
                AddPair(args[++i]);
            }
            else if (arg != null && arg.StartsWith("--param="))
            {
                AddPair(arg.Substring("--param=".Length));
            }
        }
    }

    // "key=value": split at the first '=', both sides trimmed; a bare key gets the empty value.
    private static void AddPair(string pair)
    {
        int equals = pair.IndexOf('=');
        string key = (equals >= 0 ? pair.Substring(0, equals) : pair).Trim();
        string value = equals >= 0 ? pair.Substring(equals + 1).Trim() : string.Empty;
        if (key.Length > 0)
        {
            parameters[key] = value;
        }
    }
}
