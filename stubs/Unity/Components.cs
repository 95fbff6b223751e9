// Stand-in for the Unity engine's built-in components the game uses: Renderer and Material, box
// colliders with raycasts, particle systems (their beams deliver OnParticleCollision), audio,
// animation and cameras. Rendering and sound only keep state; the host's `show` prints it.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object { }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Material
    {
        public Color color = Color.white;
        public Texture mainTexture;

        internal Material Clone() { return (Material)MemberwiseClone(); }
    }

    public class Renderer : Component
    {
        Material[] m_Materials = { new Material() };

        public Material[] materials { get { return m_Materials; } set { m_Materials = value; } }
        public Material material { get { return m_Materials[0]; } set { m_Materials[0] = value; } }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>World to local space as a 3x3 matrix and a translation, kept while nothing moves.</summary>
        [NonSerialized] float[] toLocal;
        [NonSerialized] int toLocalStamp = -1;

        static float[] WorldToLocal(Transform t)
        {
            float[] p = t.parent == null ? new float[] { 1, 0, 0, 0, 1, 0, 0, 0, 1, 0, 0, 0 } : WorldToLocal(t.parent);
            Quaternion q = Quaternion.Inverse(t.localRotation);
            float[] r = {
                1 - 2 * (q.y * q.y + q.z * q.z), 2 * (q.x * q.y - q.w * q.z), 2 * (q.x * q.z + q.w * q.y),
                2 * (q.x * q.y + q.w * q.z), 1 - 2 * (q.x * q.x + q.z * q.z), 2 * (q.y * q.z - q.w * q.x),
                2 * (q.x * q.z - q.w * q.y), 2 * (q.y * q.z + q.w * q.x), 1 - 2 * (q.x * q.x + q.y * q.y) };
            Vector3 sc = t.localScale, tp = t.localPosition;
            float[] inv = { 1 / sc.x, 1 / sc.y, 1 / sc.z }, d = { p[9] - tp.x, p[10] - tp.y, p[11] - tp.z };
            var m = new float[12];
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                    m[i * 3 + j] = inv[i] * (r[i * 3] * p[j] + r[i * 3 + 1] * p[3 + j] + r[i * 3 + 2] * p[6 + j]);
                m[9 + i] = inv[i] * (r[i * 3] * d[0] + r[i * 3 + 1] * d[1] + r[i * 3 + 2] * d[2]);
            }
            return m;
        }

        /// <summary>World distance at which the ray enters the box; false if it starts inside or misses.</summary>
        internal bool Entered(Ray ray, out float distance)
        {
            distance = 0;
            int stamp = transform.ChainStamp();
            if (stamp != toLocalStamp) { toLocal = WorldToLocal(transform); toLocalStamp = stamp; }
            float[] m = toLocal;
            Vector3 a = ray.origin, v = ray.direction;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            bool inside = true;
            for (int i = 0; i < 3; i++)
            {
                float o = m[i * 3] * a.x + m[i * 3 + 1] * a.y + m[i * 3 + 2] * a.z + m[9 + i];
                float d = m[i * 3] * v.x + m[i * 3 + 1] * v.y + m[i * 3 + 2] * v.z;
                float c = i == 0 ? center.x : i == 1 ? center.y : center.z, h = (i == 0 ? size.x : i == 1 ? size.y : size.z) / 2;
                float lo = c - h, hi = c + h;
                inside &= o > lo && o < hi;
                if (Math.Abs(d) < 1e-7f)
                {
                    if (o < lo || o > hi) return false;
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
            }
            if (inside || tmax < tmin || tmin < 0) return false;
            distance = tmin;
            return true;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;

        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public static class Physics
    {
        /// <summary>The nearest box on the mask's layers that the ray enters.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit { distance = float.PositiveInfinity };
            foreach (BoxCollider box in Engine.Active<BoxCollider>())
            {
                float d;
                if (box.enabled && !box.destroyed && (layerMask & (1 << box.gameObject.layer)) != 0 && box.Entered(ray, out d)
                    && d <= maxDistance && d < hitInfo.distance)
                    hitInfo = new RaycastHit { collider = box, distance = d, point = ray.origin + ray.direction * d };
            }
            return hitInfo.collider != null;
        }
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        public float startSpeed = 5f;
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Clear() { }

        /// <summary>
        /// Each fixed step, a playing system's beam runs from its position along its forward; the
        /// first collider it enters gets OnParticleCollision with the system's GameObject.
        /// </summary>
        internal static void DeliverCollisions()
        {
            foreach (ParticleSystem ps in Engine.Active<ParticleSystem>().Where(p => p.isPlaying && !p.destroyed))
            {
                RaycastHit hit;
                if (Physics.Raycast(new Ray(ps.transform.position, ps.transform.forward), out hit, 100f, ~0))
                    Engine.SendToObject(hit.collider.gameObject, "OnParticleCollision", ps.gameObject);
            }
        }
    }

    public class AudioSource : Behaviour
    {
        /// <summary>Every sound lasts a second; nothing is heard.</summary>
        public float length = 1f;
        [NonSerialized] double start = double.NegativeInfinity;

        public bool isPlaying { get { return Engine.Now < start + length; } }
        /// <summary>True while the sound would be heard, not while a delayed one still waits.</summary>
        public bool isAudible { get { return isPlaying && Engine.Now >= start; } }

        public void Play() { start = Engine.Now; }
        public void PlayDelayed(float delay) { start = Engine.Now + delay; }
        public void Stop() { start = double.NegativeInfinity; }
    }

    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }

        public bool Play() { isPlaying = true; return true; }
        public void Stop() { isPlaying = false; }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public bool orthographic;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f);

        /// <summary>The first active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera"); }
        }
    }
}
