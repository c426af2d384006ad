// Stand-in for UnityEngine.Resources, TextAsset and ScriptableObject (engine not available here): assets from ./Resources, sounds from WAV files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public TextAsset() { }
		public TextAsset(string text) { this.text = text; bytes = Encoding.UTF8.GetBytes(text); }
		public string text { get; internal set; } = "";
		public byte[] bytes { get; internal set; } = new byte[0];
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly string[] textExt = { ".xml", ".txt", ".json", ".csv", ".bytes", ".html", ".htm", ".yaml" };
		static readonly string[] audioExt = { ".wav" };

		static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type type)
		{
			path = path.Replace('\\', '/').Trim('/');
			string full = Path.Combine(Root, path);
			// A ScriptableObject is built from a folder rather than read from an asset file as in
			// Unity: a new instance named after the folder, with a public TextAsset[] field named
			// xmlList, if present, filled from the folder's files in ordinal order.
			if (typeof(ScriptableObject).IsAssignableFrom(type) && Directory.Exists(full)) return Folder(path, type);
			string dir = Path.GetDirectoryName(full), stem = Path.GetFileName(full);
			if (Directory.Exists(dir))
			{
				string[] files = Directory.GetFiles(dir, stem + ".*");
				Array.Sort(files, StringComparer.Ordinal);
				foreach (string f in files)
				{
					if (Path.GetFileNameWithoutExtension(f) != stem) continue;
					Object o = FileAsset(f, type);
					if (o != null) return o;
				}
			}
			return null;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			var r = new List<T>();
			string full = Path.Combine(Root, path.Replace('\\', '/').Trim('/'));
			if (!Directory.Exists(full)) return r.ToArray();
			if (typeof(ScriptableObject).IsAssignableFrom(typeof(T)))
			{
				string[] dirs = Directory.GetDirectories(full);
				Array.Sort(dirs, StringComparer.Ordinal);
				foreach (string d in dirs) r.Add((T)Folder(Rel(d), typeof(T)));
				return r.ToArray();
			}
			string[] files = Directory.GetFiles(full, "*", SearchOption.AllDirectories);
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string f in files) if (FileAsset(f, typeof(T)) is T t) r.Add(t);
			return r.ToArray();
		}

		/// <summary>
		/// Does nothing and keeps the load cache, so loaded assets stay alive, unlike Unity, which
		/// unloads assets nothing references.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

		internal static void Forget(Object o)
		{
			foreach (var kv in cache) if (ReferenceEquals(kv.Value, o)) { cache.Remove(kv.Key); return; }
		}

		static string Rel(string file) { return Path.GetRelativePath(Root, file).Replace('\\', '/'); }

		static Object Cached(string key, Func<Object> make)
		{
			Object o;
			if (!cache.TryGetValue(key, out o)) cache[key] = o = make();
			return o;
		}

		static Object FileAsset(string file, Type type)
		{
			string ext = Path.GetExtension(file).ToLowerInvariant(), stem = Path.GetFileNameWithoutExtension(file);
			if (Array.IndexOf(textExt, ext) >= 0 && type.IsAssignableFrom(typeof(TextAsset)))
				return Cached("text:" + Rel(file), () => Text(file));
			if (Array.IndexOf(audioExt, ext) >= 0 && type.IsAssignableFrom(typeof(AudioClip)))
				return Cached("clip:" + Rel(file), () => Clip(file));
			// Only text files and WAV sounds are recognised; other asset types, such as textures
			// or prefabs, give null here, unlike Unity.
			return null;
		}

		static TextAsset Text(string file)
		{
			byte[] b = File.ReadAllBytes(file);
			return new TextAsset { name = Path.GetFileNameWithoutExtension(file), bytes = b, text = new StreamReader(new MemoryStream(b), true).ReadToEnd() };
		}

		// a WAV file: channels, rate and frame size from its "fmt " chunk, the length from its "data" chunk
		static Object Clip(string file)
		{
			byte[] b = File.ReadAllBytes(file);
			if (b.Length < 12 || Encoding.ASCII.GetString(b, 0, 4) != "RIFF" || Encoding.ASCII.GetString(b, 8, 4) != "WAVE") return null;
			int channels = 0, rate = 0, frame = 0, samples = 0;
			for (int i = 12; i + 8 <= b.Length; i += 8 + (BitConverter.ToInt32(b, i + 4) + 1) / 2 * 2)
			{
				string id = Encoding.ASCII.GetString(b, i, 4);
				if (id == "fmt ") { channels = BitConverter.ToInt16(b, i + 10); rate = BitConverter.ToInt32(b, i + 12); frame = BitConverter.ToInt16(b, i + 20); }
				if (id == "data" && frame > 0) samples = BitConverter.ToInt32(b, i + 4) / frame;
			}
			// Only length, channels and rate are taken from the file; the samples are never read
			// into the clip, unlike a clip Unity loads.
			return AudioClip.Create(Path.GetFileNameWithoutExtension(file), samples, channels, rate, false);
		}

		static Object Folder(string path, Type type)
		{
			return Cached("so:" + type.FullName + ":" + path, () =>
			{
				ScriptableObject so = ScriptableObject.CreateInstance(type);
				so.name = Path.GetFileName(path);
				FieldInfo f = type.GetField("xmlList", BindingFlags.Public | BindingFlags.Instance);
				if (f != null && f.FieldType == typeof(TextAsset[]))
				{
					string[] files = Directory.GetFiles(Path.Combine(Root, path));
					Array.Sort(files, StringComparer.Ordinal);
					var list = new List<TextAsset>();
					foreach (string file in files) list.Add((TextAsset)Cached("text:" + Rel(file), () => Text(file)));
					f.SetValue(so, list.ToArray());
				}
				return so;
			});
		}
	}
}
