// Stand-in for Unity's data-only components (renderers, text mesh, camera, animator, audio, colliders), GUI and UnityEngine.UI.Image (engine not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps component and GUI state as plain properties; nothing is rendered, collided or heard.
    /// </summary>
    public class Material : Object
    {
        [field: SerializeField] public Color color { get; set; } = Color.white;
    }

    public class Renderer : Component
    {
        [SerializeField] Material m_material;
        bool m_ownMaterial;

        [field: SerializeField] public bool enabled { get; set; } = true;
        [field: SerializeField] public string sortingLayerName { get; set; } = "Default";

        // Like Unity, the first read gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (!m_ownMaterial) { m_material = new Material { color = m_material?.color ?? Color.white }; m_ownMaterial = true; }
                return m_material;
            }
            set { m_material = value; m_ownMaterial = true; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        [field: SerializeField] public Sprite sprite { get; set; }
        [field: SerializeField] public Color color { get; set; } = Color.white;
    }

    public class TextMesh : Component
    {
        [field: SerializeField] public string text { get; set; } = "";
        [field: SerializeField] public Color color { get; set; } = Color.white;
    }

    public class Camera : Behaviour
    {
        [field: SerializeField] public float orthographicSize { get; set; } = 5;
    }

    public class Animator : Behaviour
    {
        // Not Unity's: every trigger set, in order, for tests to read.
        public readonly List<string> Triggers = new List<string>();
        public void SetTrigger(string name) => Triggers.Add(name);
    }

    /// <summary>
    /// Only Linear exists here, so a new AudioSource starts Linear; Unity's enum also has
    /// Logarithmic and Custom, and a new AudioSource starts Logarithmic.
    /// </summary>
    public enum AudioRolloffMode { Linear }

    public class AudioSource : Behaviour
    {
        double m_start;
        bool m_playing;

        [field: SerializeField] public AudioClip clip { get; set; }
        [field: SerializeField] public AudioRolloffMode rolloffMode { get; set; }
        [field: SerializeField] public bool loop { get; set; }
        [field: SerializeField] public bool playOnAwake { get; set; } = true;
        [field: SerializeField] public float pitch { get; set; } = 1;
        [field: SerializeField] public float volume { get; set; } = 1;

        // A clip plays on real time, for its length at this pitch, unless it loops.
        public bool isPlaying => m_playing && (loop || Time.realNow - m_start < (clip ? clip.length : 0) / Math.Abs(pitch));
        public void Play() { m_playing = true; m_start = Time.realNow; }
        public void Stop() => m_playing = false;
    }

    public class Collider : Component
    {
        [field: SerializeField] public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider { }

    public class Collider2D : Behaviour { }

    /// <summary>
    /// Bold is the only value and is 0, so a new GUIStyle starts Bold; in Unity it starts Normal.
    /// </summary>
    public enum FontStyle { Bold }

    public class GUIStyle
    {
        public FontStyle fontStyle { get; set; }
    }

    public class GUISkin
    {
        public GUIStyle label { get; } = new GUIStyle();
    }

    // Nothing is drawn here.
    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static GUISkin skin { get; } = new GUISkin();
        public static void Box(Rect position, string text) { }
        public static void Label(Rect position, string text) { }
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        [field: SerializeField] public float fillAmount { get; set; } = 1;
    }
}
