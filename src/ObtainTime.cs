/*
 * On start, fetches the current date from an NTP server, records a daily visit history in
 * PlayerPrefs and may send a ShowBanner message. A failed fetch returns the local day of year
 * tagged LOCAL. CheckTime retries every WaitBeforeNewAttempt seconds up to MaxNumOfAttempts times,
 * and it leaves saved data untouched if every try stays local. RiseBanner keeps a
 * semicolon-separated list of entries from distinct days in Entries and the latest one in
 * LastEntry.
 */
using UnityEngine;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System;

public class ObtainTime : MonoBehaviour {

	public float WaitBeforeNewAttempt = 3.0f;
	public int MaxNumOfAttempts = 20;
	public int MaxNumOfEntries = 7;

	void Start () 
	{
		StartCoroutine(CheckTime());
	}

	/// <summary>
	/// With the defaults this makes up to 21 queries spaced 3 s apart. Each query runs
	/// synchronously on the calling thread, with a receive timeout of 3000 ms.
	/// </summary>
	public IEnumerator CheckTime()
	{
		bool bRepeat = false;
		string TimeInfo = this.GetNetworkTime();
		if(TimeInfo.Contains("LOCAL"))
		{
			bRepeat = true;
		}
		

		int cntr = 0;
		while(bRepeat && (cntr < MaxNumOfAttempts) ) 
		{
			yield return new WaitForSeconds(WaitBeforeNewAttempt);
			
			TimeInfo = this.GetNetworkTime();
			if(!TimeInfo.Contains("LOCAL"))
			{
				bRepeat = false;
			}
			cntr ++;
		}

		if(!TimeInfo.Contains("LOCAL"))
		{
			this.RiseBanner(TimeInfo);
		}

		yield break;
	}

	private void RiseBanner(string CurrentEntry)
	{
		string splitter = "_";
		string LocalSplitter = ";";
		string Entries = PlayerPrefs.GetString("Entries");
		string LastEntry = PlayerPrefs.GetString("LastEntry");
		string NewEntry = CurrentEntry.Split(splitter.ToCharArray())[0];
		DateTime Date_prev_day = DateTime.MinValue;

		int DaysGap = 0;
		// Parsed with the current culture, matching the short date pattern GetNetworkTime
		// produces.
		DateTime Date_current_day = DateTime.Parse(CurrentEntry);

		int EntriesNumber = 0;
		if(!string.IsNullOrEmpty(LastEntry))
		{
			Date_prev_day = DateTime.Parse(LastEntry);

			// Calendar days between the last recorded entry and today; it stays 0 on the very
			// first run.
			DaysGap = (Date_current_day.Date - Date_prev_day.Date).Days;
		}


		string[] SplitEntries = new string[]{};

		if(!string.IsNullOrEmpty(Entries))
		{
			SplitEntries = Entries.Split(LocalSplitter.ToCharArray());

			// A full list restarts with just today's entry. If today equals LastEntry, it restarts
			// empty instead.
			if(SplitEntries.Length >= this.MaxNumOfEntries)
			{
				Entries = string.Empty;
				if(NewEntry != LastEntry)
				{
					Entries += NewEntry;
				}
			}
			else
			{
				// A zero or negative gap leaves the list unchanged. Example: "a;b" with b
				// yesterday and today c becomes "a;b;c".
				if(DaysGap > 0)
				{
					Entries += LocalSplitter + NewEntry;
				}
			}
		}
		else
		{
			Entries += NewEntry;
		}


		SplitEntries = Entries.Split(LocalSplitter.ToCharArray());
		EntriesNumber = SplitEntries.Length;


		// The banner appears on a new day or on the first run ever, with the updated entry count.
		// In the example above it receives 3, and after a restart it receives 1.
		if( (DaysGap > 0) || ( (DaysGap == 0) && string.IsNullOrEmpty(LastEntry) ) )
		{
			this.gameObject.SendMessage("ShowBanner", EntriesNumber, SendMessageOptions.DontRequireReceiver);
		}

		PlayerPrefs.SetString("LastEntry", NewEntry);
		PlayerPrefs.SetString("Entries", Entries);
		PlayerPrefs.Save();
	}

	private string GetNetworkTime()
	{
		//default Windows time server
		
		// NTP message size (RFC 2030)
		byte[] ntpData = new byte[48]; 
		//Setting the Leap Indicator, Version Number and Mode values
		ntpData[0] = 0x1B;  
		
		IPAddress[] Addresses;
		try
		{
			Addresses = Dns.GetHostEntry(TimeFunctions.NtpHost).AddressList;
		}
		catch(System.Net.Sockets.SocketException)
		{
			// A DNS failure yields the LOCAL tag so CheckTime retries.
			return System.DateTime.Now.DayOfYear + "_LOCAL";
		}
		
		//The UDP port number assigned to NTP is 123
		IPEndPoint remoteEndPoint = new IPEndPoint(Addresses[0], TimeFunctions.NtpPort); //NTP specific
		
		//NTP uses UDP
		Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram,
		                           ProtocolType.Udp);

		try
		{
			socket.Connect(remoteEndPoint);

			//Stops code hang if NTP is blocked
			socket.ReceiveTimeout = 3000; 

			socket.Send(ntpData);
			socket.Receive(ntpData);
		}
		catch(System.Net.Sockets.SocketException)
		{
			string FailResult = System.DateTime.Now.DayOfYear + "_LOCAL";
			socket.Close();
			return FailResult;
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
		intPart = this.SwapEndianness(intPart);
		fractPart = this.SwapEndianness(fractPart);
		
		// Whole seconds since 1900 plus the 32-bit fraction scaled to milliseconds. Example: a
		// fraction of 0x80000000 adds 500 ms.
		var milliseconds = (intPart * 1000) + ((fractPart * 1000) / 0x100000000L);
		
		//**UTC** time
		var networkDateTime = (new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)).AddMilliseconds((long)milliseconds);

		// Only the date is kept, in the current culture's short date pattern.
		return networkDateTime.ToString("d");
	}
	
	/// <summary>
	/// Reverses the order of the four low bytes. Example: 0x11223344 becomes 0x44332211.
	/// </summary>
	private uint SwapEndianness(ulong x)
	{
		return (uint) (((x & 0x000000ff) << 24) +
		               ((x & 0x0000ff00) << 8) +
		               ((x & 0x00ff0000) >> 8) +
		               ((x & 0xff000000) >> 24));
	}

	/// <summary>
	/// Returns midnight of the day shifted by DayShift, keeping Kind. The shift is added to the day
	/// number directly, so the shifted day must exist in the same month or the constructor throws.
	/// </summary>
	private static DateTime ChangeTime(DateTime dateTime, int DayShift)
	{
		return new DateTime(
			dateTime.Year,
			dateTime.Month,
			dateTime.Day + DayShift,
			0,
			0,
			0,
			0,
			dateTime.Kind
			);
	}

}
