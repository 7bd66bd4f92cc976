// Stand-in for Unity's physics (not Unity itself): bodies fall under gravity in the player loop,
// and a ray straight down finds the collider below. There are no collisions.
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        /// <summary>
        /// Only straight down: the highest collider strictly below the origin, on an active object;
        /// among those at that height, the one nearest the ray.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            float nearest = 0;
            foreach (GameObject candidate in Engine.Objects.Where(o => o.activeInHierarchy))
            {
                foreach (Collider collider in candidate.components.OfType<Collider>())
                {
                    Vector3 p = candidate.transform.position;
                    float distance = (p.x - origin.x) * (p.x - origin.x) + (p.z - origin.z) * (p.z - origin.z);
                    if (p.y < origin.y && (hitInfo.collider == null || p.y > hitInfo.point.y || p.y == hitInfo.point.y && distance < nearest))
                    {
                        hitInfo = new RaycastHit { collider = collider, point = new Vector3(origin.x, p.y, origin.z) };
                        nearest = distance;
                    }
                }
            }
            return hitInfo.collider != null;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class SphereCollider : Collider
    {
    }

    public class MeshCollider : Collider
    {
        public bool convex;
    }

    public enum ForceMode
    {
        Impulse
    }

    /// <summary>A body of mass 1.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public bool isKinematic;

        public void AddForce(Vector3 force, ForceMode mode)
        {
            velocity += force;
        }

        /// <summary>A plain push away from the position, as a force over one 0.02 s step.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            Vector3 away = transform.position - explosionPosition;
            float length = (float)System.Math.Sqrt(away.x * away.x + away.y * away.y + away.z * away.z);
            velocity += away * (length > 0 ? explosionForce * Time.fixedDeltaTime / length : 0);
        }
    }
}
