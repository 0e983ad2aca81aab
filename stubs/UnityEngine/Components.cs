// Stand-in for Unity's built-in components and assets (Animator, AudioSource, ParticleSystem, Sprite,
// SpriteRenderer, Camera, Light, Material, LineRenderer, Canvas): they keep their state so that the
// player can show it, and render or play nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        internal Dictionary<string, bool> bools = new Dictionary<string, bool>();
        internal Dictionary<string, float> floats = new Dictionary<string, float>();
        internal Dictionary<string, int> ints = new Dictionary<string, int>();
        internal string lastTrigger;

        public float speed { get; set; } = 1f;
        /// <summary>
        /// Any parameter name is stored and read back, where Unity's Animator warns about a name
        /// its controller lacks and keeps nothing.
        /// </summary>
        public void SetBool(string name, bool value) => bools[name] = value;
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0f;
        public void SetInteger(string name, int value) => ints[name] = value;
        public void SetTrigger(string name) => lastTrigger = name;

        internal override void AfterClone(Func<Object, Object> remap)
        {
            bools = new Dictionary<string, bool>(bools);
            floats = new Dictionary<string, float>(floats);
            ints = new Dictionary<string, int>(ints);
        }
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        public float volume { get; set; } = 1f;
        /// <summary>
        /// isPlaying stays true until Stop, with a clip or without one, where Unity's AudioSource
        /// stops when its clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class ParticleSystem : Component
    {
        internal int plays;
        public bool isPlaying => plays > 0;
        public void Play() => plays++;
        public void Stop() => plays = 0;
    }

    public class Sprite : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0f;
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
    }

    public class LineRenderer : Renderer
    {
        internal Vector3[] positions = new Vector3[0];
        public void SetPositions(Vector3[] points) => positions = (Vector3[])points.Clone();
    }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public Color backgroundColor { get; set; } = Color.black;
    }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
    }

    public class Canvas : Behaviour { }
}
