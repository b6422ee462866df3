// Stand-in for Unity's rendering-side types: textures (real PNG encoding), sprites, materials, renderers, sorting
// layers, cameras (screen point == world point), canvases, fonts, 2D box colliders, particle systems.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class Texture : Object
	{
		internal int w, h;
		public int width => w;
		public int height => h;
	}

	public sealed class Texture2D : Texture
	{
		Color32[] pixels;
		public TextureFormat format;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			w = width;
			h = height;
			this.format = format;
			pixels = new Color32[width * height];
		}

		public void SetPixel(int x, int y, Color c)
		{
			if (x >= 0 && y >= 0 && x < w && y < h)
			{
				pixels[y * w + x] = c;
			}
		}

		public void SetPixels32(Color32[] colors) => Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length));

		/// <summary>
		/// This is an empty body in this stub. Unity uploads the pixel data to the GPU here, but
		/// this stub already keeps every SetPixel change in the pixel array.
		/// </summary>
		public void Apply()
		{
		}

		// Copies the active render target; the stand-in renders nothing, so a target reads as opaque black.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			if (RenderTexture.active == null)
			{
				Debug.LogError("ReadPixels was called to read pixels from system frame buffer, while not inside drawing frame.");
			}
			for (int y = 0; y < (int)source.height; y++)
			{
				for (int x = 0; x < (int)source.width; x++)
				{
					SetPixel(destX + x, destY + y, Color.black);
				}
			}
		}

		/// <summary>
		/// Unlike Unity, which decodes PNG and JPG data into pixels, this stub reads only the width
		/// and height from a PNG header. It leaves every pixel zeroed, so the image reads as
		/// transparent black, and any other format gives false.
		/// </summary>
		public bool LoadImage(byte[] data)
		{
			int iw = 0, ih = 0;
			if (data != null && data.Length > 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				iw = BigEndian(data, 16);
				ih = BigEndian(data, 20);
			}
			if (iw <= 0 || ih <= 0)
			{
				return false;
			}
			w = iw;
			h = ih;
			pixels = new Color32[w * h];
			return true;
		}

		static int BigEndian(byte[] d, int i) => d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3];

		public byte[] EncodeToPNG()
		{
			bool alpha = format != TextureFormat.RGB24;
			int bpp = alpha ? 4 : 3;
			byte[] raw = new byte[(w * bpp + 1) * h];
			int k = 0;
			for (int y = h - 1; y >= 0; y--)
			{
				raw[k++] = 0;
				for (int x = 0; x < w; x++)
				{
					Color32 c = pixels[y * w + x];
					raw[k++] = c.r;
					raw[k++] = c.g;
					raw[k++] = c.b;
					if (alpha)
					{
						raw[k++] = c.a;
					}
				}
			}
			MemoryStream z = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true))
			{
				zs.Write(raw, 0, raw.Length);
			}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			byte[] ihdr = new byte[13];
			Put(ihdr, 0, w);
			Put(ihdr, 4, h);
			ihdr[8] = 8;
			ihdr[9] = (byte)(alpha ? 6 : 2);
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void Put(byte[] d, int i, int v)
		{
			d[i] = (byte)(v >> 24);
			d[i + 1] = (byte)(v >> 16);
			d[i + 2] = (byte)(v >> 8);
			d[i + 3] = (byte)v;
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] b = new byte[data.Length + 12];
			Put(b, 0, data.Length);
			for (int i = 0; i < 4; i++)
			{
				b[4 + i] = (byte)type[i];
			}
			Array.Copy(data, 0, b, 8, data.Length);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < data.Length + 8; i++)
			{
				crc ^= b[i];
				for (int j = 0; j < 8; j++)
				{
					crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
				}
			}
			Put(b, data.Length + 8, (int)~crc);
			s.Write(b, 0, b.Length);
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		public int depth;

		public RenderTexture(int width, int height, int depth)
		{
			w = width;
			h = height;
			this.depth = depth;
		}
	}

	public sealed class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect;
		public Vector2 pivot;

		public Sprite()
		{
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, pivot = Vector2.Scale(pivot, rect.size), name = "" };
	}

	public sealed class Shader : Object
	{
		/// <summary>
		/// This stub always returns a new shader with the given name, whereas Unity returns null
		/// when no shader of that name exists.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureScale = Vector2.one;
		public Vector2 mainTextureOffset;

		public Material(Shader shader)
		{
			this.shader = shader;
			name = "";
		}

		public Material(Material source)
		{
			shader = source.shader;
			color = source.color;
			mainTexture = source.mainTexture;
			mainTextureScale = source.mainTextureScale;
			mainTextureOffset = source.mainTextureOffset;
			name = source.name;
		}
	}

	public class Renderer : Component
	{
		Material instance;
		public Material sharedMaterial;
		public bool enabled = true;
		public int sortingOrder;
		public string sortingLayerName = "Default";

		// Like Unity: the first read makes this renderer's own copy of the shared material.
		public Material material
		{
			get
			{
				if (instance == null)
				{
					instance = sharedMaterial != null ? new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" } : new Material((Shader)null);
					sharedMaterial = instance;
				}
				return instance;
			}
			set { instance = sharedMaterial = value; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public struct SortingLayer
	{
		static readonly string[] names = { "Default", "Grid", "Grid_Effects", "Modal_Effects", "OnTop" };
		public int id;
		public string name;
		public int value;

		public static SortingLayer[] layers => Array.ConvertAll(names, n => new SortingLayer { id = Array.IndexOf(names, n), name = n, value = Array.IndexOf(names, n) });
	}

	public class ParticleSystem : Component
	{
	}

	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public RenderTexture targetTexture;

		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Object o in Engine.FindAll(typeof(Camera)))
				{
					Camera c = (Camera)o;
					if (c.CompareTag("MainCamera"))
					{
						return c;
					}
					first = first ?? c;
				}
				return first;
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 p) => new Vector3(p.x, p.y, 0f);
		public Vector3 WorldToScreenPoint(Vector3 p) => new Vector3(p.x, p.y, 0f);

		/// <summary>
		/// This is an empty body in this stub, so nothing is drawn into targetTexture, unlike
		/// Unity, which renders the camera's view.
		/// </summary>
		public void Render()
		{
		}
	}

	public sealed class Canvas : Behaviour
	{
		public Camera worldCamera;
		public int sortingOrder;
		public string sortingLayerName = "Default";
	}

	public sealed class Font : Object
	{
		public Font()
		{
			name = "";
		}

		public Font(string name)
		{
			this.name = name;
		}
	}

	public class Collider2D : Behaviour
	{
		public Vector2 offset;

		public virtual Bounds bounds => new Bounds(transform.position + (Vector3)offset, Vector3.zero);

		public bool OverlapPoint(Vector2 point)
		{
			if (!isActiveAndEnabled)
			{
				return false;
			}
			Bounds b = bounds;
			return b.size.x > 0 && b.size.y > 0 && point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;

		public override Bounds bounds => new Bounds(transform.position + (Vector3)offset, new Vector3(size.x, size.y, 0f));
	}
}
