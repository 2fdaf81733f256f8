/*
 * Holds one car's state for INormalPacketData. Position, rotation, velocity and angular velocity
 * are set one float component at a time and read back whole as Unity vectors. Timestamp, track
 * progress, engine, race and state values are plain properties.
 */
using MF1ServerOperations.Shared.Race;
using UnityEngine;

public class NormalCarData : INormalPacketData
{
	private Vector3 m_position = default(Vector3);

	/// <summary>
	/// default(Quaternion) is all zeros, not the identity, so Rotation is not a valid rotation
	/// until the four components are set.
	/// </summary>
	private Quaternion m_rotation = default(Quaternion);

	private Vector3 m_velocity = default(Vector3);

	private Vector3 m_angularVel = default(Vector3);

	public float PosX
	{
		get
		{
			return this.m_position.x;
		}
		set
		{
			this.m_position.x = value;
		}
	}

	public float PosY
	{
		get
		{
			return this.m_position.y;
		}
		set
		{
			this.m_position.y = value;
		}
	}

	public float PosZ
	{
		get
		{
			return this.m_position.z;
		}
		set
		{
			this.m_position.z = value;
		}
	}

	/// <summary>
	/// Vector3 is a struct, so this returns a copy; change the position through PosX, PosY and
	/// PosZ.
	/// </summary>
	public Vector3 Position
	{
		get
		{
			return this.m_position;
		}
	}

	public float RotX
	{
		get
		{
			return this.m_rotation.x;
		}
		set
		{
			this.m_rotation.x = value;
		}
	}

	public float RotY
	{
		get
		{
			return this.m_rotation.y;
		}
		set
		{
			this.m_rotation.y = value;
		}
	}

	public float RotZ
	{
		get
		{
			return this.m_rotation.z;
		}
		set
		{
			this.m_rotation.z = value;
		}
	}

	public float RotW
	{
		get
		{
			return this.m_rotation.w;
		}
		set
		{
			this.m_rotation.w = value;
		}
	}

	/// <summary>
	/// Components are kept exactly as set and never normalised, so this is a valid rotation only if
	/// the four values given form a unit quaternion.
	/// </summary>
	public Quaternion Rotation
	{
		get
		{
			return this.m_rotation;
		}
	}

	public float VelX
	{
		get
		{
			return this.m_velocity.x;
		}
		set
		{
			this.m_velocity.x = value;
		}
	}

	public float VelY
	{
		get
		{
			return this.m_velocity.y;
		}
		set
		{
			this.m_velocity.y = value;
		}
	}

	public float VelZ
	{
		get
		{
			return this.m_velocity.z;
		}
		set
		{
			this.m_velocity.z = value;
		}
	}

	public Vector3 Velocity
	{
		get
		{
			return this.m_velocity;
		}
	}

	public int Timestamp { get; set; }

	public float NormalisedTrackPosition { get; set; }

	public float AngularVelX
	{
		get
		{
			return this.m_angularVel.x;
		}
		set
		{
			this.m_angularVel.x = value;
		}
	}

	public float AngularVelY
	{
		get
		{
			return this.m_angularVel.y;
		}
		set
		{
			this.m_angularVel.y = value;
		}
	}

	public float AngularVelZ
	{
		get
		{
			return this.m_angularVel.z;
		}
		set
		{
			this.m_angularVel.z = value;
		}
	}

	public Vector3 AngularVelocity
	{
		get
		{
			return this.m_angularVel;
		}
	}

	public bool SlipstreamValue { get; set; }

	public float SmoothedRPM { get; set; }

	public int CurrentGear { get; set; }

	public bool IsServerForce { get; set; }

	public bool HasFastestLapInSession { get; set; }

	public int CarStateFlags { get; set; }

	public byte RacePosition { get; set; }

	public int VFX { get; set; }

	public int ActorNumber { get; set; }
}
