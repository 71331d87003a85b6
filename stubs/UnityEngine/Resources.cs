// Stand-in for Unity's Resources and the asset types it loads (TextAsset, Sprite, Texture2D, AudioClip) (engine not available here).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, which returns null for a path with no asset, Load here makes a blank asset for
    /// sprite, texture, clip and GameObject requests and caches it per path and type, so repeated
    /// loads give the same object.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> s_loaded = new Dictionary<(string, Type), Object>();

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static T[] LoadAll<T>(string path) where T : Object => Engine.assets.Where(a => a.Key.StartsWith(path + "/")).Select(a => a.Value).OfType<T>().ToArray();
        /// <summary>
        /// Finished at once; Unity's operation completes over later frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true };

        // Registered assets first, then Resources/<path>.json|.txt as a TextAsset, else blank placeholders (missing art).
        static Object Load(string path, Type type)
        {
            if (Engine.assets.TryGetValue(path, out var asset)) return type.IsInstanceOfType(asset) ? asset : null;
            if (s_loaded.TryGetValue((path, type), out var loaded)) return loaded;
            Object result = null;
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                string file = new[] { ".json", ".txt" }.Select(e => Path.Combine(AppContext.BaseDirectory, "Resources", path + e)).FirstOrDefault(File.Exists);
                if (file != null) result = new TextAsset { text = File.ReadAllText(file) };
            }
            if (result == null)
            {
                if (type == typeof(Sprite)) result = new Sprite();
                else if (type == typeof(Texture2D)) result = new Texture2D(2, 2, TextureFormat.RGBA32, false);
                else if (type == typeof(AudioClip)) result = new AudioClip();
                else if (type == typeof(GameObject) || type == typeof(Object))
                {
                    var go = new GameObject(Path.GetFileName(path));
                    ((SpriteRenderer)go.Add(typeof(SpriteRenderer))).sprite = new Sprite();
                    Engine.MakeAsset(go);
                    result = go;
                }
                else return null;
            }
            result.name = Path.GetFileName(path);
            return s_loaded[(path, type)] = result;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Sprite : Object
    {
        /// <summary>
        /// Rect, pivot and pixels per unit are ignored; Unity builds the sprite from that area of
        /// the texture.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { name = texture.name };
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => Create(texture, rect, pivot);
    }

    public enum TextureFormat { RGBA32 = 4 }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = width; this.height = height; }

        // Takes the image's size from a PNG or JPEG header; the pixels themselves are not kept.
        public bool LoadImage(byte[] data)
        {
            if (data.Length > 24 && data[0] == 0x89 && data[1] == 'P')
            {
                width = Big(data, 16) << 16 | Big(data, 18);
                height = Big(data, 20) << 16 | Big(data, 22);
                return true;
            }
            for (int i = 2; data.Length > 1 && data[0] == 0xFF && data[1] == 0xD8 && i + 9 < data.Length; i += 2 + Big(data, i + 2))
                if (data[i + 1] >= 0xC0 && data[i + 1] <= 0xC3)
                {
                    height = Big(data, i + 5);
                    width = Big(data, i + 7);
                    return true;
                }
            return false;
        }

        static int Big(byte[] d, int i) => d[i] << 8 | d[i + 1];
        public void Apply() { }
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }
}
