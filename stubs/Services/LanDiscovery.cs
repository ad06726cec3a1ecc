// Stand-in for the LAN Photon server's discovery answer: the game broadcasts a 12-byte UDP packet (all 125)
// to its network's broadcast address on the Photon port and takes the sender address of any answer as the
// server's. Here only the loopback network: the packet goes to 127.255.255.255, which a socket bound to that
// address receives (one bound to 127.0.0.1 does not); the answer is sent from 127.0.0.1.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Services
{
    public sealed class LanDiscovery
    {
        private static readonly IPAddress LoopbackBroadcast = IPAddress.Parse("127.255.255.255");
        private readonly int port;
        private UdpClient listener;

        public LanDiscovery(int port)
        {
            this.port = port;
        }

        public void Start()
        {
            try
            {
                listener = new UdpClient(new IPEndPoint(LoopbackBroadcast, port));
            }
            catch (SocketException e)
            {
                Console.Error.WriteLine("LAN discovery: cannot listen on " + LoopbackBroadcast + ":" + port + ": " + e.Message);
                return;
            }
            Thread thread = new Thread(Serve) { IsBackground = true, Name = "LanDiscovery" };
            thread.Start();
        }

        public void Stop()
        {
            if (listener != null)
            {
                listener.Close();
            }
        }

        private void Serve()
        {
            using (UdpClient answer = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                while (true)
                {
                    IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                    byte[] packet;
                    try
                    {
                        packet = listener.Receive(ref from);
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    if (!IsDiscovery(packet) || !IPAddress.IsLoopback(from.Address))
                    {
                        continue;
                    }
                    Console.WriteLine("LAN discovery: request from " + from + ", answered from 127.0.0.1");
                    answer.Send(packet, packet.Length, from);
                }
            }
        }

        private static bool IsDiscovery(byte[] packet)
        {
            if (packet.Length != 12)
            {
                return false;
            }
            foreach (byte b in packet)
            {
                if (b != 125)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
