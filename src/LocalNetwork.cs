/*
 * Decides whether the game runs in LAN mode, which holds when a local file exists, and connects
 * Photon to the server named in HostString on a fixed port. The mode is read from disk once and
 * cached for the rest of the process. Helpers find an IPv4 address and mask of this machine and
 * derive the subnet broadcast address from them, which LocalServerDiscovery uses to send its
 * probe.
 */
using UnityEngine;

using System;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;

public static class LocalNetwork {
    public const string LOCAL_MODE_FILE_PATH = "local.txt";
    public const int LOCAL_MODE_PORT = 5055;
    
    /// <summary>
    /// Cached result of the file check, meaningful only once _localModeSetup is true.
    /// </summary>
    private static bool _localMode = false;
    private static bool _localModeSetup = false;
	
	/// <summary>Gets the string to use as server address for connecting.</summary>
	public static string HostString{get; set;}	
	
    public static bool IsLocalMode() {
    
        //LAN mode switch
        if (!_localModeSetup)
        {
            _localMode = ReadLocalModeFromFile();
            _localModeSetup = true;
        }

        return _localMode;
    }
    

    public static bool Connect() {
        if (!IsLocalMode()) {
            Debug.LogError("LocalNetwork: will not connect as the application is not in the LAN mode");
            return false;
        }
        
        
        // HostString must be set before calling; null or empty means no attempt is made and false
        // is returned.
        if (string.IsNullOrEmpty(HostString))
        {
            Debug.Log("Will not connect to LAN as the server's IP is not set yet");
            return false;
        }

		return PhotonNetwork.ConnectToMaster(HostString,  LOCAL_MODE_PORT, string.Empty, NetworkConnect.Version);
    }

    /// <summary>
    /// IPv4 address and mask of this machine's interface on the LAN, which here is the loopback network
    /// (no run leaves 127.0.0.0/8); IPAddress.None for both when there is none. Not for Unity WebPlayer mode.
    /// </summary>        
    public static void GetMyAddressAndMask(out IPAddress address, out IPAddress subnetMask)
    {
        // Both outputs start as IPAddress.None so callers can test for the not-found case.
        address = subnetMask = IPAddress.None;
        foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces()) {
            foreach (UnicastIPAddressInformation info in ni.GetIPProperties().UnicastAddresses) {
                if (ni.NetworkInterfaceType == NetworkInterfaceType.Loopback && info.Address.AddressFamily == AddressFamily.InterNetwork) {
                    address = info.Address;
                    subnetMask = info.IPv4Mask;
                    return;
                }
            }
        }
    }

    public static IPAddress GetBroadcastAddress(IPAddress address, IPAddress subnetMask)
    {
        byte[] ipAdressBytes = address.GetAddressBytes();
        byte[] subnetMaskBytes = subnetMask.GetAddressBytes();

        if (ipAdressBytes.Length != subnetMaskBytes.Length)
        {
            throw new System.ArgumentException("Lengths of IP address and subnet mask do not match.");
        }

        byte[] broadcastAddress = new byte[ipAdressBytes.Length];
        for (int i = 0; i < broadcastAddress.Length; i++)
        {
            // Sets every host bit: a mask byte of 255 becomes 0 after the XOR and keeps the
            // address byte, a mask byte of 0 becomes 255 and forces 255; e.g. address byte 20 with
            // mask byte 0 gives 255.
            broadcastAddress[i] = (byte)(ipAdressBytes[i] | (subnetMaskBytes[i] ^ 255));
        }
        return new IPAddress(broadcastAddress);
    }
    
    
    static bool ReadLocalModeFromFile() {
        return System.IO.File.Exists(LOCAL_MODE_FILE_PATH);
    }
}
