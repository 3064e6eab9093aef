// Stand-in for the platform SDK's sign-in hub (guest and member accounts, hub dialogs, local push, device facts).
// There is no hub service: its accounts are kept in a file in the player's data folder, and each answer reaches
// the caller's callback on a later frame through SendMessage, as the native module's answers do. Device facts
// come from HUB_* environment variables or plain defaults.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace DRATADEXHub2Plugin
{
	public class DRATADEXHub
	{
		public static readonly DRATADEXHub plugin = new DRATADEXHub();

		// guests: guest uid -> the member uid it is bound to ("" while not bound); members: uid -> login id ("" until bound)
		public class Accounts
		{
			public Dictionary<string, string> guests { get; set; } = new Dictionary<string, string>();
			public Dictionary<string, string> members { get; set; } = new Dictionary<string, string>();
			public string device { get; set; }      // the member signed in on this device
			public string session { get; set; }     // the account logged in now
			public string did { get; set; }
		}

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "hub-accounts.json"); } }

		static Accounts Load()
		{
			return File.Exists(FilePath) ? JsonSerializer.Deserialize<Accounts>(File.ReadAllText(FilePath)) : new Accounts();
		}

		static void Save(Accounts a) { File.WriteAllText(FilePath, JsonSerializer.Serialize(a)); }

		static string NewUid(Accounts a)
		{
			string uid;
			do uid = System.Random.Shared.Next(10000000, 99999999).ToString();
			while (a.guests.ContainsKey(uid) || a.members.ContainsKey(uid));
			return uid;
		}

		// ---- answers, delivered on the next frame
		static readonly Queue<Action> answers = new Queue<Action>();
		static Pump pump;

		class Pump : MonoBehaviour
		{
			void Update()
			{
				for (int n = answers.Count; n > 0; n--) answers.Dequeue()();
			}
		}

		static void Answer(GameObject target, string callback, object json)
		{
			string text = JsonSerializer.Serialize(json);
			if (pump == null)
			{
				GameObject go = new GameObject("DRATADEXHub");
				UnityEngine.Object.DontDestroyOnLoad(go);
				pump = go.AddComponent<Pump>();
			}
			answers.Enqueue(() => { if (target != null) target.SendMessage(callback, text); });
		}

		public int AsyncRequest(string path, string json, GameObject target, string callback)
		{
			Accounts a = Load();
			switch (path)
			{
				case "guest/create":
					a.session = NewUid(a);
					a.guests[a.session] = "";
					Answer(target, callback, new { type = path, error_code = 0, guest_uid = a.session });
					break;
				case "guest/auth":
					string guest;
					using (JsonDocument doc = JsonDocument.Parse(json)) guest = doc.RootElement.GetProperty("guest_uid").ToString();
					bool known = a.guests.TryGetValue(guest, out string bound) && bound == "";
					if (known) a.session = guest;
					Answer(target, callback, new { type = path, error_code = 0, guest_uid = guest, is_auth = known });
					break;
				case "user/me":
					if (a.session == null) Answer(target, callback, new { type = path, error_code = 1 });
					else Answer(target, callback, new
					{
						type = path, error_code = 0, uid = a.session,
						id = a.members.TryGetValue(a.session, out string login) ? login : a.session,
						email = "", picture = "", country = GetCountry(), birthday = "", gender = "", comment = ""
					});
					break;
				case "user/me/notifications":
					// the stand-in keeps no messages or friends
					if (a.session == null) Answer(target, callback, new { type = path, error_code = 1 });
					else Answer(target, callback, new { type = path, error_code = 0, new_messages = 0, new_friend_count = 0, new_friend_request = 0 });
					break;
				default:
					Debug.Log("DRATADEXHub: unknown request " + path);
					return -1;
			}
			Save(a);
			return 0;
		}

		// Member login: only the member bound on this device can sign in (there is no login dialog).
		public int Auth(GameObject target, string callback)
		{
			Accounts a = Load();
			if (a.device == null)
			{
				Answer(target, callback, new { error_code = 1 });
				return 0;
			}
			a.session = a.device;
			if (a.did == null) a.did = NewUid(a);
			Save(a);
			Answer(target, callback, new { error_code = 0, uid = a.device, sessionkey = Guid.NewGuid().ToString("N"), did = a.did });
			return 0;
		}

		public int Logout(GameObject target, string callback)
		{
			Accounts a = Load();
			a.session = null;
			Save(a);
			Answer(target, callback, new { error_code = 0 });
			return 0;
		}

		// A new member uid, kept for the guest to bind.
		public int GuestAcquireUid(GameObject target, string callback)
		{
			Accounts a = Load();
			string uid = NewUid(a);
			a.members[uid] = "";
			Save(a);
			Answer(target, callback, new { error_code = 0, uid = uid });
			return 0;
		}

		// Binds a guest to an acquired member uid; the member keeps the guest's uid as its login id.
		public int GuestBind(string guestuid, string candidateuid, GameObject target, string callback)
		{
			Accounts a = Load();
			if (!(a.guests.TryGetValue(guestuid, out string bound) && bound == "" && a.members.TryGetValue(candidateuid, out string id) && id == ""))
			{
				Answer(target, callback, new { error_code = 1 });
				return 0;
			}
			a.guests[guestuid] = candidateuid;
			a.members[candidateuid] = guestuid;
			a.device = a.session = candidateuid;
			Save(a);
			Answer(target, callback, new { error_code = 0, uid = candidateuid });
			return 0;
		}

		// There is no screen for the hub's dialogs: the dialog closes at once.
		public int ShowDialog(string viewKind, GameObject target, string callback)
		{
			Answer(target, callback, new { view = viewKind, error_code = 0 });
			return 0;
		}

		public void LocalPushCall(int id, string title, string message, string ticker, long seconds)
		{
			Debug.Log("DRATADEXHub: no device, local push " + id + " in " + seconds + " s: " + title);
		}

		public void LocalPushCancel(int id) { Debug.Log("DRATADEXHub: no device, local push " + id + " cancelled"); }
		public void InitPackage() { Debug.Log("DRATADEXHub: InitPackage"); }
		public void CpeRewardAction() { Debug.Log("DRATADEXHub: CpeRewardAction, no reward"); }

		// ---- device facts
		static string Setting(string name, string value) { return Environment.GetEnvironmentVariable("HUB_" + name) ?? value; }

		public string GetMacAddress() { return Setting("MAC_ADDRESS", "02:00:00:00:00:00"); }
		public string GetPhoneNumber() { return Setting("PHONE_NUMBER", ""); }
		public string GetAndroidOSVersion() { return Setting("OS_VERSION", "4.0.4"); }
		public string GetAndroidOSVersionName() { return Setting("APP_VERSION", "1.1.4"); }
		public string GetAndroidPhoneModel() { return Setting("MODEL", "stand-in"); }
		public string GetCountry() { return Setting("COUNTRY", "KR"); }
		public string GetGameName() { return Setting("GAME_NAME", SConfig.PACKAGE); }
		public string GetDex() { return Setting("DEX", "0"); }
		public string GetPackage() { return Setting("PACKAGE_SIZE", "0"); }
		public long GetSDCardAvailable() { return new DriveInfo(Application.persistentDataPath).AvailableFreeSpace; }
	}
}
