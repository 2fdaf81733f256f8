/*
 * Stores one set of car handling Data as a project asset that can be edited in the Unity
 * inspector.
 */
using UnityEngine;

public class CarPhysicsPropertiesAsset : ScriptableObject
{
    [SerializeField]
    private CarPhysicsProperties.Data m_physicsData = new CarPhysicsProperties.Data();
    public CarPhysicsProperties.Data PhysicsData
    {
        get { return m_physicsData; }
        set { m_physicsData = value; }
    }
}
