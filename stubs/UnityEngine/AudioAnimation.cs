// Stand-in for the Unity engine, not Unity itself: audio clips and sources that keep time but make no
// sound, and an Animator that records its triggers; only the members that the game, its example and
// its tests call.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;

        public float time { get; set; }
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; time = 0f; }

        /// <summary>The frame loop's clock: time moves on by deltaTime x pitch, and the clip's end stops it.</summary>
        internal void Advance(float deltaTime)
        {
            if (!isPlaying) return;
            time += deltaTime * pitch;
            if (time >= clip.length) Stop();
        }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<int, int> m_triggers = new Dictionary<int, int>();

        public static int StringToHash(string name) { return name.GetHashCode(); }

        public void SetTrigger(int id) { m_triggers[id] = TriggerCount(id) + 1; }

        /// <summary>Not Unity API: how often SetTrigger was called with this id.</summary>
        public int TriggerCount(int id) { return m_triggers.TryGetValue(id, out int count) ? count : 0; }
    }
}
