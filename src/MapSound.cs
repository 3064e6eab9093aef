/*
 * Plays background music and sound effects through one AudioSource per sound id, all added to this
 * GameObject. Awake creates the sources, loads each clip by name through Utility, pairs clip i
 * with source i and starts the music. The public static ints are indices into both arrays, so
 * callers must pass one of them, and Awake must have run before any other method. Play and
 * PlaySafe check the music and sound settings in UserData before playing, while the Stop methods
 * and SetVolume act on the sources directly.
 */
using UnityEngine;

public class MapSound : MonoBehaviour 
{
	AudioSource[] audioSources;
	AudioClip[] audioClips;

    public static int BGM = 0;
	public static int BD_INSTALL =  1;
	public static int EFT_016_BUTTON =  2;
	public static int EFT_018_ERROR =  3;
	public static int EFT_023_BRD_MOVE =  4;
	public static int ITEM_UNEQUIP =  5;
	public static int HEROCARD_GET =  6;
	public static int WAVE_UP =  7;
	public static int ITEM_UPGRADE =  8;
	public static int UPGRADE_FAIL =  9;
	public static int EFT_068_LEVELUP =  10;
	public static int EFT_057_PRIEST01 =  11;
	public static int REWARD =  12;
	public static int MONEY =  13;
	public static int HARVEST = 14;
	public static int BD_COMMAND = 15;
	public static int BD_CURE = 16;
	public static int BD_DUNGEON = 17;
	public static int BD_FARM = 18;
	public static int BD_LOG = 19;
	public static int BD_MINE = 20;
	public static int BD_STOCK = 21;
	public static int BD_TRAININGCENTER = 22;
	public static int ITEM_UPGRADE2 = 23;
	public static int HEROCARD_GET2 = 24;
	public static int MONEY2 = 25;

	/// <summary>
	/// Count of ids, sizing both arrays; each id above must be below it, e.g. MONEY2 = 25 fits a
	/// size of 26.
	/// </summary>
	public static int SOUND_EA = 26;
    
	void Awake()
	{
        audioSources = new AudioSource[SOUND_EA];
        audioClips = new AudioClip[SOUND_EA];
		

        // A separate source per id lets sounds overlap, and lets each one be stopped or have its
        // volume set on its own.
        for (int i = 0; i < SOUND_EA; i++)
        {
            audioSources[i] = this.gameObject.AddComponent<AudioSource>();
            audioSources[i].Stop();
        }

		audioClips[BGM] = Utility.GetAudioClipsBGM("BGM_Town");

		audioClips[BD_INSTALL] = Utility.GetAudioClipsSE("BD_Install_Loop");
		audioClips[EFT_016_BUTTON] = Utility.GetAudioClipsSE("eft_016_button");
		audioClips[EFT_018_ERROR] = Utility.GetAudioClipsSE("eft_018_error");
		audioClips[EFT_023_BRD_MOVE] = Utility.GetAudioClipsSE("eft_023_brd_move");
		audioClips[ITEM_UNEQUIP] = Utility.GetAudioClipsSE("Item_Unequip");
		audioClips[HEROCARD_GET] = Utility.GetAudioClipsSE("HeroCard_Get");
		audioClips[WAVE_UP] = Utility.GetAudioClipsSE("WaveUp");
		audioClips[ITEM_UPGRADE] = Utility.GetAudioClipsSE("Item_Upgrade_Success");
		audioClips[UPGRADE_FAIL] = Utility.GetAudioClipsSE("Item_Upgrade_Fail");
		audioClips[EFT_068_LEVELUP] = Utility.GetAudioClipsSE("eft_068_levelup");
		audioClips[EFT_057_PRIEST01] = Utility.GetAudioClipsSE("Battle/eft_057_priest01");
		audioClips[REWARD] = Utility.GetAudioClipsSE("Battle/eft_021_battle_win");
		audioClips[MONEY] = Utility.GetAudioClipsSE("eftadd_070_shop_cash");
		audioClips[HARVEST] = Utility.GetAudioClipsSE("Product_Harvest");
		audioClips[BD_COMMAND] = Utility.GetAudioClipsSE("BD_Select_Commander");
		audioClips[BD_CURE] = Utility.GetAudioClipsSE("BD_Select_Cure");
		audioClips[BD_DUNGEON] = Utility.GetAudioClipsSE("BD_Select_Dungeon");
		audioClips[BD_FARM] = Utility.GetAudioClipsSE("BD_Select_Farm");
		audioClips[BD_LOG] = Utility.GetAudioClipsSE("BD_Select_Log");
		audioClips[BD_MINE] = Utility.GetAudioClipsSE("BD_Select_Mine");
		audioClips[BD_STOCK] = Utility.GetAudioClipsSE("BD_Select_Stock");
		audioClips[BD_TRAININGCENTER] = Utility.GetAudioClipsSE("BD_Select_TrainingCenter");
		audioClips[ITEM_UPGRADE2] = Utility.GetAudioClipsSE("Item_Upgrade_Success2");
		audioClips[HEROCARD_GET2] = Utility.GetAudioClipsSE("HeroCard_Get2");
		audioClips[MONEY2] = Utility.GetAudioClipsSE("cash_up");


        for (int i = 0; i < SOUND_EA; i++)
        {
            audioSources[i].clip = audioClips[i];

            // Only the music and the install sound loop, so they keep playing until Stop, StopAll
            // or StopEffectAll is called.
            if (i == BGM || i == BD_INSTALL)
            {
                audioSources[i].loop = true;
                audioSources[i].playOnAwake = false;
            }
            else
            {
                audioSources[i].loop = false;
                audioSources[i].playOnAwake = false;
            }
        }

        Play(BGM);

	}

    /// <summary>
    /// BGM is gated by the music setting and every other id by the sound setting. Calling it on a
    /// source that is already playing restarts it from the beginning.
    /// </summary>
    public void Play(int id)
    {
        if (id == BGM)
        {
            if (UserData.Instance.isMusic == false)
                return;
        }
        else
        {
            if (UserData.Instance.isSound == false)
                return;
        }

        audioSources[id].Play();
    }
   
    /// <summary>
    /// Unlike Play, BGM here needs both the sound and the music setting on, and a source already
    /// playing is left running rather than restarted.
    /// </summary>
    public void PlaySafe(int id)
    {
        if (UserData.Instance.isSound == false)
            return;
        if (UserData.Instance.isMusic == false && id == BGM)
            return;

        if (audioSources[id].isPlaying == false)
        {
            audioSources[id].Play();
        }
    }

    public void Stop(int id)
    {
        if (audioSources[id].isPlaying)
        {
            audioSources[id].Stop();
        }
    }

    public void StopAll()
    {
        for (int i = 0; i < SOUND_EA; ++i)
        {
            if (audioSources[i].isPlaying)
            {
                audioSources[i].Stop();
            }
        }
    }

    /// <summary>
    /// Stops every source except BGM, so the looping install sound stops along with the one-shot
    /// effects.
    /// </summary>
    public void StopEffectAll()
    {
        for (int i = 0; i < SOUND_EA; ++i)
        {
            if (i != BGM && audioSources[i].isPlaying)
            {
                audioSources[i].Stop();
            }
        }
    }

    /// <summary>
    /// Sets the volume of only the one source for this id.
    /// </summary>
    public void SetVolume(int id, float volume)
    {
        audioSources[id].volume = volume;
    }

	/// <summary>
	/// Clears this component's references to sources and clips before asking Unity to unload assets
	/// nothing references.
	/// </summary>
	void OnDestroy()
	{
        for (int i = 0; i < audioSources.Length; ++i)
        {
            audioSources[i] = null;
        }

		audioSources = null;

        for (int i = 0; i < audioClips.Length; ++i)
        {
            audioClips[i] = null;
        }

		audioClips = null;

        Resources.UnloadUnusedAssets();
	}
}
