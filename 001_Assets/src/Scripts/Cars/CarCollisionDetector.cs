/*
 * Relays car collisions to CollisionOccurredEvent subscribers. Car-to-car hits arrive through
 * NotifyCollisionOccurred, while physics collisions are reported as car-to-world only when the
 * other object's name is listed in m_worldCollisionNames. The component registers with
 * CarCollisionEngine on enable, unregisters on disable and pushes layer changes to it.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarCollisionDetector : MonoBehaviour 
{
    public delegate void CollisionOccurredHandler(Vector3 collisionVelocity, CollisionType collisionType);
    public event CollisionOccurredHandler CollisionOccurredEvent;

    public CarCollisionEngine.ECollisionLayer CollisionLayer
    {
        get
        {
            return m_collisionLayer;
        }
        set
        {
            // The engine is only told about a layer that actually changed.
            if (m_collisionLayer != value)
            {
                m_collisionLayer = value;
                CarCollisionEngine.Instance.SetLayer( this, m_collisionLayer );
            }
        }
    }

    /// <summary>
    /// Matches the spelling of the SetColisionLayerMessage method, so Unity's SendMessage can set
    /// the layer by name.
    /// </summary>
    public const string c_setCollisionLayerMessage = "SetColisionLayerMessage";


	[SerializeField] List<string> m_worldCollisionNames;
    [SerializeField] CarCollisionEngine.ECollisionLayer m_collisionLayer = CarCollisionEngine.ECollisionLayer.ePlayer;
	
	public void NotifyCollisionOccurred( Vector3 relativeVelocity)
	{
		if( null != CollisionOccurredEvent )
		{
			CollisionOccurredEvent.Invoke( relativeVelocity, CollisionType.CarToCar );
		}
	}
	
	void OnEnable()
	{
		CarCollisionEngine.Instance.RegisterCar( this, m_collisionLayer);
	}
	
	void OnDisable()
	{
        // Checked first because the engine may already be gone by the time this component
        // disables.
        if (CarCollisionEngine.EngineExists)
        {
            CarCollisionEngine.Instance.UnregisterCar(this);
        }
	}

	void OnCollisionEnter(Collision c)
    {
        // Matching uses the exact GameObject name; other contacts raise nothing.
        if (CollisionOccurredEvent != null && m_worldCollisionNames.Contains(c.gameObject.name))
        {
            CollisionOccurredEvent.Invoke(c.relativeVelocity, CollisionType.CarToWorld);
        }
    }
	
    void SetColisionLayerMessage( CarCollisionEngine.ECollisionLayer newLayer )
    {
        CollisionLayer = newLayer;
    }
}
