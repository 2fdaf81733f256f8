// Stand-in for Unity's Rigidbody: each fixed step (Host.FixedStep) a body integrates its forces into its velocity and its
// velocity into its pose. A body on WheelColliders stands on the ground plane y = 0: its wheels push it along their
// heading, grip stops it sliding sideways and the steered wheels turn it. There is no gravity and no collision.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force,
        Acceleration,
        Impulse,
        VelocityChange
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public float mass = 1f;
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public Vector3 centerOfMass;
        private Vector3 m_force;

        public Rigidbody()
        {
            Host.FixedStep -= Simulate;
            Host.FixedStep += Simulate;
        }

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        public void AddForce(Vector3 force)
        {
            AddForce(force, ForceMode.Force);
        }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force:
                    m_force += force;
                    break;
                case ForceMode.Acceleration:
                    m_force += force * mass;
                    break;
                case ForceMode.Impulse:
                    velocity += force / mass;
                    break;
                default:
                    velocity += force;
                    break;
            }
        }

        public void MovePosition(Vector3 newPosition)
        {
            position = newPosition;
        }

        public void MoveRotation(Quaternion newRotation)
        {
            rotation = newRotation;
        }

        private static void Simulate(float dt)
        {
            foreach (Rigidbody body in Host.AllGameObjects().Select(g => g.GetComponent<Rigidbody>()).Where(b => b != null).ToList())
            {
                body.Step(dt);
            }
            Physics.UpdateTriggers();
        }

        private void Step(float dt)
        {
            Vector3 force = m_force;
            m_force = Vector3.zero;
            if (isKinematic || !gameObject.activeInHierarchy)
            {
                return;
            }
            List<WheelCollider> wheels = GetComponentsInChildren<WheelCollider>().Where(w => w.enabled).ToList();
            if (wheels.Count > 0)
            {
                force += wheels.Aggregate(Vector3.zero, (sum, w) => sum + w.Drive(this, dt, wheels.Count));
            }
            velocity += force / mass * dt;
            if (wheels.Count > 0)
            {
                Drive(wheels, dt);
            }
            position += velocity * dt;
            if (angularVelocity != Vector3.zero)
            {
                rotation = Quaternion.AngleAxis(angularVelocity.magnitude * Mathf.Rad2Deg * dt, angularVelocity.normalized) * rotation;
            }
            foreach (WheelCollider wheel in wheels)
            {
                wheel.m_rpm = Vector3.Dot(velocity, wheel.Heading) / (2f * Mathf.PI * wheel.radius) * 60f;
            }
        }

        // Grip: only the speed along the car stays; the steered wheels turn the car about its rear axle.
        private void Drive(List<WheelCollider> wheels, float dt)
        {
            Vector3 forward = transform.forward;
            float speed = Vector3.Dot(velocity, forward);
            velocity = new Vector3(forward.x, 0f, forward.z).normalized * speed;
            List<WheelCollider> steered = wheels.Where(w => w.steerAngle != 0f).ToList();
            float front = wheels.Max(w => w.center.z);
            float rear = wheels.Min(w => w.center.z);
            float yawRate = 0f;
            if (steered.Count > 0 && front > rear)
            {
                float steer = steered.Average(w => w.steerAngle) * Mathf.Deg2Rad;
                yawRate = speed * (float)System.Math.Tan(steer) / (front - rear);
            }
            angularVelocity = new Vector3(0f, yawRate, 0f);
        }
    }
}
