// Stand-in for Unity's physics (UnityEngine: Physics, Collider, BoxCollider, WheelCollider, Collision, Rigidbody).
// Plain: colliders move nothing and nothing falls; a BoxCollider is an axis-aligned box, any other collider a point.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Collider : Component {
        public bool enabled { get; set; } = true;

        internal virtual Vector3 min => transform.position;
        internal virtual Vector3 max => transform.position;
    }

    public class BoxCollider : Collider {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = new Vector3(1, 1, 1);

        internal override Vector3 min => transform.position + center - size / 2;
        internal override Vector3 max => transform.position + center + size / 2;
    }

    public class WheelCollider : Collider {
        public float steerAngle { get; set; }
        public float motorTorque { get; set; }
        public float brakeTorque { get; set; }

        // The wheel's position, and its rotation turned by steerAngle about its up axis.
        public void GetWorldPose(out Vector3 pos, out Quaternion quat) {
            pos = transform.position;
            // Only steering turns the pose. Unity's pose also follows suspension travel and wheel
            // spin, which this stub does not model.
            quat = transform.rotation * Quaternion.Euler(0, steerAngle, 0);
        }
    }

    public class Collision {
        public Collision(Collider collider) {
            this.collider = collider;
        }

        public Collider collider { get; }
        public GameObject gameObject => collider.gameObject;
    }

    public class Rigidbody : Component {
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }

        // Moves the object; its velocity is the move over this frame.
        public void MovePosition(Vector3 position) {
            // The object moves at once here. Unity moves it in the next physics step.
            velocity = (position - transform.position) / Time.deltaTime;
            transform.position = position;
        }

        public void MoveRotation(Quaternion rot) {
            transform.rotation = rot;
        }
    }

    public static class Physics {
        internal static readonly List<(Collider, Collider)> ignoredPairs = new List<(Collider, Collider)>();

        private static IEnumerable<Collider> Colliders() {
            return EngineLoop.activeObjects.SelectMany(o => o.GetComponents<Collider>()).Where(c => c.enabled);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius) {
            return Colliders().Where(c => {
                Vector3 min = c.min, max = c.max;
                Vector3 nearest = new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
                return (nearest - position).magnitude <= radius;
            }).ToArray();
        }

        // The nearest box the ray enters within maxDistance.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
            hitInfo = default;
            float nearest = float.MaxValue;
            foreach (BoxCollider box in Colliders().OfType<BoxCollider>()) {
                float enter = 0, exit = maxDistance;
                float[] origin = { ray.origin.x, ray.origin.y, ray.origin.z };
                float[] direction = { ray.direction.x, ray.direction.y, ray.direction.z };
                Vector3 low = box.min, high = box.max;
                float[] min = { low.x, low.y, low.z };
                float[] max = { high.x, high.y, high.z };
                // Only boxes are tested, so no other collider is ever hit. A box the ray starts
                // inside is hit at the origin with enter 0, whereas Unity's Raycast skips
                // colliders that contain the ray's origin.
                for (int axis = 0; axis < 3 && enter <= exit; axis++) {
                    if (direction[axis] == 0) {
                        if (origin[axis] < min[axis] || origin[axis] > max[axis]) enter = float.MaxValue;
                        continue;
                    }
                    float t1 = (min[axis] - origin[axis]) / direction[axis];
                    float t2 = (max[axis] - origin[axis]) / direction[axis];
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                if (enter <= exit && enter < nearest) {
                    nearest = enter;
                    hitInfo = new RaycastHit { point = ray.origin + ray.direction * enter, transform = box.transform };
                }
            }
            return nearest != float.MaxValue;
        }

        public static void IgnoreCollision(Collider collider1, Collider collider2) {
            ignoredPairs.Add((collider1, collider2));
        }

        public static bool GetIgnoreCollision(Collider collider1, Collider collider2) {
            return ignoredPairs.Contains((collider1, collider2)) || ignoredPairs.Contains((collider2, collider1));
        }
    }
}
