// Stand-in for the engine's camera, rendering, particle, animation and audio components: the camera
// projects as documented; the rest keep the values set on them and do nothing else.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f, nearClipPlane = 0.3f, orthographicSize = 5f;
        public bool orthographic;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        public static Camera main
        {
            get
            {
                foreach (var go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    var cam = go.GetComponent<Camera>();
                    if (cam != null && cam.enabled) return cam;
                }
                return null;
            }
        }

        public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }
        public float aspect { get { Rect p = pixelRect; return p.height > 0f ? p.width / p.height : 1f; } }
        float TanHalf { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

        /// <summary>Pixels from the bottom-left of the screen, with the depth along the view in z.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Rect p = pixelRect;
            float nx, ny;
            if (orthographic) { nx = local.x / (orthographicSize * aspect); ny = local.y / orthographicSize; }
            else
            {
                float z = Mathf.Abs(local.z) < 1e-6f ? 1e-6f : local.z;
                nx = local.x / (z * TanHalf * aspect); ny = local.y / (z * TanHalf);
            }
            return new Vector3(p.x + (nx + 1f) * 0.5f * p.width, p.y + (ny + 1f) * 0.5f * p.height, local.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Rect p = pixelRect;
            float nx = (position.x - p.x) / p.width * 2f - 1f, ny = (position.y - p.y) / p.height * 2f - 1f;
            if (orthographic)
                return new Ray(transform.position + transform.rotation * new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, nearClipPlane), transform.forward);
            Vector3 dir = transform.rotation * new Vector3(nx * TanHalf * aspect, ny * TanHalf, 1f);
            return new Ray(transform.position + dir * nearClipPlane, dir);
        }

    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
    }

    public class LensFlare : Behaviour { }

    public class Texture : Object { }
    public class Cubemap : Texture { }

    public class Material : Object
    {
        readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        public Vector2 mainTextureOffset;
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Color GetColor(string property) { return m_Colors.TryGetValue(property, out Color c) ? c : Color.white; }
        public void SetColor(string property, Color value) { m_Colors[property] = value; }
    }

    public class Renderer : Component
    {
        Material m_Material;
        /// <summary>
        /// isVisible here is a settable field that starts true and changes only when set; in Unity
        /// it is read-only and is computed from whether any camera renders the object.
        /// </summary>
        public bool enabled = true, castShadows = true, receiveShadows = true, isVisible = true;
        public Material material { get { return m_Material ?? (m_Material = new Material()); } set { m_Material = value; } }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[2];
        public bool useWorldSpace = true;
        public float startWidth, endWidth;
        public Color startColor = Color.white, endColor = Color.white;
        public void SetVertexCount(int count) { System.Array.Resize(ref positions, count); }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission = true;
    }

    public class Animator : Behaviour
    {
        /// <summary>The state it was last told to play.</summary>
        public string state = "";
        /// <summary>
        /// Only the name is stored here: no state machine runs, so there are no transitions, clips
        /// or animation events as in Unity.
        /// </summary>
        public void Play(string stateName) { state = stateName; }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        /// <summary>What it played, for the host to read.</summary>
        public readonly List<AudioClip> played = new List<AudioClip>();
        public void Play() { played.Add(clip); }
        public void PlayOneShot(AudioClip clip) { played.Add(clip); }
    }
}
