// Rules of the town map itself: where a finger on the HUD keeps the map still, through the town scene
// (TestGame.LoadTown) and the map's gesture handlers.
using System;
using System.IO;
using UnityEngine;
using Xunit;
using static TestGame;

public class RulesMapTests : IDisposable
{
	readonly StringWriter log = new StringWriter();        // the engine's log, read for exceptions
	readonly TextWriter stdout = Console.Out;

	public RulesMapTests() { Console.SetOut(log); }

	public void Dispose() { Console.SetOut(stdout); }

	[Fact]
	public void AFingerDraggedOntoTheQuestIconStripDoesNotPanTheMap()
	{
		MapManager map = LoadTown(false, () => Save(Saved("commander", 8, 8)));
		float w = Screen.width / 800f, h = Screen.height / 480f;
		Vector2 mid = new Vector2(Screen.width / 2f, Screen.height / 2f);
		map.dragGesture.RaiseDragBegin(mid);
		Vector3 cam = map.mapCamera.transform.position;
		map.dragGesture.RaiseDragMove(new Vector2(20f * w, 450f * h));    // the strip a tap and a drag's start leave alone
		Assert.Equal(cam, map.mapCamera.transform.position);
		map.dragGesture.RaiseDragMove(new Vector2(120f * w, 450f * h));   // beside it the map follows
		Assert.NotEqual(cam, map.mapCamera.transform.position);
		map.dragGesture.RaiseDragEnd(new Vector2(120f * w, 450f * h));
		Assert.DoesNotContain("Exception", log.ToString());
	}

	[Fact]
	public void SixFarmsAllUpgradedCountAsUpgradedWhateverTheOtherBuildingsLevels()
	{
		SaveData.BdData Farm(int j, int level) { SaveData.BdData f = Saved("farm", 0, j); f.bdLevel = level; return f; }
		LoadTown(false, () => Save(Saved("commander", 8, 8), Farm(0, 2), Farm(2, 2), Farm(4, 2), Farm(6, 2), Farm(8, 2), Farm(10, 3)));
		BuildingManager bm = BuildingManager.Instance;
		Assert.False(bm.CheckUpgradableProductBd("farm", 2));     // the quest's "every farm at level 2" is met; the commander stays at 1
		Assert.True(bm.CheckUpgradableProductBd("farm", 3));      // five farms are still below 3
		Assert.DoesNotContain("Exception", log.ToString());
	}
}
