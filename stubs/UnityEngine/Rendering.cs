// Stand-in for the engine's rendering types (UnityEngine): Renderer, MeshRenderer, TrailRenderer, Material, Shader, Mesh,
// MeshFilter, Texture, Texture2D, RenderTexture, Sprite, TextureFormat, RenderSettings, QualitySettings, Gizmos.
// Nothing is drawn: each keeps the values set on it and gives them back.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	// A component that draws something: enabled flag, its material (copied for this renderer on first `material` access,
	// as the engine does; `sharedMaterial` is the shared one) and light-probe settings.
	public class Renderer : Component
	{
		private bool _enabled = true;
		private Material _sharedMaterial;
		public bool enabled { get { return _enabled; } set { _enabled = value; } }
		public bool useLightProbes { get; set; }
		public Transform lightProbeAnchor { get; set; }
		public Material sharedMaterial { get { return _sharedMaterial; } set { _sharedMaterial = value; } }
		public Material material
		{
			get
			{
				if (_sharedMaterial == null)
				{
					_sharedMaterial = new Material(Shader.Find("Standard"));
					_sharedMaterial.name = "Default-Material (Instance)";
					_sharedMaterial.owner = this;
				}
				else if (!ReferenceEquals(_sharedMaterial.owner, this))
				{
					Material copy = new Material(_sharedMaterial);
					copy.name = _sharedMaterial.name + " (Instance)";
					copy.owner = this;
					_sharedMaterial = copy;
				}
				return _sharedMaterial;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class TrailRenderer : Renderer
	{
	}

	// Shader, colour, main texture, render queue and the named float/texture/colour properties, kept by property id.
	public class Material : Object
	{
		private static readonly int colorID = Shader.PropertyToID("_Color");
		private static readonly int mainTexID = Shader.PropertyToID("_MainTex");
		private readonly Dictionary<int, float> floats = new Dictionary<int, float>();
		private readonly Dictionary<int, Texture> textures = new Dictionary<int, Texture>();
		private readonly Dictionary<int, Color> colors = new Dictionary<int, Color>();
		private int _renderQueue = -1;
		internal Renderer owner;   // the renderer this material was copied for by Renderer.material
		public Shader shader { get; set; }
		public Material(Shader shader)
		{
			this.shader = shader;
			name = shader != null ? shader.name : "";
		}
		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			_renderQueue = source._renderQueue;
			foreach (KeyValuePair<int, float> pair in source.floats) floats[pair.Key] = pair.Value;
			foreach (KeyValuePair<int, Texture> pair in source.textures) textures[pair.Key] = pair.Value;
			foreach (KeyValuePair<int, Color> pair in source.colors) colors[pair.Key] = pair.Value;
		}
		public Color color { get { return GetColor(colorID); } set { SetColor(colorID, value); } }
		public Texture mainTexture { get { return GetTexture(mainTexID); } set { SetTexture(mainTexID, value); } }
		// -1 means "the shader's queue" (2000, geometry).
		public int renderQueue { get { return _renderQueue < 0 ? 2000 : _renderQueue; } set { _renderQueue = value; } }
		public void SetFloat(int nameID, float value) { floats[nameID] = value; }
		public float GetFloat(int nameID) { float v; return floats.TryGetValue(nameID, out v) ? v : 0f; }
		public void SetTexture(string name, Texture value) { SetTexture(Shader.PropertyToID(name), value); }
		public void SetTexture(int nameID, Texture value) { textures[nameID] = value; }
		public Texture GetTexture(int nameID) { Texture t; return textures.TryGetValue(nameID, out t) ? t : null; }
		public void SetColor(int nameID, Color value) { colors[nameID] = value; }
		public Color GetColor(int nameID) { Color c; return colors.TryGetValue(nameID, out c) ? c : Color.white; }
	}

	// Shaders by name: Find makes one the first time a name is asked for and gives the same one after.
	public sealed class Shader : Object
	{
		private static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
		private static readonly Dictionary<string, int> propertyIDs = new Dictionary<string, int>();
		private Shader(string name)
		{
			this.name = name;
		}
		public static Shader Find(string name)
		{
			Shader shader;
			if (!shaders.TryGetValue(name, out shader) || shader == null)
			{
				shader = new Shader(name);
				shaders[name] = shader;
			}
			return shader;
		}
		public static int PropertyToID(string name)
		{
			lock (propertyIDs)
			{
				int id;
				if (!propertyIDs.TryGetValue(name, out id))
				{
					id = propertyIDs.Count + 1;
					propertyIDs[name] = id;
				}
				return id;
			}
		}
		// Nothing to compile here.
		public static void WarmupAllShaders() { }
		internal static void Reset() { shaders.Clear(); }
	}

	// Vertex and uv arrays; the getters give copies, as the engine does, so changes need assigning back.
	public class Mesh : Object
	{
		private Vector3[] _vertices = new Vector3[0];
		private Vector2[] _uv = new Vector2[0];
		internal MeshFilter owner;   // the filter this mesh was copied for by MeshFilter.mesh
		public Mesh()
		{
		}
		internal Mesh(Mesh source)
		{
			name = source.name + " Instance";
			_vertices = (Vector3[])source._vertices.Clone();
			_uv = (Vector2[])source._uv.Clone();
		}
		public Vector3[] vertices { get { return (Vector3[])_vertices.Clone(); } set { _vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])_uv.Clone(); } set { _uv = value == null ? new Vector2[0] : (Vector2[])value.Clone(); } }
		public void MarkDynamic() { }
		// Bounds are not kept (nothing is culled here).
		public void RecalculateBounds() { }
	}

	// Holds a mesh: `mesh` copies the shared mesh for this filter on first access, as the engine does.
	public class MeshFilter : Component
	{
		private Mesh _sharedMesh;
		public Mesh sharedMesh { get { return _sharedMesh; } set { _sharedMesh = value; } }
		public Mesh mesh
		{
			get
			{
				if (_sharedMesh == null)
					_sharedMesh = new Mesh();
				else if (!ReferenceEquals(_sharedMesh.owner, this))
					_sharedMesh = new Mesh(_sharedMesh);
				_sharedMesh.owner = this;
				return _sharedMesh;
			}
			set { _sharedMesh = value; }
		}
	}

	public enum TextureFormat
	{
		RGB24 = 3,
		RGBA32 = 4
	}

	public class Texture : Object
	{
	}

	// A blank picture of a size: nothing is drawn, so ReadPixels reads blank pixels and EncodeToPNG gives a valid black PNG.
	public class Texture2D : Texture
	{
		private int _width;
		private int _height;
		public TextureFormat format { get; private set; }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
		{
		}
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			_width = width;
			_height = height;
			this.format = format;
		}
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
		// Takes the picture's size from PNG data (the pixels stay blank); false when the data is no PNG.
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 26 || data[0] != 0x89 || data[1] != (byte)'P' || data[2] != (byte)'N' || data[3] != (byte)'G')
				return false;
			_width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			_height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			format = data[25] == 2 ? TextureFormat.RGB24 : TextureFormat.RGBA32;
			return true;
		}
		public byte[] EncodeToPNG()
		{
			int channels = format == TextureFormat.RGB24 ? 3 : 4;
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			byte[] header = new byte[13];
			WriteBigEndian(header, 0, (uint)_width);
			WriteBigEndian(header, 4, (uint)_height);
			header[8] = 8;   // bit depth
			header[9] = (byte)(channels == 3 ? 2 : 6);   // colour type: RGB or RGBA
			WriteChunk(png, "IHDR", header);
			MemoryStream compressed = new MemoryStream();
			using (ZLibStream zlib = new ZLibStream(compressed, CompressionLevel.Fastest, true))
			{
				byte[] row = new byte[1 + _width * channels];   // filter byte 0, then blank pixels
				for (int y = 0; y < _height; y++)
					zlib.Write(row, 0, row.Length);
			}
			WriteChunk(png, "IDAT", compressed.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
		private static void WriteBigEndian(byte[] buffer, int offset, uint value)
		{
			buffer[offset] = (byte)(value >> 24);
			buffer[offset + 1] = (byte)(value >> 16);
			buffer[offset + 2] = (byte)(value >> 8);
			buffer[offset + 3] = (byte)value;
		}
		private static void WriteChunk(Stream stream, string type, byte[] data)
		{
			byte[] word = new byte[4];
			WriteBigEndian(word, 0, (uint)data.Length);
			stream.Write(word, 0, 4);
			byte[] typeBytes = Encoding.ASCII.GetBytes(type);
			stream.Write(typeBytes, 0, 4);
			stream.Write(data, 0, data.Length);
			uint crc = Crc32(0xFFFFFFFFu, typeBytes);
			crc = Crc32(crc, data) ^ 0xFFFFFFFFu;
			WriteBigEndian(word, 0, crc);
			stream.Write(word, 0, 4);
		}
		private static uint[] crcTable;
		private static uint Crc32(uint crc, byte[] data)
		{
			if (crcTable == null)
			{
				uint[] table = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++)
						c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					table[n] = c;
				}
				crcTable = table;
			}
			for (int i = 0; i < data.Length; i++)
				crc = crcTable[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
			return crc;
		}
	}

	public class RenderTexture : Texture
	{
	}

	// A picture cut from a texture (the host makes the blank art with Create).
	public sealed class Sprite : Object
	{
		private Sprite()
		{
		}
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			Sprite sprite = new Sprite();
			sprite.name = texture != null ? texture.name : "";
			return sprite;
		}
	}

	public static class RenderSettings
	{
		public static bool fog { get; set; }
		internal static void Reset() { fog = false; }
	}

	public static class QualitySettings
	{
		private static int level;
		public static void SetQualityLevel(int index) { level = index; }
		public static int GetQualityLevel() { return level; }
		internal static void Reset() { level = 0; }
	}

	// Editor drawing aids: nothing is drawn; the colour is kept.
	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}

	// Puts the static state of the rendering, UI, ads and Android stand-ins back to a fresh start (for EngineHost.Reset).
	internal static class RenderUIState
	{
		internal static void Reset()
		{
			Shader.Reset();
			RenderSettings.Reset();
			QualitySettings.Reset();
			Gizmos.color = Color.white;
			UnityEngine.UI.Graphic.Reset();
			UnityEngine.Advertisements.Advertisement.Reset();
			AndroidJavaObject.calls.Clear();
		}
	}
}
