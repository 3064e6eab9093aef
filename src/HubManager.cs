using UnityEngine;

/// <summary>
/// The sign-in hub state of this device: the guest, candidate and hub uids and whether the guest has
/// been bound to a member (kept in PlayerPrefs), this session's login and the profile's country.
/// </summary>
public class HubManager : MonoBehaviour
{
	const string KEY_GUEST_UID = "hub_guest_uid";
	const string KEY_CANDIDATE_UID = "hub_candidate_uid";
	const string KEY_HUB_UID = "hub_uid";
	const string KEY_BINDED = "hub_binded";

	public bool loggedin = false;
	public string country = string.Empty;

	static HubManager _instance = null;
	public static HubManager Instance {
		get {
			if (_instance == null) {
				GameObject go = new GameObject("HubManager");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<HubManager>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// The hub module needs no setup of its own; the download (CDN) scene follows. The boot scene
	/// waits for it to load.
	/// </summary>
	public void HubInitialStart()
	{
		Application.LoadLevel("AOH_CDN");
	}

	// A device stays a guest until its guest account is bound to a member.
	public bool IsGuest()
	{
		return PlayerPrefs.GetInt(KEY_BINDED, 0) == 0;
	}

	public void SetStateBinded()
	{
		PlayerPrefs.SetInt(KEY_BINDED, 1);
	}

	public string GetGuestuid() { return PlayerPrefs.GetString(KEY_GUEST_UID, string.Empty); }
	public void SaveGuestuid(string uid) { PlayerPrefs.SetString(KEY_GUEST_UID, uid); }

	public string GetCandidateuid() { return PlayerPrefs.GetString(KEY_CANDIDATE_UID, string.Empty); }
	public void SaveCandidateuid(string uid) { PlayerPrefs.SetString(KEY_CANDIDATE_UID, uid); }

	public string GetHubuid() { return PlayerPrefs.GetString(KEY_HUB_UID, string.Empty); }
	public void SaveHubuid(string uid) { PlayerPrefs.SetString(KEY_HUB_UID, uid); }

	public string GetCurrentInformation()
	{
		return "STATE : " + (IsGuest() ? "GUEST" : "BINDED") + "\n" +
			"LOGGEDIN : " + loggedin + "\n" +
			"GUEST_UID : " + GetGuestuid() + "\n" +
			"HUB_UID : " + GetHubuid() + "\n";
	}
}
