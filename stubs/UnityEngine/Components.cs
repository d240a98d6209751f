// Stand-in for the Unity engine's built-in components: physics bodies and colliders, renderer
// bounds, audio, the animator and particle systems, and the camera. They keep state; nothing is
// drawn or heard.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Moves by its velocity each frame unless kinematic; no gravity, no collision detection.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        public bool useGravity = true;
        public bool isKinematic;

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (!isKinematic)
                velocity += force / mass * (mode == ForceMode.Impulse ? 1 : Time.deltaTime);
        }

        void Update()
        {
            if (!isKinematic)
                transform.position += velocity * Time.deltaTime;
        }
    }

    public class Collider : Behaviour
    {
    }

    public class Collision
    {
        public GameObject gameObject;
        public Collider collider;
    }

    public static class Physics
    {
        /// <summary>Enabled colliders whose object lies within the radius.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<Collider>())
                .Where(c => c.enabled && Vector3.Distance(c.transform.position, position) <= radius).ToArray();
    }

    public struct Bounds
    {
        public Vector3 size;
    }

    public class Renderer : Component
    {
        public Bounds bounds;
    }

    public class AudioClip : Object
    {
        public float length;

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    /// <summary>Playing lasts its clip's length.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public AudioClip lastOneShot;
        public float pitch = 1;
        public float volume = 1;
        private bool playing;
        private float playedAt;

        public bool isPlaying => playing && clip && Time.time < playedAt + clip.length;

        public void Play()
        {
            playing = true;
            playedAt = Time.time;
        }

        public void Stop() => playing = false;
        /// <summary>
        /// Only records the clip, where Unity plays it through this source.
        /// </summary>
        public void PlayOneShot(AudioClip oneShot) => lastOneShot = oneShot;
    }

    /// <summary>
    /// Parameters drive the transitions the scene gives it ("DrivingMode=1" to "OutLeft_Car"); every
    /// state lasts 1 s. While disabled it changes nothing.
    /// </summary>
    public class Animator : Behaviour
    {
        public Dictionary<string, string> transitions = new Dictionary<string, string>();
        public Dictionary<string, float> parameters = new Dictionary<string, float>();
        public string state = "Idle";
        private float enteredAt;

        public void SetInteger(string name, int value) => Set(name, value);
        public void SetFloat(string name, float value) => Set(name, value);
        public void SetBool(string name, bool value) => Set(name, value ? 1 : 0);

        void Set(string name, float value)
        {
            if (!enabled)
                return;
            parameters[name] = value;
            if (transitions.TryGetValue(name + "=" + value, out var next))
            {
                state = next;
                enteredAt = Time.time;
            }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(state, Time.time - enteredAt);
        /// <summary>
        /// Finds the first transform at or below this object named after the bone, such as "Hips".
        /// Unity instead maps bones through the humanoid avatar and gives null for a rig that is
        /// not humanoid.
        /// </summary>
        public Transform GetBoneTransform(HumanBodyBones bone) => transform.Self().FirstOrDefault(t => t.name == bone.ToString());
    }

    public struct AnimatorStateInfo
    {
        private readonly string name;
        public readonly float normalizedTime;

        public AnimatorStateInfo(string name, float normalizedTime)
        {
            this.name = name;
            this.normalizedTime = normalizedTime;
        }

        public bool IsName(string stateName) => stateName == name;
    }

    public class ParticleSystem : Component
    {
        public float rateOverTime;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public EmissionModule emission => new EmissionModule(this);

        /// <summary>Writes through to its system, as Unity's module does.</summary>
        public struct EmissionModule
        {
            private readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) => this.system = system;
            public float rateOverTime { get => system.rateOverTime; set => system.rateOverTime = value; }
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>The camera on the active object tagged "MainCamera".</summary>
        public static Camera main => Engine.objects.FirstOrDefault(o => o.tag == "MainCamera" && o.activeInHierarchy)?.GetComponent<Camera>();
    }

    public class Sprite : Object
    {
        public Sprite(string name) => this.name = name;
    }
}
