// Stand-in for the Unity engine (UnityEngine): application, log, saved preferences, resources and system services.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public sealed class Application
	{
		public static bool CanStreamedLevelBeLoaded(int levelIndex) { return Player.HasScene(levelIndex); }
		public static void ExternalCall(string functionName, params object[] args) { Debug.Log("ExternalCall " + functionName + "(" + string.Join(", ", args) + ")"); }
		/// <summary>
		/// Only logs the address, whereas Unity opens it.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }

		// The player loop ends after the current frame.
		public static void Quit() { Player.quit = true; }

		/// <summary>
		/// Always reports a local network, whereas Unity reports the real connection.
		/// </summary>
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static bool runInBackground { get; set; }
		/// <summary>
		/// Always English, whereas Unity reports the language of the machine.
		/// </summary>
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		/// <summary>
		/// Starts at 30 here, whereas Unity's default is -1.
		/// </summary>
		public static int targetFrameRate { get; set; } = 30;
	}

	public class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine(message); }
	}

	// Kept in the file named by SOCCER_PREFS (default PlayerPrefs.txt in the working folder), written on every change.
	public sealed class PlayerPrefs
	{
		static Dictionary<string, string> prefs;

		internal static string FilePath {
			get {
				string path = Environment.GetEnvironmentVariable("SOCCER_PREFS");
				return Path.GetFullPath(string.IsNullOrEmpty(path) ? "PlayerPrefs.txt" : path);
			}
		}

		static Dictionary<string, string> Prefs {
			get {
				if (prefs != null) return prefs;
				prefs = new Dictionary<string, string>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath)) {
						string[] kv = line.Split('\t');
						if (kv.Length == 2) prefs[Uri.UnescapeDataString(kv[0])] = Uri.UnescapeDataString(kv[1]);
					}
				return prefs;
			}
		}

		public static string GetString(string key) { string v; return Prefs.TryGetValue(key, out v) ? v : string.Empty; }
		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }

		public static void SetString(string key, string value)
		{
			Prefs[key] = value;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> kv in prefs) lines.Add(Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(kv.Value));
			File.WriteAllLines(FilePath, lines);
		}
	}

	public class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		// A registered prefab, else Resources/<path>.txt beside the program, else a blank texture (the art is missing).
		public static Object Load(string path)
		{
			Object o;
			if (loaded.TryGetValue(path, out o)) return o;
			o = Player.BuildPrefab(path);
			if (o == null) {
				string file = Find(AppDomain.CurrentDomain.BaseDirectory, "Resources/" + path + ".txt");
				// Where nothing exists at the path, Unity's Resources.Load returns null, but this
				// stub returns a blank texture and caches it.
				o = file != null ? new TextAsset(File.ReadAllText(file)) : (Object)new Texture2D(1, 1);
			}
			o.name = Path.GetFileName(path);
			return loaded[path] = o;
		}

		// Unity's resource paths ignore letter case.
		static string Find(string dir, string path)
		{
			foreach (string part in path.Split('/')) {
				if (!Directory.Exists(dir)) return null;
				string hit = null;
				foreach (string e in Directory.GetFileSystemEntries(dir))
					if (string.Equals(Path.GetFileName(e), part, StringComparison.OrdinalIgnoreCase)) hit = e;
				if (hit == null) return null;
				dir = hit;
			}
			return File.Exists(dir) ? dir : null;
		}
	}

	public sealed class Screen
	{
		public static int sleepTimeout { get; set; }
	}

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public sealed class Security
	{
		// Only a web player needs a socket policy server.
		public static bool PrefetchSocketPolicy(string ip, int atPort) { return true; }
	}

	public sealed class SystemInfo
	{
		// Stable for one PlayerPrefs file.
		public static string deviceUniqueIdentifier {
			get {
				using (MD5 md5 = MD5.Create())
					return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(PlayerPrefs.FilePath))).Replace("-", "").ToLowerInvariant();
			}
		}
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaLocalAreaNetwork = 2
	}

	public enum SystemLanguage
	{
		Arabic = 1,
		Chinese = 6,
		English = 10,
		Japanese = 22,
		Korean = 23,
		Portuguese = 28,
		Spanish = 34,
		Turkish = 37
	}
}
