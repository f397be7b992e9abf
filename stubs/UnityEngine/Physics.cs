// A plain stand-in for the Unity engine, not Unity itself: colliders of one plain shape, bodies that
// move by their velocity, trigger messages, a camera whose rays go straight down, and raycasts.
// Shapes keep their own size whatever the scale of their transform.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;

        internal virtual Vector3 HalfSize => Vector3.zero;

        internal virtual float Radius => 0;

        /// <summary>Each shape is a box of HalfSize rounded by Radius: exact for spheres and for boxes.</summary>
        internal bool Overlaps(Vector3 otherPosition, Vector3 otherHalfSize, float otherRadius, bool flat)
        {
            Vector3 d = transform.position - otherPosition, h = HalfSize + otherHalfSize;
            Vector3 gap = new Vector3(Math.Max(0, Math.Abs(d.x) - h.x), flat ? 0 : Math.Max(0, Math.Abs(d.y) - h.y), Math.Max(0, Math.Abs(d.z) - h.z));
            return gap.magnitude < Radius + otherRadius || gap.magnitude == 0;
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        internal override float Radius => radius;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal override Vector3 HalfSize => size / 2;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    public struct RaycastHit
    {
        public Transform transform;
    }

    public class Camera : Component
    {
        public int pixelWidth = 800, pixelHeight = 600;
        public float unitsPerPixel = 0.05f;

        /// <summary>The active camera tagged MainCamera.</summary>
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        /// <summary>A ray straight down from under the camera, offset from the screen centre by unitsPerPixel.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 offset = new Vector3((position.x - pixelWidth / 2f) * unitsPerPixel, 0, (position.y - pixelHeight / 2f) * unitsPerPixel);
            return new Ray(transform.position + offset, Vector3.down);
        }
    }

    public static class Physics
    {
        private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        /// <summary>Rays from ScreenPointToRay go straight down, so a hit is a shape under the ray's origin.</summary>
        public static RaycastHit[] RaycastAll(Ray ray) =>
            Colliders().Where(c => c.Overlaps(ray.origin, Vector3.zero, 0, true)).Select(c => new RaycastHit { transform = c.transform }).ToArray();

        private static List<Collider> Colliders() =>
            Engine.objects.Where(o => o.activeInHierarchy && !Engine.dying.Contains(o)).SelectMany(o => o.components.OfType<Collider>()).ToList();

        internal static void Reset() => touching.Clear();

        /// <summary>Moves each body by its velocity, then sends OnTriggerEnter or OnTriggerExit to both objects
        /// where an overlap involving a trigger begins or ends.</summary>
        internal static void Step(float step)
        {
            foreach (GameObject o in Engine.objects.Where(o => o.activeInHierarchy).ToList())
            {
                foreach (Rigidbody body in o.components.OfType<Rigidbody>())
                {
                    o.transform.position += body.velocity * step;
                }
            }
            List<Collider> colliders = Colliders();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && a.Overlaps(b.transform.position, b.HalfSize, b.Radius, false))
                    {
                        now.Add((a, b));
                    }
                }
            }
            foreach ((Collider a, Collider b) in now.Where(p => !touching.Contains(p)))
            {
                Engine.Send(a.gameObject, "OnTriggerEnter", b);
                Engine.Send(b.gameObject, "OnTriggerEnter", a);
            }
            // No exit is sent for an object that was destroyed or deactivated.
            foreach ((Collider a, Collider b) in touching.Where(p => !now.Contains(p) && colliders.Contains(p.Item1) && colliders.Contains(p.Item2)))
            {
                Engine.Send(a.gameObject, "OnTriggerExit", b);
                Engine.Send(b.gameObject, "OnTriggerExit", a);
            }
            touching = now;
        }
    }
}
