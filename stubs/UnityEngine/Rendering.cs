// Stand-in for Unity's rendering side (renderers, particles, animator, cameras, textures, sprites, gizmos, GUILayout): values are kept, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private string m_SortingLayerName = "Default";
        [SerializeField] private Material m_Material;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value; } }
        public Material material { get { return m_Material; } set { m_Material = value; } }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Vector2 m_Size = Vector2.one;

        public Color color { get { return m_Color; } set { m_Color = value; } }
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Vector2 size { get { return m_Size; } set { m_Size = value; } }
    }

    public class TrailRenderer : Renderer
    {
        [SerializeField] private Color m_StartColor = Color.white;
        [SerializeField] private Color m_EndColor = Color.white;
        [SerializeField] private float m_Time = 5f;

        public Color startColor { get { return m_StartColor; } set { m_StartColor = value; } }
        public Color endColor { get { return m_EndColor; } set { m_EndColor = value; } }
        public float time { get { return m_Time; } set { m_Time = value; } }

        public void Clear() { }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
    }

    public class Rigidbody : Component
    {
    }

    public class ParticleSystem : Component
    {
        [SerializeField] private float m_RateOverTime = 10f;

        public EmissionModule emission { get { return new EmissionModule(this); } }

        // A view on its system's emission settings, as in Unity.
        public struct EmissionModule
        {
            private readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system)
            {
                this.system = system;
            }

            public MinMaxCurve rateOverTime { get { return new MinMaxCurve(system.m_RateOverTime); } set { system.m_RateOverTime = value.constant; } }
        }

        public struct MinMaxCurve
        {
            public float constant { get; set; }

            public MinMaxCurve(float constant)
            {
                this.constant = constant;
            }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }
        }
    }

    // Parameters and triggers are kept; there is no state machine. A trigger reads as a bool until reset.
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public void SetTrigger(string name) { parameters[name] = 1f; }
        public void ResetTrigger(string name) { parameters[name] = 0f; }
        public void SetBool(string name, bool value) { parameters[name] = value ? 1f : 0f; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public void SetFloat(string name, float value) { parameters[name] = value; }


        public float GetFloat(string name)
        {
            float value;
            parameters.TryGetValue(name, out value);
            return value;
        }
    }

    public class Camera : Behaviour
    {
        [SerializeField] private bool m_Orthographic = true;
        [SerializeField] private float m_OrthographicSize = 5f;
        [SerializeField] private Color m_BackgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        [SerializeField] private float m_Depth;
        [SerializeField] private RenderTexture m_TargetTexture;

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                    if (camera.enabled && camera.CompareTag("MainCamera"))
                        return camera;
                return null;
            }
        }

        public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public Color backgroundColor { get { return m_BackgroundColor; } set { m_BackgroundColor = value; } }
        public float depth { get { return m_Depth; } set { m_Depth = value; } }
        public RenderTexture targetTexture { get { return m_TargetTexture; } set { m_TargetTexture = value; } }

        public void Render() { }

        // Orthographic projection over the whole screen; z is the distance along the camera's forward axis.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            // m_Orthographic is not read, so a perspective camera is projected orthographically
            // too, unlike Unity.
            float halfHeight = m_OrthographicSize;
            float halfWidth = halfHeight * Screen.width / Screen.height;
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3((local.x / halfWidth + 1f) * 0.5f * Screen.width,
                (local.y / halfHeight + 1f) * 0.5f * Screen.height, local.z);
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public enum TextureFormat
    {
        RGB24 = 3
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }

        // No pixels are kept.
        public void ReadPixels(Rect source, int destX, int destY) { }

        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        public int depth { get; set; }

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
        {
            return new RenderTexture(width, height, depthBuffer);
        }

        public static void ReleaseTemporary(RenderTexture temp) { }

        public void MarkRestoreExpected() { }
    }

    public class Material : Object
    {
    }

    public static class Graphics
    {
        // Nothing is drawn; like Unity, the destination becomes the active render texture.
        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
            RenderTexture.active = dest;
        }
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The pivot argument is dropped here, while Unity keeps it on the sprite.
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public static class GUILayout
    {
        public static void Label(string text) { }

        public static bool Button(string text)
        {
            // Always false, so no button is ever pressed, while Unity returns true on the frame it
            // is clicked.
            return false;
        }

        public static void BeginHorizontal() { }
        public static void EndHorizontal() { }
    }
}
