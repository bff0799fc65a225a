// Stand-in for UnityEngine's built-in components: Camera, Renderer, SpriteRenderer, Animator (with
// AnimatorStateInfo, AnimatorUpdateMode), AudioSource, AudioClip and ParticleSystem. They keep their state;
// nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A camera; main is the active one tagged MainCamera.</summary>
    public class Camera : Behaviour
    {
        float m_aspect = -1f;

        public static Camera main
        {
            get
            {
                foreach (Object o in Engine.FindObjects(typeof(Camera)))
                    if (((Camera)o).m_enabled && ((Camera)o).CompareTag("MainCamera")) return (Camera)o;
                return null;
            }
        }

        public float aspect { get { return m_aspect > 0f ? m_aspect : (float)Screen.width / Screen.height; } set { m_aspect = value; } }
        public float orthographicSize { get; set; } = 5f;
    }

    /// <summary>Draws nothing; keeps its state.</summary>
    public class Renderer : Component
    {
        internal MaterialPropertyBlock m_propertyBlock;

        public bool enabled { get; set; } = true;
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
        public void SetPropertyBlock(MaterialPropertyBlock properties) { m_propertyBlock = properties; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public enum AnimatorUpdateMode { UnscaledTime = 2 }

    /// <summary>The state an Animator is in: its name hash and how far it has played (1 per second).</summary>
    public struct AnimatorStateInfo
    {
        internal int m_hash;
        internal float m_time;

        public bool IsName(string name) { return Animator.StringToHash(name) == m_hash; }
        /// <summary>
        /// The tag is compared against the state's name hash, since states here carry no tags.
        /// Unity's IsTag checks the tag set on the state.
        /// </summary>
        public bool IsTag(string tag) { return Animator.StringToHash(tag) == m_hash; }
        public int nameHash { get { return m_hash; } }
        public float normalizedTime { get { return m_time; } }
    }

    /// <summary>Keeps parameters and the state Play set; the state's normalizedTime runs with time and speed.</summary>
    public class Animator : Behaviour
    {
        /// <summary>
        /// Parameters are only stored, and no transition reads them. The state changes only through
        /// Play or Rebind, where Unity's controller would move between states.
        /// </summary>
        readonly Dictionary<int, object> m_params = new Dictionary<int, object>();
        int m_state = StringToHash("");
        float m_baseTime, m_speed = 1f;
        double m_since;

        public Animator() { m_since = now; }

        public AnimatorUpdateMode updateMode { get; set; }
        double now { get { return updateMode == AnimatorUpdateMode.UnscaledTime ? Time.s_realtime : Time.s_time; } }
        float stateTime { get { return m_baseTime + (float)(now - m_since) * m_speed; } }

        public float speed
        {
            get { return m_speed; }
            set { m_baseTime = stateTime; m_since = now; m_speed = value; }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { m_hash = m_state, m_time = stateTime };
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Play(StringToHash(stateName), layer, normalizedTime);
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (float.IsNegativeInfinity(normalizedTime) && stateNameHash == m_state) return;
            m_state = stateNameHash;
            m_baseTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
            m_since = now;
        }

        public void Rebind()
        {
            m_params.Clear();
            m_state = StringToHash("");
            m_baseTime = 0f;
            m_since = now;
        }

        public void StopPlayback() { }

        public void SetBool(string name, bool value) { m_params[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { m_params[id] = value; }
        public void SetFloat(int id, float value) { m_params[id] = value; }
        public void SetInteger(string name, int value) { m_params[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { m_params[id] = value; }
        public void SetTrigger(string name) { m_params[StringToHash(name)] = true; }
        public void SetTrigger(int id) { m_params[id] = true; }
        public void ResetTrigger(int id) { m_params[id] = false; }

        public bool GetBool(string name) { return m_params.TryGetValue(StringToHash(name), out object v) && v is bool b && b; }
        public int GetInteger(string name) { return m_params.TryGetValue(StringToHash(name), out object v) && v is int i ? i : 0; }

        /// <summary>CRC-32 of the name, as Unity computes it.</summary>
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return (int)~crc;
        }
    }

    /// <summary>A blank sound with a length.</summary>
    public class AudioClip : Object
    {
        public float length { get; internal set; } = 1f;
    }

    /// <summary>Plays nothing; isPlaying lasts the clip's length (real time) unless it loops.</summary>
    public class AudioSource : Behaviour
    {
        bool m_playing;
        double m_start;
        internal readonly List<AudioClip> m_oneShots = new List<AudioClip>();

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public float pitch { get; set; } = 1f;
        public float volume { get; set; } = 1f;

        public bool isPlaying
        {
            // Pitch is ignored, so a clip counts as playing for its length in real seconds at any
            // pitch. In Unity, pitch changes the playback speed.
            get { return m_playing && clip != null && (loop || Time.s_realtime - m_start < clip.length); }
        }

        public void Play()
        {
            m_playing = clip != null;
            m_start = Time.s_realtime;
        }

        public void Stop() { m_playing = false; }
        public void Pause() { m_playing = false; }
        public void PlayOneShot(AudioClip clip) { m_oneShots.Add(clip); }
    }

    /// <summary>Emits nothing; keeps whether it plays.</summary>
    public class ParticleSystem : Component
    {
        bool m_playing;
        public bool isPlaying { get { return m_playing; } }
        public void Play() { m_playing = true; }
        public void Stop() { m_playing = false; }
    }
}
