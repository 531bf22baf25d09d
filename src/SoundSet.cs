using UnityEngine;

/// <summary>
/// Clips to pick from at random.
/// </summary>
public class SoundSet : ScriptableObject
{
    [SerializeField] private AudioClip[] m_clips = new AudioClip[0];

    /// <summary>
    /// Null when the set has no clips.
    /// </summary>
    public AudioClip SelectClip()
    {
        if (m_clips.Length == 0)
            return null;
        return m_clips[Random.Range(0, m_clips.Length)];
    }
}
