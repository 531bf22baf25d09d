// Stand-in for the Unity engine, not Unity itself: sphere colliders, layers read from the project's
// TagManager.asset, and the casts the game makes, with only the members that the game, its example and
// its tests call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    /// <summary>Centred on its transform; the radius is not scaled.</summary>
    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public class Rigidbody : Component
    {
        public int solverIterations = 6;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public struct LayerMask
    {
        private static string[] s_layers;

        /// <summary>The layer of that name in TagManager.asset next to the build, or -1.</summary>
        public static int NameToLayer(string layerName)
        {
            if (s_layers == null)
            {
                string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "TagManager.asset"));
                int first = Array.FindIndex(lines, l => l.Trim() == "layers:") + 1;
                s_layers = lines.Skip(first).Take(32).Select(l => l.Trim().TrimStart('-').Trim()).ToArray();
            }
            return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(s_layers, layerName);
        }
    }

    /// <summary>
    /// Casts against the enabled, non-trigger sphere colliders of active objects on the layers in the
    /// mask.
    /// </summary>
    public static class Physics
    {
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
        {
            RaycastHit[] hits = Cast(start, start, 0f, end - start, (end - start).magnitude, layerMask, false);
            hitInfo = hits.OrderBy(h => h.distance).FirstOrDefault();
            return hits.Length > 0;
        }

        /// <summary>A ray does not hit a sphere that it starts inside.</summary>
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            return Cast(origin, origin, 0f, direction, maxDistance, layerMask, false);
        }

        /// <summary>Every sphere that the moving capsule touches, at its start too.</summary>
        public static RaycastHit[] CapsuleCastAll(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float maxDistance, int layerMask)
        {
            return Cast(point1, point2, radius, direction, maxDistance, layerMask, true);
        }

        private static RaycastHit[] Cast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float maxDistance, int layerMask, bool fromInside)
        {
            Vector3 dir = direction.normalized;
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (GameObject gameObject in Host.s_objects.Where(o => o.activeInHierarchy && (layerMask & (1 << o.layer)) != 0))
                foreach (SphereCollider sphere in gameObject.GetComponents<SphereCollider>())
                {
                    if (!sphere.enabled || sphere.isTrigger) continue;
                    Vector3 centre = sphere.transform.position;
                    // The gap between the swept shape at distance t and the sphere is convex in t.
                    Func<float, float> gap = t => DistanceToSegment(centre - dir * t, point1, point2) - radius - sphere.radius;
                    if (!fromInside && gap(0f) < 0f) continue;
                    float lo = 0f, hi = maxDistance;
                    for (int i = 0; i < 60; i++)
                    {
                        float a = lo + (hi - lo) / 3f, b = hi - (hi - lo) / 3f;
                        if (gap(a) < gap(b)) hi = b; else lo = a;
                    }
                    if (gap(lo) > 1e-4f) continue;
                    float from = 0f, to = lo;
                    for (int i = 0; i < 60 && gap(0f) > 0f; i++)
                    {
                        float mid = (from + to) / 2f;
                        if (gap(mid) > 0f) from = mid; else to = mid;
                    }
                    hits.Add(new RaycastHit { collider = sphere, distance = gap(0f) > 0f ? to : 0f });
                }
            return hits.ToArray();
        }

        private static float DistanceToSegment(Vector3 point, Vector3 a, Vector3 b)
        {
            Vector3 ab = b - a;
            float lengthSq = Vector3.Dot(ab, ab);
            float t = lengthSq > 0f ? Mathf.Clamp01(Vector3.Dot(point - a, ab) / lengthSq) : 0f;
            return (point - (a + ab * t)).magnitude;
        }
    }
}
