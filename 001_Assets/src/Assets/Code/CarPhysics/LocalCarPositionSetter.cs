/*
 * Teleports the car to a normalized lap position from 0 to 1, either absolute or relative to its
 * current CarLap progress. It sets every CarLapSplineProgressor in the scene to that position,
 * faces the car along the track centre line, then resets the rigidbody and the car physics. Start
 * must run first because it fills the progressor array.
 */
using UnityEngine;

public class LocalCarPositionSetter : MonoBehaviour {

    [SerializeField]
    private CarLap m_lapMonitor;
    [SerializeField]
    private CarPhysicsNew m_carPhysics;

    CarLapSplineProgressor[] m_splineProgressors;

	void Start () 
    {
        m_splineProgressors = FindObjectsOfType(typeof(CarLapSplineProgressor)) as CarLapSplineProgressor[];
	}

    public void MoveToForward(float normalizedOffset)
    {
        // The modulo wraps past the finish line. For example, progress 0.95 plus offset 0.1 gives
        // 1.05 % 1 = 0.05.
        float value = (m_lapMonitor.NormalizedDistanceProgress + normalizedOffset) % 1.0f;
        MoveTo(value);
    }

    public void MoveToBack(float normalizedOffset)
    {
        // Adding 1 first keeps the value positive, because C# % keeps the sign of a negative
        // operand. For example, progress 0.05 minus offset 0.1 gives 0.95.
        float value = (1.0f + m_lapMonitor.NormalizedDistanceProgress - normalizedOffset) % 1.0f;
        MoveTo(value);
    }

	public void MoveTo(float normalizedPosition)
    {
        foreach (CarLapSplineProgressor p in m_splineProgressors)
        {
            p.SetNormalizedPosition(normalizedPosition);
        }

        Vector3 newPos =  m_lapMonitor.ResetCarToNormalizedPosition(normalizedPosition);
        // A point a tiny step further along the line gives the facing direction. It also wraps at
        // 1, so a car placed at the very end still faces into the next lap.
        float pointInFront = (normalizedPosition + 0.0001f) % 1.0f;
        Quaternion newRot = Quaternion.LookRotation(m_lapMonitor.CenterLine.GetPointByNormalizedDistance(pointInFront) - newPos, Vector3.up);

        MoveCarToPosition(newPos, newRot);
    }

    public void MoveCarToPosition(Vector3 position, Quaternion rotation)
    {
        rigidbody.MovePosition(position);
        rigidbody.MoveRotation(rotation);
        m_carPhysics.Reset(position, rotation, true);
    }
}
