/*
 * Plays background music and sound effects from one singleton GameObject. Awake adds one looping
 * AudioSource for music and a fixed pool of one-shot sources for effects, then loads the saved
 * volumes. Effect clips are loaded once and cached by name, while music clips load asynchronously
 * and are swapped in with a DOTween cross-fade. Two mute flags combine: isMute wins, and isAdMute
 * silences sound only while isMute is off. Callers play an effect at once with PlaySfx or queue it
 * with AddToSoundToPlay, which Update drains each frame.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class Sound : Singleton<Sound>
{
    /// <summary>
    /// Read in Awake to size the effect pool and by PlaySfx to scan it.
    /// </summary>
    [SerializeField]
    private int sfxPoolSize = 20;

    /// <summary>
    /// The Inspector values for both volumes are replaced in Awake by the volumes stored through
    /// PlayerPrefsManager.
    /// </summary>
    [SerializeField]
    [Range(0, 1)]
    [Header("音效大小")]
    private float soundVolume = 1;
    [SerializeField]
    [Range(0, 1)]
    [Header("音乐大小")]
    private float musicVolume = 1;

    /// <summary>
    /// Sound names waiting for the next Update, each with how many times to play it, capped at 3 by
    /// AddToSoundToPlay.
    /// </summary>
    private Dictionary<string, int> samToPlay = new Dictionary<string, int>();

    private AudioSource m_bgMusic;
    private AudioSource[] m_effectSounds;

    // 音效缓冲：存储加载过的音效实例  
    private Dictionary<string, AudioClip> loadedSFX = new Dictionary<string, AudioClip>();

    /// <summary>
    /// Reports the source's live volume, which can be 0 while muted or partway through a fade,
    /// unlike MusicVolume, which returns the stored setting.
    /// </summary>
    public float CurrentMusicSourceVolume { get { return m_bgMusic.volume; } }
    public bool isAdMute = false;
    public bool isMute = false;

    private void Update()
    {
        // Plays every queued sound its counted number of times, then empties the queue, so
        // requests gathered before this Update are played here together.
        foreach (var kv in samToPlay)
        {
            for (int i = 0; i < kv.Value; i++)
            {
                PlaySfx(kv.Key);
            }
        }
        samToPlay.Clear();
    }

    protected override void Awake()
    {
        base.Awake();
        m_bgMusic = gameObject.AddComponent<AudioSource>();
        m_bgMusic.playOnAwake = false;
        m_bgMusic.loop = true;

        m_effectSounds = new AudioSource[sfxPoolSize];
        for (int i = 0; i < sfxPoolSize; ++i)
        {
            m_effectSounds[i] = gameObject.AddComponent<AudioSource>();
            m_effectSounds[i].playOnAwake = false;
            m_effectSounds[i].loop = false;
        }
        musicVolume = PlayerPrefsManager.GetMusicVolume();
        soundVolume = PlayerPrefsManager.GetSFXVolume();
    }
    public void SetNormalMute(bool isMute)
    {
        this.isMute = isMute;
        if (isMute == true)
        {
            m_bgMusic.volume = 0;
            foreach (var item in m_effectSounds)
            {
                item.volume = 0;
            }
        }
        else
        {
            m_bgMusic.volume = musicVolume;
            foreach (var item in m_effectSounds)
            {
                item.volume = soundVolume;
            }
        }
    }
    public void SetAdMute(bool mute)
    {
        isAdMute = mute;
        // While the normal mute is on, only the flag is recorded; the volumes stay at 0, and later
        // plays still take the ad flag into account.
        if (isMute)
            return;
        if (isAdMute == true)
        {
            m_bgMusic.volume = 0;
            foreach (var item in m_effectSounds)
            {
                item.volume = 0;
            }
        }
        else
        {
            m_bgMusic.volume = musicVolume;
            foreach (var item in m_effectSounds)
            {
                item.volume = soundVolume;
            }
        }
    }

    /// <summary>
    /// Only stores the value; effect sources pick it up the next time PlaySfx starts them.
    /// </summary>
    public float SFXVolume { get { return soundVolume; } set { soundVolume = value; } }
    public float MusicVolume
    {
        get
        {
            return musicVolume;
        }
        set
        {
            musicVolume = value;
            // Applied to the music source at once unless the normal mute is on.
            m_bgMusic.volume = isMute ? 0 : value;
        }
    }

    #region 播放声音

    /// <summary>
    /// 播放背景音乐
    /// </summary>
    /// <param name="audioName"></param>
    /// <returns></returns>
    public AudioSource PlayBgMusic(string audioName)
    {
        // A request for the clip already loaded, compared by name, does nothing; otherwise the
        // clip loads asynchronously and this returns the source before the new clip is set.
        if ((m_bgMusic.clip == null ? "" : m_bgMusic.clip.name) != audioName)
        {
            ResourceManager.LoadFromResourceAsync<AudioClip>(LoadedResourceType.Music, audioName, ChangeMusicWithFade);
        };
        return m_bgMusic;
    }

    void ChangeMusicWithFade(AudioClip clip)
    {
        if (clip != null)
        {
            // While music plays, running tweens are killed, the old clip fades to 0 over 2
            // seconds, then the new clip starts and fades up over 2 seconds to the music volume,
            // or to 0 if muted, and the old clip's asset is unloaded after the swap.
            if (m_bgMusic.isPlaying)
            {
                //如果正在播放，把原来的音量降低，再播放
                m_bgMusic.DOKill();
                m_bgMusic.DOFade(0, 2).OnComplete(() =>
                {
                    var oldClip = m_bgMusic.clip;
                    StopBgMusic();
                    m_bgMusic.clip = clip;
                    m_bgMusic.Play();
                    m_bgMusic.DOFade(isAdMute == true || isMute ? 0 : musicVolume, 2);
                    Resources.UnloadAsset(oldClip);
                });
            }
            else
            {
                // Nothing was playing, so the new clip starts straight away at the volume the mute
                // flags allow, without a fade.
                m_bgMusic.clip = clip;
                m_bgMusic.Play();
                m_bgMusic.volume = isAdMute == true || isMute ? 0 : musicVolume;
            }
        }
        else
        {
            print("没找到音乐！");
        }
    }

    /// <summary>  
    /// 停止播放背景音乐  
    /// </summary>  
    public void StopBgMusic()
    {
        // Killing tweens first keeps a pending fade from changing the volume or swapping clips
        // after the stop.
        m_bgMusic.DOKill();
        m_bgMusic.Stop();
        m_bgMusic.clip = null;
    }

    /// <summary>  
    /// 播放一个音效  
    /// </summary>  
    public AudioSource PlaySfx(string audioName, bool tunePitch = false)
    {
        // 1. 找到要播放的音效  
        AudioClip clip = GetSFX(audioName);

        AudioSource source = null;
        // The scan does not stop at the first match, so the last idle source in the pool is used;
        // when all sources are busy the effect is dropped and null is returned.
        for (int i = 0; i < sfxPoolSize; ++i)
        {
            // 2. 找到一个空闲的音效播放器  
            if (m_effectSounds[i].isPlaying == false)
            {
                source = m_effectSounds[i];
            }
        }
        if (source != null)
        {
            if (tunePitch)
            {
                // A random pitch between 0.9 and 1.1 varies repeated effects; otherwise pitch is
                // reset to 1 because pooled sources keep the last pitch set on them.
                source.pitch = Random.Range(0.9f, 1.1f);
            }
            else
            {
                source.pitch = 1f;
            }
            // 3. 播放  
            if (source.clip != clip)
                source.clip = clip;
            source.volume = isAdMute == true || isMute ? 0 : soundVolume;
            source.Play();
        }
        return source;
    }

    public void PlaySfx(string audioName, float pitchChanged)
    {
        // 1. 找到要播放的音效  
        AudioClip clip = GetSFX(audioName);

        AudioSource source = null;
        for (int i = 0; i < sfxPoolSize; ++i)
        {
            // 2. 找到一个空闲的音效播放器  
            if (m_effectSounds[i].isPlaying == false)
            {
                source = m_effectSounds[i];
            }
        }
        if (source != null)
        {
            // Pitch is offset from normal, e.g. 0.2 gives 1.2 and -0.1 gives 0.9; unlike the other
            // overload, the chosen source is not returned.
            source.pitch = 1 + pitchChanged;
            // 3. 播放  
            if (source.clip != clip)
                source.clip = clip;
            source.volume = isAdMute == true || isMute ? 0 : soundVolume;
            source.Play();
        }
    }

    /// <summary>  
    /// 从资源管理器中取得或者加载音效  
    /// </summary>  
    /// <param name="audioName"></param>  
    /// <returns></returns>  
    private AudioClip GetSFX(string audioName)
    {
        // Each name is loaded synchronously on first use and then served from the cache until
        // ClearBuffer runs.
        if (loadedSFX.ContainsKey(audioName) == false)
        {
            loadedSFX.Add(audioName, ResourceManager.LoadFromResource<AudioClip>(LoadedResourceType.SFX, audioName));
        }
        return loadedSFX[audioName];
    }
    /// <summary>
    /// 清除音效内存
    /// </summary>
    public void ClearBuffer()
    {
        // Only empties the cache; sources that still hold a clip keep it, and the next request for
        // a name loads it again.
        loadedSFX.Clear();
    }

    /// <summary>
    /// 渐变音乐声音
    /// </summary>
    /// <param name="isFadeIn"></param>
    public void FadeMusic(bool isFadeIn)
    {
        if (isFadeIn == true)
        {
            // SetUpdate(true) runs the 0.5-second fade on unscaled time, so it still completes
            // while the game's time scale is 0.
            m_bgMusic.DOFade(isMute ? 0 : musicVolume, 0.5f).SetUpdate(true);
        }
        else
        {
            m_bgMusic.DOFade(0, 0.5f).SetUpdate(true);
        }
    }

    public void AddToSoundToPlay(string s)
    {
        // Limits each name to 3 plays per Update, so many requests for the same effect in one
        // frame do not pile up.
        if (samToPlay.ContainsKey(s))
        {
            if (samToPlay[s] >= 3)
                return;
            samToPlay[s]++;
        }
        else
        {
            samToPlay.Add(s, 1);
        }
    }
    #endregion
}
