/*
 * Gives a game object one AudioSource per battle sound id, from BattleSound.BASE_SOUND_EA up to
 * but not including BattleSound.SOUND_EA, with clips preloaded, so different sounds can play
 * together while replaying one sound restarts it. Awake creates the sources, loads each named clip
 * into the slot at its id minus the base, and then binds each clip to its source. Play, Stop,
 * StopAll and StopEffectAll all index the same array, so callers pass the BattleSound id itself
 * and the slot is derived here.
 */
using UnityEngine;
public class SoundPoint : MonoBehaviour
{
    /// <summary>
    /// One source per slot; slot i serves the sound whose id is BASE_SOUND_EA plus i.
    /// </summary>
    AudioSource[] audioSources;
    /// <summary>
    /// Parallel to audioSources; any slot that Awake does not assign stays null, and its source
    /// then gets no clip.
    /// </summary>
    AudioClip[] audioClips;
    /// <summary>
    /// Awake runs before any Start, so the sources and clips are ready for Play calls that other
    /// scripts make from their Start.
    /// </summary>
    private void Awake()
    {
        // The slot count is the width of the id range; for example, a base of 10 with SOUND_EA of
        // 75 would give 65 slots, numbered 0 to 64.
        int count = BattleSound.SOUND_EA - BattleSound.BASE_SOUND_EA;
        audioSources = new AudioSource[count];
        audioClips = new AudioClip[count];
        for (int i = 0; i < count; i++)
        {
            // Every source is added to this same game object, so all sound channels live and are
            // destroyed together with it.
            audioSources[i] = this.gameObject.AddComponent<AudioSource>();
            audioSources[i].Stop();
        }

        // Each id is shifted by BASE_SOUND_EA to get its slot, the same shift Play and Stop apply.
        // An id below the base, or at or above SOUND_EA, would index outside the arrays and throw.
        // If two ids mapped to one slot, the later assignment would win.
        audioClips[BattleSound.DEADBOSS - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("Battle/Boss_Dead");
        audioClips[BattleSound.BOW_01 - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("Battle/BOW_01");
        audioClips[BattleSound.BOW_02 - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("Battle/BOW_02");
        audioClips[BattleSound.CHARGE - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("Battle/Charge");
        audioClips[BattleSound.HERODEAD_01 - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("Battle/HeroDead_01");
        audioClips[BattleSound.HERODEAD_02 - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("Battle/HeroDead_02");
        audioClips[BattleSound.HIT_ARROW - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("Battle/Hit_Arrow");
        audioClips[BattleSound.HIT_CRITICAL - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("Battle/Hit_Critical");
        audioClips[BattleSound.HIT_MAGIC - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("Battle/Hit_Magic");
        audioClips[BattleSound.HIT_SLASH - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("Battle/Hit_Slash");
        audioClips[BattleSound.MONSTER_HIT_S01 - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("Battle/Monster_Hit_S01");
        audioClips[BattleSound.MONSTER_HIT_S02 - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("Battle/Monster_Hit_S02");
        audioClips[BattleSound.MONSTER_HIT_S03 - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("Battle/Monster_Hit_S03");
        audioClips[BattleSound.MONSTER_HIT_S04 - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("Battle/Monster_Hit_S04");
        audioClips[BattleSound.MONSTER_HIT_S05 - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("Battle/Monster_Hit_S05");
        audioClips[BattleSound.MONSTER_HIT_S06 - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("Battle/Monster_Hit_S06");
        audioClips[BattleSound.MONSTER_HIT_S07 - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("Battle/Monster_Hit_S07");
        audioClips[BattleSound.MONSTER_HIT_B01 - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("Battle/Monster_Hit_B01");
        audioClips[BattleSound.MONSTER_HIT_B02 - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("Battle/Monster_Hit_B02");
        audioClips[BattleSound.MONSTER_HIT_B03 - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("Battle/Monster_Hit_B03");
        audioClips[BattleSound.MONSTER_HIT_B04 - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("Battle/Monster_Hit_B04");
        audioClips[BattleSound.MONSTER_HIT_B05 - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("Battle/Monster_Hit_B05");
        audioClips[BattleSound.MONSTER_HIT_B06 - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("Battle/Monster_Hit_B06");
        audioClips[BattleSound.MONSTER_HIT_B07 - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("Battle/Monster_Hit_B07");
        audioClips[BattleSound.MONSTER_HIT_B08 - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("Battle/Monster_Hit_B08");
        audioClips[BattleSound.MONSTER_HIT_B09 - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("Battle/Monster_Hit_B09");
        audioClips[BattleSound.MONSTER_HIT_B10 - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("Battle/Monster_Hit_B10");
        audioClips[BattleSound.MONSTER_HIT_B11 - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("Battle/Monster_Hit_B11");
        audioClips[BattleSound.OBJECT_BANG - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("Battle/ObjectBang");
        audioClips[BattleSound.QUEST_ITEM - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("Battle/QuestItem");
        audioClips[BattleSound.SKILL_1 - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("Battle/Skill_1");
        audioClips[BattleSound.SKILL_2 - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("Battle/Skill_2");
        audioClips[BattleSound.SKILL_3 - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("Battle/Skill_3");
        audioClips[BattleSound.SKILL_4 - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("Battle/Skill_4");
        audioClips[BattleSound.SKILL_5 - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("Battle/Skill_5");
        audioClips[BattleSound.SKILL_6 - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("Battle/Skill_6");
        audioClips[BattleSound.SKILL_7 - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("Battle/Skill_7");
        audioClips[BattleSound.SKILL_SP_1_1 - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("Battle/Skill_Sp_1_1");
        audioClips[BattleSound.SKILL_SP_1_2 - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("Battle/Skill_Sp_1_2");
        audioClips[BattleSound.SKILL_SP_2 - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("Battle/Skill_Sp_2");
        audioClips[BattleSound.SKILL_SP_3 - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("Battle/Skill_Sp_3");
        audioClips[BattleSound.SKILL_SP_4 - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("Battle/Skill_Sp_4");
        audioClips[BattleSound.SKILL_SP_5 - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("Battle/Skill_Sp_5");
        audioClips[BattleSound.SKILL_SP_6 - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("Battle/Skill_Sp_6");
        audioClips[BattleSound.SKILL_SUB_1 - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("Battle/Skill_Sub_1");
        audioClips[BattleSound.SKILL_SUB_2 - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("Battle/Skill_Sub_2");
        audioClips[BattleSound.SKILL_SUB_4 - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("Battle/Skill_Sub_4");
        audioClips[BattleSound.EFT_035_POW_IMPACT - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("Battle/eft_035_pow_impact");
        audioClips[BattleSound.EFT_038_BUFF - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("Battle/eft_038_buff");
        audioClips[BattleSound.EFT_046_KNIGHT00 - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("Battle/eft_046_knight00");
        audioClips[BattleSound.EFT_050_FIGHTER00 - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("Battle/eft_050_fighter00");
        audioClips[BattleSound.EFT_053_ARCHER01 - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("Battle/eft_053_archer01");
        audioClips[BattleSound.EFT_055_ROGUE01 - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("Battle/eft_055_rogue01");
        audioClips[BattleSound.EFT_057_PRIEST01 - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("Battle/eft_057_priest01");
        audioClips[BattleSound.EFT_059_MONSTER1_01 - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("Battle/eft_059_monster1_01");
        audioClips[BattleSound.EFT_064_MONSTER4_00 - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("Battle/eft_064_monster4_00");
        audioClips[BattleSound.EFT_069_ACT_ITEM - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("Battle/eft_069_act_item");
        // These three paths lack the "Battle/" folder prefix that the other loads use.
        audioClips[BattleSound.EFT_070_SHOP_CASH - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("eftadd_070_shop_cash");
        audioClips[BattleSound.EFT_018_ERORR - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("eft_018_error");
        audioClips[BattleSound.CASH_UP_BTL - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("cash_up_btl");
        // The ids end in 2, while the files loaded for them are named without that suffix.
        audioClips[BattleSound.EFT_042_ACT_SLOW2 - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("Battle/eft_042_act_slow");
        audioClips[BattleSound.EFT_044_SPEEDDOWN2 - BattleSound.BASE_SOUND_EA] = Utility.GetAudioClipsSE("Battle/eft_044_speeddown");

        // Binds each slot's clip to its source with looping and play-on-awake turned off, so a
        // source sounds only when Play is called and stops at the end of its clip; a slot whose
        // clip is null stays silent.
        for (int i = 0; i < count; i++)
        {
            audioSources[i].clip = audioClips[i];
            audioSources[i].loop = false;
            audioSources[i].playOnAwake = false;
        }
    }
    /// <summary>
    /// Does nothing while UserData.Instance.isSound is off; otherwise starts the slot for id,
    /// restarting it from the beginning if that sound is already playing. Example: BASE_SOUND_EA
    /// plus 3 plays slot 3.
    /// </summary>
    public void Play(int id)
    {
        if (!UserData.Instance.isSound) return;
        audioSources[id - BattleSound.BASE_SOUND_EA].Play();
    }
    /// <summary>
    /// Stops the slot for id only if it is playing; it does not check the sound setting, so it also
    /// works with sound off.
    /// </summary>
    public void Stop(int id)
    {
        if (audioSources[id - BattleSound.BASE_SOUND_EA].isPlaying)
        {
            audioSources[id - BattleSound.BASE_SOUND_EA].Stop();
        }
    }
    /// <summary>
    /// Walks every slot and stops those that are playing; the loop bound is recomputed from the
    /// same constants Awake used, so it matches the array length.
    /// </summary>
    public void StopAll()
    {
        int count = BattleSound.SOUND_EA - BattleSound.BASE_SOUND_EA;
        for (int i = 0; i < count; i++)
        {
            if (audioSources[i].isPlaying)
            {
                audioSources[i].Stop();
            }
        }
    }
    /// <summary>
    /// Like StopAll, except that slots whose index equals the value of BattleSound.BGM or
    /// BattleSound.BGM_007_BATTLE2 are left playing.
    /// </summary>
    public void StopEffectAll()
    {
        int count = BattleSound.SOUND_EA - BattleSound.BASE_SOUND_EA;
        for (int i = 0; i < count; i++)
        {
            // The comparison uses the slot index i itself, not i plus BASE_SOUND_EA; for example,
            // if BGM had the value 2, slot 2, which holds the sound with id BASE_SOUND_EA plus 2,
            // is the one kept.
            if (i != BattleSound.BGM && i != BattleSound.BGM_007_BATTLE2 && audioSources[i].isPlaying)
            {
                audioSources[i].Stop();
            }
        }
    }
    /// <summary>
    /// Clears each element before dropping both arrays; this does not remove the AudioSource
    /// components from the game object.
    /// </summary>
    private void OnDestroy()
    {
        for (int i = 0; i < audioSources.Length; i++)
        {
            audioSources[i] = null;
        }
        audioSources = null;
        for (int i = 0; i < audioClips.Length; i++)
        {
            audioClips[i] = null;
        }
        audioClips = null;
    }
}
