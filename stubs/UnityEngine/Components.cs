// Stands in for the Unity engine (not Unity itself): the built-in components that the game's
// scripts use, as plain state. No renderer, physics solver, animation curves, navmesh or sound.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A plain pinhole camera; its three conversions agree with each other.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public int pixelWidth = 1920;
        public int pixelHeight = 1080;

        /// <summary>The camera on the object tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
                return go == null ? null : go.GetComponent<Camera>();
            }
        }

        float focal { get { return pixelHeight / 2f / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f); } }

        Vector3 ViewDirection(Vector3 screen)
        {
            return new Vector3((screen.x - pixelWidth / 2f) / focal, (screen.y - pixelHeight / 2f) / focal, 1f);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.position + transform.rotation * (ViewDirection(position) * position.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(transform.position, transform.rotation * ViewDirection(position));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(pixelWidth / 2f + v.x / v.z * focal, pixelHeight / 2f + v.y / v.z * focal, v.z);
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }

        public Vector3 GetPoint(float distance) { return origin + direction * distance; }
    }

    public struct Plane
    {
        public Vector3 normal;
        public float distance;

        public Plane(Vector3 inNormal, Vector3 inPoint)
        {
            normal = inNormal.normalized;
            distance = -Vector3.Dot(normal, inPoint);
        }

        public bool Raycast(Ray ray, out float enter)
        {
            float along = Vector3.Dot(ray.direction, normal);
            enter = Math.Abs(along) < 1e-6f ? 0f : (-Vector3.Dot(ray.origin, normal) - distance) / along;
            return enter > 0f;
        }
    }

    public class AnimationClip : Object
    {
        public float length;
        public float frameRate = 60f;
    }

    public class AnimationState
    {
        public string name;
        public float time, weight;
        public float speed = 1f;
        public bool enabled;
    }

    /// <summary>Named clips with their states. There are no curves, so Sample poses nothing.</summary>
    public class Animation : Behaviour
    {
        public AnimationClip clip;
        List<AnimationState> m_states = new List<AnimationState>();

        public AnimationState this[string name] { get { return m_states.Find(s => s.name == name); } }

        public void AddClip(AnimationClip newClip, string newName)
        {
            if (clip == null)
                clip = newClip;
            m_states.Add(new AnimationState { name = newName });
        }

        public void Sample() { }
    }

    /// <summary>
    /// Parameters only: there is no controller asset, so no state is ever current or in transition.
    /// Triggers are bools that stay set until reset.
    /// </summary>
    public class Animator : Behaviour
    {
        public bool stabilizeFeet;
        Dictionary<int, float> m_floats = new Dictionary<int, float>();
        Dictionary<string, bool> m_bools = new Dictionary<string, bool>();

        public static int StringToHash(string name) { return name.GetHashCode(); }

        public float GetFloat(int id) { return m_floats.TryGetValue(id, out float value) ? value : 0f; }
        public void SetFloat(int id, float value) { m_floats[id] = value; }

        /// <summary>Moves the value toward its target, reaching it over dampTime.</summary>
        public void SetFloat(int id, float value, float dampTime, float deltaTime)
        {
            float current = GetFloat(id);
            m_floats[id] = current + (value - current) * Mathf.Clamp01(deltaTime / dampTime);
        }

        public bool GetBool(string name) { return m_bools.TryGetValue(name, out bool value) && value; }
        public void SetBool(string name, bool value) { m_bools[name] = value; }
        public void SetTrigger(string name) { SetBool(name, true); }
        public void ResetTrigger(string name) { SetBool(name, false); }
        /// <summary>
        /// A transition is never in progress here, whereas Unity reports one during a controller's
        /// blends.
        /// </summary>
        public bool IsInTransition(int layerIndex) { return false; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
    }

    public struct AnimatorStateInfo
    {
        /// <summary>
        /// Every state check fails here, whereas Unity matches the name of the current state.
        /// </summary>
        public bool IsName(string name) { return false; }
    }

    public class AudioClip : Object { }

    /// <summary>Play prints one line in place of the sound.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1f;
        public float panStereo;
        float m_volume = 1f;

        public float volume
        {
            get { return m_volume; }
            set { m_volume = Mathf.Clamp01(value); }
        }

        public void Play()
        {
            Console.WriteLine("sound: {0} plays {1} (volume {2:0.###}, pitch {3:0.###}, pan {4:0.###})",
                name, clip == null ? "nothing" : clip.name, volume, pitch, panStereo);
        }

        /// <summary>
        /// Pause does nothing here, whereas Unity's Pause halts the playing sound.
        /// </summary>
        public void Pause() { }
    }

    public class AudioLowPassFilter : Behaviour
    {
        public float cutoffFrequency = 5000f;
        public float lowpassResonanceQ = 1f;
    }

    public class AudioReverbFilter : Behaviour
    {
        public float room;
    }

    public class AudioEchoFilter : Behaviour
    {
        public float decayRatio = 0.5f;
        public float wetMix = 1f;
    }

    public enum ForceMode
    {
        Impulse
    }

    /// <summary>
    /// Plain physics: each fixed step gravity, when used, adds to the velocity, and the velocity and
    /// angular velocity move and turn the transform. An impulse adds straight to the velocity.
    /// </summary>
    public class Rigidbody : Component
    {
        public bool useGravity = true;
        public Vector3 centerOfMass, velocity, angularVelocity;

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        public void MoveRotation(Quaternion rot) { transform.rotation = rot; }

        public void AddRelativeTorque(float x, float y, float z, ForceMode mode)
        {
            // The mode and the body's inertia are ignored here, and the torque is added straight
            // onto the angular velocity. Unity's impulse torque is scaled by the inertia tensor.
            angularVelocity = angularVelocity + transform.rotation * new Vector3(x, y, z);
        }

        void FixedUpdate()
        {
            if (useGravity)
                velocity = velocity + new Vector3(0f, -9.81f, 0f) * Time.deltaTime;
            transform.position = transform.position + velocity * Time.deltaTime;
            float spin = angularVelocity.magnitude;
            if (spin > 0f)
                transform.rotation = Quaternion.AngleAxis(spin * Time.deltaTime * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
            // Unity's default angular drag.
            angularVelocity = angularVelocity * (1f - 0.05f * Time.deltaTime);
        }
    }

    public class BoxCollider : Behaviour
    {
        public Vector3 size = Vector3.one;
    }

    public class Material
    {
        Dictionary<string, float> m_floats = new Dictionary<string, float>();

        public float GetFloat(string name) { return m_floats.TryGetValue(name, out float value) ? value : 0f; }
        public void SetFloat(string name, float value) { m_floats[name] = value; }
    }

    public class MeshRenderer : Component
    {
        public Material material;
    }

    /// <summary>
    /// Plans a straight path from its own transform to the destination; it moves nothing itself.
    /// </summary>
    public class NavMeshAgent : Behaviour
    {
        public bool updatePosition = true;
        public bool updateRotation = true;
        public float speed = 3.5f;
        bool m_hasPath;
        Vector3 m_destination;

        public bool SetDestination(Vector3 target)
        {
            m_destination = target;
            m_hasPath = true;
            return true;
        }

        public float remainingDistance { get { return m_hasPath ? Vector3.Distance(transform.position, m_destination) : 0f; } }

        public Vector3 desiredVelocity { get { return m_hasPath ? (m_destination - transform.position).normalized * speed : Vector3.zero; } }
    }
}
