using UnityEngine;
using Steamworks;

public class Steam : MonoBehaviour {

	public static bool active;

	private const uint appId = 0;

	private void Awake() {
		DontDestroyOnLoad(gameObject);
		try {
			// If initialisation throws, active stays false and every call below does nothing.
			SteamClient.Init(appId, true);
			active = true;
		} catch ( System.Exception ) {
			Debug.Log("Could not connect to Steam");
		}
	}

	private void Update() {
		// Callbacks need pumping every frame; this object survives scene loads to keep doing it.
		SteamClient.RunCallbacks();
	}

	private void OnApplicationQuit() {
		SteamClient.Shutdown();
	}

	/// <summary>
	/// Steam Achievements
	/// </summary>
	/// <param name="_id">API ID of the Achievement.</param>
	public static void Achievement(string _id) {
		// not active
		if (!active) {
			return;
		}
		Steamworks.Data.Achievement achievement = new Steamworks.Data.Achievement(_id);
		achievement.Trigger(true);
	}

	/// <summary>
	/// Cloud needs Steam running and cloud enabled both for the account and for the app.
	/// </summary>
	public static bool CloudEnabled() {
		if (!active) {
			return false;
		}
		if (!SteamRemoteStorage.IsCloudEnabledForAccount) {
			return false;
		}
		if (!SteamRemoteStorage.IsCloudEnabledForApp) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Saves a file to the Steam Cloud
	/// </summary>
	/// <param name="_file">File name</param>
	/// <param name="_data">File data</param>
	public static void CloudSave(string _file, byte[] _data) {
		if (!CloudEnabled()) {
			return;
		}
		SteamRemoteStorage.FileWrite(_file, _data);
	}

	/// <summary>
	/// Check if a file exists in the Steam Cloud
	/// </summary>
	/// <param name="_file">File name</param>
	/// <returns></returns>
	public static bool CloudExists(string _file) {
		if (!CloudEnabled()) {
			return false;
		}
		return SteamRemoteStorage.FileExists(_file);
	}

	/// <summary>
	/// Load a file from the Steam Cloud
	/// </summary>
	/// <param name="_file">File name</param>
	/// <returns></returns>
	public static byte[] CloudLoad(string _file) {
		// Returns null when cloud is off or the file is missing, so callers must check for it.
		if (!CloudExists(_file)) {
			return null;
		}
		return SteamRemoteStorage.FileRead(_file);
	}

}
