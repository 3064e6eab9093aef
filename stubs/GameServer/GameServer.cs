// Stand-in for the game's HTTP server (plain, not a rebuilt server): an HttpListener on 127.0.0.1 that
// answers each CMD header NetworkManager posts ("param=" + ZipCompBase64 payload, reply split on '|')
// from the users' records it keeps in memory, serves the intro's notice text, the bundles listed by
// CMD035 (Data_New = zip of Resources/Xml, art bundles empty zips) and a blank answer for images.
// What an operator posts (the notice text, CMD042's notices, CMD034's gifts and recalls) comes from the
// JSON file that GAME_SERVER_POSTS names, read on each request; with no file, nothing is posted.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using Ionic.Zip;
using Ionic.Zlib;

public class GameServer
{
	class Friend { public int Favorite; public string PotionDate = ""; }
	class User
	{
		public string Code, Id, Table, Hub = "", Mac = "", Os = "", Country = "", Did = "", Session = "", Email = "";
		public string Face = "0", Gender = "2", Comment = ".", Level = "1", Win = "0", Battle = "0", Gold = "0", Star = "0", Potion = "0", Friendly = "0";
		public string UserBlob = "", TownBlob = "", HeroBlob = "";
		public bool Guest = true, PushOn = true;
		public List<string[]> Inbox = new List<string[]>(), Visits = new List<string[]>(), Gifts = new List<string[]>();
		public Dictionary<string, Friend> Friends = new Dictionary<string, Friend>();
		public HashSet<string> PostedGifts = new HashSet<string>();
	}
	// the posts file: { "notice": "1|...", "notices": [ "7 fields", ... ], "gifts": [ "7 fields", ... ] }
	class Posts { public string Notice = "0|server up"; public string[] Notices = { }, Gifts = { }; }
	static readonly JsonSerializerOptions PostsJson = new JsonSerializerOptions { IncludeFields = true, PropertyNameCaseInsensitive = true };

	static readonly string[] ArtBundles = { "SceneTown_New|Town Scene", "SceneBattle_New|Battle Scene", "Town_New|Town", "Sound_New|Sound" };

	readonly List<User> users = new List<User>();
	readonly List<string> logs = new List<string>(), broadcasts = new List<string>();
	readonly Dictionary<string, (string name, int count)> bought = new Dictionary<string, (string, int)>();
	readonly Dictionary<string, byte[]> bundles = new Dictionary<string, byte[]>();
	int dataVersion = 1;
	HttpListener listener;

	public void Start(int port)
	{
		BuildBundles();
		listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		new Thread(Loop) { IsBackground = true }.Start();
		Console.WriteLine("GameServer: listening on http://127.0.0.1:" + port + "/");
	}

	public void Stop()
	{
		listener.Stop();
		listener.Close();
	}

	void Loop()
	{
		while (listener.IsListening)
		{
			HttpListenerContext ctx;
			try { ctx = listener.GetContext(); } catch (Exception) { return; }
			byte[] body;
			string type = "text/plain; charset=utf-8";
			try { body = Answer(ctx.Request, ref type); }
			catch (Exception e) { Console.WriteLine("GameServer: " + e); ctx.Response.StatusCode = 500; body = new byte[0]; }
			ctx.Response.ContentType = type;
			ctx.Response.ContentLength64 = body.Length;
			ctx.Response.OutputStream.Write(body, 0, body.Length);
			ctx.Response.Close();
		}
	}

	byte[] Answer(HttpListenerRequest req, ref string type)
	{
		string cmd = req.Headers["CMD"];
		string path = req.Url.AbsolutePath;
		if (cmd != null)
		{
			string raw = new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd();
			string payload = Decode(raw.StartsWith("param=") ? raw.Substring(6) : raw);
			string reply = Command(cmd, payload.Split('|'), req);
			Console.WriteLine("GameServer: " + cmd + " -> " + (reply.Length > 80 ? reply.Substring(0, 80) + "..." : reply));
			return Encoding.UTF8.GetBytes(reply);
		}
		if (path.EndsWith(".txt"))
			return Encoding.UTF8.GetBytes(Posted().Notice);   // leading "1" means the server is down
		string name = Path.GetFileNameWithoutExtension(path);
		if (path.Contains("/bundles") && bundles.TryGetValue(name, out byte[] zip))
		{
			type = "application/zip";
			return zip;
		}
		type = "image/png";
		return new byte[0];   // face and poster images: blank
	}

	string Command(string cmd, string[] p, HttpListenerRequest req)
	{
		User me = users.FirstOrDefault(u => u.Code == req.Headers["USER-CODE"]);
		string now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
		switch (cmd)
		{
			case "CMD001": { User u = ById(p[0]); if (u == null) return "0"; Save(u, p, 1, 3); return "1"; }
			case "CMD002":
			{
				User u = ById(p[0]);
				if (u == null) return "0";
				return Join("1", u.Code, u.UserBlob != "" ? "3" : "1", u.Comment, "0");
			}
			case "CMD003":
			{
				if (ById(p[0]) != null) return "2";
				string code = (users.Count + 1).ToString();
				User u = new User { Code = code, Id = p[0], Table = code, Guest = p[1] == "0", Face = p[2], Gender = p[3], Comment = p[4], UserBlob = p[5],
					Hub = req.Headers["HUB-UID"] ?? "", Mac = req.Headers["MAC-ADDRESS"] ?? "", Os = req.Headers["OS"] ?? "", Country = req.Headers["COUNTRY"] ?? "", Did = req.Headers["DID"] ?? "" };
				users.Add(u);
				return Join("1", u.Code, u.Id, u.Table);
			}
			case "CMD004": if (me == null) return "0|0"; Save(me, p, 0, 3); return me.UserBlob != "" && me.TownBlob != "" && me.HeroBlob != "" ? "1|3" : "1|1";
			case "CMD005":
			{
				User u = users.FirstOrDefault(x => x.Code == p[0]);
				if (u == null) return "0";
				return Join("1", u.Code, u.Id, u.Table, u.Gender, u.Face, u.Level, u.Win, u.Battle, u.Comment, u.UserBlob);
			}
			case "CMD006": if (me == null) return "0"; Save(me, p, 0, 1); return "1";
			case "CMD007": return me != null && me.TownBlob != "" ? "1|" + me.TownBlob : "0";
			case "CMD008": if (me == null) return "0"; Save(me, p, 0, 2); return "1";
			case "CMD009": { User u = users.FirstOrDefault(x => x.Code == p[0]); return u != null && u.HeroBlob != "" ? "1|" + u.HeroBlob : "0"; }
			case "CMD010": if (me == null) return "0"; Save(me, p, 0, 2, hero: true); return "1";
			case "CMD011":
			{
				User owner = users.FirstOrDefault(x => x.Table == p[1]);
				return List(users.Where(u => u != owner && (owner == null || !owner.Friends.ContainsKey(u.Code))).Take(10), Brief);
			}
			case "CMD012": return List(users.Where(u => u.Id == p[0]), u => Join(u.Code, u.Id, u.Hub, u.Level, u.Face, u.Win, u.Battle, u.Comment));
			case "CMD013": { User u = ByTable(p[0]); if (u == null) return "0"; u.Did = p[1]; u.Session = p[2]; return "1"; }
			case "CMD014":
			{
				User owner = ByTable(p[0]), f = users.FirstOrDefault(x => x.Code == p[1]);
				if (owner == null || f == null || f == owner) return "0";
				if (owner.Friends.ContainsKey(f.Code)) return "310";
				owner.Friends[f.Code] = new Friend();
				if (!f.Friends.ContainsKey(owner.Code)) f.Friends[owner.Code] = new Friend();
				return "100";
			}
			case "CMD015":
			{
				User owner = ByTable(p[0]);
				if (owner == null) return "0";
				return List(owner.Friends.Skip(int.Parse(p[1]) * 20).Take(20), kv =>
				{
					User u = users.First(x => x.Code == kv.Key);
					return Join(u.Code, u.Id, u.Mac, u.Os, u.Hub, u.Country, u.Gender, u.Level, u.Win, u.Battle, u.Comment, u.Face,
						kv.Value.Favorite.ToString(), u.PushOn ? "0" : "1", kv.Value.PotionDate);
				});
			}
			case "CMD016":
			{
				User owner = ByTable(p[0]);
				if (owner == null || !owner.Friends.Remove(p[1])) return "0";
				users.FirstOrDefault(x => x.Code == p[1])?.Friends.Remove(owner.Code);
				return "1";
			}
			case "CMD018":
			case "CMD023":
			{
				User to = users.FirstOrDefault(x => x.Code == p[3]);
				if (to == null) return "0";
				string[] msg = { p[0], p[1], p[2], p[4], p[5], now };
				to.Inbox.Add(msg);
				if (p[0] == "2" || p[0] == "3" || p[0] == "4") to.Visits.Add(msg);
				if (p[0] == "7" && me != null && me.Friends.TryGetValue(to.Code, out Friend f)) f.PotionDate = now;
				if (cmd == "CMD023" && me != null) me.HeroBlob = p[7];
				return "1";
			}
			case "CMD019": return Take(me, m => true);
			case "CMD020":
			{
				User u = users.FirstOrDefault(x => x.Code == p[0]);
				if (me != null && me.Friends.TryGetValue(p[0], out Friend f)) f.Favorite = int.Parse(p[2]);
				if (u == null) return Join("", p[0], "-1", "0");
				string[] today = u.Visits.Where(m => m[5].StartsWith(now.Substring(0, 10))).Select(m => string.Join("|", m)).ToArray();
				return Join(u.Hub, u.Code, u.TownBlob != "" ? u.TownBlob : "-1", today.Length.ToString()) + string.Concat(today.Select(m => "|" + m));
			}
			case "CMD021": return me != null ? "1" : "0";
			case "CMD022": return Take(me, m => m[0] == "5");
			case "CMD024":
			{
				User u = ById(p[1]);
				if (u == null) return "0";
				if (!u.Guest && u.Hub == p[0]) return "2";
				u.Hub = p[0]; u.Guest = false; u.Face = p[3]; u.Gender = p[4]; u.Comment = p[5]; u.Email = p[6];
				return "1";
			}
			case "CMD025": return users.Any(u => u.Code == p[0]) ? "1" : "0";
			case "CMD026": broadcasts.Add(p[0]); return "1";
			case "CMD027": if (me == null) return "0"; me.PushOn = p[0] == "1"; return "1";
			case "CMD028": case "CMD029": case "CMD030": case "CMD031": case "CMD032": case "CMD033": case "CMD101":
				if (me == null) return "0";
				logs.Add(now + " " + me.Code + " " + cmd + " " + string.Join("|", p));
				return "1";
			case "CMD034":
			{
				if (me == null) return "0";
				string[] posted = Posted().Gifts.Where(g => me.PostedGifts.Add(g)).ToArray();   // each posted gift reaches a user once
				return List(me.Gifts.Select(g => string.Join("|", g)).Concat(posted), g => g);
			}
			case "CMD035":
			{
				string sb = req.Url.GetLeftPart(UriPartial.Authority) + "/|" + bundles.Count;
				foreach (var kv in bundles)
					sb += Join("", kv.Key, kv.Key == "Data_New" ? "Data" : ArtBundles.First(a => a.StartsWith(kv.Key + "|")).Split('|')[1],
						(kv.Key == "Data_New" ? dataVersion : 1).ToString(), "bundles/" + kv.Key + ".zip", kv.Value.Length.ToString());
				return sb;
			}
			case "CMD037": if (me == null) return "0"; me.Face = p[0]; me.Gender = p[1]; me.Comment = p[2]; me.Email = p[3]; return "1";
			case "CMD038":
			{
				int level = int.Parse(p[0]);
				return List(users.Where(u => u != me && u.TownBlob != "").OrderBy(u => Math.Abs(int.Parse(u.Level) - level)).Take(10), Brief);
			}
			case "CMD039": if (me == null) return "2"; Save(me, p, 0, 3); me.Inbox.Clear(); me.Visits.Clear(); me.Gifts.Clear(); return "1";
			case "CMD041": return ById(p[0]) != null ? "1" : "0";
			case "CMD042": { string[] notices = Posted().Notices; return "1|" + notices.Length + string.Concat(notices.Select(n => "|" + n)); }
			case "CMD044":
			{
				User u = users.FirstOrDefault(x => x.Code == p[0]);
				return u == null ? "0" : Join("1", u.Code, u.Id, u.Hub, u.Gender, u.Face, u.Level, u.Win, u.Battle, u.Comment);
			}
			case "CMD046": return List(bought, kv => Join(kv.Key, kv.Value.name, kv.Value.count.ToString()));
			case "CMD047": return List(broadcasts.Skip(Math.Max(0, broadcasts.Count - 10)), m => m);
			case "CMD099": return DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");
			case "CMD102":
				if (me == null) return "0";
				bought[p[0]] = (p[1], bought.TryGetValue(p[0], out var b) ? b.count + 1 : 1);
				return "1";
		}
		return "0";
	}

	static Posts Posted()
	{
		string file = Environment.GetEnvironmentVariable("GAME_SERVER_POSTS");
		return file != null && File.Exists(file) ? JsonSerializer.Deserialize<Posts>(File.ReadAllText(file), PostsJson) : new Posts();
	}

	User ById(string id) => users.FirstOrDefault(u => u.Id == id);
	User ByTable(string table) => users.FirstOrDefault(u => u.Table == table);
	static string Join(params string[] f) => string.Join("|", f);
	static string Brief(User u) => Join(u.Code, u.Id, u.Mac, u.Os, u.Hub, u.Level, u.Face, u.Win, u.Battle, u.Comment);

	// "count|fields of each", or "0" when there are none
	static string List<T>(IEnumerable<T> items, Func<T, string> row)
	{
		string[] rows = items.Select(row).ToArray();
		return rows.Length + string.Concat(rows.Select(r => "|" + r));
	}

	// hands over the inbox messages that match and drops them from the inbox
	static string Take(User me, Func<string[], bool> match)
	{
		if (me == null) return "0";
		string[][] got = me.Inbox.Where(match).ToArray();
		me.Inbox.RemoveAll(m => got.Contains(m));
		return List(got, m => string.Join("|", m));
	}

	// the save commands: [user_id|] face|level|win|battle|gold|star|potion|friendly|comment|save[|town][|hero]
	static void Save(User u, string[] p, int at, int blobs, bool hero = false)
	{
		u.Face = p[at]; u.Level = p[at + 1]; u.Win = p[at + 2]; u.Battle = p[at + 3]; u.Gold = p[at + 4];
		u.Star = p[at + 5]; u.Potion = p[at + 6]; u.Friendly = p[at + 7]; u.Comment = p[at + 8];
		u.UserBlob = p[at + 9];
		if (blobs == 2 && hero) u.HeroBlob = p[at + 10];
		else if (blobs >= 2) u.TownBlob = p[at + 10];
		if (blobs == 3) u.HeroBlob = p[at + 11];
	}

	void BuildBundles()
	{
		string dir = Environment.GetEnvironmentVariable("GAME_RESOURCES_DIR");
		dir = dir != null ? Path.Combine(dir, "Xml") : Path.Combine(AppContext.BaseDirectory, "Resources", "Xml");
		using (ZipFile zip = new ZipFile())
		{
			if (Directory.Exists(dir))
				foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
				{
					zip.AddFile(file, "").FileName = Path.GetFileName(file);
					dataVersion = Math.Max(dataVersion, (int)((File.GetLastWriteTimeUtc(file) - new DateTime(2020, 1, 1)).TotalMinutes));
				}
			bundles["Data_New"] = ZipBytes(zip);
		}
		foreach (string art in ArtBundles)
			using (ZipFile zip = new ZipFile()) bundles[art.Split('|')[0]] = ZipBytes(zip);
	}

	static byte[] ZipBytes(ZipFile zip)
	{
		MemoryStream ms = new MemoryStream();
		zip.Save(ms);
		return ms.ToArray();
	}

	// the server's own ZipCompBase64 reader: Base64 of the zlib-compressed UTF-8 text
	static string Decode(string base64) => Encoding.UTF8.GetString(ZlibStream.UncompressBuffer(Convert.FromBase64String(base64)));

	public static void Main(string[] args)
	{
		string port = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT") ?? "8787";
		new GameServer().Start(int.Parse(port));
		Thread.Sleep(Timeout.Infinite);
	}
}
