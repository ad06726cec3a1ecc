/*
 * Finds a LAN server by broadcasting a UDP probe from a background thread and taking the sender of
 * the first reply. StartDiscovery cancels any earlier run, then a coroutine starts the thread,
 * polls the shared discoveredAddress each frame until it changes or the timeout passes, and passes
 * the result to the callback. Thread and coroutine share only that field and the discovery
 * reference, which the thread clears on exit and StopDiscovery joins or aborts. Loading a level
 * stops any run.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Threading;
using System.Net;
using System.Net.Sockets;

public class LocalServerDiscovery : SingletonInstantiatingMonoBehaviourSimple<LocalServerDiscovery> {
    private const float discoveryTimeout = 30;

    public delegate void DiscoveryResultDelegate(string hostName);

    Thread discovery = null;
    /// <summary>
    /// Empty while searching; the thread sets the sender's address on success or null on failure.
    /// </summary>
    string discoveredAddress = string.Empty;

    void OnLevelWasLoaded(int level) {
        StopDiscovery();
    }

    /// <summary>
    /// Starts the discovery.
    /// </summary>
    /// <param name="result">Result.</param>
    public void StartDiscovery( DiscoveryResultDelegate result ) {
        StopDiscovery();

        StartCoroutine(DiscoveryCoroutine(result));
    }

    /// <summary>
    /// Stops the discovery.
    /// </summary>
    public void StopDiscovery()
    {
        Debug.Log("StopDiscovery ");
        StopAllCoroutines();
        SafeAbortDiscovery();
    }

    IEnumerator DiscoveryCoroutine( DiscoveryResultDelegate result )
    {
        discoveredAddress = string.Empty;

        discovery = new Thread( DiscoveryThread );
        discovery.IsBackground = true; // .NET can't Abort it; a blocked Receive must not keep the process alive
        discovery.Start();

        float time = 0;
        // Unscaled time keeps a paused or slowed timeScale from stretching the 30 second limit.
        while (discoveredAddress == string.Empty && time < discoveryTimeout) {
            yield return new WaitForEndOfFrame();
            
            time += Time.unscaledDeltaTime;
        }

        if (discoveredAddress == string.Empty) {
            // Still empty after the loop means the timeout passed while the thread may still be
            // blocked in Receive, so it is stopped.
            SafeAbortDiscovery();
        }

        if (discoveredAddress == null) {
            discoveredAddress = string.Empty; // null means nothing discovered, string.Empty means timeout
        }

        result( discoveredAddress );
    }

    void DiscoveryThread()
    {
        UdpClient client = null;

        try {
            IPAddress address, subnetMask;
            LocalNetwork.GetMyAddressAndMask( out address, out subnetMask );
            if (address == IPAddress.None || subnetMask == IPAddress.None) {
                discoveredAddress = null;
                // Clears the shared reference only if it still points at this thread, so a newer
                // run started meanwhile keeps its own.
                Interlocked.CompareExchange( ref discovery, null, Thread.CurrentThread );
                return;
            }

            client = new UdpClient();

            byte[] msg = new byte[] { 125, 125, 125, 125, 125, 125, 125, 125, 125, 125, 125, 125 };
            client.EnableBroadcast = true;

            IPAddress broadcastAddress = LocalNetwork.GetBroadcastAddress( address, subnetMask );
            IPEndPoint remoteIPEndPoint = new IPEndPoint( broadcastAddress, LocalNetwork.LOCAL_MODE_PORT );

            client.Send( msg, msg.Length, remoteIPEndPoint );

            IPEndPoint remoteEndPoint = new IPEndPoint( IPAddress.Any, 0 );
            // Blocks until the first datagram arrives; its sender becomes the discovered server,
            // whatever the payload.
            client.Receive( ref remoteEndPoint );

            discoveredAddress = remoteEndPoint.Address.ToString();
        }
        catch (ThreadAbortException) {
            // The thread was aborted, no resource release is needed
            return;
        }
        catch (Exception e) {
            Debug.LogError( "Exception discovering the LAN server: " + e.Message + " " + e.StackTrace );
            discoveredAddress = null;
        }
        finally {
            if (client != null) {
                client.Close();
            }

            Interlocked.CompareExchange( ref discovery, null, Thread.CurrentThread );
        }
    }

    /// <summary>
    /// Safely abortes the current discovery thread 
    /// </summary>
    void SafeAbortDiscovery()
    {
        if (discovery == null)
            return;

        try {
            // First wait for the thread to exit for 200ms
            bool joinRes = discovery.Join( 200 );
            if (!joinRes) {
                // It's still there, so let's abort it
                Debug.LogError( "Could not terminate discovery thread in 2000ms, trying Thread.Abort" );

                discovery.Abort();
            }
        }
        catch (Exception e) {
            Debug.LogWarning( "Exception aborting discovery thread: " + e.Message + " " + e.StackTrace );
        }
        finally {
            // Cleared even when Join or Abort throws, so a later call starts with no thread.
            discovery = null;
        }
    }

}
