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
		ARGB32 = 5
	}

	public class Texture : Object
	{
		internal int m_Width;
		internal int m_Height;

		public virtual int width { get { return m_Width; } set { m_Width = value; } }
		public virtual int height { get { return m_Height; } set { m_Height = value; } }
	}

	public sealed class Texture2D : Texture
	{
		byte[] m_Bytes;
		Color32[] m_Pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
		/// <summary>
		/// Format and mipmap are ignored in this stub, unlike Unity, which allocates the texture
		/// with them.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			m_Width = width;
			m_Height = height;
		}

		/// <summary>Takes the size of a PNG or JPEG image; anything else gives Unity's 8x8 placeholder and false.</summary>
		public bool LoadImage(byte[] data)
		{
			m_Pixels = null;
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

		/// <summary>
		/// Does nothing here, while Unity uploads pending pixel changes to the GPU.
		/// </summary>
		public void Apply() { }

		Color32[] Pixels()
		{
			int n = Math.Max(0, m_Width * m_Height);
			if (m_Pixels == null || m_Pixels.Length != n) m_Pixels = new Color32[n];
			return m_Pixels;
		}

		/// <summary>The loaded PNG's bytes when unchanged, else a PNG of the texture's size and pixels.</summary>
		public byte[] EncodeToPNG()
		{
			if (m_Bytes != null && IsPng(m_Bytes)) return (byte[])m_Bytes.Clone();
			return BuildPng(m_Width, m_Height, Pixels());
		}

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

		public Sprite() { }

		/// <summary>
		/// Rect, pivot and pixelsPerUnit are ignored in this stub, while Unity builds the sprite
		/// from them.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			Sprite s = new Sprite();
			s.texture = texture;
			s.name = texture != null ? texture.name : "";
			return s;
		}
	}

	public sealed class Font : Object
	{
	}

	/// <summary>A clip of a given length (seconds); nothing is played.</summary>
	public sealed class AudioClip : Object
	{
		/// <summary>
		/// Settable here, whereas Unity's AudioClip.length is read-only and comes from the loaded
		/// audio.
		/// </summary>
		public float length { get; set; }
	}

	public sealed class Shader : Object
	{
		/// <summary>
		/// Find in this stub makes a shader for any non-null name, unlike Unity, which returns null
		/// when no shader of that name is included.
		/// </summary>
		static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

		/// <summary>A shader of that name (the same instance for the same name).</summary>
		public static Shader Find(string name)
		{
			Shader s;
			if (name == null) return null;
			if (!s_Shaders.TryGetValue(name, out s)) { s = new Shader(); s.name = name; s_Shaders[name] = s; }
			return s;
		}
	}

	public class Material : Object
	{
		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : "Material"; }

		public Shader shader { get; set; }
	}

	public class RuntimeAnimatorController : Object
	{
	}
}
