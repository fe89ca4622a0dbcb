// Stand-in for the Unity engine: immediate-mode GUI, screen, input, application, debug log,
// resources and time, only the members the game's scripts call. Not Unity's code; what would
// reach the player (drawing, URLs, sounds, logs) is handed to the host (Host.cs).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class GUISkin : Object { }

	public class GUIStyleState
	{
		public Texture2D background;
	}

	[Serializable]
	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState(), active = new GUIStyleState();
		public int fontSize;
	}

	public static class GUI
	{
		public static GUISkin skin;
		public static Color color = Color.white;

		// A queued click is used by the first button under it in the event pass; the repaint
		// pass only records.
		public static bool Button(Rect position, string text, GUIStyle style)
		{
			if (Host.repaint) {
				Host.Draw("button", position, style.normal.background ? " " + style.normal.background.name : "");
				return false;
			}
			if (Host.click.HasValue && position.Contains(Host.click.Value)) {
				Host.click = null;
				return true;
			}
			return false;
		}

		public static void DrawTexture(Rect position, Texture image)
		{
			if (!Host.repaint) return;
			if (!image) {
				Host.Error("null texture passed to GUI.DrawTexture");
				return;
			}
			Host.Draw("texture " + image.name, position, "");
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
			if (Host.repaint) Host.Draw("label \"" + text + "\"", position, "");
		}
	}

	public static class Screen
	{
		public static int width = 853, height = 480;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum KeyCode { Escape }

	public struct Touch
	{
		public int fingerId;
		public TouchPhase phase;
		public Vector2 position;
	}

	public static class Input
	{
		public static Vector3 acceleration;
		internal static List<KeyCode> keysUp = new List<KeyCode>();
		internal static List<Touch> touches = new List<Touch>();
		internal static Dictionary<string, float> axes = new Dictionary<string, float>();

		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
		public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0; }
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }
	}

	public enum RuntimePlatform { WindowsPlayer, OSXWebPlayer, WindowsWebPlayer, Android, IPhonePlayer }

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.WindowsPlayer;
		public static void OpenURL(string url) { Host.Report("url " + url); }
		public static void ExternalEval(string script) { Host.Report("eval " + script); }
		public static void Quit() { Host.quit = true; Host.Report("quit"); }
	}

	public static class Debug
	{
		public static void Log(object message) { Host.Report("log " + message); }
	}

	public static class Time
	{
		public static float time, deltaTime, timeScale = 1, fixedDeltaTime = 0.02f;
	}

	public static class Resources
	{
		static Dictionary<string, Texture2D> images = new Dictionary<string, Texture2D>();

		// A registered prefab template, or an image file under the Resources folder.
		public static Object Load(string path)
		{
			GameObject prefab;
			if (Host.prefabs.TryGetValue(path, out prefab)) return prefab;
			Texture2D image;
			if (!images.TryGetValue(path, out image)) {
				string folder = Path.Combine(Host.ResourcesPath, Path.GetDirectoryName(path));
				if (Directory.Exists(folder) && Directory.GetFiles(folder, Path.GetFileName(path) + ".*").Length > 0) {
					image = new Texture2D { name = Path.GetFileName(path) };
				}
				images[path] = image;
			}
			return image;
		}

		public static T Load<T>(string path) where T : Object { return Load(path) as T; }
	}
}
