// Stand-in for UnityEngine's Debug, Logger, Application, Screen, SystemInfo and PlayerPrefs (Unity engine, not available here).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
	public enum LogType { Error, Warning, Log }

	public class Logger {
		public bool logEnabled = true;

		public void Log(object message) { Log(LogType.Log, message); }

		public void Log(LogType type, object message) {
			if (!logEnabled) return;
			if (type == LogType.Log) Console.WriteLine(message);
			else Console.Error.WriteLine(type + ": " + message);
		}
	}

	public static class Debug {
		public static readonly Logger logger = new Logger();
		public static bool isDebugBuild { get; set; }
		public static void Log(object message) { logger.Log(LogType.Log, message); }
		public static void LogWarning(object message) { logger.Log(LogType.Warning, message); }
		public static void LogError(object message) { logger.Log(LogType.Error, message); }
	}

	public enum SystemLanguage { Japanese, English }
	public enum DeviceType { Handheld }

	public static class Application {
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static int targetFrameRate { get; set; } = -1;
		public static string unityVersion { get { return "5.6.0f3"; } }
		public static string streamingAssetsPath { get { return System.IO.Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
		public static string persistentDataPath { get; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Zalriro");
		/// <summary>
		/// Only writes the URL to the console in this stub, whereas Unity hands it to the system to
		/// open.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
	}

	public static class Screen {
		/// <summary>
		/// Fixed sizes in this stub, whereas Unity reports the size of the actual screen or window.
		/// </summary>
		public static int width { get; } = 1080;
		public static int height { get; } = 1920;
		public static int sleepTimeout { get; set; }
	}

	public static class SystemInfo {
		/// <summary>
		/// Settable and fixed by default in this stub; in Unity it is read-only and comes from the
		/// device.
		/// </summary>
		public static string deviceUniqueIdentifier { get; set; } = "0123456789abcdef";
		public static string deviceModel { get { return "Stand-in Device"; } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static DeviceType deviceType { get { return DeviceType.Handheld; } }
		public static int graphicsDeviceID { get { return 0; } }
		public static string graphicsDeviceName { get { return "None"; } }
		public static string graphicsDeviceVendor { get { return "None"; } }
		public static int graphicsDeviceVendorID { get { return 0; } }
		public static string graphicsDeviceVersion { get { return "None"; } }
		public static int graphicsMemorySize { get { return 0; } }
		public static int graphicsShaderLevel { get { return 0; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
		public static string processorType { get { return System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString(); } }
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20); } }
		public static int supportedRenderTargetCount { get { return 0; } }
		public static bool supports3DTextures { get { return false; } }
		public static bool supportsAccelerometer { get { return false; } }
		public static bool supportsComputeShaders { get { return false; } }
		public static bool supportsGyroscope { get { return false; } }
		public static bool supportsImageEffects { get { return false; } }
		public static bool supportsInstancing { get { return false; } }
		public static bool supportsLocationService { get { return false; } }
		public static bool supportsRenderTextures { get { return false; } }
		public static bool supportsRenderToCubemap { get { return false; } }
		public static bool supportsShadows { get { return false; } }
		public static bool supportsStencil { get { return false; } }
		public static bool supportsVibration { get { return false; } }
	}

	// One set per device (SystemInfo.deviceUniqueIdentifier), kept in a file of the temp folder named by the
	// device id: read when the device is first seen (again after Engine.Reset) and written on each change.
	public static class PlayerPrefs {
		internal static string device;
		/// <summary>
		/// Holds only ints and strings, whereas Unity's PlayerPrefs also stores floats.
		/// </summary>
		static Dictionary<string, object> prefs;

		static string FilePath { get { return Path.Combine(Path.GetTempPath(), "Zalriro.PlayerPrefs", Uri.EscapeDataString(device) + ".json"); } }

		static Dictionary<string, object> Prefs {
			get {
				if (device == SystemInfo.deviceUniqueIdentifier) return prefs;
				device = SystemInfo.deviceUniqueIdentifier;
				prefs = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					foreach (var p in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)))
						prefs[p.Key] = p.Value.ValueKind == JsonValueKind.Number ? p.Value.GetInt32() : p.Value.GetString();
				return prefs;
			}
		}

		static void Save() {
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllText(FilePath, JsonSerializer.Serialize(prefs));
		}

		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { Prefs.Remove(key); Save(); }
		public static void DeleteAll() { Prefs.Clear(); Save(); }
		public static void SetInt(string key, int value) { Prefs[key] = value; Save(); }
		public static void SetString(string key, string value) { Prefs[key] = value; Save(); }
		public static int GetInt(string key, int defaultValue = 0) { return Prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
	}
}
