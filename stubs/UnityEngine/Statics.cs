// Stands in for the Unity engine: time, input, screen, player prefs, application and settings.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public const float step = 1f / 60f;
		internal static double scaledTime, realTime;
		internal static bool inFixed;
		public static float timeScale = 1;
		internal const float fixedDeltaTime = 0.02f;
		internal static int frameCount;
		/// <summary>
		/// Outside fixed steps this stub gives a constant 1/60 s times timeScale, unlike Unity,
		/// which measures the real length of the last frame.
		/// </summary>
		public static float deltaTime { get { return inFixed ? fixedDeltaTime : step * timeScale; } }
		public static float realtimeSinceStartup { get { return (float)realTime; } }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public enum KeyCode
	{
		None = 0, Escape = 27, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, LeftControl = 306
	}

	public static class Input
	{
		static Vector2 pos, lastPos;
		static bool held, heldLastFrame;
		static Touch[] current = new Touch[0];
		static readonly HashSet<KeyCode> pending = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		static Vector3 accel;
		static Vector2 stick;
		static string[] joysticks = new string[0];

		internal static void Reset()
		{
			held = heldLastFrame = false; pos = lastPos = stick = default(Vector2); current = new Touch[0];
			pending.Clear(); down.Clear(); accel = new Vector3(0, 0, -1); joysticks = new string[0];
		}
		internal static void BeginFrame()
		{
			down.Clear(); down.UnionWith(pending); pending.Clear();
			if (held)
				current = new[] { new Touch { position = pos,
					phase = !heldLastFrame ? TouchPhase.Began : pos != lastPos ? TouchPhase.Moved : TouchPhase.Stationary } };
			else if (heldLastFrame)
				current = new[] { new Touch { position = pos, phase = TouchPhase.Ended } };
			else if (current.Length > 0)
				current = new Touch[0];
			heldLastFrame = held; lastPos = pos;
		}

		// Host/test input: one finger (also mouse button 0) held at pos until released.
		public static void SetTouch(Vector2 position) { pos = position; held = true; }
		public static void ReleaseTouch() { held = false; }
		public static void SetAcceleration(Vector3 a) { accel = a; }
		// Down for the next frame only.
		public static void PressKey(KeyCode key) { pending.Add(key); }
		// A gamepad connected, its stick held at s (-1..1).
		public static void SetGamepad(Vector2 s) { joysticks = new[] { "Gamepad" }; stick = s; }

		public static Touch[] touches { get { return current; } }
		public static int touchCount { get { return current.Length; } }
		public static Vector3 acceleration { get { return accel; } }
		public static Vector3 mousePosition { get { return pos; } }
		/// <summary>
		/// Only button 0 is ever pressed here, as the held touch; Unity also reports the right and
		/// middle buttons.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		/// <summary>
		/// A pressed key is down for a single frame, so GetKey matches GetKeyDown in this stub,
		/// unlike Unity, where GetKey stays true for as long as the key is held.
		/// </summary>
		public static bool GetKey(KeyCode key) { return down.Contains(key); }
		public static bool GetButton(string name) { return name == "Fire1" && (held || GetKey(KeyCode.LeftControl)); }
		/// <summary>
		/// Arrow keys move these axes to full value at once and unknown names give 0, whereas Unity
		/// smooths keyboard axes and throws for an axis that is not set up.
		/// </summary>
		public static float GetAxis(string name)
		{
			if (name == "Horizontal") return Mathf.Clamp(stick.x + (GetKey(KeyCode.RightArrow) ? 1 : 0) - (GetKey(KeyCode.LeftArrow) ? 1 : 0), -1, 1);
			if (name == "Vertical") return Mathf.Clamp(stick.y + (GetKey(KeyCode.UpArrow) ? 1 : 0) - (GetKey(KeyCode.DownArrow) ? 1 : 0), -1, 1);
			return 0;
		}
		public static string[] GetJoystickNames() { return joysticks; }
	}

	public static class Screen
	{
		public static int width = 1280, height = 720;
		public static float dpi;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1, SystemSetting = -2;
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static string loadedLevelName = "";
		public static int targetFrameRate = -1;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static List<string> openedURLs = new List<string>();
		/// <summary>
		/// The URL is only recorded and printed here, while Unity opens it in the browser.
		/// </summary>
		public static void OpenURL(string url) { openedURLs.Add(url); Engine.Output("url: " + url); }
		// Loads at the end of the frame, through the builder registered for the name.
		public static void LoadLevel(string name) { Engine.pendingLevel = name; }
	}

	public static class QualitySettings
	{
		static int level = 3;
		public static void SetQualityLevel(int index) { level = index; }
		public static int GetQualityLevel() { return level; }
		internal static void Reset() { level = 3; }
	}

	public struct LayerMask
	{
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "T4MObj" };
		public static int NameToLayer(string name) { return Array.IndexOf(names, name); }
		public static string LayerToName(int layer) { return layer >= 0 && layer < names.Length ? names[layer] : ""; }
	}

	// Kept in memory; Save() writes them to prefs.txt in the folder Engine.Reset was given.
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static string file;

		internal static void Load(string folder)
		{
			values.Clear();
			file = Path.Combine(folder, "prefs.txt");
			if (!File.Exists(file)) return;
			foreach (string line in File.ReadAllLines(file))
			{
				string[] p = line.Split('\t');
				if (p.Length < 3) continue;
				string v = Uri.UnescapeDataString(p[2]), k = Uri.UnescapeDataString(p[1]);
				values[k] = p[0] == "i" ? int.Parse(v) : p[0] == "f" ? (object)float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : v;
			}
		}
		public static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
			var lines = new List<string>();
			foreach (var kv in values)
			{
				string t = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string v = kv.Value is float ? ((float)kv.Value).ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString();
				lines.Add(t + "\t" + Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(v));
			}
			File.WriteAllLines(file, lines);
		}
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value ?? ""; }
		public static int GetInt(string key, int defaultValue = 0) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0) { object v; return values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
	}
}
