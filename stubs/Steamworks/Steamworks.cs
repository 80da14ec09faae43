// stand-in for the steam client and its library: the cloud is a local folder, which STEAM_CLOUD can point elsewhere
using System;
using System.Collections.Generic;
using System.IO;

namespace Steamworks {

	public static class SteamClient {
		private static bool connected;

		public static void Init(uint _appId, bool _asyncCallbacks) {
			if (connected) {
				throw new Exception("Steam is connected already");
			}
			connected = true;
		}

		public static void RunCallbacks() { }
		public static void Shutdown() => connected = false;
	}

	public static class SteamRemoteStorage {
		private static string folder => Environment.GetEnvironmentVariable("STEAM_CLOUD") ?? Path.Combine(Path.GetTempPath(), "steam-cloud");
		/// <summary>
		/// Cloud saving is always reported on here, whereas Steam reports whether the user and the
		/// app have cloud saving turned on.
		/// </summary>
		public static bool IsCloudEnabledForAccount => true;
		public static bool IsCloudEnabledForApp => true;

		public static bool FileWrite(string _file, byte[] _data) {
			Directory.CreateDirectory(folder);
			File.WriteAllBytes(Path.Combine(folder, _file), _data);
			return true;
		}

		public static bool FileExists(string _file) => File.Exists(Path.Combine(folder, _file));
		public static byte[] FileRead(string _file) => File.ReadAllBytes(Path.Combine(folder, _file));
	}

}

namespace Steamworks.Data {

	public struct Achievement {
		private static HashSet<string> achieved = new HashSet<string>();
		private string id;

		public Achievement(string _id) { id = _id; }
		public bool State => achieved.Contains(id);
		public void Trigger(bool _apply) => achieved.Add(id);
	}

}
