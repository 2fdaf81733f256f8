/*
 * Switches a car's particle, jet and trail effects on and off from game state. Awake finds car
 * physics or a networked car up the hierarchy, stores each child particle system's base emission
 * rate, and numbers surface effects then special effects; each number is also a bit in
 * m_activeMask. Update drives effects from physics triggers and surfaces, from mask bits for
 * non-ghost networked cars, or from keys when neither is found. LateUpdate deactivates finished
 * systems and thins looping emission as the active count across all instances rises.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ParticleEffects : MonoBehaviour
{
	/// <summary>
	/// Values index m_triggers, so DRS through WALL_HIT must match that array's order; NONE has no
	/// entry and MainCarEffects skips it.
	/// </summary>
	public enum Trigger
	{
		DRS,
		KERS,
		SLIPSTREAM,
		TYRE_LOCKUP,
		WALL_HIT,
		NONE
	}

	/// <summary>
	/// Decides whether an effect should emit this frame; implementations reach car state through
	/// effect.ParticleEffects.
	/// </summary>
	private delegate bool TriggerFn(SpecialEffect effect, SurfaceType.SurfaceID[] surfaces);

	/// <summary>
	/// Groups the VFX controllers found under one GameObject and switches them together, keeping
	/// the shared active count and the owner's mask bit in step.
	/// </summary>
	public class Effect
	{
		public GameObject m_particles;

		private bool m_emitting;

		private List<IVFX> m_vfx;

		private bool m_trails;

		private int m_id;

		private ParticleEffects m_particleEffects;

		public ParticleEffects ParticleEffects
		{
			get
			{
				return this.m_particleEffects;
			}
		}

		public bool Immediate { get; set; }

		/// <summary>
		/// Starts emitting and counted as active, so callers set Emit to false afterwards, as Awake
		/// does, which stops the effects and takes the count back down.
		/// </summary>
		public void Initialise(ParticleEffects p, int id)
		{
			this.m_particleEffects = p;
			this.m_id = id;
			this.m_vfx = new List<IVFX>();
			this.m_trails = false;
			this.m_emitting = true;
			global::ParticleEffects.m_activeCount++;
		}

		/// <summary>
		/// Recurses through the object and every descendant; each object adds at most one
		/// controller, checked as particle system, then jet, then trail. Trail objects tagged
		/// "Trail" are not added, but their children are still searched.
		/// </summary>
		public void AddEffects(GameObject go)
		{
			if (go.GetComponent<ParticleSystem>())
			{
				if (go.GetComponent<ParticleController>() == null)
				{
					go.AddComponent<ParticleController>();
				}
				this.m_vfx.Add(go.GetComponent<ParticleController>());
			}
			else if (go.GetComponent<JetController>())
			{
				this.m_vfx.Add(go.GetComponent<JetController>());
			}
			else if (go.GetComponent<TrailRenderer>() && go.tag != "Trail")
			{
				if (go.GetComponent<TrailController>() == null)
				{
					TrailController.Initialise(go);
				}
				this.m_vfx.Add(go.GetComponent<TrailController>());
				this.m_trails = true;
			}
			foreach (Transform transform in go.transform)
			{
				this.AddEffects(transform.gameObject);
			}
		}

		/// <summary>
		/// True when any controller of any kind was collected, not only particle systems.
		/// </summary>
		public bool ParticleSystem
		{
			get
			{
				return this.m_vfx.Count != 0;
			}
		}

		public bool Trails
		{
			get
			{
				return this.m_trails;
			}
		}

		/// <summary>
		/// Only a real change of state moves the count, the controllers and the mask. Immediate set
		/// just before a false is passed to Deactivate and is cleared after every set, so it lasts
		/// one call; an immediate false on an effect that is already off still re-deactivates its
		/// controllers.
		/// </summary>
		public bool Emit
		{
			get
			{
				return this.m_emitting;
			}
			set
			{
				if (value != this.m_emitting)
				{
					if (value)
					{
						global::ParticleEffects.m_activeCount++;
					}
					else
					{
						global::ParticleEffects.m_activeCount--;
					}
					// The mask bit is set or cleared inside this loop, so an effect with no
					// controllers never changes the mask.
					for (int i = 0; i < this.m_vfx.Count; i++)
					{
						if (value)
						{
							this.m_vfx[i].Activate();
							this.m_particleEffects.setMask(this.m_id);
						}
						else
						{
							this.m_vfx[i].Deactivate(this.Immediate);
							this.m_particleEffects.clearMask(this.m_id);
						}
					}
					this.m_emitting = value;
				}
				else if (this.Immediate && !value)
				{
					for (int j = 0; j < this.m_vfx.Count; j++)
					{
						this.m_vfx[j].Deactivate(this.Immediate);
					}
				}
				this.Immediate = false;
			}
		}
	}

	[Serializable]
	public class SurfaceEffect : Effect
	{
		public SurfaceType.SurfaceID m_surfaceId;

		/// <summary>
		/// Speed limits are entered in mph; Awake fills the mps fields that TriggerSurfaceEffects
		/// compares against.
		/// </summary>
		public int m_minSpeedMph;

		[HideInInspector]
		public float m_minSpeedmps;

		public int m_maxSpeedMph = 250;

		[HideInInspector]
		public float m_maxSpeedmps;
	}

	[Serializable]
	public class SpecialEffect : Effect
	{
		public Trigger m_trigger;

		public KeyCode m_key = KeyCode.None;

		public bool m_forceOn;

		/// <summary>
		/// CheckWallHit reads [0] as the minimum direction dot product and [1] as the minimum
		/// collision speed in mph.
		/// </summary>
		public float[] m_tweakables = new float[2];

		public static SpecialEffect Copy(SpecialEffect c)
		{
			// MemberwiseClone is shallow, so the copy shares m_tweakables, the controller list and
			// m_particles with the source.
			SpecialEffect specialEffect = (SpecialEffect)c.MemberwiseClone();
			return specialEffect;
		}
	}

	/// <summary>
	/// Pairs a particle system with its emission rate at Awake, the baseline LateUpdate scales
	/// from.
	/// </summary>
	private class ParticleEmissionManager
	{
		public ParticleSystem m_particleSystem;

		public float m_emitRate;

		public ParticleEmissionManager()
		{
		}
	}

	/// <summary>
	/// Multiplies mph into metres per second, e.g. 100 mph gives 44.69.
	/// </summary>
	private const float c_MPH_to_mps = 0.44694445f;

	/// <summary>
	/// Static, so shared by every ParticleEffects instance: the number of effects currently
	/// emitting across all cars.
	/// </summary>
	private static int m_activeCount = 0;

	[SerializeField]
	private CarPhysicsNew m_carPhysics;

	private NetworkedCar m_networkedCar;

	/// <summary>
	/// Bit n is set while effect number n emits; numbers wrap at 32, so effect 33 shares bit 1 with
	/// effect 1. Networked cars receive it through ActiveMask.
	/// </summary>
	private int m_activeMask;

	[SerializeField]
	private List<SurfaceEffect> m_surfaceEffects;

	[HideInInspector]
	[SerializeField]
	public List<SpecialEffect> m_specialEffects;

	private SurfaceEffect m_activeEffect;

	private ParticleEmissionManager[] m_particleSystems;

	[SerializeField]
	private CarCollisionDetector m_collisionDetector;

	private float m_collisionSpeed;

	private float m_collisionDir;

	/// <summary>
	/// Frames the no-car path of Update waits after Disable before it reads keys again.
	/// </summary>
	private int lag;

	private ParticleEffects.TriggerFn[] m_triggers = new TriggerFn[]
	{
		new TriggerFn(ParticleEffects.CheckDRS),
		new TriggerFn(ParticleEffects.CheckKers),
		new TriggerFn(ParticleEffects.CheckSlipStream),
		new TriggerFn(ParticleEffects.CheckTyreLockup),
		new TriggerFn(ParticleEffects.CheckWallHit)
	};

	/// <summary>
	/// Blend between each system's base rate (0) and that rate divided by the active count (1).
	/// </summary>
	private static float m_emissionScaling = 0.825f;

	public static float EmissionScaling
	{
		get
		{
			return ParticleEffects.m_emissionScaling;
		}
		set
		{
			ParticleEffects.m_emissionScaling = value;
		}
	}

	private CarPhysicsNew CarPhysics
	{
		get
		{
			return this.m_carPhysics;
		}
	}

	private NetworkedCar NetworkedCar
	{
		get
		{
			return this.m_networkedCar;
		}
	}

	private void setMask(int id)
	{
		this.m_activeMask |= 1 << (id & 31);
	}

	private void clearMask(int id)
	{
		this.m_activeMask &= ~(1 << (id & 31));
	}

	public int ActiveMask
	{
		get
		{
			return this.m_activeMask;
		}
		set
		{
			this.m_activeMask = value;
		}
	}

	/// <summary>
	/// The loop order gives surface effects the lower numbers and special effects the ones after,
	/// the order NetworkedCarEffects reads mask bits in.
	/// </summary>
	public void Awake()
	{
		Transform transform = base.transform;
		this.m_carPhysics = null;
		// Searches this object and then each parent, keeping the first CarPhysicsNew found.
		while (transform != null)
		{
			this.m_carPhysics = transform.GetComponent<CarPhysicsNew>();
			if (this.m_carPhysics != null)
			{
				break;
			}
			transform = transform.parent;
		}
		transform = base.transform;
		this.m_networkedCar = null;
		while (transform != null)
		{
			this.m_networkedCar = transform.GetComponent<NetworkedCar>();
			if (this.m_networkedCar != null)
			{
				break;
			}
			transform = transform.parent;
		}
		// Includes inactive children, so systems that LateUpdate deactivates stay tracked.
		ParticleSystem[] componentsInChildren = base.GetComponentsInChildren<ParticleSystem>(true);
		this.m_particleSystems = new ParticleEmissionManager[componentsInChildren.Length];
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			this.m_particleSystems[i] = new ParticleEmissionManager();
			this.m_particleSystems[i].m_particleSystem = componentsInChildren[i];
			this.m_particleSystems[i].m_emitRate = componentsInChildren[i].emissionRate;
		}
		int effectIndex = 0;
		foreach (SurfaceEffect surfaceEffect in this.m_surfaceEffects)
		{
			surfaceEffect.m_minSpeedmps = (float)surfaceEffect.m_minSpeedMph * c_MPH_to_mps;
			surfaceEffect.m_maxSpeedmps = (float)surfaceEffect.m_maxSpeedMph * c_MPH_to_mps;
			surfaceEffect.Initialise(this, effectIndex++);
			if (surfaceEffect.m_particles)
			{
				surfaceEffect.AddEffects(surfaceEffect.m_particles);
			}
			// Undoes the active count that Initialise added.
			surfaceEffect.Emit = false;
		}
		foreach (SpecialEffect specialEffect in this.m_specialEffects)
		{
			specialEffect.Initialise(this, effectIndex++);
			if (specialEffect.m_particles)
			{
				specialEffect.AddEffects(specialEffect.m_particles);
			}
			specialEffect.Emit = false;
		}
		if (this.m_collisionDetector != null)
		{
			this.m_collisionDetector.CollisionOccurredEvent += this.StoreCollisionData;
		}
		this.m_activeMask = 0;
	}

	public void Disable()
	{
		this.DeactivateActiveEffect();
		for (int i = 0; i < this.m_specialEffects.Count; i++)
		{
			this.m_specialEffects[i].Immediate = true;
			this.m_specialEffects[i].Emit = false;
		}
		// Holds off the no-car key handling for ten frames.
		this.lag = 10;
	}

	private void Update()
	{
		if (this.m_carPhysics == null && this.m_networkedCar == null)
		{
			// Pre-decrement: with lag 10 the body is skipped ten frames and runs on the eleventh;
			// with lag 0 it runs at once.
			if (--this.lag < 0)
			{
				for (int i = 0; i < this.m_specialEffects.Count; i++)
				{
					// A key press, or a force-on effect that is off, turns it on; a key release,
					// or an unforced effect that is on while its key is not held, turns it off.
					if (Input.GetKeyDown(this.m_specialEffects[i].m_key) || (!this.m_specialEffects[i].Emit && this.m_specialEffects[i].m_forceOn))
					{
						this.m_specialEffects[i].Emit = true;
					}
					else if (Input.GetKeyUp(this.m_specialEffects[i].m_key) || ((!Input.GetKey(this.m_specialEffects[i].m_key) && this.m_specialEffects[i].Emit) && !this.m_specialEffects[i].m_forceOn))
					{
						this.m_specialEffects[i].Emit = false;
					}
				}
			}
		}
		else if (this.m_carPhysics)
		{
			this.MainCarEffects();
		}
		else if (this.m_networkedCar && !this.m_networkedCar.IsGhost)
		{
			this.NetworkedCarEffects();
		}
	}

	private void MainCarEffects()
	{
		SurfaceType.SurfaceID[] currentSurfaceIds = this.m_carPhysics.CurrentSurfaceIds;
		for (int i = 0; i < this.m_specialEffects.Count; i++)
		{
			// With particle effects turned off in the performance settings, only KERS and
			// slipstream effects are still updated; the others keep their last state.
			if (this.m_specialEffects[i].m_trigger != Trigger.NONE && (ScaledPerformanceManager.CurrentSettings.EnableParticleEffects || this.m_specialEffects[i].m_trigger == Trigger.KERS || this.m_specialEffects[i].m_trigger == Trigger.SLIPSTREAM))
			{
				this.m_specialEffects[i].Emit = this.m_triggers[(int)this.m_specialEffects[i].m_trigger](this.m_specialEffects[i], currentSurfaceIds);
			}
		}
		if (ScaledPerformanceManager.CurrentSettings.EnableParticleEffects)
		{
			this.TriggerSurfaceEffects(currentSurfaceIds, this.m_carPhysics.Speed);
		}
	}

	private void NetworkedCarEffects()
	{
		if (ScaledPerformanceManager.CurrentSettings.EnableParticleEffects)
		{
			// effectBit walks the bits in the numbering Awake gave, e.g. with 3 surface effects
			// the first special effect reads bit 3 (value 8).
			int effectBit = 1;
			for (int i = 0; i < this.m_surfaceEffects.Count; i++)
			{
				this.m_surfaceEffects[i].Emit = ((this.m_activeMask & effectBit) != 0);
				effectBit <<= 1;
			}
			for (int j = 0; j < this.m_specialEffects.Count; j++)
			{
				this.m_specialEffects[j].Emit = ((this.m_activeMask & effectBit) != 0);
				effectBit <<= 1;
			}
		}
	}

	/// <summary>
	/// Keeps at most one surface effect active, the first in list order that matches a checked
	/// surface within its speed range. A null surface array or all-tarmac wheels turn it off.
	/// </summary>
	private void TriggerSurfaceEffects(SurfaceType.SurfaceID[] surfaces, float speed)
	{
		if (surfaces != null)
		{
			// Leaving the active effect's speed range turns it off before the search, which may
			// pick a different one.
			if (this.m_activeEffect != null && (speed < this.m_activeEffect.m_minSpeedmps || speed > this.m_activeEffect.m_maxSpeedmps))
			{
				this.DeactivateActiveEffect();
			}
			int offTarmacSurfaces = 0;
			for (int i = 0; i < surfaces.Length; i++)
			{
				if (surfaces[i] != SurfaceType.SurfaceID.Tarmac_Surface)
				{
					offTarmacSurfaces++;
				}
			}
			if (offTarmacSurfaces == 0)
			{
				this.DeactivateActiveEffect();
			}
			else
			{
				for (int j = 0; j < this.m_surfaceEffects.Count; j++)
				{
					SurfaceEffect surfaceEffect = this.m_surfaceEffects[j];
					if (surfaceEffect.ParticleSystem && speed >= surfaceEffect.m_minSpeedmps && speed <= surfaceEffect.m_maxSpeedmps)
					{
						int k = 0;
						// With four surfaces and a trail effect the search starts at index 2, so
						// only the last two entries are checked.
						if (surfaces.Length == 4 && surfaceEffect.Trails)
						{
							k = 2;
						}
						while (k < surfaces.Length)
						{
							if (surfaces[k] == surfaceEffect.m_surfaceId)
							{
								if (this.m_activeEffect != surfaceEffect)
								{
									this.DeactivateActiveEffect();
									this.m_activeEffect = surfaceEffect;
									surfaceEffect.Emit = true;
								}
								// Returns on the first match, so effects later in the list are not
								// examined this frame.
								return;
							}
							k++;
						}
						// This effect matched no checked surface, so it is switched off if it was
						// the active one.
						if (this.m_activeEffect == surfaceEffect)
						{
							this.DeactivateActiveEffect();
						}
					}
				}
			}
		}
		else
		{
			this.DeactivateActiveEffect();
		}
	}

	private void DeactivateActiveEffect()
	{
		if (this.m_activeEffect != null)
		{
			this.m_activeEffect.Emit = false;
			this.m_activeEffect = null;
		}
	}

	private static bool CheckDRS(SpecialEffect effect, SurfaceType.SurfaceID[] surfaces)
	{
		return effect.ParticleEffects.CarPhysics.UsingDRS;
	}

	private static bool CheckKers(SpecialEffect effect, SurfaceType.SurfaceID[] surfaces)
	{
		return effect.ParticleEffects.CarPhysics.UsingKERS;
	}

	private static bool CheckSlipStream(SpecialEffect effect, SurfaceType.SurfaceID[] surfaces)
	{
		return effect.ParticleEffects.CarPhysics.IsSlipstreaming;
	}

	private static bool CheckTyreLockup(SpecialEffect effect, SurfaceType.SurfaceID[] surfaces)
	{
		return false;
	}

	/// <summary>
	/// Uses the last stored collision, e.g. tweakables 0.5 and 20 need a dot above 0.5 and a speed
	/// above 8.94 m/s. Speed is zeroed after each check, so one collision fires for one frame at
	/// most.
	/// </summary>
	private static bool CheckWallHit(SpecialEffect effect, SurfaceType.SurfaceID[] surfaces)
	{
		float minCollisionDir = effect.m_tweakables[0];
		float minCollisionSpeed = effect.m_tweakables[1] * c_MPH_to_mps;
		bool result = effect.ParticleEffects.m_collisionDir > minCollisionDir && effect.ParticleEffects.m_collisionSpeed > minCollisionSpeed;
		effect.ParticleEffects.m_collisionSpeed = 0f;
		return result;
	}

	private void StoreCollisionData(Vector3 collisionVelocity, CollisionType collisionType)
	{
		this.m_collisionSpeed = collisionVelocity.magnitude;
		Vector3 forward = base.gameObject.transform.forward;
		// 1 when the collision velocity points opposite this object's forward, −1 when along it; a
		// zero velocity normalises to zero and gives 0.
		this.m_collisionDir = Vector3.Dot(forward, -collisionVelocity.normalized);
	}

	private void LateUpdate()
	{
		for (int i = 0; i < this.m_particleSystems.Length; i++)
		{
			ParticleSystem particleSystem = this.m_particleSystems[i].m_particleSystem;
			if (particleSystem.gameObject.activeInHierarchy)
			{
				// Checks children too; a system with nothing left alive is deactivated.
				if (!particleSystem.IsAlive(true))
				{
					particleSystem.gameObject.SetActive(false);
				}
				else if (!particleSystem.enableEmission && particleSystem.loop && particleSystem.particleCount == 0)
				{
					particleSystem.gameObject.SetActive(false);
				}
				else if (particleSystem.enableEmission && particleSystem.loop)
				{
					// e.g. base rate 100, 4 active effects, scaling 0.825: Lerp(100, 25, 0.825) =
					// 38.125.
					particleSystem.emissionRate = Mathf.Lerp(this.m_particleSystems[i].m_emitRate, this.m_particleSystems[i].m_emitRate / (float)ParticleEffects.m_activeCount, ParticleEffects.m_emissionScaling);
				}
			}
		}
	}
}
