// Stand-in for the Unity engine (not the engine): an orthographic camera, screen and pointer set by
// the host, 2D box colliders with a ray cast, sprites, and a sound device that logs what it plays.
using System;
using System.Linq;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width, height;
        public static float dpi;
    }

    public static class Input
    {
        public static Vector3 mousePosition;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    /// <summary>An orthographic camera looking along +Z; orthographicSize is half the screen's height in world units.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        float UnitsPerPixel => 2 * orthographicSize / Screen.height;

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3((p.x - Screen.width / 2f) * UnitsPerPixel + c.x, (p.y - Screen.height / 2f) * UnitsPerPixel + c.y, p.z + c.z);
        }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public class Collider2D : Behaviour
    {
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        /// <summary>True while both colliders are on and their boxes overlap in the XY plane.</summary>
        public bool IsTouching(Collider2D other)
        {
            Bounds a = bounds, b = other.bounds;
            return enabled && other.enabled && a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public override Bounds bounds => new Bounds(transform.position, new Vector3(size.x * transform.localScale.x, size.y * transform.localScale.y));
    }

    public struct RaycastHit2D
    {
        public Transform transform;
    }

    public static class Physics2D
    {
        /// <summary>The nearest enabled collider on the mask's layers along the ray, within distance.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var dir = direction.normalized;
            var hit = new RaycastHit2D();
            foreach (var c in Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled && (layerMask & 1 << c.gameObject.layer) != 0))
            {
                float near = 0, far = distance;
                Bounds b = c.bounds;
                if (Slab(origin.x, dir.x, b.min.x, b.max.x, ref near, ref far) && Slab(origin.y, dir.y, b.min.y, b.max.y, ref near, ref far))
                {
                    hit.transform = c.transform;
                    distance = near;
                }
            }
            return hit;
        }

        static bool Slab(float origin, float dir, float min, float max, ref float near, ref float far)
        {
            if (Math.Abs(dir) < 1e-6f) return origin >= min && origin <= max;
            float t1 = (min - origin) / dir, t2 = (max - origin) / dir;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return near <= far;
        }
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class AudioClip : Object { }

    /// <summary>The sound device: it logs each clip it plays.</summary>
    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) => Debug.Log("sound: " + clip.name);
    }
}
