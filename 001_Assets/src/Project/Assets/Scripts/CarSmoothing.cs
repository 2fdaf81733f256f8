using UnityEngine;

/// <summary>
/// Drives the child CarModel's transform between the last two physics states so the car moves
/// smoothly at frame rate.
/// </summary>
public class CarSmoothing : MonoBehaviour
{
    int m_fixedCount;
    float m_physicsTime;
    float m_startTime;
    public class SnapShot
    {
        public float TimeStamp { get; set; }
        public Vector3 Position { get; set; }
        public Quaternion Rotation { get; set; }
    }

    /// <summary>
    /// Two-slot buffer: m_index marks the slot the next physics step writes; the other slot holds
    /// the older state.
    /// </summary>
    SnapShot[] m_last2 = new SnapShot[2];
    int m_index;
    CarModel m_carModel;



    void ResetSmoothing()
    {
        m_fixedCount = 0;
        m_physicsTime = 0f;
        m_startTime = Time.time;
        m_index = 0;
    }

	private void Start()
    {
        m_carModel = this.GetComponentInChildren<CarModel>();

        DebugUtils.Assert(m_carModel != null, "Error: CarSmoothing couldn't find CarModel");

        m_last2[0] = new SnapShot();
        m_last2[1] = new SnapShot();
        ResetSmoothing();
    }
    
	void FixedUpdate()
    {
        if (m_fixedCount == 0)
        {
            // First fixedupdate of the scence
            ResetSmoothing();
        }

        // Update our current state from the rigidbody
        m_last2[m_index].TimeStamp = m_physicsTime;
        m_last2[m_index].Position = this.rigidbody.position;
        m_last2[m_index].Rotation = this.rigidbody.rotation;
        // XOR flips the slot between 0 and 1.
        m_index ^= 1; // Swap index
        m_fixedCount++;
        // Derived from the step count rather than summed each step, so rounding error does not
        // build up.
        m_physicsTime = m_fixedCount * Time.fixedDeltaTime;
    }
    
	// Update is called once per frame
	void Update()
    {
        // Update our current state from the rigidbody (As it may have been changed by a collision)
        m_last2[m_index].TimeStamp = m_physicsTime;
        m_last2[m_index].Position = this.rigidbody.position;
        m_last2[m_index].Rotation = this.rigidbody.rotation;

        // Measured from the last reset so it shares an origin with m_physicsTime.
        float time = Time.time - m_startTime;

        // Interpolate between the snapshots
        int index1 = m_index ^ 1;
        int index2 = m_index;

        // Fraction of a fixed step elapsed since the older snapshot
        float delayTime = ((time - m_last2[index1].TimeStamp) / Time.fixedDeltaTime);

        Vector3 pos       = MathUtils.Lerp(m_last2[index1].Position, m_last2[index2].Position, delayTime);
        Quaternion rot    = Quaternion.Slerp(m_last2[index1].Rotation, m_last2[index2].Rotation, delayTime);

        if (m_carModel)
        {
            // Apply it to our current transform 
            m_carModel.transform.position = pos;
            m_carModel.transform.rotation = rot;
        }
    }

    void OnDisable()
    {
        if (m_carModel != null)
        {
            // Reset the smoothed transform
            m_carModel.transform.localPosition = Vector3.zero;
            m_carModel.transform.localRotation = Quaternion.identity;
        }
    }

    void OnEnable()
    {
        ResetSmoothing();
    }
}
