// Stand-in for the Unity engine's asset types: Texture, Texture2D, Sprite, Font, AudioClip,
// Material, Shader, RuntimeAnimatorController. No Unity code runs here: plain data holders.
// Texture2D keeps its bytes and size: LoadImage reads a PNG's (or JPEG's) size, EncodeToPNG
// writes a real PNG that LoadImage reads back.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum TextureFormat
	{
		Alpha8 = 1,
		ARGB4444 = 2,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5,
		RGB565 = 7,
		DXT1 = 10,
		DXT5 = 12,
		RGBA4444 = 13,
		BGRA32 = 14,
		PVRTC_RGB2 = 30,
		PVRTC_RGBA2 = 31,
		PVRTC_RGB4 = 32,
		PVRTC_RGBA4 = 33,
		ETC_RGB4 = 34,
		ATC_RGB4 = 35,
		ATC_RGBA8 = 36
	}

	public enum FilterMode
	{
		Point = 0,
		Bilinear = 1,
		Trilinear = 2
	}

	public enum TextureWrapMode
	{
		Repeat = 0,
		Clamp = 1
	}

	public class Texture : Object
	{
		internal int m_Width;
		internal int m_Height;

		public virtual int width { get { return m_Width; } set { m_Width = value; } }
		public virtual int height { get { return m_Height; } set { m_Height = value; } }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
		public int anisoLevel { get; set; } = 1;
		public float mipMapBias { get; set; }
	}

	public sealed class Texture2D : Texture
	{
		byte[] m_Bytes;
		Color32[] m_Pixels;
		bool m_PixelsChanged;

		public TextureFormat format { get; private set; }
		public int mipmapCount { get { return 1; } }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			m_Width = width;
			m_Height = height;
			this.format = format;
		}
		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) : this(width, height, format, mipmap) { }

		/// <summary>Stand-in extra: the image bytes last given to LoadImage (null when none).</summary>
		public byte[] bytes { get { return m_Bytes; } }

		/// <summary>Takes the size of a PNG or JPEG image; anything else gives Unity's 8x8 placeholder and false.</summary>
		public bool LoadImage(byte[] data)
		{
			m_Pixels = null;
			m_PixelsChanged = false;
			int w, h;
			if (data != null && ReadImageSize(data, out w, out h))
			{
				m_Width = w;
				m_Height = h;
				m_Bytes = (byte[])data.Clone();
				return true;
			}
			m_Width = 8;
			m_Height = 8;
			m_Bytes = null;
			return false;
		}

		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
		public bool Resize(int width, int height)
		{
			m_Width = width;
			m_Height = height;
			m_Pixels = null;
			m_Bytes = null;
			return true;
		}
		public bool Resize(int width, int height, TextureFormat format, bool hasMipMap)
		{
			this.format = format;
			return Resize(width, height);
		}

		Color32[] Pixels()
		{
			int n = Math.Max(0, m_Width * m_Height);
			if (m_Pixels == null || m_Pixels.Length != n) m_Pixels = new Color32[n];
			return m_Pixels;
		}

		public Color GetPixel(int x, int y)
		{
			Color32[] p = Pixels();
			if (m_Width <= 0 || m_Height <= 0) return Color.clear;
			x = Mathf.Clamp(x, 0, m_Width - 1);
			y = Mathf.Clamp(y, 0, m_Height - 1);
			return p[y * m_Width + x];
		}
		public void SetPixel(int x, int y, Color color)
		{
			Color32[] p = Pixels();
			if (x < 0 || y < 0 || x >= m_Width || y >= m_Height) return;
			p[y * m_Width + x] = color;
			m_PixelsChanged = true;
		}
		public Color[] GetPixels()
		{
			Color32[] p = Pixels();
			Color[] r = new Color[p.Length];
			for (int i = 0; i < p.Length; i++) r[i] = p[i];
			return r;
		}
		public void SetPixels(Color[] colors)
		{
			Color32[] p = Pixels();
			for (int i = 0; i < p.Length && i < colors.Length; i++) p[i] = colors[i];
			m_PixelsChanged = true;
		}
		public Color32[] GetPixels32() { return (Color32[])Pixels().Clone(); }
		public void SetPixels32(Color32[] colors)
		{
			Color32[] p = Pixels();
			Array.Copy(colors, p, Math.Min(p.Length, colors.Length));
			m_PixelsChanged = true;
		}

		/// <summary>The loaded PNG's bytes when unchanged, else a PNG of the texture's size and pixels.</summary>
		public byte[] EncodeToPNG()
		{
			if (m_Bytes != null && !m_PixelsChanged && IsPng(m_Bytes)) return (byte[])m_Bytes.Clone();
			return BuildPng(m_Width, m_Height, Pixels());
		}

		static Texture2D s_White;
		static Texture2D s_Black;
		public static Texture2D whiteTexture { get { if (s_White == null) { s_White = new Texture2D(4, 4); s_White.SetPixels32(Fill(16, new Color32(255, 255, 255, 255))); } return s_White; } }
		public static Texture2D blackTexture { get { if (s_Black == null) { s_Black = new Texture2D(4, 4); s_Black.SetPixels32(Fill(16, new Color32(0, 0, 0, 255))); } return s_Black; } }
		static Color32[] Fill(int n, Color32 c) { Color32[] r = new Color32[n]; for (int i = 0; i < n; i++) r[i] = c; return r; }

		// ---- image size reading and PNG writing ----

		static bool IsPng(byte[] b)
		{
			return b.Length >= 24 && b[0] == 0x89 && b[1] == 0x50 && b[2] == 0x4E && b[3] == 0x47
				&& b[4] == 0x0D && b[5] == 0x0A && b[6] == 0x1A && b[7] == 0x0A;
		}

		static int BE32(byte[] b, int i) { return (b[i] << 24) | (b[i + 1] << 16) | (b[i + 2] << 8) | b[i + 3]; }

		static bool ReadImageSize(byte[] b, out int w, out int h)
		{
			w = h = 0;
			if (IsPng(b))
			{
				w = BE32(b, 16);
				h = BE32(b, 20);
				return w > 0 && h > 0;
			}
			if (b.Length > 4 && b[0] == 0xFF && b[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < b.Length)
				{
					if (b[i] != 0xFF) { i++; continue; }
					byte m = b[i + 1];
					if (m == 0xFF) { i++; continue; }
					if (m == 0xD8 || m == 0x01 || (m >= 0xD0 && m <= 0xD7)) { i += 2; continue; }
					int len = (b[i + 2] << 8) | b[i + 3];
					if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
					{
						h = (b[i + 5] << 8) | b[i + 6];
						w = (b[i + 7] << 8) | b[i + 8];
						return w > 0 && h > 0;
					}
					i += 2 + len;
				}
			}
			return false;
		}

		static uint[] s_CrcTable;
		static uint Crc(byte[] data, int offset, int count)
		{
			if (s_CrcTable == null)
			{
				uint[] t = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					t[n] = c;
				}
				s_CrcTable = t;
			}
			uint crc = 0xFFFFFFFFu;
			for (int i = offset; i < offset + count; i++) crc = s_CrcTable[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
			return crc ^ 0xFFFFFFFFu;
		}

		static void WriteBE(Stream s, uint v)
		{
			s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v);
		}

		static void WriteChunk(Stream s, string type, byte[] data)
		{
			byte[] buf = new byte[4 + data.Length];
			for (int i = 0; i < 4; i++) buf[i] = (byte)type[i];
			Array.Copy(data, 0, buf, 4, data.Length);
			WriteBE(s, (uint)data.Length);
			s.Write(buf, 0, buf.Length);
			WriteBE(s, Crc(buf, 0, buf.Length));
		}

		static byte[] BuildPng(int w, int h, Color32[] px)
		{
			w = Math.Max(1, w);
			h = Math.Max(1, h);
			byte[] raw = new byte[h * (1 + w * 4)];
			int o = 0;
			for (int y = h - 1; y >= 0; y--)
			{
				raw[o++] = 0;
				for (int x = 0; x < w; x++)
				{
					int i = y * w + x;
					Color32 c = i < px.Length ? px[i] : new Color32(0, 0, 0, 0);
					raw[o++] = c.r; raw[o++] = c.g; raw[o++] = c.b; raw[o++] = c.a;
				}
			}
			byte[] idat;
			using (MemoryStream ms = new MemoryStream())
			{
				using (ZLibStream z = new ZLibStream(ms, CompressionLevel.Fastest, true)) z.Write(raw, 0, raw.Length);
				idat = ms.ToArray();
			}
			using (MemoryStream png = new MemoryStream())
			{
				png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
				byte[] ihdr = new byte[13];
				ihdr[0] = (byte)(w >> 24); ihdr[1] = (byte)(w >> 16); ihdr[2] = (byte)(w >> 8); ihdr[3] = (byte)w;
				ihdr[4] = (byte)(h >> 24); ihdr[5] = (byte)(h >> 16); ihdr[6] = (byte)(h >> 8); ihdr[7] = (byte)h;
				ihdr[8] = 8; ihdr[9] = 6;
				WriteChunk(png, "IHDR", ihdr);
				WriteChunk(png, "IDAT", idat);
				WriteChunk(png, "IEND", new byte[0]);
				return png.ToArray();
			}
		}
	}

	public sealed class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Rect textureRect { get { return rect; } }
		/// <summary>In pixels from the rect's bottom-left corner, as in Unity.</summary>
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100f;
		public Bounds bounds
		{
			get
			{
				Vector2 size = new Vector2(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit);
				Vector2 center = new Vector2((rect.width / 2f - pivot.x) / pixelsPerUnit, (rect.height / 2f - pivot.y) / pixelsPerUnit);
				return new Bounds(center, size);
			}
		}

		public Sprite() { }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			Sprite s = new Sprite();
			s.texture = texture;
			s.rect = rect;
			s.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
			s.pixelsPerUnit = pixelsPerUnit;
			s.name = texture != null ? texture.name : "";
			return s;
		}
	}

	public sealed class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; }
		public Material material { get; set; }
		public bool dynamic { get { return true; } }
		public int fontSize { get; set; } = 16;
		public bool HasCharacter(char c) { return true; }
		public void RequestCharactersInTexture(string characters) { }
		public void RequestCharactersInTexture(string characters, int size) { }
	}

	/// <summary>A clip of a given length (seconds); nothing is played.</summary>
	public sealed class AudioClip : Object
	{
		public AudioClip() { }
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
		public float length { get; set; }
		public int samples { get; set; }
		public int channels { get; set; } = 1;
		public int frequency { get; set; } = 44100;
		public bool isReadyToPlay { get { return true; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			AudioClip c = new AudioClip(name, frequency > 0 ? (float)lengthSamples / frequency : 0f);
			c.samples = lengthSamples;
			c.channels = channels;
			c.frequency = frequency;
			return c;
		}
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			return Create(name, lengthSamples, channels, frequency, stream);
		}
	}

	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

		/// <summary>A shader of that name (the same instance for the same name).</summary>
		public static Shader Find(string name)
		{
			Shader s;
			if (name == null) return null;
			if (!s_Shaders.TryGetValue(name, out s)) { s = new Shader(); s.name = name; s_Shaders[name] = s; }
			return s;
		}
		public static int PropertyToID(string name) { return name == null ? 0 : name.GetHashCode(); }
		public bool isSupported { get { return true; } }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();

		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : "Material"; }
		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			foreach (KeyValuePair<string, object> p in source.m_Props) m_Props[p.Key] = p.Value;
		}

		public Shader shader { get; set; }
		public int renderQueue { get; set; } = -1;
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get; set; }
		public Vector2 mainTextureScale { get; set; } = Vector2.one;

		public bool HasProperty(string name) { return m_Props.ContainsKey(name); }
		public void SetColor(string name, Color c) { m_Props[name] = c; }
		public Color GetColor(string name) { object v; return m_Props.TryGetValue(name, out v) && v is Color ? (Color)v : Color.white; }
		public void SetTexture(string name, Texture t) { m_Props[name] = t; }
		public Texture GetTexture(string name) { object v; return m_Props.TryGetValue(name, out v) ? v as Texture : null; }
		public void SetFloat(string name, float f) { m_Props[name] = f; }
		public float GetFloat(string name) { object v; return m_Props.TryGetValue(name, out v) && v is float ? (float)v : 0f; }
		public void SetVector(string name, Vector4 v) { m_Props[name] = v; }
		public Vector4 GetVector(string name) { object v; return m_Props.TryGetValue(name, out v) && v is Vector4 ? (Vector4)v : Vector4.zero; }
		public void CopyPropertiesFromMaterial(Material m) { foreach (KeyValuePair<string, object> p in m.m_Props) m_Props[p.Key] = p.Value; }
	}

	public class RuntimeAnimatorController : Object
	{
	}
}
