// Stand-in for the Unity engine's built-in components (Animator, AudioSource, Sprite, CircleCollider2D, TextMesh): plain, no art or sound.
using System;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public float normalizedTime;
    }

    /// <summary>
    /// Every state lasts one second: normalizedTime is the time since the state started.
    /// </summary>
    public class Animator : Behaviour
    {
        private double m_start;
        private float m_offset;

        /// <summary>
        /// Stand-in only: the current state's name, which the host's picture shows.
        /// </summary>
        public string state { get; private set; } = string.Empty;

        public void Play(string stateName)
        {
            Play(stateName, 0, 0f);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            state = stateName;
            m_start = Engine.now;
            m_offset = normalizedTime;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { normalizedTime = (float)(Engine.now - m_start) + m_offset };
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }

    /// <summary>
    /// No speaker: a played sound is a log line, unless the volume is 0.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public void Play()
        {
            if (AudioListener.volume != 0f)
                Debug.Log("sound: " + name);
        }
    }

    /// <summary>
    /// A named blank placeholder; there is no art.
    /// </summary>
    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class CircleCollider2D : Behaviour
    {
        public float radius = 0.5f;

        /// <summary>
        /// Both enabled and active, and their world centres no further apart than their radii.
        /// </summary>
        public bool IsTouching(CircleCollider2D other)
        {
            if (!isActiveAndEnabled || !other.isActiveAndEnabled)
                return false;
            Vector3 a = transform.position, b = other.transform.position;
            double dx = a.x - b.x, dy = a.y - b.y;
            return Math.Sqrt(dx * dx + dy * dy) <= radius + other.radius;
        }
    }
}
