/*
 * Limits engine audio to the nearest remote cars. Once the race state has passed Loading, it
 * gathers each non-local user's car that has an EngineAudioGenerator, skipping the ghost being
 * followed. Each LateUpdate then measures squared distances to this object and keeps up to
 * m_numAudibleCars nearest cars inside the cutoff. Only those cars' generators stay enabled;
 * toggling the generator component starts and stops its sound through that component's OnEnable
 * and OnDisable.
 */
using System.Collections.Generic;
using UnityEngine;

public class SurroundingAudioController : MonoBehaviour
{
    /// <summary>
    /// Size of the fixed slot array of cars allowed to sound at once; it is read only in Start.
    /// </summary>
    [SerializeField] private int m_numAudibleCars = 3;
    [SerializeField] private float m_distanceCutoff = 50;

    private RemoteCar[] m_audibleCars;
    private List<RemoteCar> m_allCars = new List<RemoteCar>();
    /// <summary>
    /// Compared against sqrMagnitude so no square root is needed; a cutoff of 50 gives 2500.
    /// </summary>
    private float m_distanceCutoffSquared;
    private Transform m_transform;
    private bool m_initialised = false;

    void Start()
    {
        m_audibleCars = new RemoteCar[m_numAudibleCars];
        m_distanceCutoffSquared = m_distanceCutoff*m_distanceCutoff;
        m_transform = transform;
        TryInitialise();
    }

    private bool TryInitialise()
    {
        // The body runs at most once. Until the race state passes Loading this keeps returning
        // false, so LateUpdate does nothing.
        if(!m_initialised && GameSession.RaceState.State > Master.Operations.ERaceStates.Loading)
        {
            GhostRaceLogic ghostRaceLogic = FindObjectOfType(typeof(GhostRaceLogic)) as GhostRaceLogic;

            foreach(IUserState user in GameSession.Users)
            {
                if(!user.IsLocalUser && user.CarPointer != null)
                {
                    // Don't cache ghost you're following, as they should always play the full sound.
                    if(ghostRaceLogic.GhostToFollow == user.ActorNumber)
                    {
                        continue;
                    }

                    // Includes inactive children. Only the first generator found is controlled,
                    // and cars without one are never tracked.
                    EngineAudioGenerator[] engineAudioGenerators = user.CarPointer.GetComponentsInChildren<EngineAudioGenerator>(true);
                    if(engineAudioGenerators.Length > 0)
                    {
                        m_allCars.Add(new RemoteCar()
                        {
                            Car = user.CarPointer,
                            Transform = user.CarPointer.transform,
                            Engine = engineAudioGenerators[0]
                        });
                    }
                }
            }
            m_initialised = true;
        }
        return m_initialised;
    }

    void LateUpdate()
    {
        if(!TryInitialise())
        {
            return;
        }
    
        // Index of the slot the next candidate competes for: the first empty slot, otherwise the
        // slot holding the furthest car.
        int numClosePeople = 0;
	    for (int i = 0; i < m_audibleCars.Length; i++)
	    {
            m_audibleCars[i] = null;
	    }
	
	    for (int i = 0; i < m_allCars.Count; i++)
	    {
            Vector3 diff = m_allCars[i].Transform.position - m_transform.position;
            m_allCars[i].DistanceSquared = diff.sqrMagnitude;

            if(m_allCars[i].DistanceSquared < m_distanceCutoffSquared)
            {
                // A candidate takes the slot if it is empty or holds a farther car, and then the
                // furthest slot is found again. Example with three slots and squared distances
                // 100, 400, 25, 49: the first three fill slots 0 to 2, leaving slot 1 (400) as the
                // furthest. The 49 car replaces it, and slot 0 (100) becomes the next to beat.
                if(m_audibleCars[numClosePeople] == null || m_audibleCars[numClosePeople].DistanceSquared > m_allCars[i].DistanceSquared)
                {
                    m_audibleCars[numClosePeople] = m_allCars[i];
                    numClosePeople = GetFurthestCar(m_audibleCars);
                }
            }

            // Cleared for every car, so a car displaced from a slot later in this loop ends up not
            // close; only the final slot occupants are set true below.
            m_allCars[i].IsClose = false;
	    }

        for (int i = 0; i < m_audibleCars.Length; i++)
        {
            if(m_audibleCars[i] != null)
            {
                m_audibleCars[i].IsClose = true;
            }
        }


	    for (int i = 0; i < m_allCars.Count; i++)
	    {
            // Enabled is written only when it differs, so the generators' OnEnable and OnDisable
            // run only on real transitions.
            if(m_allCars[i].Engine.enabled && !m_allCars[i].IsClose)
            {
                m_allCars[i].Engine.enabled = false;
            }
            else if(!m_allCars[i].Engine.enabled && m_allCars[i].IsClose)
            {
                m_allCars[i].Engine.enabled = true;
            }
	    }
    }

    /// <summary>
    /// Returns the first empty slot if there is one, otherwise the index with the largest
    /// DistanceSquared. This makes all slots fill before any replacement happens.
    /// </summary>
    int GetFurthestCar(RemoteCar[] audibleCars)
    {
        int furthestCar = 0;

        for (int i = 0; i < audibleCars.Length; i++)
        {
            if(audibleCars[i] == null)
            {
                return i;
            }
            else if(audibleCars[i].DistanceSquared > audibleCars[furthestCar].DistanceSquared)
            {
                furthestCar = i;
            }
        }
        return furthestCar;
    }

    /// <summary>
    /// Per-car record. DistanceSquared is rewritten each frame, and IsClose is rebuilt each frame
    /// before the enable pass.
    /// </summary>
    class RemoteCar
    {
        public GameObject  Car;
        public Transform   Transform;
        public EngineAudioGenerator Engine;
        public float       DistanceSquared;
        public bool        IsClose;
    }
}
