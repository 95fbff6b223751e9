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

        /// <summary>World distance at which the ray enters the box; false if it starts inside or misses.</summary>
        internal bool Entered(Ray ray, out float distance)
        {
            distance = 0;
            Vector3 o = transform.InverseTransformPoint(ray.origin);
            Vector3 d = transform.InverseTransformVector(ray.direction);
            float[] oo = { o.x, o.y, o.z }, dd = { d.x, d.y, d.z };
            float[] lo = { center.x - size.x / 2, center.y - size.y / 2, center.z - size.z / 2 };
            float[] hi = { center.x + size.x / 2, center.y + size.y / 2, center.z + size.z / 2 };
            if (Enumerable.Range(0, 3).All(i => oo[i] > lo[i] && oo[i] < hi[i])) return false;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(dd[i]) < 1e-7f)
                {
                    if (oo[i] < lo[i] || oo[i] > hi[i]) return false;
                    continue;
                }
                float t1 = (lo[i] - oo[i]) / dd[i], t2 = (hi[i] - oo[i]) / dd[i];
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
            }
            if (tmax < tmin || tmin < 0) return false;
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
            foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
            {
                float d;
                if (box.enabled && (layerMask & (1 << box.gameObject.layer)) != 0 && box.Entered(ray, out d)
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
            foreach (ParticleSystem ps in Object.FindObjectsOfType<ParticleSystem>().Where(p => p.isPlaying))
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
