// Stand-in for the Unity engine: animator with animation events, sound, effects, camera, gizmos and UI.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        readonly List<(string trigger, string method, float time)> events = new List<(string, string, float)>();

        public void AddEvent(string trigger, string method, float time) => events.Add((trigger, method, time));

        public void SetBool(string name, bool value) => parameters[name] = value;

        public void SetFloat(string name, float value) => parameters[name] = value;

        public void SetTrigger(string name)
        {
            parameters[name] = true;
            foreach (var e in events.Where(e => e.trigger == name))
            {
                // Unlike Unity, where events fire as an animation clip plays, this stub runs each
                // event registered for the trigger after its fixed delay, unless the object is
                // destroyed first.
                Engine.Schedule(e.time, gameObject, () => Engine.SendAll(gameObject, e.method));
            }
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
            PlayClipAtPoint(clip, transform.position);
        }

        public void Pause() => isPlaying = false;

        /// <summary>
        /// This stub only logs the clip name, and no sound plays.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Debug.Log("sound " + clip.name);
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;

        public void Play() => isPlaying = true;
    }

    public class TrailRenderer : Component
    {
        public bool emitting;
    }

    public class LineRenderer : Component
    {
        Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) => positions[index] = position;

        public Vector3 GetPosition(int index) => positions[index];
    }

    public class Camera : Behaviour
    {
        public static Camera main => Object.FindObjectOfType<Camera>();
    }

    public static class Gizmos
    {
        public static Color color;

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color;
    }

    public class Text : Graphic
    {
        public string text;
    }

    public class Image : Graphic
    {
    }

    public class Slider : Behaviour
    {
        float sliderValue;

        public float value
        {
            get => sliderValue;
            set => sliderValue = Mathf.Clamp01(value);
        }
    }
}
