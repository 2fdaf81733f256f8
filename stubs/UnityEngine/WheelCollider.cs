// Stand-in for Unity's WheelCollider and its value types: a wheel stands on the ground plane y = 0 and turns its motor and
// brake torque into a force along its heading (after steerAngle), as far as its forward friction grips; it reports rpm
// from its speed. Its ground hit names the highest box collider under it (the track surface), else the ground plane.
using System.Linq;

namespace UnityEngine
{
    public struct JointSpring
    {
        public float spring;
        public float damper;
        public float targetPosition;
    }

    public struct WheelFrictionCurve
    {
        public float extremumSlip;
        public float extremumValue;
        public float asymptoteSlip;
        public float asymptoteValue;
        public float stiffness;
    }

    public struct WheelHit
    {
        public Collider collider;
        public Vector3 point;
        public float sidewaysSlip;
    }

    public class WheelCollider : Collider
    {
        private static GameObject s_ground;

        public float radius = 0.5f;
        public float mass = 1f;
        public float suspensionDistance;
        public JointSpring suspensionSpring;
        public WheelFrictionCurve forwardFriction;
        public WheelFrictionCurve sidewaysFriction;
        public Vector3 center;
        public float steerAngle;
        public float motorTorque;
        public float brakeTorque;
        internal float m_rpm;

        public float rpm
        {
            get { return m_rpm; }
        }

        public bool isGrounded
        {
            get { return true; }
        }

        internal Vector3 Heading
        {
            get { return transform.rotation * Quaternion.Euler(0f, steerAngle, 0f) * Vector3.forward; }
        }

        public bool GetGroundHit(out WheelHit hit)
        {
            Vector3 point = transform.TransformPoint(center);
            point.y = 0f;
            Collider ground = Host.AllGameObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<BoxCollider>())
                .Where(b => b.enabled && !b.isTrigger && b.Contains(point))
                .OrderByDescending(b => b.transform.TransformPoint(b.center + Vector3.up * b.size.y * 0.5f).y).FirstOrDefault();
            if (ground == null)
            {
                if (!s_ground)
                {
                    s_ground = new GameObject("Ground");
                    s_ground.AddComponent<Collider>();
                }
                ground = s_ground.GetComponent<Collider>();
            }
            hit = new WheelHit { collider = ground, point = point };
            return true;
        }

        // The force this wheel puts on its body this step: motor torque over the radius, less the brake (which stops the
        // wheel but never drives it backwards), no more than the friction grips.
        internal Vector3 Drive(Rigidbody body, float dt, int wheels)
        {
            Vector3 heading = Heading;
            float speed = Vector3.Dot(body.velocity, heading);
            float force = motorTorque / radius;
            float brake = Mathf.Min(brakeTorque / radius, Mathf.Abs(speed) * body.mass / (dt * wheels));
            force -= Mathf.Sign(speed) * brake;
            float grip = forwardFriction.extremumValue * forwardFriction.stiffness;
            if (grip > 0f)
            {
                force = Mathf.Clamp(force, -grip, grip);
            }
            return heading * force;
        }
    }
}
