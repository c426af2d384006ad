using System;
using System.Globalization;
using System.Net;
using System.Net.Sockets;

public static class TimeFunctions
{
    public static string NtpHost = "time.windows.com";
    public static int NtpPort = 123;

    public static string NetTime
    {
      get
      {
        try
        {
          return GetNetworkTime();
        }
        catch (SocketException)
        {
          return "_WRONG";
        }
      }
    }

    private static string GetNetworkTime()
    {
      // NTP message size (RFC 2030)
      var ntpData = new byte[48];

      //Setting the Leap Indicator, Version Number and Mode values
      ntpData[0] = 0x1B; //LI = 0 (no warning), VN = 3 (IPv4 only), Mode = 3 (Client Mode)

      IPAddress[] addresses;

      try
      {
          addresses = Dns.GetHostEntry(NtpHost).AddressList;
      }
      catch (SocketException e)
      {
          return "_WRONG";
      }
      
      var ipEndPoint = new IPEndPoint(addresses[0], NtpPort);
      //NTP uses UDP

      var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
      try
      {
          socket.Connect(ipEndPoint);

          //Stops code hang if NTP is blocked
          socket.ReceiveTimeout = 3000;

          socket.Send(ntpData);
          socket.Receive(ntpData);
      }
      catch (SocketException e)
      {
          socket.Close();
          return "_WRONG";
      }
      
      socket.Close();

      //Offset to get to the "Transmit Timestamp" field (time at which the reply 
      //departed the server for the client, in 64-bit timestamp format."
      const byte serverReplyTime = 40;

      //Get the seconds part
      ulong intPart = BitConverter.ToUInt32(ntpData, serverReplyTime);

      //Get the seconds fraction
      ulong fractPart = BitConverter.ToUInt32(ntpData, serverReplyTime + 4);

      //Convert From big-endian to little-endian
      intPart = SwapEndianness(intPart);
      fractPart = SwapEndianness(fractPart);

      var milliseconds = (intPart * 1000) + ((fractPart * 1000) / 0x100000000L);

      //**UTC** time
      var networkDateTime = (new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)).AddMilliseconds((long)milliseconds);

      //Convert to string
      var Rtn = networkDateTime.ToString("G", DateTimeFormatInfo.InvariantInfo);

      DateTime parsedDateTime;
      if (!DateTime.TryParse(Rtn, DateTimeFormatInfo.InvariantInfo, DateTimeStyles.None, out parsedDateTime))
          Rtn = "_WRONG";

      return Rtn;
    }

    private static uint SwapEndianness(ulong x)
    {
      return (uint)(((x & 0x000000ff) << 24) + ((x & 0x0000ff00) << 8) + ((x & 0x00ff0000) >> 8) + ((x & 0xff000000) >> 24));
    }
}
