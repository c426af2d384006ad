// Stand-in for UnityEngine's textures, sprites, renderers, particle systems and Handheld (engine not available here).
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
		internal Color[] pixels;
		protected void Init(int w, int h) { width = w; height = h; pixels = new Color[w * h]; }
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		/// <summary>
		/// depth is ignored; the texture holds only a colour array.
		/// </summary>
		public RenderTexture(int width, int height, int depth) { Init(width, height); }
	}

	public class Texture2D : Texture
	{
		public TextureFormat format { get; private set; }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		/// <summary>
		/// mipmap is ignored; no mip levels are kept.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { Init(width, height); this.format = format; }

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			Color[] r = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++) Array.Copy(pixels, (y + j) * width + x, r, j * blockWidth, blockWidth);
			return r;
		}

		public void SetPixels(Color[] colors) { Array.Copy(colors, pixels, pixels.Length); }
		/// <summary>
		/// Does nothing here; Unity uploads the pixels to the GPU, but in this stub ReadPixels and
		/// EncodeToPNG read the pixel array directly.
		/// </summary>
		public void Apply() { }

		public void ReadPixels(Rect source, int destX, int destY)
		{
			RenderTexture src = RenderTexture.active;
			// With no active render texture nothing is read here; Unity would read from the screen
			// instead.
			if (src == null) return;
			for (int j = 0; j < (int)source.height; j++)
				for (int i = 0; i < (int)source.width; i++)
				{
					int sx = (int)source.x + i, sy = (int)source.y + j, dx = destX + i, dy = destY + j;
					if (sx < src.width && sy < src.height && dx < width && dy < height && sx >= 0 && sy >= 0 && dx >= 0 && dy >= 0)
						pixels[dy * width + dx] = src.pixels[sy * src.width + sx];
				}
		}

		public byte[] EncodeToPNG()
		{
			bool alpha = format != TextureFormat.RGB24;
			int bpp = alpha ? 4 : 3;
			MemoryStream data = new MemoryStream();
			using (ZLibStream z = new ZLibStream(data, CompressionLevel.Optimal, true))
			{
				byte[] row = new byte[1 + width * bpp];
				for (int y = height - 1; y >= 0; y--)
				{
					for (int x = 0, k = 1; x < width; x++)
					{
						Color c = pixels[y * width + x];
						row[k++] = B(c.r); row[k++] = B(c.g); row[k++] = B(c.b);
						if (alpha) row[k++] = B(c.a);
					}
					z.Write(row);
				}
			}
			byte[] ihdr = new byte[13];
			BinaryPrimitives.WriteInt32BigEndian(ihdr, width);
			BinaryPrimitives.WriteInt32BigEndian(ihdr.AsSpan(4), height);
			ihdr[8] = 8; ihdr[9] = (byte)(alpha ? 6 : 2);
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", data.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static byte B(float v) => (byte)Math.Round(Mathf.Clamp01(v) * 255);

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] t = Encoding.ASCII.GetBytes(type), n = new byte[4];
			BinaryPrimitives.WriteInt32BigEndian(n, data.Length); s.Write(n); s.Write(t); s.Write(data);
			BinaryPrimitives.WriteUInt32BigEndian(n, ~Crc(Crc(0xFFFFFFFF, t), data)); s.Write(n);
		}

		static uint Crc(uint c, byte[] d)
		{
			foreach (byte b in d) { c ^= b; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1; }
			return c;
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Rect textureRect => rect;
		/// <summary>
		/// pivot is ignored and not stored; Unity keeps it on the sprite.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
	}

	public class Material : Object
	{
		public Color color = Color.white;
		/// <summary>
		/// Only "_Color" is reported as present here; Unity asks the material's shader.
		/// </summary>
		public bool HasProperty(string name) => name == "_Color";
	}

	public class Renderer : Component
	{
		public bool enabled = true, castShadows = true, receiveShadows = true;
		public Material sharedMaterial;
	}

	public class ParticleSystem : Component
	{
		public float duration = 5;
		public bool playOnAwake = true;
		public bool isPlaying { get; private set; }

		public void Play(bool withChildren = true) { Run(true, withChildren); }
		public void Stop(bool withChildren = true) { Run(false, withChildren); }
		void Run(bool play, bool withChildren)
		{
			isPlaying = play;
			if (!withChildren || gameObject == null) return;
			for (int i = 0; i < transform.childCount; i++)
			{
				ParticleSystem p = transform.GetChild(i).GetComponent<ParticleSystem>();
				if (p != null) p.Run(play, true);
			}
		}
	}

	public enum AndroidActivityIndicatorStyle { DontShow = -1, Large = 0, InversedLarge = 1, Small = 2, InversedSmall = 3 }

	public static class Handheld
	{
		// no screen here: the loading spinner is not shown
		public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle s) { }
		public static void StartActivityIndicator() { }
	}
}
