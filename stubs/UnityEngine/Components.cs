// Stand-in for Unity's built-in components and assets (UnityEngine): plain state only, no
// renderer, no audio output and no physics solver. Rigidbody2D moves by its velocity in the frame
// step; contacts are not detected, the host sends them (Collision2D is made from two colliders).
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float mass = 1;
        Vector2 force;
        float torque;

        public void AddForce(Vector2 f) => force += f;
        public void AddTorque(float t) => torque += t;

        // velocity += force / mass x dt, then position += velocity x dt, rotation by angular velocity.
        internal void Step(float dt)
        {
            velocity += force / mass * dt;
            angularVelocity += torque / mass * dt;
            force = Vector2.zero;
            torque = 0;
            transform.position += (Vector3)(velocity * dt);
            transform.rotation = Quaternion.AngleAxis(angularVelocity * dt, Vector3.forward) * transform.rotation;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;
    }

    public class PolygonCollider2D : Collider2D { }

    public struct ContactPoint2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
    }

    /// <summary>Made by the host from the two colliders of a contact: gameObject and
    /// contacts[0].collider are the incoming object's, contacts[0].otherCollider the receiver's.</summary>
    public class Collision2D
    {
        public Collision2D(Collider2D incoming, Collider2D receiving)
        {
            collider = incoming;
            otherCollider = receiving;
            contacts = new[] { new ContactPoint2D { collider = incoming, otherCollider = receiving } };
        }
        public Collider2D collider { get; }
        public Collider2D otherCollider { get; }
        public GameObject gameObject => collider.gameObject;
        public ContactPoint2D[] contacts { get; }
    }

    /// <summary>Orthographic, centred on the camera, on a fixed screen of 1920 x 1080 pixels.</summary>
    public class Camera : Behaviour
    {
        public const float ScreenWidth = 1920, ScreenHeight = 1080;
        public float orthographicSize = 5;

        public static Camera main
        {
            get
            {
                foreach (GameObject g in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera c = g.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            float unitsPerPixel = orthographicSize * 2 / ScreenHeight;
            Vector3 p = transform.position;
            return new Vector3(p.x + (screen.x - ScreenWidth / 2) * unitsPerPixel, p.y + (screen.y - ScreenHeight / 2) * unitsPerPixel, p.z + screen.z);
        }
    }

    public class RuntimeAnimatorController : Object { }

    /// <summary>Holds integer parameters, speed and the controller; plays nothing.</summary>
    public class Animator : Behaviour
    {
        Dictionary<string, int> integers = new Dictionary<string, int>();
        public float speed = 1;
        public RuntimeAnimatorController runtimeAnimatorController;
        public void SetInteger(string name, int value) => integers[name] = value;
        public int GetInteger(string name) => integers.TryGetValue(name, out int v) ? v : 0;
    }

    public class AudioClip : Object { }

    /// <summary>No sound: time advances while playing (at the pitch), from the start, as with
    /// Unity's Play On Awake.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public float time;
        bool playing = true;
        public bool isPlaying => playing && enabled;
        public void Play() => playing = true;
        public void Stop() => playing = false;
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public Vector2 size = new Vector2(1, 1);
        public bool enabled = true;
    }

    public class Canvas : Behaviour { }

    public class Texture2D : Object
    {
        readonly Color[] pixels;
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }
        public int width { get; }
        public int height { get; }
        public Color GetPixel(int x, int y) => pixels[y * width + x];
        public void SetPixel(int x, int y, Color color) => pixels[y * width + x] = color;
    }
}
