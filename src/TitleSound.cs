/*
 * Plays the title music. Awake creates SOUND_EA AudioSources and loads the BGM clip into the
 * looping BGM slot. Update polls each frame until a "User Data" object exists and then plays once.
 * Play and the Stop methods index sources by slot id, and Play honours the music and sound
 * switches in UserData.
 */
using UnityEngine;

public class TitleSound : MonoBehaviour
{
	private AudioSource[] audioSources;
	private AudioClip[] audioClips;
	private bool isFirst;

	public static int BGM = 0;

	public static int SOUND_EA = 1;



	private void Awake()
	{
		this.audioSources = new AudioSource[SOUND_EA];
		this.audioClips = new AudioClip[SOUND_EA];
		for (int i = 0; i < SOUND_EA; i++)
		{
			this.audioSources[i] = gameObject.AddComponent<AudioSource>();
			this.audioSources[i].Stop();
		}
		this.audioClips[BGM] = Utility.GetAudioClipsBGM("BGM_Title");
		for (int i = 0; i < SOUND_EA; i++)
		{
			this.audioSources[i].clip = this.audioClips[i];
			if (i == BGM)
			{
				this.audioSources[i].loop = true;
				this.audioSources[i].playOnAwake = false;
			}
			else
			{
				this.audioSources[i].loop = false;
				this.audioSources[i].playOnAwake = false;
			}
		}
	}

	private void Update()
	{
		if (!isFirst)
		{
			// Find runs every frame until the object appears; isFirst makes the music start only
			// once.
			if (GameObject.Find("User Data") != null)
			{
				isFirst = true;
				Play(MapSound.BGM);
			}
		}
	}

	public void Play(int id)
	{
		// The BGM slot obeys isMusic and every other slot obeys isSound; id must lie between 0 and
		// SOUND_EA - 1.
		if (id == BGM)
		{
			if (!UserData.Instance.isMusic)
				return;
		}
		else
		{
			if (!UserData.Instance.isSound)
				return;
		}
		this.audioSources[id].Play();
	}

	public void Stop(int id)
	{
		if (this.audioSources[id].isPlaying)
		{
			this.audioSources[id].Stop();
		}
	}

	public void StopAll()
	{
		for (int i = 0; i < SOUND_EA; i++)
		{
			if (this.audioSources[i].isPlaying)
			{
				this.audioSources[i].Stop();
			}
		}
	}

	public void StopEffectAll()
	{
		for (int i = 0; i < SOUND_EA; i++)
		{
			if (i != BGM)
			{
				if (this.audioSources[i].isPlaying)
				{
					this.audioSources[i].Stop();
				}
			}
		}
	}

	/// <summary>
	/// Drops the source and clip references, then unloads assets no longer referenced.
	/// </summary>
	private void OnDestroy()
	{
		for (int i = 0; i < this.audioSources.Length; i++)
		{
			this.audioSources[i] = null;
		}
		this.audioSources = null;
		for (int i = 0; i < this.audioClips.Length; i++)
		{
			this.audioClips[i] = null;
		}
		this.audioClips = null;
		Resources.UnloadUnusedAssets();
	}
}
