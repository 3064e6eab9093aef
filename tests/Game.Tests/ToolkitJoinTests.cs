// The game's code where it rests on the toolkits: a tapped NGUI button (the story intro's) and tk2d animation events
// driving a battle character.
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ToolkitJoinTests : IDisposable
{
	readonly string dataDir = Path.Combine(Path.GetTempPath(), "toolkit-tests-" + Guid.NewGuid().ToString("N"));
	readonly string oldDataDir = Environment.GetEnvironmentVariable("PLAYER_DATA_DIR");

	public ToolkitJoinTests()
	{
		Environment.SetEnvironmentVariable("PLAYER_DATA_DIR", dataDir);   // a fresh device: no prefs, no hub account
		TestGame.Reset();                                                  // also the tap guards as at a fresh start
	}

	public void Dispose()
	{
		EngineHost.Reset();
		Environment.SetEnvironmentVariable("PLAYER_DATA_DIR", oldDataDir);
		try { Directory.Delete(dataDir, true); } catch (IOException) { }
	}

	static GameObject Child(GameObject parent, string name, params Type[] components)
	{
		GameObject go = new GameObject(name, components);
		go.transform.parent = parent.transform;
		return go;
	}

	// What the UI camera sends a button for a tap.
	static void Tap(GameObject button)
	{
		button.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		button.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		button.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
	}

	[Fact]
	public void TappingTheIntrosOkButtonTurnsToTheNextPageOnceTheTextIsWrittenOut()
	{
		new GameObject("SlicedBG");
		new GameObject("Camera", typeof(Camera));
		GameObject intro = new GameObject("Intro");
		GameObject ok = Child(intro, "BtnOk", typeof(UIButtonMessage));
		GameObject page1 = Child(intro, "LblScenario1", typeof(UILabel));
		page1.GetComponent<UILabel>().text = "Long ago, heroes rose.";
		page1.AddComponent<TypewriterEffect>();
		GameObject page2 = Child(intro, "LblScenario2", typeof(UILabel));
		intro.AddComponent<IntroManager>();
		EngineHost.RunFrames(60);

		Tap(ok);

		Assert.False(page1.activeSelf);
		Assert.True(page2.activeSelf);
	}

	[Fact]
	public void AnAttackClipsEventFrameAndItsEndDriveTheCharacter()
	{
		tk2dSpriteAnimation anim = new GameObject("Anim").AddComponent<tk2dSpriteAnimation>();
		anim.clips = new[] {
			new tk2dSpriteAnimationClip { name = "Stand", frames = new[] { new tk2dSpriteAnimationFrame() } },
			new tk2dSpriteAnimationClip { name = "Attack", fps = 30f, wrapMode = tk2dSpriteAnimationClip.WrapMode.Once, frames = new[] {
				new tk2dSpriteAnimationFrame(),
				new tk2dSpriteAnimationFrame { triggerEvent = true, eventInfo = "Height", eventFloat = 12f },
				new tk2dSpriteAnimationFrame() } },
		};
		GameObject enemy = new GameObject("Enemy");
		Child(enemy, "Character", typeof(tk2dAnimatedSprite)).GetComponent<tk2dAnimatedSprite>().anim = anim;
		CharacterAniController ctrl = enemy.AddComponent<CharacterAniController>();
		EngineHost.Step();                                      // Start finds the Character's sprite

		ctrl.SetAniAction(CodeDefine.ATTACK, null, false, 0);
		EngineHost.RunFrames(2);                                // frames 0 and 1: the "Height" event lifts the character
		Assert.Equal(12f, ctrl.GetHForce());
		Assert.Equal(CodeDefine.ATTACK, ctrl.GetActCode());
		Assert.True(ctrl.IsFreeze());

		EngineHost.RunFrames(3);                                // the clip ends: back to Stand, free to act
		Assert.Equal(CodeDefine.STAND, ctrl.GetActCode());
		Assert.False(ctrl.IsFreeze());
	}
}
