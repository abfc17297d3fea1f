// Stand-in for the Unity engine: 2D physics bodies and colliders, renderers, camera, audio, particles and the Animator, holding and recording their values.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0f, -9.81f);
    }

    public class Rigidbody2D : Component
    {
        private Vector2 _force;
        private float _torque;

        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1f;
        public float mass = 1f;
        public bool isKinematic;
        public bool fixedAngle;
        public bool freezeRotation;
        public Vector2 centerOfMass;

        public void AddForce(Vector2 force)
        {
            _force += force;
        }

        public void AddTorque(float torque)
        {
            _torque += torque;
        }

        /// <summary>One fixed step: forces and gravity change the velocity, the velocity moves the body.</summary>
        internal void Step(float dt)
        {
            if (!isKinematic)
            {
                velocity += (Physics2D.gravity * gravityScale + _force / mass) * dt;
                if (!fixedAngle && !freezeRotation) angularVelocity += _torque / mass * dt;
            }
            _force = Vector2.zero;
            _torque = 0f;
            transform.position += (Vector3)(velocity * dt);
            if (angularVelocity != 0f && !fixedAngle && !freezeRotation) transform.Rotate(new Vector3(0f, 0f, angularVelocity * dt));
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class PolygonCollider2D : Collider2D
    {
    }

    public struct ContactPoint2D
    {
        public ContactPoint2D(Vector2 point, Vector2 normal)
        {
            this.point = point;
            this.normal = normal;
        }

        public Vector2 point { get; }
        public Vector2 normal { get; }
    }

    /// <summary>A contact the host delivers: the other object and the contact points.</summary>
    public class Collision2D
    {
        public Collision2D(GameObject other, params ContactPoint2D[] contacts)
        {
            gameObject = other;
            this.contacts = contacts;
        }

        public GameObject gameObject { get; }
        public ContactPoint2D[] contacts { get; }
    }

    public class Material : Object
    {
        public Vector2 mainTextureOffset;
    }

    public class Shader : Object
    {
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
    }

    public class Sprite : Object
    {
        private Sprite()
        {
        }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        /// <summary>
        /// The pivot argument is ignored and not kept on the sprite, while a Unity sprite stores
        /// the pivot it was created with.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
    }

    public class AudioClip : Object
    {
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// Play and PlayOneShot only append the clip's name, or null when there is no clip, to
        /// Played; no sound is produced, unlike Unity.
        /// </summary>
        public readonly List<string> Played = new List<string>();

        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;

        public void Play()
        {
            Played.Add(clip ? clip.name : null);
        }

        public void PlayOneShot(AudioClip clip)
        {
            Played.Add(clip ? clip.name : null);
        }
    }

    public class ParticleSystem : Component
    {
        public int Emitted;
        public bool isPlaying;
        public float emissionRate = 10f;
        public float startLifetime = 1f;

        /// <summary>
        /// Emit only adds count to Emitted and creates no particles, unlike Unity.
        /// </summary>
        public void Emit(int count)
        {
            Emitted += count;
        }

        public void Play()
        {
            isPlaying = true;
        }
    }

    public struct AnimatorStateInfo
    {
        public int fullPathHash;
        public float normalizedTime;

        public bool IsName(string name)
        {
            return fullPathHash == Animator.StringToHash(name);
        }
    }

    /// <summary>Records the state played and its parameters; a state's normalized time runs from 0 to 1 over one second. No animation events fire.</summary>
    public class Animator : Behaviour
    {
        private float _playedAt;
        private float _startTime;

        public readonly Dictionary<string, object> Parameters = new Dictionary<string, object>();
        public string State;
        public int StateHash;
        public float speed = 1f;

        public static int StringToHash(string name)
        {
            var hash = 17;
            foreach (var c in name ?? "") hash = hash * 31 + c;
            return hash;
        }

        public void Play(string stateName)
        {
            Play(stateName, -1, 0f);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            State = stateName;
            Play(StringToHash(stateName), layer, normalizedTime);
        }

        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            if (stateNameHash != StringToHash(State)) State = null;
            StateHash = stateNameHash;
            _playedAt = Time.time;
            _startTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { fullPathHash = StateHash, normalizedTime = _startTime + (Time.time - _playedAt) * speed };
        }

        public void SetBool(string name, bool value)
        {
            Parameters[name] = value;
        }

        public void SetInteger(string name, int value)
        {
            Parameters[name] = value;
        }

        /// <summary>
        /// The trigger stays true here because no state machine ever consumes it; in Unity a
        /// transition that uses a trigger resets it.
        /// </summary>
        public void SetTrigger(string name)
        {
            Parameters[name] = true;
        }
    }
}
