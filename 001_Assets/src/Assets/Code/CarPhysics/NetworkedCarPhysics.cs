/*
 * Supplies RPM, gear, acceleration and speed for a networked car without simulating it.
 * GivePackage appends timestamped packets to a buffer of at most ten. Each Update picks the newest
 * packet or interpolates between the two that bracket the current network timestamp. The scan
 * assumes packets are appended in ascending Time order, since it walks from the oldest and stops
 * at the first one in the future. AdjustSteering and ResetSteering only pose the four wheel
 * objects and do not touch the packet data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NetworkedCarPhysics : MonoBehaviour, ICarMetrics {

    /// <summary>
    /// One buffered sample. Time is in the same integer units as NetworkHandler.Timestamp.
    /// </summary>
    private class NetworkedCarPhysicsPacket {

        public float RPM { get; set; }

        public int Gear { get; set; }

        public float Acceleration { get; set; }

        public float Speed { get; set; }

        public int Time { get; set; }
    }

    #region Members and Constants

    // Wheels
    private GameObject m_frontLeftWheel = null;
    private GameObject m_frontRightWheel = null;
    private GameObject m_backLeftWheel = null;
    private GameObject m_backRightWheel = null;

    // Useful for car adjustments
    private float m_wheelSteerRot;
    private float m_wheelSpinRot;

    // The queue of packets
    LinkedList<NetworkedCarPhysicsPacket> m_lastTenPackets = new LinkedList<NetworkedCarPhysicsPacket>();

    // Current snapshot-ted info
    NetworkedCarPhysicsPacket m_currentData = new NetworkedCarPhysicsPacket();

    /// <summary>
    /// A direction fully to the car's side gives a target steer angle of 90 * 3 = 270 degrees.
    /// </summary>
    [SerializeField] private float m_steerMultiplier = 3.0f;

    /// <summary>
    /// Degrees per second that the displayed steer angle may move toward its target.
    /// </summary>
    [SerializeField] private float m_steerSpeed = 100.0f;

    /// <summary>
    /// Converts linear speed into wheel spin in AdjustSteering.
    /// </summary>
    [SerializeField] private float m_wheelRadius = 0.30f;

    #endregion

    #region Properties

    public GameObject FrontLeftWheel {
        set { m_frontLeftWheel = value; }
        get { return m_frontLeftWheel; }
    }

    public GameObject FrontRightWheel {
        set { m_frontRightWheel = value; }
        get { return m_frontRightWheel; }
    }

    public GameObject BackLeftWheel {
        set { m_backLeftWheel = value; }
        get { return m_backLeftWheel; }
    }

    public GameObject BackRightWheel {
        set { m_backRightWheel = value; }
        get { return m_backRightWheel; }
    }

    public float RPM {
        get { return m_currentData.RPM; }
    }

    public int Gear {
        get { return m_currentData.Gear; }
    }

    public float Acceleration {
        get { return m_currentData.Acceleration; }
    }

    public float Speed {
        get { return m_currentData.Speed; }
    }

    #endregion

    #region Unity Methods

    public void Update() {

        if (!GameSession.IsValid) {
            return;
        }

        // All packet times are compared against this one network clock reading taken for the
        // frame.
        int currentTime = GameSession.NetworkHandler.Timestamp;

        NetworkedCarPhysicsPacket oldPacket = null;
        NetworkedCarPhysicsPacket newPacket = null;
        // After the walk, newPacket is the first packet later than now, or the last packet if none
        // is later, and oldPacket is the packet before it.
        LinkedListNode<NetworkedCarPhysicsPacket> node = m_lastTenPackets.First;
        while (node != null) {
            oldPacket = newPacket;
            newPacket = node.Value;

            if (newPacket.Time > currentTime) {
                break;
            }
            else {
                node = node.Next;
            }
        }

        // There is not any packet in the queue that match this packet
        if (oldPacket == null) {
            // This also covers a buffer with a single packet and a buffer whose first packet is
            // already in the future.
            return;
        }

        // When the packet is exactly when we want
        if (newPacket.Time < currentTime && newPacket.Time > oldPacket.Time) {
            // Reached only when every buffered packet is older than now. The newest values are
            // then held rather than extrapolated; for example, with packets at 100 and 200 and now
            // at 250, packet 200 is used.
            m_currentData.RPM = newPacket.RPM;
            m_currentData.Gear = newPacket.Gear;
            m_currentData.Acceleration = newPacket.Acceleration;
            m_currentData.Speed = newPacket.Speed;
            m_currentData.Time = newPacket.Time;
        }
        else if (oldPacket.Time != newPacket.Time) { // Lerping needed between the two packets            
            // For example, old time 100, new time 200 and now 150 give percent 0.5. Packets with
            // equal times skip this branch and leave the data unchanged.
            int totalTime = newPacket.Time - oldPacket.Time;
            int currentTimeSlice = currentTime - oldPacket.Time;

            float percent = (float)currentTimeSlice / totalTime;
            m_currentData.RPM = Mathf.Lerp(oldPacket.RPM, newPacket.RPM, percent);
            // Gear is discrete, so it takes the newer packet's value instead of being
            // interpolated.
            m_currentData.Gear = newPacket.Gear;
            m_currentData.Acceleration = Mathf.Lerp(oldPacket.Acceleration, newPacket.Acceleration, percent);
            m_currentData.Speed = Mathf.Lerp(oldPacket.Speed, newPacket.Speed, percent);
            m_currentData.Time = currentTime;
        }        
    }

    #endregion

    public void GivePackage(float rpm, int gear, float accel, float speed, int time) {

        // The buffer length stays at ten or fewer, because a node is removed whenever one is
        // reused.
        LinkedListNode<NetworkedCarPhysicsPacket> node = null;

        // If we have at least 10 packets
        if (m_lastTenPackets.Count >= 10) {
            node = m_lastTenPackets.First;
            m_lastTenPackets.RemoveFirst();
        }
        else {
            NetworkedCarPhysicsPacket s = new NetworkedCarPhysicsPacket();
            node = new LinkedListNode<NetworkedCarPhysicsPacket>(s);
        }

        NetworkedCarPhysicsPacket packet = node.Value;
        packet.RPM = rpm;
        packet.Gear = gear;
        packet.Acceleration = accel;
        packet.Speed = speed;
        packet.Time = time;

        // The packet is always appended at the end whatever its time, so ordering depends on the
        // caller.
        m_lastTenPackets.AddLast(node);
    }

    /// <summary>
    /// Does nothing unless all four wheel objects are assigned.
    /// </summary>
    public void AdjustSteering(Quaternion rot, Vector3 dir, float speed) {

        if (m_frontLeftWheel != null && m_frontRightWheel != null &&
            m_backLeftWheel != null && m_backRightWheel != null) {

            Vector3 carDir = rot * Vector3.forward;
            Vector3 carSide = rot * Vector3.right;

            // The direction is normalized before its height is zeroed, so on slopes the flattened
            // vector is shorter than 1 and gives a smaller steer value.
            dir.Normalize();

            carSide.y = 0.0f;
            dir.y = 0.0f;

            float dotCarSide = Vector3.Dot(carSide, dir);
            // The dot product is the sideways share of the direction. For example, 0.1 * 270 gives
            // a 27 degree target.
            float destSteerRot = dotCarSide * (90.0f * m_steerMultiplier);

            // Projecting onto the car's forward axis makes movement opposite to the car's facing
            // spin the wheels backward.
            speed *= Vector3.Dot(carDir, dir);

            // For example, speed 3, radius 0.3 and deltaTime 0.02 give 10 * 360 * 0.02 = 72
            // degrees this frame.
            m_wheelSpinRot += (speed / m_wheelRadius) * 360 * Time.deltaTime;

            // Only angles above 360 are wrapped.
            if (m_wheelSpinRot > 360.0f) {
                m_wheelSpinRot -= 360.0f;
            }

            m_wheelSteerRot = Mathf.MoveTowards(m_wheelSteerRot, destSteerRot, m_steerSpeed * Time.deltaTime );

            // Front wheels take both spin and steer yaw; rear wheels only spin.
            Quaternion frontRot = Quaternion.Euler(m_wheelSpinRot, m_wheelSteerRot, 0.0f);
            Quaternion backRot = Quaternion.Euler(m_wheelSpinRot, 0.0f, 0.0f);
            m_frontLeftWheel.transform.localRotation = frontRot;
            m_frontRightWheel.transform.localRotation = frontRot;
            m_backLeftWheel.transform.localRotation = backRot;
            m_backRightWheel.transform.localRotation = backRot;
        }
    }

    /// <summary>
    /// Returns all four wheels to their rest pose, with the same all-wheels-assigned condition as
    /// AdjustSteering.
    /// </summary>
    public void ResetSteering() {

        if (m_frontLeftWheel != null && m_frontRightWheel != null &&
            m_backLeftWheel != null && m_backRightWheel != null) {

            m_frontLeftWheel.transform.localRotation = Quaternion.identity;
            m_frontRightWheel.transform.localRotation = Quaternion.identity;
            m_backLeftWheel.transform.localRotation = Quaternion.identity;
            m_backRightWheel.transform.localRotation = Quaternion.identity;
        }
    }
}
