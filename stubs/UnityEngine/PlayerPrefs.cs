// Stand-in for UnityEngine.PlayerPrefs (engine not available here): typed values, kept in a file under persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		const string FileName = "playerprefs.txt";
		static Dictionary<string, object> data;
		// the main thread's alone, as in Unity: a thread a script starts gets a UnityException
		static readonly object gate = new object();

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, FileName); } }

		static Dictionary<string, object> Data
		{
			get
			{
				EngineHost.MainThreadOnly("PlayerPrefs");
				if (data != null) return data;
				data = new Dictionary<string, object>();
				if (!File.Exists(FilePath)) return data;
				foreach (string line in File.ReadAllLines(FilePath))
				{
					string[] p = line.Split('\t');
					if (p.Length != 3) continue;
					string key = Uri.UnescapeDataString(p[1]), v = Uri.UnescapeDataString(p[2]);
					if (p[0] == "i") data[key] = int.Parse(v, CultureInfo.InvariantCulture);
					else if (p[0] == "f") data[key] = float.Parse(v, CultureInfo.InvariantCulture);
					else data[key] = v;
				}
				return data;
			}
		}

		public static void SetInt(string key, int value) { lock (gate) Data[key] = value; }
		public static void SetFloat(string key, float value) { lock (gate) Data[key] = value; }
		public static void SetString(string key, string value) { lock (gate) Data[key] = value ?? ""; }
		public static int GetInt(string key, int defaultValue = 0) { object v; lock (gate) return Data.TryGetValue(key, out v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { object v; lock (gate) return Data.TryGetValue(key, out v) && v is float f ? f : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { object v; lock (gate) return Data.TryGetValue(key, out v) && v is string s ? s : defaultValue; }
		public static bool HasKey(string key) { lock (gate) return Data.ContainsKey(key); }
		public static void DeleteKey(string key) { lock (gate) Data.Remove(key); }
		/// <summary>
		/// Only Save writes the file, and nothing in this class writes it at quit, whereas Unity
		/// also saves preferences when the application quits.
		/// </summary>
		public static void Save()
		{
			lock (gate) Write();
		}

		static void Write()
		{
			var sb = new StringBuilder();
			foreach (var kv in Data)
			{
				string t = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string v = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(t).Append('\t').Append(Uri.EscapeDataString(kv.Key)).Append('\t').Append(Uri.EscapeDataString(v)).Append('\n');
			}
			File.WriteAllText(FilePath, sb.ToString());
		}

		internal static void Unload() { data = null; }
	}
}
