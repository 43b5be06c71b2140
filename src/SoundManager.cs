using UnityEngine;

/// <summary>
/// Plays the game's sounds on a few channels. Channel 0 is the background music, which each BGM_
/// sound replaces; effects take the first free channel after it.
/// </summary>
public class SoundManager : MonoBehaviour
{
	public enum SoundList
	{
		BGM_Logo,
		BGM_Intro,
		BGM_Main,
		BGM_Shop,
		BGM_Game,
		BGM_Result,
		BGM_Ending,

		Game_Touch,
		Game_Wall,
		Game_Bottom,
		Game_Disappear,
		Game_EatStar,
		Game_Count,
		Game_Fever,
		Game_Ready,
		Game_Go,

		Pumpkin_Use,
		Pumpkin_Effect,
		Mine_Use,
		Mine_Effect,
		Fog_Use,
		Fog_Effect,
		Paint_Use,
		Paint_Effect,

		Shop_StartRoll,
		Shop_StopRoll,
		Result_New_Record,
	}

	/// <summary>
	/// One clip per SoundList entry; BGM_Game plays the clip GamePlayManager chose instead.
	/// </summary>
	public AudioClip[] m_Clips;
	public int m_ChannelCount = 8;

	private AudioSource[] m_Channels;
	private SoundList[] m_ChannelSound;
	private int m_NextChannel = 1;

	void Awake()
	{
		GamePlay.Sound = this;

		m_Channels = new AudioSource[m_ChannelCount];
		m_ChannelSound = new SoundList[m_ChannelCount];
		for (int i = 0; i < m_ChannelCount; i++)
			m_Channels[i] = gameObject.AddComponent<AudioSource>();
	}

	void OnDestroy()
	{
		GamePlay.Sound = null;
	}

	public int PlaySound(SoundList sound, bool loop, float volume = 1f)
	{
		int channel = 0;
		if (!sound.ToString().StartsWith("BGM_"))
		{
			channel = -1;
			for (int i = 1; i < m_ChannelCount && channel == -1; i++)
			{
				if (!m_Channels[i].isPlaying)
					channel = i;
			}
			// All busy: the effect channels are taken over in turn.
			if (channel == -1)
			{
				channel = m_NextChannel;
				m_NextChannel = m_NextChannel + 1 < m_ChannelCount ? m_NextChannel + 1 : 1;
			}
		}

		AudioSource source = m_Channels[channel];
		source.Stop();
		source.clip = sound == SoundList.BGM_Game ? GamePlayManager.Instance.GameBGM : m_Clips[(int)sound];
		source.loop = loop;
		source.volume = volume;
		source.Play();
		m_ChannelSound[channel] = sound;

		return channel;
	}

	public void StopSound(int channel)
	{
		if (channel >= 0 && channel < m_ChannelCount)
			m_Channels[channel].Stop();
	}

	public void StopSound(SoundList sound)
	{
		for (int i = 0; i < m_ChannelCount; i++)
		{
			if (m_ChannelSound[i] == sound)
				m_Channels[i].Stop();
		}
	}

	public void StopAllSound()
	{
		for (int i = 0; i < m_ChannelCount; i++)
			m_Channels[i].Stop();
	}
}
