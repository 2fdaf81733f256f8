/*
 * Resolves car-to-car contacts each physics step, using spheres instead of the cars' own
 * colliders. FixedUpdate first records each registered car's position and velocity: local cars
 * read them from the rigidbody, remote cars from ghost playback data. It then tests each pair of
 * cars against a wide sphere, and on overlap against three smaller spheres spaced along each car's
 * forward axis. Hits are stored as pooled CollisionInstance objects, turned into a velocity change
 * and a push-out distance, and applied to local rigidbodies at the end of the step. Update copies
 * thresholds from the race state, and the lists and lookup are changed through RegisterCar and
 * UnregisterCar.
 */
using MicroF1.Utilities;
using UnityEngine;
using System.Collections.Generic;
public class CarCollisionEngine : MonoBehaviour
{
    /// <summary>
    /// Added to the overlap depth to give the length of the track raycast that can block a
    /// push-out.
    /// </summary>
    private const float c_halfCarLength = 2.5f;
    private const float c_sideswipeDetectionLowerBound = 0f;
    /// <summary>
    /// Update divides the race state's speed-difference value by this factor, so 83.9 becomes about
    /// 37.5.
    /// </summary>
    private const float c_metersPerSecondToMPerHour = 2.2369f;
	
	/// <summary>
	/// Each value is a bit index into CollidingCar.CollisionLayers, and eMAX is the count used to
	/// size the filter array.
	/// </summary>
	public enum ECollisionLayer
	{
		ePlayer,
		eNoCollide,
		eAI,
		eMAX
	}

    /// <summary>
    /// Single-bit mask built in Awake; a raycast hit on this layer cancels the position push-out.
    /// </summary>
    private int m_trackLayerMask;

    private static CarCollisionEngine s_collisionEngineInstance = null;
    public static CarCollisionEngine Instance
    {
        // Creates the engine's GameObject on first access, so reading Instance never returns null;
        // EngineExists checks without creating one.
        get { InitialiseInstance(); return s_collisionEngineInstance; }
    }

    public float Restitution
    {
        get { return m_restitution; }
        set { m_restitution = value; }
    }

    private float m_restitution;

    /// <summary>
    /// Used both as the overlap threshold in CheckInnerSpheres (two radii) and as the depth
    /// baseline when pushing cars apart.
    /// </summary>
    public float InnerRadius
    {
        get { return m_innerSphereRadius; }
        set { m_innerSphereRadius = value; }
    }

    public bool ResolvePositions
    {
        get { return m_enablePositionResolution; }
        set { m_enablePositionResolution = value; }
    }

    /// <summary>
    /// Broad-phase size: two cars are tested further only when their centres are closer than twice
    /// this value, 5 by default.
    /// </summary>
    public float OuterRadius
    {
        get { return m_outerSphereRadius; }
        set { m_outerSphereRadius = value; }
    }

    public bool InfluenceNetworkCars
    {
        get { return m_influenceNetworkCars; }
        set { m_influenceNetworkCars = value; }
    }

    /// <summary>
    /// Held in the same units as velocity magnitudes once Update has converted it, and compared
    /// against by GetSpeedDifferenceAboveThreshold.
    /// </summary>
    private float MaxSpeedDifferenceForCollisions
    {
        get { return m_maxSpeedDifferenceForCollisions; }
        set { m_maxSpeedDifferenceForCollisions = value; }
    }

    /// <summary>
    /// Cosine of an angle; CheckSideswipe needs the dot product of the two headings to be below
    /// this value.
    /// </summary>
    public float SideswipeUB { get; set; }

    public static bool EngineExists
    {
        get { return (s_collisionEngineInstance != null); }
    }

    private static void InitialiseInstance()
    {
        if (s_collisionEngineInstance == null)
        {
            GameObject launcher = new GameObject("Collision Engine", typeof(CarCollisionEngine));
            s_collisionEngineInstance = launcher.GetComponent<CarCollisionEngine>();
            
            // Store the cos of the default threshold angle as the sideswipe upper bound.
            s_collisionEngineInstance.SideswipeUB = 0.966f;
        }
    }

    /// <summary>
    /// Serves two roles: short-lived entries in CollidingCar.Collisions, freed at the end of each
    /// FixedUpdate, and long-lived entries in InnerCollisions that last while two cars keep
    /// touching.
    /// </summary>
    private class CollisionInstance
    {
        public CollisionInstance()
        {
        }

        public CarCollisionDetector FirstBody { get; set; }
        public CarCollisionDetector SecondBody { get; set; }
        public bool CollidedThisFrame { get; set; }

        /// <summary>
        /// Only set for inner-sphere contacts; for outer-only overlaps it keeps whatever a previous
        /// use of the pooled object left in it.
        /// </summary>
        public Contact Contact { get; set; }
    }

    // Keep track of a list of cars for ICP
    private class CollidingCar
    {
        // Accelerator - so that we're not having to dig through rigidbodies all the time
        public CarCollisionDetector Detector { get; set; }
        public Rigidbody RigidBody { get; set; }
        public CarLap CarLap { get; set; }
        public GhostPlaybackContext GhostData { get; set; }
        public bool IsLocal { get; set; }
        public int CollisionLayers { get; set; }

        private List<CollisionInstance> m_collisions = new List<CollisionInstance>(10);
        private List<CollisionInstance> m_innerCollisionInstances = new List<CollisionInstance>(10);

        /// <summary>
        /// The Before values are taken at the start of FixedUpdate; the After values are changed by
        /// the collision response and then applied to local rigidbodies.
        /// </summary>
        public Vector3 PositionBefore { get; set; }
        public Vector3 PositionAfter { get; set; }
        /// <summary>
        /// Set to -1 for a local car that has no CarLap.
        /// </summary>
        public float NormalisedPosition { get; set; }

        public Vector3 VelocityBefore { get; set; }
        public Vector3 VelocityAfter { get; set; }

        /// <summary>
        /// Holds an entry for every overlap found this step, inner or outer only; it is emptied at
        /// the end of FixedUpdate.
        /// </summary>
        public List<CollisionInstance> Collisions
        {
            get { return m_collisions; }
        }

        /// <summary>
        /// Kept across steps, with at most one entry per partner, so the first contact can be told
        /// apart from ongoing contact.
        /// </summary>
        public List<CollisionInstance> InnerCollisions
        {
            get { return m_innerCollisionInstances; }
        }

        public bool CollisionForcesApplied { get; set; }

        /// <summary>
        /// Points from this car toward the partner of the last inner collision processed; it is
        /// only used for gizmo drawing.
        /// </summary>
        public Vector3 LatestCollisionVector { get; set; }

        public float ForceMultiplier { get; set; }
    };

    // technically a contact if the spheres overlap
    private struct Contact
    {
        /// <summary>
        /// Sphere1 is always a sphere of the car that owns the record, and each index points into
        /// m_innerSphereZOffsets.
        /// </summary>
        public Vector3 Sphere1Center;
        public Vector3 Sphere2Center;

        public int Sphere1Index;
        public int Sphere2Index;

        /// <summary>
        /// Swaps the two sides so that the partner car's record also lists its own sphere first.
        /// </summary>
        public Contact Reverse()
        {
            return new Contact
            {
                Sphere1Center = Sphere2Center,
                Sphere2Center = Sphere1Center,
                Sphere1Index = Sphere2Index,
                Sphere2Index = Sphere1Index
            };
        }
    }

    /// <summary>
    /// Keeps one bitmask per layer, where bit k set in m_collisionFilter[j] means layer j collides
    /// with layer k.
    /// </summary>
    private class CollisionFilter
    {
        int[] m_collisionFilter = new int[(int)ECollisionLayer.eMAX];

        public CollisionFilter()
        {
            SetCollision(ECollisionLayer.ePlayer, ECollisionLayer.ePlayer, true);
            SetCollision(ECollisionLayer.ePlayer, ECollisionLayer.eAI, true);
            // eNoCollide is never enabled here, so its row stays zero and no other row sets its
            // bit, which means such cars never pass Test.
            SetCollision(ECollisionLayer.eAI, ECollisionLayer.eAI, false);
        }

        /// <summary>
        /// Updates both rows so the relation stays symmetric.
        /// </summary>
        public void SetCollision(ECollisionLayer layer1, ECollisionLayer layer2, bool enabled)
        {
            if (enabled)
            {
                m_collisionFilter[(int)layer1] |= (1 << (int)layer2);
                m_collisionFilter[(int)layer2] |= (1 << (int)layer1);
            }
            else
            {
                m_collisionFilter[(int)layer1] &= ~(1 << (int)layer2);
                m_collisionFilter[(int)layer2] &= ~(1 << (int)layer1);
            }
        }

        /// <summary>
        /// Player (bit 0) against AI (bit 2): row 0 is 0b101 and 0b101 &amp; 0b100 is not zero, so
        /// the pair passes. AI against AI: row 2 is 0b001 and 0b001 &amp; 0b100 is zero, so the
        /// pair fails.
        /// </summary>
        public bool Test(CollidingCar car1, CarCollisionEngine.CollidingCar car2)
        {
            for (int layer = 0; layer < (int) ECollisionLayer.eMAX; layer++)
            {
                if ((car1.CollisionLayers & (1 << layer)) != 0)
                {
                    if ((m_collisionFilter[layer] & car2.CollisionLayers) != 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

    }

    /// <summary>
    /// Items are taken with GetFreeItem and handed back with FlagFreeItem; each CollisionInstance
    /// must be flagged free exactly once when it leaves its list.
    /// </summary>
    private Pool<CollisionInstance> m_collisionPool = new Pool<CollisionInstance>(() => { return new CollisionInstance(); }, 48, true);
    private Pool<CollidingCar> m_collidingCarPool = new Pool<CollidingCar>(() => { return new CollidingCar(); }, 26, true);

    /// <summary>
    /// Must hold the same cars as m_collidingCars; FixedUpdate looks up partners through it by
    /// detector.
    /// </summary>
    private Dictionary<CarCollisionDetector, CollidingCar> m_collidingCarLookup = new Dictionary<CarCollisionDetector, CollidingCar>(26);
    private List<CollidingCar> m_collidingCars = new List<CollidingCar>();

    //Inner sphere is of the radius of the car when it is standing vertically, 
    // so if sphere collide when checking inner collisions, we now need to check for BOUNDING COLLISIONS against other cars
    private float m_innerSphereRadius = 0.85f;
    private float m_outerSphereRadius = 2.5f;

    private bool m_enablePositionResolution = true;
    private bool m_influenceNetworkCars = true;

    private float m_maxSpeedDifferenceForCollisions = 37f;
    private float m_positionResolutionHardness = 0.5f;

    // naively choosing to sacrifice accuracy for performance
    // 3 inner spheres will generally give us a close result to how computationally expensive 
    // capsule<->capsule is
    // 
    // initialisation order is important
    private float[] m_innerSphereZOffsets = new float[] { -1.6f, 0f, 1.6f };
    /// <summary>
    /// Set to false by Update when the configured angle lies outside [0, 90); while false,
    /// CheckSideswipe returns false.
    /// </summary>
    private bool m_upperboundValid = true;

    private CollisionFilter m_collisionFilter = new CollisionFilter();

    private void Awake()
    {
        // Frees every inner collision that was not refreshed this step and tells RemoveAll to drop
        // it. It is built here, once, so it exists before the first FixedUpdate.
        m_clearInactiveInstancePredicate = delegate(CollisionInstance c)
        {
            if (!c.CollidedThisFrame) { m_collisionPool.FlagFreeItem(c); }
            return !c.CollidedThisFrame;
        };

        LayerMask trackLayer = LayerMask.NameToLayer("Track");
        // Turns the layer index into the one-bit mask that Physics.Raycast expects.
        m_trackLayerMask = 1 << trackLayer.value;
    }

    /// <summary>
    /// A detector must be registered only once: Dictionary.Add throws on a duplicate key, after the
    /// car has already been added to the list.
    /// </summary>
    public void RegisterCar(CarCollisionDetector detector,
                            ECollisionLayer layer)
    {
        CollidingCar newCar = m_collidingCarPool.GetFreeItem();
        newCar.Detector = detector;
        newCar.RigidBody = detector.rigidbody;
        newCar.CarLap = detector.GetComponent<CarLap>();
        newCar.GhostData = detector.GetComponent<GhostPlaybackContext>();
        // A car counts as local only when it has a CarPhysicsNew component, and only local cars
        // receive forces.
        newCar.IsLocal = (detector.GetComponent<CarPhysicsNew>() != null);
        // Replaces any earlier layer bits rather than adding to them.
        newCar.CollisionLayers = 1 << (int) layer;

        m_collidingCars.Add(newCar);
        m_collidingCarLookup.Add(detector, newCar);
    }

	/// <summary>
	/// Does nothing when the detector is not registered.
	/// </summary>
	public void SetLayer(CarCollisionDetector ccd, ECollisionLayer newLayer)
	{
		CollidingCar ccdInternal;
		if(m_collidingCarLookup.TryGetValue(ccd, out ccdInternal))
		{
            ccdInternal.CollisionLayers = 1 << (int)newLayer;
		}
	}

    /// <summary>
    /// Unregistering an unknown detector does nothing.
    /// </summary>
    public void UnregisterCar(CarCollisionDetector detector)
    {
        if (m_collidingCarLookup.ContainsKey(detector))
        {
            CollidingCar ccd = m_collidingCarLookup[detector];
            m_collidingCars.Remove(ccd);
            m_collidingCarLookup.Remove(detector);

            // Returns the car and every instance it holds to their pools, so stale references are
            // not kept after removal.
            m_collidingCarPool.FlagFreeItem(ccd);

            foreach (CollisionInstance ci in ccd.Collisions) { m_collisionPool.FlagFreeItem(ci); }
            ccd.Collisions.Clear();

            foreach (CollisionInstance ci in ccd.InnerCollisions) { m_collisionPool.FlagFreeItem(ci); }
            ccd.InnerCollisions.Clear();
        }
    }

    private void AddCollision(CollidingCar first, CollidingCar second, bool inner, Contact contact)
    {
        // For a pair of remote cars only a notification is sent; neither car gets instances.
        if (!first.IsLocal && !second.IsLocal && inner)
        {
            first.Detector.NotifyCollisionOccurred(second.RigidBody.velocity - first.RigidBody.velocity);
        }

        // Instances are recorded only for local cars without ghost data, because only those cars
        // receive a response in FixedUpdate.
        if (first.IsLocal && first.GhostData == null)
        {
            AddCollisionInstanceForCar(first, second, inner, contact);
        }

        if (second.IsLocal && second.GhostData == null)
        {
            AddCollisionInstanceForCar(second, first, inner, contact.Reverse());
        }
    }

    private void AddCollisionInstanceForCar(CollidingCar first, CollidingCar second, bool inner, Contact contact)
    {
        // The per-step entry lets FixedUpdate skip cars that touched nothing this step.
        CollisionInstance newCollision = m_collisionPool.GetFreeItem();
        newCollision.FirstBody = first.Detector;
        newCollision.SecondBody = second.Detector;
        newCollision.CollidedThisFrame = true;
        first.Collisions.Add(newCollision);

        if (inner)
        {

            // Looks for an earlier inner contact with the same partner so the same touch is not
            // reported twice.
            CollisionInstance existingInnerCollision = first.InnerCollisions.Find(c => c.FirstBody == newCollision.FirstBody && c.SecondBody == newCollision.SecondBody);

            if (existingInnerCollision == null)
            {
                existingInnerCollision = m_collisionPool.GetFreeItem();
                existingInnerCollision.FirstBody = first.Detector;
                existingInnerCollision.SecondBody = second.Detector;
                first.InnerCollisions.Add(existingInnerCollision);
                // Sent only when the pair starts touching; later steps just refresh the existing
                // entry.
                first.Detector.NotifyCollisionOccurred(second.RigidBody.velocity - first.RigidBody.velocity);
            }

            
            // Refreshed every step so the response uses current sphere centres, and the flag keeps
            // the entry from being removed by ClearInactiveInnerCollisions.
            existingInnerCollision.Contact = contact;
            existingInnerCollision.CollidedThisFrame = true;
        }
    }

    public void Update()
    {
        // Only copies settings while the race state reports an update.
        if (GameSession.IsValid && GameSession.RaceState.HasUpdated) 
        {
            MaxSpeedDifferenceForCollisions = GameSession.RaceState.MaxSpeedDifferenceForCollisions / c_metersPerSecondToMPerHour;
            // A 15 degree setting gives a cosine of about 0.966, the same as the default set in
            // InitialiseInstance.
            SideswipeUB = Mathf.Cos(GameSession.RaceState.SidewipeDetectionUpperBound * Mathf.Deg2Rad);
            m_upperboundValid = GameSession.RaceState.SidewipeDetectionUpperBound >= 0 && GameSession.RaceState.SidewipeDetectionUpperBound < 90; 
            
        }
    }

    public void FixedUpdate()
    {
        for (int i = 0; i < m_collidingCars.Count; ++i)
        {
            CollidingCar cd = m_collidingCars[i];

            // PositionAfter and VelocityAfter start equal to the Before values, so a car with no
            // contact causes no impulse or move.
            cd.PositionBefore = cd.RigidBody.position;
            cd.PositionAfter = cd.PositionBefore;

            if (cd.IsLocal)
            {
                cd.NormalisedPosition = cd.CarLap != null ? cd.CarLap.NormalizedDistanceProgress : -1f;
                cd.VelocityBefore = cd.RigidBody.velocity;
            }
            else
            {
                // A non-local car must carry GhostPlaybackContext, because its data is read here
                // without a null check.
                cd.NormalisedPosition = cd.GhostData.ClientRacerData.NormalisedTrackPosition;
                cd.VelocityBefore = cd.GhostData.ClientRacerData.Velocity;
            }
            cd.VelocityAfter = cd.VelocityBefore;

            // Reset each step so gizmos and readers see only this step's response.
            cd.LatestCollisionVector = Vector3.zero;
            cd.CollisionForcesApplied = false;
            cd.ForceMultiplier = 0.0f;
        }

        // Order matters: flags are cleared, overlaps set them again, and entries still unflagged
        // are then freed.
        SetInnerCollisionsInactive();
        DetectOverlaps();
        ClearInactiveInnerCollisions();
        
        for (int i = 0; i < m_collidingCars.Count; ++i)
        {
            CollidingCar cd = m_collidingCars[i];
            // NOTE: for the time being, we are not applying forces to ghost cars
            if (cd.Collisions.Count == 0 || cd.GhostData != null)
            { continue; }

			// Cars with no contact this step and ghost cars are skipped, so remote cars never get
			// a response applied.
			CollisionInstance first = null;

			float firstDistSqr = float.MaxValue;
            for (int j = 0; j < cd.InnerCollisions.Count; ++j)
            {
                CollisionInstance currentInfo = cd.InnerCollisions[j];
                CollidingCar otherBody = m_collidingCarLookup[currentInfo.SecondBody];
                // Points from the partner's sphere to this car's sphere; y is zeroed so the choice
                // of nearest contact uses only horizontal distance.
                Vector3 contactNormal = (currentInfo.Contact.Sphere1Center - currentInfo.Contact.Sphere2Center);
                contactNormal.y = 0f;
				// Keeps the inner contact with the smallest horizontal gap for position
				// resolution.
				if(contactNormal.sqrMagnitude < firstDistSqr)
				{
					first = currentInfo;
					firstDistSqr = contactNormal.sqrMagnitude;
				}

                Vector3 relativeVelocity = cd.VelocityAfter;
                Vector3 otherRelativeVelocity = otherBody.VelocityAfter;

                // The first value is how fast this car moves toward the partner, and the second
                // how fast the partner moves toward this car.
                float relVelocityProjectionMag = (Vector3.Dot(relativeVelocity, -contactNormal));
                float otherRelProjectionMag = (Vector3.Dot(otherRelativeVelocity, (contactNormal)));

                // A change is applied when the partner is closing, or when the sum of the two
                // closing speeds is positive.
                bool applyForce = otherRelProjectionMag > 0 || ((relVelocityProjectionMag > -otherRelProjectionMag));

                // The new velocity is the average of the two velocities plus a restitution term.
                // With Restitution 0, this car at 10 and the partner at 0 both end at 5, a change
                // of -5; with Restitution 1 the change is -10. Full 3D velocities are used, not
                // only the part along the normal.
                Vector3 force = applyForce
                                ? ((relativeVelocity + otherRelativeVelocity + m_restitution * (otherRelativeVelocity - relativeVelocity)) / 2.0f) - cd.VelocityAfter
                                : Vector3.zero;
                // VelocityAfter changes in place, so several contacts add up, and a car handled
                // later in the list sees its partner's already-changed velocity.
                cd.VelocityAfter += force;
                cd.CollisionForcesApplied |= applyForce;
                cd.LatestCollisionVector = -contactNormal;
                cd.ForceMultiplier = 1.0f;
            }

			// Pushes the car out along the nearest contact only. Each remaining inner entry was
			// refreshed this step at a distance below two radii, so the overlap is positive.
			if(first != null)
			{
                Vector3 firstCCToOtherCC = (first.Contact.Sphere1Center - first.Contact.Sphere2Center);
                // With radius 0.85 and a centre distance of 1.2, the overlap is 1.7 - 1.2 = 0.5
                // and the push is 0.5 * 0.5 = 0.25 away from the partner.
                float overlap = (2.0f * m_innerSphereRadius) - (firstCCToOtherCC.magnitude);
                Vector3 invFirstCCNormal = firstCCToOtherCC.normalized;
                Vector3 racast = invFirstCCNormal * (c_halfCarLength + overlap);
                Vector3 raycastDir = cd.PositionBefore;
                raycastDir.y += 0.5f;//probably fine
                // The ray starts 0.5 above the car and points in the push direction; if it hits
                // the track within half a car length plus the overlap, the car stays put.
                if(!Physics.Raycast(raycastDir, invFirstCCNormal, racast.magnitude, m_trackLayerMask))
                {
                    cd.PositionAfter = cd.PositionBefore + (invFirstCCNormal * overlap * m_positionResolutionHardness);
                }
			}
           
        }

        for (int i = 0; i < m_collidingCars.Count; ++i)
        {
            CollidingCar cr = m_collidingCars[i];

            // Only local cars are changed; the velocities computed for remote cars are dropped.
            if (cr.VelocityAfter != cr.VelocityBefore && cr.IsLocal)
            {
                cr.RigidBody.AddForce(cr.VelocityAfter - cr.VelocityBefore, ForceMode.Impulse);
            }

            if (cr.IsLocal && m_enablePositionResolution)
            {
                // Position changes go through MovePosition only when resolution is enabled and the
                // car was actually pushed.
                if (cr.PositionAfter != cr.PositionBefore)
                {
                    cr.RigidBody.MovePosition(cr.PositionAfter);
                }
            }

            // End of all collisions
            for (int j = 0; j < cr.Collisions.Count; ++j)
            {
                CollisionInstance info = cr.Collisions[j];
                m_collisionPool.FlagFreeItem(info);
            }

            // Only the per-step list is emptied here; InnerCollisions is kept for the next step's
            // first-contact check.
            cr.Collisions.Clear();
        }
    }

    // this method removes and sets collisions as inactive so that OnCollisionEnter can be re - called for a collision between same cars 
    // as OnCollisionExit is not always reliable
    private void ClearInactiveInnerCollisions()
    {
        // Must run after DetectOverlaps, or contacts that still exist would be freed along with
        // the ones that ended.
        for (int i = 0; i < m_collidingCars.Count; ++i)
        {
            CollidingCar carDetectorRight = m_collidingCars[i];
            carDetectorRight.InnerCollisions.RemoveAll(m_clearInactiveInstancePredicate);
        }
    }

    private void SetInnerCollisionsInactive()
    {
        // Marks every stored inner contact as ended; DetectOverlaps marks those still touching
        // again.
        for (int i = 0; i < m_collidingCars.Count; ++i)
        {
            CollidingCar carDetectorI = m_collidingCars[i];
            for (int j = 0; j < carDetectorI.InnerCollisions.Count; ++j)
            {
                carDetectorI.InnerCollisions[j].CollidedThisFrame = false;
            }
        }
    }

    private System.Predicate<CollisionInstance> m_clearInactiveInstancePredicate;

    private void DetectOverlaps()
    {
        // Each unordered pair is tested once, because j starts after i.
        for (int i = 0; i < m_collidingCars.Count; ++i)
        {
            bool firstIsLocal = m_collidingCars[i].IsLocal;
            // Local ghost cars are only skipped as the first car of a pair; one later in the list
            // can still pair with an earlier car, but AddCollision records nothing for it.
            if(m_collidingCars[i].GhostData != null && firstIsLocal)
            {
                continue;
            }
            for (int j = i + 1; j < m_collidingCars.Count; ++j)
            {
                // Pairs of two remote cars are never tested, so when the first car is not local
                // the second one is.
                if(!firstIsLocal && !m_collidingCars[j].IsLocal)
                {
                    continue;
                }

                if (m_collisionFilter.Test(m_collidingCars[i], m_collidingCars[j]))
                {
                    bool inner = false;
                    Contact c;

                    if (CarsOverlap(m_collidingCars[i], m_collidingCars[j], out inner, out c))
                    {
                        // Passes the local car first to the debug readout, always with a speed
                        // difference of 0 and green text.
                        if(firstIsLocal)
                        {
                            SendSpeedDiffDataToDataContext(m_collidingCars[i], m_collidingCars[j], 0.0f, Color.green);
                        }
                        else
                        {
                            SendSpeedDiffDataToDataContext(m_collidingCars[j], m_collidingCars[i], 0.0f, Color.green);
                        }
                        AddCollision(m_collidingCars[i], m_collidingCars[j], inner, c);
                    }
                }
            }
        }
    }

    private bool GetSpeedDifferenceAboveThreshold(Vector3 velocity1, Vector3 velocity2, out float speedDiff)
    {
        // Compares speeds, not relative velocity: speeds of 40 and 2 give 38, which is above the
        // default of 37.
        speedDiff = Mathf.Abs(velocity1.magnitude - velocity2.magnitude);
        return speedDiff > MaxSpeedDifferenceForCollisions;
    }

    private bool CheckSideswipe(CollidingCar c1, CollidingCar c2)
    {
        // Returns true when the headings are more than the set angle apart but less than 90
        // degrees. With the bound at 0.966, headings 30 degrees apart give 0.866, which passes;
        // parallel headings give 1, which fails.
        if (m_upperboundValid)    // Bail out if the upperbound is not valid
        {
            Vector3 c1Velo = c1.VelocityBefore.normalized;
            Vector3 c2Velo = c2.VelocityBefore.normalized;
            float sideSwipeValue = Vector3.Dot(c2Velo, c1Velo);
            // A car standing still has a zero normalized velocity, so the dot is 0, which fails
            // the strict lower bound.
            bool isValid = sideSwipeValue < SideswipeUB && sideSwipeValue > c_sideswipeDetectionLowerBound;

            SendSidewipeDataToDataContext(c1.IsLocal, c1Velo, sideSwipeValue, (isValid ? Color.red : Color.green));
            SendSidewipeDataToDataContext(c2.IsLocal, c2Velo, sideSwipeValue, (isValid ? Color.red : Color.green));

            return isValid;
        }
        return false;
    }

	private void OnDrawGizmos()
	{
		// Shows each car's inner spheres, red when one is this car's own sphere in a stored
		// contact, along with contact lines, the last push direction and the velocity before and
		// after, scaled by 0.2.
		foreach(var car in m_collidingCars)
		{
		    for(int i = 0; i < m_innerSphereZOffsets.Length; ++i)
		    {
                Gizmos.color = (car.InnerCollisions.Find(ci => ci.Contact.Sphere1Index == i) != null) ? Color.red : Color.white;
                Gizmos.DrawWireSphere(car.RigidBody.position + (car.RigidBody.transform.forward * m_innerSphereZOffsets[i]), m_innerSphereRadius);
		    }

            for(int i = 0; i < car.InnerCollisions.Count; ++i)
            {
                Gizmos.color = Color.cyan;
                Gizmos.DrawLine(car.InnerCollisions[i].Contact.Sphere1Center, car.InnerCollisions[i].Contact.Sphere2Center);
            }

            Gizmos.color = Color.yellow;
            Gizmos.DrawLine(car.RigidBody.position, car.RigidBody.position + car.LatestCollisionVector);

			Gizmos.color = Color.magenta;
			Gizmos.DrawLine(car.RigidBody.position, car.RigidBody.position + car.VelocityBefore * 0.2f);
			Gizmos.DrawLine(car.RigidBody.position, car.RigidBody.position + car.VelocityAfter * 0.2f);
			Gizmos.DrawLine(car.RigidBody.position + car.VelocityBefore * 0.2f, car.RigidBody.position + car.VelocityAfter * 0.2f);
		}
	}

    private bool CarsOverlap(CollidingCar collidingCarFirst, CollidingCar collidingCarSecond, out bool inner, out Contact contact)
    {
        contact = new Contact();

        Vector3 first = collidingCarFirst.RigidBody.position;
        Vector3 second = collidingCarSecond.RigidBody.position;

        Vector3 firstToSecond = second - first;

        // Squared distances are compared, so with the default radius the centres must be closer
        // than 5, that is, a squared distance below 25.
        bool outer = firstToSecond.sqrMagnitude < 
            ((2.0f * m_outerSphereRadius) * (2.0f * m_outerSphereRadius));

        if (outer)
        {
            // Inner spheres are checked only after the broad phase passes; the method returns true
            // on an outer-only overlap too, which still makes a per-step instance.
            inner = CheckInnerSpheres(first, collidingCarFirst.RigidBody.transform.forward, second, collidingCarSecond.RigidBody.transform.forward, out contact);
        }
        else
        {
            inner = false;
        }

        return outer;
    }

    private bool CheckInnerSpheres(Vector3 firstPos, Vector3 firstFwd, Vector3 secondPos, Vector3 secondFwd, out Contact contact)
    {
        contact = new Contact();

        bool result = false;
        // This is the actual furthest we want any sphere to be apart relative to another, NOT overlap
        float closestPossible = GetSquaredSphereDist(m_innerSphereRadius);

        // Checks all 3 x 3 sphere pairs, with spheres placed along each car's forward vector, so
        // pitch and roll move them as well.
        for (int i = 0; i < m_innerSphereZOffsets.Length; ++i)
        {
            Vector3 firstCenter = firstPos + (firstFwd * m_innerSphereZOffsets[i]);
            for (int j = 0; j < m_innerSphereZOffsets.Length; ++j)
            {
                Vector3 secondCenter = secondPos + (secondFwd * m_innerSphereZOffsets[j]);
                Vector3 firstToSecond = secondCenter - firstCenter;

                // The threshold shrinks to each hit's distance, so the contact returned is the
                // closest overlapping pair, not the first one found.
                if (firstToSecond.sqrMagnitude < closestPossible)
                {
                    contact.Sphere1Center = firstCenter;
                    contact.Sphere2Center = secondCenter;
                    contact.Sphere1Index = i;
                    contact.Sphere2Index = j;
                    closestPossible = firstToSecond.sqrMagnitude;
                    result = true;
                }
            }
        }

        return result;
    }

    private float GetSquaredSphereDist(float dist)
    {
        // Twice the radius, squared: a radius of 0.85 gives 1.7 * 1.7 = 2.89.
        return (dist * 2.0f) * (dist * 2.0f);
    }

    private void SendSpeedDiffDataToDataContext(CollidingCar local, CollidingCar remote, float speedDiff, UnityEngine.Color textColor)
    {
        // Writes the same difference and colour to both the local and remote readouts.
        CollisionEngineDataContext.LocalUser.Speed = local.VelocityBefore.magnitude;
        CollisionEngineDataContext.RemoteUser.Speed = remote.VelocityBefore.magnitude;
        CollisionEngineDataContext.LocalUser.SpeedDifferential = speedDiff;
        CollisionEngineDataContext.RemoteUser.SpeedDifferential = speedDiff;
        CollisionEngineDataContext.LocalUser.SpeedColor = textColor;
        CollisionEngineDataContext.RemoteUser.SpeedColor = textColor;
    }

    private void SendSidewipeDataToDataContext(bool forLocal, Vector3 velo, float sideswipeValue1, UnityEngine.Color textColor)
    {
        // Writes to the local or the remote readout, depending on which side the car is on.
        CollisionEngineDataContext.DataToDisplay dataToDisplay = forLocal ? CollisionEngineDataContext.LocalUser : CollisionEngineDataContext.RemoteUser;
        dataToDisplay.VelocityDirection = velo;
        dataToDisplay.SideswipeValue = sideswipeValue1;
        dataToDisplay.SideswipeColor = textColor;
    }
}
