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
