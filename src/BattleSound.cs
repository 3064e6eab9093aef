/*
 * Plays battle music and sound effects by integer id, sending each id down one of two paths. Ids 0
 * to 17 each get an AudioSource that Awake adds to this object, loads clips into, and marks as
 * looping or one-shot. Higher ids go to five SoundPoint objects in turn. Play, PlaySafe and Stop
 * choose the path by testing the id against a fixed list, and the UserData music and sound
 * switches decide whether anything starts. StopAll and StopEffectAll reach both paths, and
 * OnDestroy drops references, destroys the sound points and asks Unity to unload unused assets.
 */
using UnityEngine;

public class BattleSound : MonoBehaviour
{
	/// <summary>
	/// Indexed directly by sound id, so every id below BASE_SOUND_EA is also an index into this
	/// array and audioClips.
	/// </summary>
	private AudioSource[] audioSources = null;
	private AudioClip[] audioClips = null;
	public static int BGM_007_BATTLE2 = 1;
	public static int BUFF_BLOOD = 2;
	public static int BUFF_FIRE_1 = 3;
	public static int BUFF_FIRE_2 = 4;
	public static int BUFF_SILENCE = 5;
	public static int SKILL_SUB_3_1 = 6;
	public static int SKILL_SUB_3_2 = 7;
	public static int EFT_041_ACT_STUN = 8;
	public static int EFT_042_ACT_SLOW = 9;
	public static int EFT_044_SPEEDDOWN = 10;
	public static int GAUGEUP = 11;
	public static int GRADESTEMP = 12;
	public static int EFT_021_BATTLE_WIN = 13;
	public static int EFT_022_BATTLE_LOSE = 14;
	public static int EFT_016_BUTTON = 15;
	public static int EFT_068_LEVELUP = 16;
	public static int CASH_UP = 17;
	
	/// <summary>
	/// Also the length of both arrays built in Awake, so an id of 18 or more used as an index there
	/// would be out of range; 18 is also DEADBOSS, the first id sent to the sound points.
	/// </summary>
	public static int BASE_SOUND_EA = 18; // 컨트롤 될 수 있는 사운드 갯수
	
	public static int DEADBOSS = 18;
	public static int BOW_01 = 19;
	public static int BOW_02 = 20;
	public static int CHARGE = 21;
	public static int HERODEAD_01 = 22;
	public static int HERODEAD_02 = 23;
	public static int HIT_ARROW = 24;
	public static int HIT_CRITICAL = 25;
	public static int HIT_MAGIC = 26;
	public static int HIT_SLASH = 27;
	public static int MONSTER_HIT_S01 = 28;
	public static int MONSTER_HIT_S02 = 29;
	public static int MONSTER_HIT_S03 = 30;
	public static int MONSTER_HIT_S04 = 31;
	public static int MONSTER_HIT_S05 = 32;
	public static int MONSTER_HIT_S06 = 33;
	public static int MONSTER_HIT_S07 = 34;
	public static int MONSTER_HIT_B01 = 35;
	public static int MONSTER_HIT_B02 = 36;
	public static int MONSTER_HIT_B03 = 37;
	public static int MONSTER_HIT_B04 = 38;
	public static int MONSTER_HIT_B05 = 39;
	public static int MONSTER_HIT_B06 = 40;
	public static int MONSTER_HIT_B07 = 41;
	public static int MONSTER_HIT_B08 = 42;
	public static int MONSTER_HIT_B09 = 43;
	public static int MONSTER_HIT_B10 = 44;
	public static int MONSTER_HIT_B11 = 45;
	public static int OBJECT_BANG = 46;
	public static int QUEST_ITEM = 47;
	public static int SKILL_1 = 48;
	public static int SKILL_2 = 49;
	public static int SKILL_3 = 50;
	public static int SKILL_4 = 51;
	public static int SKILL_5 = 52;
	public static int SKILL_6 = 53;
	public static int SKILL_7 = 54;
	public static int SKILL_SP_1_1 = 55;
	public static int SKILL_SP_1_2 = 56;
	public static int SKILL_SP_2 = 57;
	public static int SKILL_SP_3 = 58;
	public static int SKILL_SP_4 = 59;
	public static int SKILL_SP_5 = 60;
	public static int SKILL_SP_6 = 61;
	public static int SKILL_SUB_1 = 62;
	public static int SKILL_SUB_2 = 63;
	public static int SKILL_SUB_4 = 64;
	public static int EFT_035_POW_IMPACT = 65;
	public static int EFT_038_BUFF = 66;
	public static int EFT_046_KNIGHT00 = 67;
	public static int EFT_050_FIGHTER00 = 68;
	public static int EFT_053_ARCHER01 = 69;
	public static int EFT_055_ROGUE01 = 70;
	public static int EFT_057_PRIEST01 = 71;
	public static int EFT_059_MONSTER1_01 = 72;
	public static int EFT_064_MONSTER4_00 = 73;
	public static int EFT_069_ACT_ITEM = 74;
	public static int EFT_070_SHOP_CASH = 75;
	public static int EFT_018_ERORR = 76;
	
	public static int CASH_UP_BTL = 77;
	public static int EFT_042_ACT_SLOW2 = 78;
	public static int EFT_044_SPEEDDOWN2 = 79;

	/// <summary>
	/// One past the highest id, 79.
	/// </summary>
	public static int SOUND_EA = 80;  //사운드 갯수
	
	/// <summary>
	/// Has no initializer, so it stays 0 and the chapter's background music takes slot 0 of both
	/// arrays.
	/// </summary>
	public static int BGM;

	/// <summary>
	/// Next sound point to receive a high id; it cycles from 0 to soundPointEA - 1.
	/// </summary>
	int soundPointIndex = 0;
	int soundPointEA = 5;
	/// <summary>
	/// Not set in this class; Play, Stop and the stop-all methods call
	/// GetComponent&lt;SoundPoint&gt; on each of these, so each needs that component.
	/// </summary>
	public GameObject soundPoint0;
	public GameObject soundPoint1;
	public GameObject soundPoint2;
	public GameObject soundPoint3;
	public GameObject soundPoint4;
	
	void Awake()
	{
		audioSources = new AudioSource[BASE_SOUND_EA];
		audioClips = new AudioClip[BASE_SOUND_EA];

		for(int i = 0; i < BASE_SOUND_EA; ++i)
		{
			// Sources are created here so they exist before any later Play call reaches them.
			audioSources[i] = gameObject.AddComponent <AudioSource>();
			audioSources[i].Stop();
		}
		// Chapter picks the music: 0 gives BGM_Battle, any other value up to 2 gives
		// BGM_Dungeon_1, and 3 or more gives BGM_Dungeon_2.
		if(BattleControl.GetChapter() == 0)
			audioClips[BGM] = Utility.GetAudioClipsBGM("BGM_Battle");
		else if(BattleControl.GetChapter() <= 2)
			audioClips[BGM] = Utility.GetAudioClipsBGM("BGM_Dungeon_1");
		else
			audioClips[BGM] = Utility.GetAudioClipsBGM("BGM_Dungeon_2");

		audioClips[BGM_007_BATTLE2] = Utility.GetAudioClipsBGM("bgm_007_battle2");
		audioClips[BUFF_BLOOD] = Utility.GetAudioClipsSE("Battle/Buff_Blood");
		audioClips[BUFF_FIRE_1] = Utility.GetAudioClipsSE("Battle/Buff_Fire_1");
		audioClips[BUFF_FIRE_2] = Utility.GetAudioClipsSE("Battle/Buff_Fire_2");
		audioClips[BUFF_SILENCE] = Utility.GetAudioClipsSE("Battle/Buff_Silence");
		audioClips[SKILL_SUB_3_1] = Utility.GetAudioClipsSE("Battle/Skill_Sub_3_1");
		audioClips[SKILL_SUB_3_2] = Utility.GetAudioClipsSE("Battle/Skill_Sub_3_2");
		audioClips[EFT_041_ACT_STUN] = Utility.GetAudioClipsSE("Battle/eft_041_act_stun");
		audioClips[EFT_042_ACT_SLOW] = Utility.GetAudioClipsSE("Battle/eft_042_act_slow");
		audioClips[EFT_044_SPEEDDOWN] = Utility.GetAudioClipsSE("Battle/eft_044_speeddown");
		audioClips[GAUGEUP] = Utility.GetAudioClipsSE("Battle/GaugeUp");
		audioClips[GRADESTEMP] = Utility.GetAudioClipsSE("Battle/GradeStemp");
		audioClips[EFT_021_BATTLE_WIN] = Utility.GetAudioClipsSE("Battle/eft_021_battle_win");
		audioClips[EFT_022_BATTLE_LOSE] = Utility.GetAudioClipsSE("Battle/eft_022_battle_lose");
		audioClips[EFT_016_BUTTON] = Utility.GetAudioClipsSE("eft_016_button");
		audioClips[EFT_068_LEVELUP] = Utility.GetAudioClipsSE("eft_068_levelup");

		// A slot whose clip was not loaded above keeps a null clip.
		for(int i = 0; i < BASE_SOUND_EA; ++i)
		{
			audioSources[i].clip = audioClips[i];
			
			// These ids play once; the other local ids, including both music slots, the buffs,
			// stun and speed down, loop until stopped. playOnAwake is cleared in both branches, so
			// nothing starts by itself.
			if(i == GAUGEUP || i == GRADESTEMP || i == EFT_042_ACT_SLOW || i == EFT_021_BATTLE_WIN || i == EFT_022_BATTLE_LOSE || i == EFT_016_BUTTON || i == EFT_068_LEVELUP ||  i == CASH_UP)
			{
				audioSources[i].loop = false;
				audioSources[i].playOnAwake = false;
			}
			else
			{
				audioSources[i].loop = true;
				audioSources[i].playOnAwake = false;
			}
		}
	}

	/// <summary>
	/// Starts a sound: local ids play on their own source, and any other id goes to the next sound
	/// point.
	/// </summary>
	public void Play(int id)
	{
		// Ids not in this list, that is 18 and up, are effects handled by the sound points.
		if(id != BGM && id != BGM_007_BATTLE2 && id != BUFF_BLOOD && id != BUFF_FIRE_1 && id != BUFF_FIRE_2 && id != BUFF_SILENCE && id != SKILL_SUB_3_1 && id != SKILL_SUB_3_2 && id != EFT_041_ACT_STUN
		   && id != EFT_042_ACT_SLOW && id != EFT_044_SPEEDDOWN && id != GAUGEUP && id != GRADESTEMP && id != EFT_021_BATTLE_WIN && id != EFT_022_BATTLE_LOSE && id != EFT_016_BUTTON && id != EFT_068_LEVELUP && id != CASH_UP)
		{
			// Returning here leaves soundPointIndex unchanged, so muted calls do not advance the
			// rotation.
			if(UserData.Instance.isSound == false)
				return;
			
			if(soundPointIndex == 0)
				soundPoint0.GetComponent<SoundPoint>().Play(id);
			else if(soundPointIndex == 1)
				soundPoint1.GetComponent<SoundPoint>().Play(id);
			else if(soundPointIndex == 2)
				soundPoint2.GetComponent<SoundPoint>().Play(id);
			else if(soundPointIndex == 3)
				soundPoint3.GetComponent<SoundPoint>().Play(id);
			else if(soundPointIndex == 4)
				soundPoint4.GetComponent<SoundPoint>().Play(id);
			
			// Example: at index 4 the call goes to soundPoint4, the index becomes 5, which is
			// above 4, so it wraps to 0; six calls in a row use points 0, 1, 2, 3, 4, 0.
			soundPointIndex++;
			
			if(soundPointIndex > soundPointEA - 1)
				soundPointIndex = 0;
		}
		else
		{
			// Both music ids obey isMusic, and the other local ids obey isSound.
			if(id == BGM || id == BGM_007_BATTLE2)
			{
				if(UserData.Instance.isMusic == false)
					return;
			}
			else
			{
				if(UserData.Instance.isSound == false)
					return;
			}

			// AudioSource.Play restarts a clip that is already playing, so calling this again
			// restarts a looping buff from its beginning.
			audioSources[id].Play();
		}
	}

	//재생중이지 않으면 플레이 시킬
	public void PlaySafe(int id)
	{
		// Sound-point ids still rotate through the points with no playing check; only the local
		// sources are checked below.
		if(id != BGM  && id != BGM_007_BATTLE2 && id != BUFF_BLOOD && id != BUFF_FIRE_1 && id != BUFF_FIRE_2 && id != BUFF_SILENCE && id != SKILL_SUB_3_1 && id != SKILL_SUB_3_2 && id != EFT_041_ACT_STUN
		   && id != EFT_042_ACT_SLOW && id != EFT_044_SPEEDDOWN && id != GAUGEUP && id != GRADESTEMP && id != EFT_021_BATTLE_WIN && id != EFT_022_BATTLE_LOSE && id != EFT_016_BUTTON && id != CASH_UP)
		{
			if(UserData.Instance.isSound == false)
				return;
			
			if(soundPointIndex == 0)
				soundPoint0.GetComponent<SoundPoint>().Play(id);
			else if(soundPointIndex == 1)
				soundPoint1.GetComponent<SoundPoint>().Play(id);
			else if(soundPointIndex == 2)
				soundPoint2.GetComponent<SoundPoint>().Play(id);
			else if(soundPointIndex == 3)
				soundPoint3.GetComponent<SoundPoint>().Play(id);
			else if(soundPointIndex == 4)
				soundPoint4.GetComponent<SoundPoint>().Play(id);
			
			soundPointIndex++;
			
			if(soundPointIndex > soundPointEA - 1)
				soundPointIndex = 0;
		}
		else
		{
			if(id == BGM || id == BGM_007_BATTLE2)
			{
				if(UserData.Instance.isMusic == false)
					return;
			}
			else
			{
				if(UserData.Instance.isSound == false)
					return;
			}

			// Unlike Play, this leaves a running sound alone, so a loop is not restarted on every
			// call.
			if(audioSources[id].isPlaying == false)
			   audioSources[id].Play();
		}
	}

	/// <summary>
	/// Stops one id; the same list as PlaySafe decides between the local source and the sound
	/// points.
	/// </summary>
	public void Stop(int id)
	{
		if(id != BGM  && id != BGM_007_BATTLE2 && id != BUFF_BLOOD && id != BUFF_FIRE_1 && id != BUFF_FIRE_2 && id != BUFF_SILENCE && id != SKILL_SUB_3_1 && id != SKILL_SUB_3_2 && id != EFT_041_ACT_STUN
		   && id != EFT_042_ACT_SLOW && id != EFT_044_SPEEDDOWN && id != GAUGEUP && id != GRADESTEMP && id != EFT_021_BATTLE_WIN && id != EFT_022_BATTLE_LOSE && id != EFT_016_BUTTON && id != CASH_UP)
		{
			// Which point received the id is not recorded, so the stop is sent to all five.
			soundPoint0.GetComponent<SoundPoint>().Stop(id);
			soundPoint1.GetComponent<SoundPoint>().Stop(id);
			soundPoint2.GetComponent<SoundPoint>().Stop(id);
			soundPoint3.GetComponent<SoundPoint>().Stop(id);
			soundPoint4.GetComponent<SoundPoint>().Stop(id);
		}
		else
		{
			if(audioSources[id].isPlaying)
		  	  audioSources[id].Stop();
		}
	}

	/// <summary>
	/// Stops every local source, music included, then asks each sound point to stop everything.
	/// </summary>
	public void StopAll()
	{
		for(int i = 0; i < BASE_SOUND_EA; ++i)
		{
			if(audioSources[i].isPlaying)
				audioSources[i].Stop();
		}

		soundPoint0.GetComponent<SoundPoint>().StopAll();
		soundPoint1.GetComponent<SoundPoint>().StopAll();
		soundPoint2.GetComponent<SoundPoint>().StopAll();
		soundPoint3.GetComponent<SoundPoint>().StopAll();
		soundPoint4.GetComponent<SoundPoint>().StopAll();
	}

	public void StopEffectAll()
	{
		for(int i = 0; i < BASE_SOUND_EA; ++i)
		{
			// Skips both music slots so the background music keeps playing while effects stop.
			if(i == BGM || i == BGM_007_BATTLE2)
				continue;
			
			if(audioSources[i].isPlaying)
				audioSources[i].Stop();
		}

		soundPoint0.GetComponent<SoundPoint>().StopEffectAll();
		soundPoint1.GetComponent<SoundPoint>().StopEffectAll();
		soundPoint2.GetComponent<SoundPoint>().StopEffectAll();
		soundPoint3.GetComponent<SoundPoint>().StopEffectAll();
		soundPoint4.GetComponent<SoundPoint>().StopEffectAll();
	}


	void OnDestroy()
	{
		// Clearing these references before the UnloadUnusedAssets call below means this component
		// no longer holds the clips.
		for(int i = 0; i < audioSources.Length; ++i)
		{
			audioSources[i] = null;
		}
		audioSources = null;

		for(int i = 0; i < audioClips.Length; ++i)
		{
			audioClips[i] = null;
		}
		audioClips = null;

		// The null checks cover points that are already destroyed or were never assigned.
		if(soundPoint0 != null)	Destroy(soundPoint0);
		if(soundPoint1 != null)	Destroy(soundPoint1);
		if(soundPoint2 != null)	Destroy(soundPoint2);
		if(soundPoint3 != null)	Destroy(soundPoint3);
		if(soundPoint4 != null)	Destroy(soundPoint4);
		
		Resources.UnloadUnusedAssets();
	}
}
