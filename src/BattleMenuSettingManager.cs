using UnityEngine;

/// <summary>
/// The attack-setting panel of the battle menu (prefab Battle/BattleMenuSetting): the heroes in the
/// three attack slots and the slot that the next picked hero goes into. Its popups only close.
/// </summary>
public class BattleMenuSettingManager : MonoBehaviour
{
	public CharacterData[] usedHeroes = new CharacterData[3];
	public int selectedSlot = -1;

	public void SetHeroSlot(int slot)
	{
		selectedSlot = slot;
		UpdateUsedHero();
		OpenHeroList();
	}

	// The hero list opens over the battle menu in ListSelect mode; the hero picked there comes back to HeroListClicked.
	void OpenHeroList()
	{
		BattleMenuManager battleMenuMgr = GameObject.Find("BattleMenu").GetComponent<BattleMenuManager>();
		if( battleMenuMgr.panelUnitHero == null ) {
			GameObject obj = Instantiate(Utility.GetTownPrefab("Unit/UnitMenuHero"), Vector3.zero, Quaternion.identity) as GameObject;
			battleMenuMgr.panelUnitHero = obj.transform;
			battleMenuMgr.panelUnitHero.parent = transform.parent;
			battleMenuMgr.panelUnitHero.localPosition = new Vector3(0f, 0f, -5f);
			battleMenuMgr.panelUnitHero.localScale = new Vector3(1f, 1f, 1f);
		}
		battleMenuMgr.settingMode = BattleMenuManager.Setting.SelectHero;
		UnitMenuHeroManager unitMgr = battleMenuMgr.panelUnitHero.GetComponent<UnitMenuHeroManager>();
		unitMgr.heroUIActionTarget = gameObject;
		unitMgr.SetHeroUIMode(UnitMenuHeroManager.HeroUIMod.ListSelect);
		unitMgr.SetHeroList(UnitMenuHeroManager.SortType.NormalGrade);
	}

	// The picked hero takes the selected attack slot; the hero who held it leaves the party.
	public void HeroListClicked(int heroIndex)
	{
		if( usedHeroes[selectedSlot] != null ) {
			usedHeroes[selectedSlot].usedType = CodeDefine.BTLPOS_NONE;
		}
		UserData.Instance.myHeroes[heroIndex].usedType = CodeDefine.BTLPOS_ATTACK;
		UserData.Instance.myHeroes[heroIndex].useSlot = selectedSlot;
		UpdateUsedHero();
		GameObject.Find("BattleMenu").GetComponent<BattleMenuManager>().HeroListClicked(heroIndex, selectedSlot);
	}

	public void UpdateUsedHero()
	{
		for (int i = 0; i < usedHeroes.Length; i++) {
			usedHeroes[i] = null;
		}
		for (int i = 0; i < UserData.Instance.myHeroes.Count; i++) {
			CharacterData hero = UserData.Instance.myHeroes[i];
			if (hero.usedType == CodeDefine.BTLPOS_ATTACK && hero.useSlot >= 0 && hero.useSlot < usedHeroes.Length) {
				usedHeroes[hero.useSlot] = hero;
			}
		}
	}

	public void PopupAlertBtnClicked(GameObject sender)
	{
		PopupAlertManager script = sender.transform.parent.gameObject.GetComponent<PopupAlertManager>();
		DestroyImmediate(script.uiRoot);
		script.uiRoot = null;
		Resources.UnloadUnusedAssets();
	}

	public void PopupSelectBtnClicked(GameObject sender)
	{
		PopupSelectManager script = sender.transform.parent.gameObject.GetComponent<PopupSelectManager>();
		DestroyImmediate(script.uiRoot);
		script.uiRoot = null;
		Resources.UnloadUnusedAssets();
	}
}
