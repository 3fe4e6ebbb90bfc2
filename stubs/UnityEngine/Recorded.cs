// Stand-in for Unity's rendering, audio, particles and web access: these keep what the scripts set
// (enabled flags, shaders, texture offsets, clips, play state) and draw or play nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the state scripts set on renderers, materials, cameras, audio and particles.
    /// Renderer.material copies sharedMaterial on first access, and ParticleSystem's Play and Stop
    /// also reach the systems found below it.
    /// </summary>
    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

        public static Shader Find(string name)
        {
            Shader shader;
            // Any name yields a shader here, unlike Unity, which returns null for a shader it
            // cannot find.
            if (!s_shaders.TryGetValue(name, out shader))
            {
                shader = new Shader { name = name };
                s_shaders[name] = shader;
            }
            return shader;
        }
    }

    [Serializable]
    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        readonly Dictionary<string, object> m_values = new Dictionary<string, object>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            color = source.color;
            m_values = new Dictionary<string, object>(source.m_values);
        }

        T Get<T>(string key)
        {
            object value;
            return m_values.TryGetValue(key, out value) ? (T)value : default(T);
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Texture GetTexture(string name) { return Get<Texture>(name); }
        public void SetTexture(string name, Texture value) { m_values[name] = value; }
        public float GetFloat(string name) { return Get<float>(name); }
        public void SetFloat(string name, float value) { m_values[name] = value; }
        public void SetColor(string name, Color value) { m_values[name] = value; }
        public Vector2 GetTextureOffset(string name) { return Get<Vector2>(name + "_ST"); }
        public void SetTextureOffset(string name, Vector2 value) { m_values[name + "_ST"] = value; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial = new Material(Shader.Find("Sprites/Default"));
        Material m_instance;

        // Like Unity, the first access gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new Material(sharedMaterial);
                }
                return m_instance;
            }
            set { m_instance = value; }
        }

        public Material[] materials
        {
            get { return new[] { material }; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 360f;
        public Rect rect = new Rect(0, 0, 1, 1);
        public Matrix4x4 projectionMatrix = Matrix4x4.identity;

        public static Camera main
        {
            get
            {
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                {
                    if (c.tag == "MainCamera")
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        public void ResetWorldToCameraMatrix() { }
        public void ResetProjectionMatrix() { projectionMatrix = Matrix4x4.identity; }

        // Orthographic projection of a world point to pixels, as Unity's screen space (origin bottom left).
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = orthographicSize;
            float halfWidth = halfHeight * Screen.width / Screen.height;
            return new Vector3((local.x / halfWidth * 0.5f + 0.5f) * Screen.width, (local.y / halfHeight * 0.5f + 0.5f) * Screen.height, local.z);
        }
    }

    public static class GL
    {
        public static void SetRevertBackfacing(bool revertBackFaces) { }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1f;
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play(bool withChildren = true)
        {
            isPlaying = true;
            ForChildren(withChildren, p => p.Play(false));
        }

        public void Stop(bool withChildren = true)
        {
            isPlaying = false;
            ForChildren(withChildren, p => p.Stop(false));
        }

        public void Simulate(float t, bool withChildren, bool restart)
        {
        }

        void ForChildren(bool withChildren, Action<ParticleSystem> action)
        {
            if (withChildren)
            {
                foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true))
                {
                    if (p != this)
                    {
                        action(p);
                    }
                }
            }
        }
    }

    public class WWW
    {
        /// <summary>
        /// No request is made and the URL is ignored; texture is always a fresh 1x1 texture, unlike
        /// Unity, which downloads the URL.
        /// </summary>
        public readonly Texture2D texture = new Texture2D(1, 1);

        public WWW(string url)
        {
        }
    }
}
