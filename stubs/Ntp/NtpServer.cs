// Stand-in for an NTP time server (time.windows.com and the like, not reachable here): a small SNTP responder
// on loopback (UDP) that answers each client request with this machine's clock.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public class NtpServer : IDisposable
{
	static readonly DateTime Epoch = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);
	readonly UdpClient socket;

	public int Port { get { return ((IPEndPoint)socket.Client.LocalEndPoint).Port; } }

	// on a free port, or on the given one
	public NtpServer(int port = 0)
	{
		socket = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
		new Thread(Serve) { IsBackground = true }.Start();
	}

	void Serve()
	{
		while (true)
		{
			IPEndPoint client = new IPEndPoint(IPAddress.Any, 0);
			byte[] request;
			try { request = socket.Receive(ref client); }
			catch (SocketException) { continue; }
			catch (ObjectDisposedException) { return; }
			if (request.Length < 48 || (request[0] & 7) != 3) continue;   // client mode only
			byte[] reply = new byte[48];
			reply[0] = (byte)((request[0] & 0x38) | 4);                   // no leap warning, the client's version, server mode
			reply[1] = 1;                                                 // stratum 1: a reference clock
			reply[2] = request[2];
			reply[3] = 0xEC;                                              // precision about a microsecond
			Buffer.BlockCopy(System.Text.Encoding.ASCII.GetBytes("LOCL"), 0, reply, 12, 4);
			Buffer.BlockCopy(request, 40, reply, 24, 8);                  // originate = the client's transmit time
			byte[] now = Timestamp(DateTime.UtcNow);
			Buffer.BlockCopy(now, 0, reply, 16, 8);                       // reference, receive and transmit times
			Buffer.BlockCopy(now, 0, reply, 32, 8);
			Buffer.BlockCopy(now, 0, reply, 40, 8);
			try { socket.Send(reply, reply.Length, client); }
			catch (SocketException) { }
			catch (ObjectDisposedException) { return; }
		}
	}

	// seconds and fraction since 1900, big-endian
	static byte[] Timestamp(DateTime utc)
	{
		TimeSpan t = utc - Epoch;
		ulong seconds = (ulong)t.Ticks / TimeSpan.TicksPerSecond;
		ulong fraction = ((ulong)t.Ticks % TimeSpan.TicksPerSecond << 32) / TimeSpan.TicksPerSecond;
		ulong v = seconds << 32 | fraction;
		byte[] b = new byte[8];
		for (int i = 7; i >= 0; i--, v >>= 8) b[i] = (byte)v;
		return b;
	}

	public void Dispose() { socket.Close(); }
}
