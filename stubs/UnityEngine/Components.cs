// A stand-in for the Unity engine: Camera, Animator, renderers, Sprite and TextAsset. Nothing is
// drawn; each keeps what it was told, for the host to show.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public int pixelWidth = 1920, pixelHeight = 1080;

        public static Camera main => Engine.Live<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        // A plain orthographic mapping from world units to pixels, the camera at the screen's centre.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float pixelsPerUnit = pixelHeight / (2 * orthographicSize);
            Vector3 offset = position - transform.position;
            return new Vector3(pixelWidth / 2f + offset.x * pixelsPerUnit, pixelHeight / 2f + offset.y * pixelsPerUnit, offset.z);
        }
    }

    public class Animator : Behaviour
    {
        public readonly Dictionary<string, int> integers = new Dictionary<string, int>();
        public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public string currentState = "";

        public void SetInteger(string name, int value) => integers[name] = value;
        public int GetInteger(string name) => integers.TryGetValue(name, out int value) ? value : 0;
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
        public void Play(string stateName) => currentState = stateName;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public bool flipX;

        public override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Mathf.Abs(scale.x), Mathf.Abs(scale.y), 0));
            }
        }
    }

    /// <summary>Art is not drawn here: a sprite is a blank placeholder with a name.</summary>
    public class Sprite : Object
    {
        public Sprite(string name = "") { this.name = name; }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }
}
