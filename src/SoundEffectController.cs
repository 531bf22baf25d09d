/*
 * Each time the object is enabled, plays a clip from a SoundSet on the required AudioSource after
 * a random delay, with random volume and pitch scalars and an optional fade-in. Setting emit ends
 * the sound, fading out first if configured. The AudioSource's own volume and pitch are cached as
 * references for every write and restored on disable. PreSimulate seeks and starts or stops the
 * source to match a scrubbed time, and IsDone waits until the sound has played and the source has
 * stopped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundEffectController : EffectController
{
    [SerializeField] private SoundSet m_soundSet = null;
    [SerializeField] private float m_delayMin;
    [SerializeField] private float m_delayMax;
    [SerializeField] private float m_volumeScalarMin = 1.0f;
    [SerializeField] private float m_volumeScalarMax = 1.0f;
    [SerializeField] private float m_pitchScalarMin = 1.0f;
    [SerializeField] private float m_pitchScalarMax = 1.0f;
    [SerializeField] private float m_fadeInDuration;
    [SerializeField] private float m_fadeOutDuration;

    private AudioSource m_audioSource;
    private float m_volume;
    private float m_volumeScalar;
    private float m_pitch = 1.0f;
    /// <summary>
    /// Set once Play has run, or at once when there is no clip; IsDone depends on it.
    /// </summary>
    private bool m_hasPlayed;
    private Coroutine m_fadeInCoroutine;

    /// <summary>
    /// The AudioSource's volume and pitch before this component changed them; every write
    /// multiplies against these.
    /// </summary>
    private float m_referenceVolume;
    private float m_referencePitch;
    private bool m_cachedValues = false;

    /// <summary>
    /// Fetched on first use; ReferenceEquals skips Unity's overloaded null comparison.
    /// </summary>
    public AudioSource AudioSource { get { if (ReferenceEquals(m_audioSource, null)) { m_audioSource = GetComponent<AudioSource>(); } return m_audioSource; } }

    public bool emit
    {
        // The assigned value is never read; each assignment cancels the pending delayed Play and
        // any fade-in, then fades out or stops.
        set
        {
            CancelInvoke();
            if (m_fadeInCoroutine != null)
            {
                StopCoroutine(m_fadeInCoroutine);
                m_fadeInCoroutine = null;
            }
            if (m_fadeOutDuration > 0f)
            {
                StartCoroutine(FadeOut());
            }
            else
            {
                Stop();
            }
        }
    }

    public override bool IsDone { get { return m_hasPlayed && m_audioSource.isPlaying == false && base.IsDone; } }
    /// <summary>
    /// Example: with a reference volume of 0.8, a scalar of 0.5 and a level of 0.5 midway through a
    /// fade, the source volume is 0.2.
    /// </summary>
    public float Volume { set { m_volume = value; if (!m_cachedValues) CacheValues(); AudioSource.volume = m_referenceVolume * m_volume * m_volumeScalar; } }
    private float Pitch { set { m_pitch = value; if (!m_cachedValues) CacheValues(); AudioSource.pitch = m_referencePitch * m_pitch; } }
    public SoundSet SoundSet { get { return m_soundSet; } set { m_soundSet = value; } }
    public float PitchRandom { get { return UnityEngine.Random.Range(m_pitchScalarMin, m_pitchScalarMax); } }
    public float VolumeRandom { get { return UnityEngine.Random.Range(m_volumeScalarMin, m_volumeScalarMax); } }

    protected override void OnEnable()
    {
        base.OnEnable();

        // Caching before any writes means RestoreValues returns the source to its own settings.
        if (!m_cachedValues)
            CacheValues();

        if (ReferenceEquals(m_audioSource, null))
        {
            m_audioSource = GetComponent<AudioSource>();
        }

        if (!ReferenceEquals(m_soundSet, null))
        {
            AudioClip newClip = m_soundSet.SelectClip();
            if (!ReferenceEquals(newClip, m_audioSource.clip))
            {
                m_audioSource.clip = newClip;
            }
        }

        if (!ReferenceEquals(m_audioSource.clip, null))
        {
            // The level starts at zero, so an emit before Play finds nothing to fade and stops at
            // once.
            m_volume = 0f;
            m_volumeScalar = VolumeRandom;
            Pitch = PitchRandom;
            m_audioSource.Stop();
            // The minimum is clamped to between 0.01 and the maximum; for example, a minimum of 0
            // and a maximum of 0.5 give a delay between 0.01 and 0.5 seconds.
            float delay = UnityEngine.Random.Range(UnityEngine.Mathf.Clamp(m_delayMin, 0.01f, m_delayMax), m_delayMax);
            Invoke("Play", delay);
        }
        else
        {
            // With no clip, the effect counts as already played so that IsDone can finish.
            m_hasPlayed = true;
        }
    }

    protected override void OnDisable()
    {
        // Restoring resets the cache flag and the played flag, so the next enable starts from the
        // source's original settings.
        RestoreValues();
        CancelInvoke();
        StopAllCoroutines();

        m_fadeInCoroutine = null;
        m_hasPlayed = false;
        base.OnDisable();
    }

    /// <summary>
    /// Keeps the source in step with a scrubbed time of a_time plus a_dt: it seeks while paused or
    /// jumping, starts playback at that time when playing inside the clip, and otherwise stops a
    /// source that is still playing. Example: for a 3-second clip with a_time 2.9 and a_dt 0.2, the
    /// new time is 3.1, past the end, so playback stops.
    /// </summary>
    public override void PreSimulate(float a_time, float a_dt, bool a_playing, bool a_jump)
    {
        base.PreSimulate(a_time, a_dt, a_playing, a_jump);

        if (m_audioSource != null && m_audioSource.enabled && m_audioSource.clip != null)
        {
            float newTime = a_time + a_dt;

            // if we're not playing, rewind so we can see where in the clip we are
            if (!a_playing || a_jump)
            {
                if (newTime < m_audioSource.clip.length)
                {
                    m_audioSource.Stop();
                    m_audioSource.time = newTime;
                }
            }

            // if we are playing, and we're within the clip length, restart playing with the new time
            if (a_playing && newTime < m_audioSource.clip.length)
            {
                if (!m_audioSource.isPlaying)
                {
                    m_audioSource.time = newTime;
                    m_audioSource.Play();
                }
            }
            // if the new time is outside the clip length, stop playing
            else if (m_audioSource.isPlaying)
            {
                m_audioSource.Stop();
                m_audioSource.time = newTime;
            }
        }
    }

    private void Play()
    {
        m_hasPlayed = true;
        // A disabled source is still marked as played and still faded, so IsDone then waits only
        // on isPlaying being false.
        if (m_audioSource.enabled)
        {
            m_audioSource.Play();
        }

        if (m_fadeInDuration > 0f)
        {
            m_fadeInCoroutine = StartCoroutine(FadeIn());
        }
        else
        {
            Volume = 1f;
        }
    }

    private IEnumerator FadeIn()
    {
        float time = UnityEngine.Time.time;
        while ((UnityEngine.Time.time - time) < m_fadeInDuration)
        {
            float t = (UnityEngine.Time.time - time) / m_fadeInDuration;
            // The level rises linearly from 0 to 1 over the fade-in duration.
            Volume = t;
            yield return null;
        }

        Volume = 1f;
        m_fadeInCoroutine = null;
    }

    private IEnumerator FadeOut()
    {
        // The start time is moved back so the fade begins at the current level. Example: with a
        // duration of 2 and a level of 0.75, the start is 0.5 seconds earlier, t begins at 0.25
        // and the volume begins at 0.75.
        float time = UnityEngine.Time.time - m_fadeOutDuration * (1f - m_volume);
        while ((UnityEngine.Time.time - time) < m_fadeOutDuration)
        {
            float t = (UnityEngine.Time.time - time) / m_fadeOutDuration;
            Volume = 1f - t;
            yield return null;
        }

        Stop();
    }

    private void Stop()
    {
        Volume = 0f;
        m_audioSource.Stop();
    }

    private void CacheValues()
    {
        var audio = AudioSource;
        m_referenceVolume = audio.volume;
        m_referencePitch = audio.pitch;
        m_cachedValues = true;
    }

    private void RestoreValues()
    {
        var audio = AudioSource;
        audio.volume = m_referenceVolume;
        audio.pitch = m_referencePitch;
        // Clearing the flag makes the next enable or Volume or Pitch write read the reference
        // values again.
        m_cachedValues = false;
    }

    public override EffectChannel Channel()
    {
        return EffectChannel.Audio;
    }
}
