// Stand-in for the engine's camera, rendering, sound and UI (UnityEngine, UnityEngine.UI,
// UnityEngine.EventSystems). Nothing is drawn: the camera is orthographic over a 1080x1920 screen
// at a fixed number of pixels a unit, looking along +z; sounds print what they would play.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public const float PixelsPerUnit = 60f;

        public static Camera main => Engine.Live<Camera>().FirstOrDefault(c => c.tag == "MainCamera");

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) / PixelsPerUnit, c.y + (p.y - Screen.height / 2f) / PixelsPerUnit, c.z + p.z);
        }

        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), Vector3.forward);
    }

    public class Texture : Object { }

    public sealed class Material : Object
    {
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Vector2 GetTextureOffset(string name) => offsets.TryGetValue(name, out Vector2 v) ? v : new Vector2(0, 0);
        public Vector2 GetTextureScale(string name) => scales.TryGetValue(name, out Vector2 v) ? v : new Vector2(1, 1);
        public void SetTextureOffset(string name, Vector2 value) => offsets[name] = value;
        public void SetTextureScale(string name, Vector2 value) => scales[name] = value;
        public void SetTexture(string name, Texture value) => textures[name] = value;
    }

    public sealed class MeshRenderer : Component
    {
        // Each renderer gets its own material on first use, as the engine's material property does.
        [NonSerialized] Material _material;
        public Material material { get => _material ??= new Material(); set => _material = value; }
    }

    public sealed class AudioClip : Object { }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public void PlayOneShot(AudioClip sound) => Console.WriteLine("Sound: " + sound.name);
        public void Play() => Console.WriteLine("Sound: " + clip.name + (loop ? " (looping)" : ""));
        public void Stop() => Console.WriteLine("Sound stopped: " + clip.name);
    }

    public sealed class RectTransform : Component
    {
        public Vector2 anchoredPosition;
    }
}

namespace UnityEngine.UI
{
    public sealed class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public sealed class Image : Behaviour
    {
        public Color color = Color.white;
    }
}

namespace UnityEngine.EventSystems
{
    // Buttons are pressed with the start's click command, so no touch is ever over one.
    public sealed class EventSystem
    {
        public static EventSystem current = new EventSystem();
        public bool IsPointerOverGameObject(int pointerId) => false;
    }
}
