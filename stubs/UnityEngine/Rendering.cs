// Stand-in for Unity's rendering components and settings (Camera, Light, Renderers, Projector, RenderSettings):
// they keep their state; nothing is drawn.
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        Color = 2,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

    public enum LightShadows
    {
        None,
        Hard,
        Soft
    }

    public sealed class Camera : Behaviour
    {
        public Color backgroundColor { get; set; }
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public int cullingMask { get; set; } = -1;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        /// <summary>
        /// Read-only and always computed from Screen here. Unity's Camera.aspect can also be set.
        /// </summary>
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>
        /// Ignores both arguments, unlike Unity, which renders the camera with the replacement
        /// shader.
        /// </summary>
        public void SetReplacementShader(Shader shader, string replacementTag) { }

        // Pinhole projection over the fixed screen size (perspective or orthographic).
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfH = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * local.z;
            if (Mathf.Abs(halfH) < 1E-06f)
            {
                halfH = 1E-06f;
            }
            float halfW = halfH * aspect;
            return new Vector3((local.x / halfW * 0.5f + 0.5f) * Screen.width, (local.y / halfH * 0.5f + 0.5f) * Screen.height, local.z);
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            float nx = pos.x / Screen.width * 2f - 1f, ny = pos.y / Screen.height * 2f - 1f;
            if (orthographic)
            {
                Vector3 origin = transform.position + transform.rotation * new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, 0f);
                return new Ray(origin, transform.forward);
            }
            float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            Vector3 dir = transform.rotation * new Vector3(nx * t * aspect, ny * t, 1f);
            return new Ray(transform.position, dir);
        }
    }

    public sealed class Light : Behaviour
    {
        public LightShadows shadows { get; set; }
    }

    public sealed class Projector : Behaviour
    {
        public int ignoreLayers { get; set; }
        public bool orthographic { get; set; }
    }

    public abstract class Renderer : Component
    {
        Material m_Material;

        public bool enabled { get; set; } = true;
        /// <summary>
        /// The first read creates a blank Material named after the object. Unity instead copies the
        /// shared material and names the copy with an "(Instance)" suffix.
        /// </summary>
        public Material material { get { return m_Material ?? (m_Material = new Material { name = name }); } set { m_Material = value; } }
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
    }

    public sealed class TrailRenderer : Renderer
    {
        /// <summary>
        /// Does nothing in this stub, whereas Unity removes all points of the trail.
        /// </summary>
        public void Clear() { }
    }

    public sealed class RenderSettings : Object
    {
        public static Color ambientEquatorColor { get; set; }
        public static Color ambientGroundColor { get; set; }
        public static float ambientIntensity { get; set; } = 1f;
        public static Color ambientLight { get; set; }
        public static AmbientMode ambientMode { get; set; }
        public static SphericalHarmonicsL2 ambientProbe { get; set; }
        public static Color ambientSkyColor { get; set; }
        public static Cubemap customReflection { get; set; }
        public static DefaultReflectionMode defaultReflectionMode { get; set; }
        public static bool fog { get; set; }
        public static float reflectionIntensity { get; set; } = 1f;
        public static Material skybox { get; set; }
    }
}

namespace UnityEngine.Rendering
{
    public enum AmbientMode
    {
        Skybox = 0,
        Trilight = 1,
        Flat = 3,
        Custom = 4
    }

    public enum DefaultReflectionMode
    {
        Skybox,
        Custom
    }

    public struct SphericalHarmonicsL2
    {
    }
}
