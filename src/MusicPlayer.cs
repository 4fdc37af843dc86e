using UnityEngine;

/// <summary>
/// Plays the level's music through FMOD. Its "StateChange" parameter sets the mood.
/// The static calls act on the live player and do nothing when there is none.
/// </summary>
public class MusicPlayer : MonoBehaviour
{
    public string EventPath = "event:/InGameIdea_02";

    public float Volume = 0.4f;

    //the StateChange value at start
    public float StartState = 0f;

    private static MusicPlayer s_Instance;

    //kept across scenes, like the sound mute
    private static bool s_Muted = false;

    private FMOD.Studio.EventInstance m_Music;
    private FMOD.Studio.ParameterInstance m_MusicState;
    private float m_CurrentState;
    private bool m_Started = false;

    private void Awake()
    {
        s_Instance = this;
        m_CurrentState = StartState;
    }

    private void Start()
    {
        m_Started = true;
        StartMusic();
    }

    private void OnEnable()
    {
        // Start does the first play; this brings the music back after a disable.
        if (m_Started)
        {
            s_Instance = this;
            StartMusic();
        }
    }

    private void OnDisable()
    {
        StopMusic();
    }

    private void OnDestroy()
    {
        StopMusic();
        if (s_Instance == this)
        {
            s_Instance = null;
        }
    }

    private void Update()
    {
        if (m_Music == null)
        {
            return;
        }

        // The music follows this object.
        SoundController.Place(m_Music, transform);
    }

    private void StartMusic()
    {
        if (m_Music != null)
        {
            return;
        }

        m_Music = FMOD_StudioSystem.instance.GetEvent(EventPath);
        if (m_Music == null)
        {
            return;
        }

        m_Music.start();
        ApplyVolume();
        m_Music.getParameter("StateChange", out m_MusicState);
        if (m_MusicState != null)
        {
            m_MusicState.setValue(m_CurrentState);
        }
    }

    private void StopMusic()
    {
        if (m_Music == null)
        {
            return;
        }

        m_Music.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        m_Music.release();
        m_Music = null;
        m_MusicState = null;
    }

    private void ApplyVolume()
    {
        if (m_Music != null)
        {
            m_Music.setVolume(s_Muted ? 0f : Volume);
        }
    }

    public static void SetVolume(float volume)
    {
        if (s_Instance != null)
        {
            s_Instance.Volume = volume;
            s_Instance.ApplyVolume();
        }
    }

    public static void SetMusicState(float state)
    {
        if (s_Instance != null)
        {
            s_Instance.m_CurrentState = state;
            if (s_Instance.m_MusicState != null)
            {
                s_Instance.m_MusicState.setValue(state);
            }
        }
    }

    public static bool GetMute()
    {
        return s_Muted;
    }

    public static void ToggleMute()
    {
        s_Muted = !s_Muted;
        if (s_Instance != null)
        {
            s_Instance.ApplyVolume();
        }
    }
}
