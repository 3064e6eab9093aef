// The pieces that joined the rest: the payload encoding of the protocol and the saves
// (ZipCompBase64), the quest engine's screen check, and a battle effect made with the restored
// default arguments of BattleControl.CreateEffect.
using System.IO;
using System.IO.Compression;
using System.Text;
using UnityEngine;
using Xunit;

public class GapsTests
{
	public GapsTests()
	{
		EngineHost.Reset();
		UserData.Instance.Init();
	}

	[Fact]
	public void APayloadGoesThroughZipCompBase64AndBackAsTheProtocolAndTheSavesUseIt()
	{
		// NetworkManager posts "param=" + this; the server reads it as zlib-compressed UTF-8
		string fields = "h1|5|2025|훈련|0|None|101|Gold|1000|-300|700";
		string param = ZipCompBase64.GetBase64FromString(fields, false);
		using (StreamReader server = new StreamReader(new ZLibStream(new MemoryStream(System.Convert.FromBase64String(param)), CompressionMode.Decompress), Encoding.UTF8))
			Assert.Equal(fields, server.ReadToEnd());
		Assert.Equal(fields, Encoding.UTF8.GetString(ZipCompBase64.GetStringFromBase64ToBytes(param)));

		// SaveManager: the town record through BinaryFormatter and GetBase64FromBytes, and back
		UserData.Instance.landLevel = 4;
		string town = SaveManager.GetSaveNetTownData();
		UserData.Instance.landLevel = 1;
		SaveManager.LoadNetMapData(town);
		Assert.Equal(4, UserData.Instance.landLevel);
	}

	[Fact]
	public void TheQuestEngineHandsOutQuestsOnlyOnTheTownsMainScreen()
	{
		Xmls.Instance.enabled = false;                          // keep the tables set here
		Xmls.Instance.quests = new XmlData.XmlQuests[] {
			new XmlData.XmlQuests { questNo = 1, visible = 1, preQuestNo = -1 },
			new XmlData.XmlQuests { questNo = 2, visible = 1, preQuestNo = -1 } };
		Xmls.Instance.subQuests = new XmlData.XmlSubQuests[] {
			new XmlData.XmlSubQuests { questNo = 1, goals = new XmlData.XmlSubQuestsGoal[0] },
			new XmlData.XmlSubQuests { questNo = 2, goals = new XmlData.XmlSubQuestsGoal[0] } };
		UserData ud = UserData.Instance;
		ud.saveDataLoadCompleted = true;
		ud.tutorialCompleted = true;
		ud.firstQuestCheck = true;
		ud.changedUserLevel = 5;
		MapManager.commandCenterBuilt = true;
		MapUIManager.isEditMode = false;
		MapManager map = new GameObject("Map Manager").AddComponent<MapManager>();
		MapUIManager ui = new GameObject("Map Main UI").AddComponent<MapUIManager>();
		map.enabled = ui.enabled = false;                       // only their modes are read
		map.curMapMode = MapManager.MapMode.Normal;
		ui.curMapUIMod = MapUIManager.MapUIMod.MainMenu;
		new GameObject("Quest Observer").AddComponent<QuestObserver>();

		EngineHost.RunFrames(40);                               // over the one-second pace
		Assert.Single(ud.myQuest);

		ui.curMapUIMod = MapUIManager.MapUIMod.BdInfo;          // a building's info is open
		EngineHost.RunFrames(40);
		Assert.Single(ud.myQuest);

		ui.curMapUIMod = MapUIManager.MapUIMod.MainMenu;
		EngineHost.RunFrames(40);
		Assert.Equal(2, ud.myQuest.Count);
	}

	[Fact]
	public void AShotEffectIsMadeWithTheDefaultsTheShortCallersLeaveOut()
	{
		AppGlobals.isCDN = false;
		int type = CodeDefine.SKILL_MULTYSHOT;
		Xmls.Instance.enabled = false;
		Xmls.Instance.eftBundleCodes = new XmlData.XmlEftBundleCode[type + 1];
		Xmls.Instance.eftBundleCodes[type].prefabPath = "MultyShot";
		Xmls.Instance.activeEffects = new XmlData.XmlActiveEffect[type + 1];
		Xmls.Instance.activeEffects[type] = new XmlData.XmlActiveEffect {
			liveType = CodeDefine.SHOT, eftType = CodeDefine.EFTTYPE_PHYSICAL, eftPower = 120f, eftLvupGap = 10f, maxCount = 3, range = 500f };
		// the effect's prefab carries these as the art does
		GameObject prefab = (GameObject)Resources.Load("AOH_Battle/Packs/EffectPacks/MultyShot", typeof(GameObject));
		prefab.AddComponent<tk2dAnimatedSprite>();
		prefab.AddComponent<EffectAniController>();
		prefab.AddComponent<EffectData>();
		BattleControl btl = new GameObject("BattleControl").AddComponent<BattleControl>();
		btl.enabled = false;
		GameObject hero = new GameObject("Hero");
		hero.AddComponent<CharData>().atk = 200;

		// as EffectAniController's multi-shot: ten arguments, no smash, height force or turn
		GameObject eft = btl.CreateEffect(type, 5, hero, null, 0f, -0.01f, 300f, 250f, 0.5f, 0.2f);

		EffectData data = eft.GetComponent<EffectData>();
		Assert.Equal("Effect" + type, eft.name);
		Assert.Equal(200 * (120f + 5 * 10f) / 100f, data.power);  // the caster's atk times 170%
		Assert.Equal(0.5f, data.dmgRate);
		Assert.False(data.isSmashMark);
		Assert.Equal(0f, data.hForce);
		Assert.Equal(0, data.skillTurn);
		Assert.Equal(1f + 5 * 0.01f + 0.2f, eft.transform.localScale.x, 3);
	}
}
