// Stand-in for the Unity engine (UnityEngine): the plain services, values and components that the
// scripts use (time, log, application, prefs, resources, input, immediate GUI, HTTP, animation,
// camera and textures). Nothing is drawn; a texture only knows its size.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime;
	}

	public static class Debug
	{
		/// <summary>Every line logged, as "log: ", "warning: " or "error: " and the message.</summary>
		public static List<string> Lines = new List<string>();
		public static void Log(object message) { Lines.Add("log: " + message); }
		public static void LogWarning(object message) { Lines.Add("warning: " + message); }
		public static void LogError(object message) { Lines.Add("error: " + message); }
	}

	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage { English }

	public static class Application
	{
		public static int targetFrameRate = -1;
		public static string dataPath = AppContext.BaseDirectory;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		/// <summary>The URLs that OpenURL was asked to open; no browser is started.</summary>
		public static List<string> OpenedUrls = new List<string>();

		public static void OpenURL(string url) { OpenedUrls.Add(url); }
		public static void LoadLevel(string name) { Engine.pendingLevel = name; }
	}

	public static class SystemInfo
	{
		/// <summary>
		/// Made from the machine name, so every build on one computer shares it; Unity reads a
		/// hardware-based id.
		/// </summary>
		public static string deviceUniqueIdentifier { get { return "device-" + Environment.MachineName; } }
	}

	public static class PlayerPrefs
	{
		public static string FilePath = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");
		static Dictionary<string, string> data;

		static Dictionary<string, string> Data
		{
			get {
				if (data == null)
					data = File.Exists(FilePath)
						? System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
						: new Dictionary<string, string>();
				return data;
			}
		}

		public static string GetString(string key, string defaultValue)
		{
			string v;
			return Data.TryGetValue(key, out v) ? v : defaultValue;
		}

		/// <summary>
		/// The value is only held in memory until Save writes the file; Unity also saves on quit,
		/// which this stub does not.
		/// </summary>
		public static void SetString(string key, string value) { Data[key] = value; }
		public static void Save() { File.WriteAllText(FilePath, System.Text.Json.JsonSerializer.Serialize(Data)); }
	}

	public class TextAsset : Object
	{
		public string text { get; private set; }
		public TextAsset(string text) { this.text = text; }
	}

	public static class Resources
	{
		public static string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static T Load<T>(string path) where T : Object
		{
			string dir = Path.Combine(Folder, Path.GetDirectoryName(path));
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
			// Reads the first file of that name with any extension, as text. Any T other than
			// TextAsset gives null, while Unity loads assets of every type.
			return file == null ? null : new TextAsset(File.ReadAllText(file)) as T;
		}
	}

	public static class Random
	{
		static System.Random rng = new System.Random();
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
	}

	public static class Mathf
	{
		public static int Clamp(int value, int min, int max) { return Math.Max(min, Math.Min(max, value)); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
		public static int Abs(int value) { return Math.Abs(value); }
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator *(Vector2 a, float f) { return new Vector2(a.x * f, a.y * f); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(); } }
	}

	public struct Quaternion
	{
		public static Quaternion identity { get { return new Quaternion(); } }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f, 1); } }
	}

	public enum KeyCode { B, L, N }

	public static class Input
	{
		static HashSet<string> pressed = new HashSet<string>(), down = new HashSet<string>();

		/// <summary>Host: the key reads as down in the next frame.</summary>
		public static void PressKey(string key) { pressed.Add(key.ToLowerInvariant()); }
		internal static void BeginFrame() { down = pressed; pressed = new HashSet<string>(); }
		public static bool GetKeyDown(string name) { return down.Contains(name.ToLowerInvariant()); }
		public static bool GetKeyDown(KeyCode key) { return GetKeyDown(key.ToString()); }
	}

	public static class GUILayout
	{
		/// <summary>The labels and [buttons] of the last frame's OnGUI, for the host to show.</summary>
		public static List<string> Lines = new List<string>();
		static List<string> lines = new List<string>();
		static string pendingClick, clicked;

		/// <summary>Host: the button with this label reads as clicked in the next frame.</summary>
		public static void Click(string label) { pendingClick = label; }
		internal static void BeginFrame() { lines = new List<string>(); clicked = pendingClick; pendingClick = null; }
		internal static void EndFrame() { Lines = lines; clicked = null; }
		public static void Label(string text) { lines.Add(text); }
		public static bool Button(string text) { lines.Add("[" + text + "]"); return text == clicked; }
		public static void Space(float pixels) { }
	}

	/// <summary>Real HTTP GETs; their answers are handed to the scripts at the start of a frame.</summary>
	public static class Http
	{
		static HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		static List<KeyValuePair<Task<byte[]>, Action<byte[], string>>> pending = new List<KeyValuePair<Task<byte[]>, Action<byte[], string>>>();

		/// <summary>Gets the URL; done gets the bytes, or null and the error.</summary>
		public static void Get(string url, Action<byte[], string> done)
		{
			pending.Add(new KeyValuePair<Task<byte[]>, Action<byte[], string>>(client.GetByteArrayAsync(url), done));
		}

		internal static void Poll()
		{
			var list = pending;
			pending = new List<KeyValuePair<Task<byte[]>, Action<byte[], string>>>();
			foreach (var p in list) {
				// Wait blocks the frame until each request started before this poll ends or fails,
				// up to the ten-second timeout, so its callback runs in the next frame. Unity's
				// downloads run in the background over as many frames as they take.
				try { p.Key.Wait(); } catch (Exception) { }
				var task = p.Key;
				Engine.Guard(() => p.Value(task.IsCompletedSuccessfully ? task.Result : null,
					task.IsCompletedSuccessfully ? null : task.Exception.InnerException.Message));
			}
		}
	}

	public class WWW
	{
		public bool isDone { get; private set; }
		public string error { get; private set; }
		public byte[] bytes { get; private set; }

		public WWW(string url)
		{
			Http.Get(url, (data, err) => { bytes = data; error = err; isDone = true; });
		}

		public Texture2D texture
		{
			get {
				var t = new Texture2D(0, 0);
				t.LoadImage(bytes);
				return t;
			}
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Field)]
	public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class)]
	public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

	public class AnimationState
	{
		public float speed = 1;
	}

	/// <summary>No clip data: a clip finishes as soon as it is played. Played lists the clips asked for.</summary>
	public class Animation : Behaviour
	{
		public List<string> Played = new List<string>();
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public bool Play() { Played.Add(""); return true; }
		/// <summary>
		/// Returns true for any name, even one with no clip; Unity's Play returns false when the
		/// clip cannot be played.
		/// </summary>
		public bool Play(string clip) { Played.Add(clip); return true; }
		public bool IsPlaying(string clip) { return false; }

		public AnimationState this[string clip]
		{
			get {
				AnimationState s;
				if (!states.TryGetValue(clip, out s)) states[clip] = s = new AnimationState();
				return s;
			}
		}
	}

	/// <summary>Triggers lists the triggers set, in order.</summary>
	public class Animator : Behaviour
	{
		public List<string> Triggers = new List<string>();
		public void SetTrigger(string name) { Triggers.Add(name); }
	}

	public class CanvasGroup : Component
	{
		public bool blocksRaycasts = true;
	}

	public class Canvas : Behaviour
	{
		public static void ForceUpdateCanvases() { }
	}

	public class Material : Object
	{
		Dictionary<string, float> floats = new Dictionary<string, float>();
		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0; }
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public enum TextureFormat { RGB24, RGBA32 }
	public enum RenderTextureFormat { ARGB32 }

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		/// <summary>
		/// Format and mipmap are ignored, and EncodeToPNG always writes 8-bit RGB without alpha;
		/// Unity keeps the alpha of an RGBA32 texture.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

		/// <summary>Reads the size from a PNG's header.</summary>
		public bool LoadImage(byte[] data)
		{
			// Only a PNG's size is read, not its pixels, and any other data, JPEG included, gives
			// false; Unity's LoadImage decodes PNG and JPEG.
			if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
			width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
			height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			return true;
		}

		public void ReadPixels(Rect source, int destX, int destY) { }

		/// <summary>A blank (black) PNG of the texture's size.</summary>
		public byte[] EncodeToPNG()
		{
			var raw = new MemoryStream();
			using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true)) {
				var row = new byte[1 + width * 3];
				for (int y = 0; y < height; y++) z.Write(row, 0, row.Length);
			}
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			var header = new byte[13];
			BigEndian(header, 0, width);
			BigEndian(header, 4, height);
			header[8] = 8;
			header[9] = 2;
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void BigEndian(byte[] b, int at, int v)
		{
			b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			var body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			var len = new byte[4];
			BigEndian(len, 0, data.Length);
			s.Write(len, 0, 4);
			s.Write(body, 0, body.Length);
			uint crc = 0xFFFFFFFF;
			foreach (byte x in body) {
				crc ^= x;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			BigEndian(len, 0, (int)~crc);
			s.Write(len, 0, 4);
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { this.width = width; this.height = height; }
		public bool Create() { return true; }
		public void Release() { }
	}

	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
	}

	/// <summary>Nothing is drawn.</summary>
	public class Camera : Behaviour
	{
		public float depth;
		public RenderTexture targetTexture;
		public Rect pixelRect;
		public void Render() { }
	}
}

namespace UnityEngine.SceneManagement
{
	// Only imported by the scripts (HiResScreenShots); nothing of it is called.
	public static class SceneManager { }
}

namespace UnityStandardAssets.CrossPlatformInput
{
	// Only imported by the scripts (AnimateUVOffset); nothing of it is called.
	public static class CrossPlatformInputManager { }
}
