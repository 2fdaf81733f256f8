/*
 * Turns a handling Data set, plus theoretical figures from CarPhysicsNew, into rating values for
 * display. Each StatRange rescales a raw value linearly into 0..1 between its Min and Max and
 * multiplies the result by its weight. The ratings sum and clamp such terms. Nothing is cached, so
 * every property read recomputes from the current state of the stored references.
 */
using UnityEngine;
using System.Linq;

public class CarPhysicsPropertiesStats
{
    private const float c_metersPerSecondToMPerHour = 2.2369f;

    /// <summary>
    /// Bounds for the theoretical top speed: 120 and 220 mph converted to m/s, about 53.6 and 98.4.
    /// </summary>
    private const float c_gearBoxSpeedMin = 120.0f / c_metersPerSecondToMPerHour;
    private const float c_gearBoxSpeedMax = 220.0f / c_metersPerSecondToMPerHour;

    private const float c_speedPowerWeighting = 0.7f;
    private const float c_accelPowerWeighting = 0.8f;
    private const float c_speedDragWeighting = 0.3f;
    private const float c_accelDragWeighting = 0.2f;
    private const float c_gearboxAccelWeighting = 0.3f;

    private const float c_frontDownforceWeighting = 0.75f;
    private const float c_rearDownforceWeighting = 0.25f;

    private const float c_gripWeighting = 0.9f;
    private const float c_frontStabilityWeighting = 0.1f;

    private const float c_frontDragWeighting = 0.4f;
    private const float c_rearDragWeighting = 0.6f;

    private struct StatRange
    {
        public float Min { get; set; }
        public float Max { get; set; }

        //Should  add up to 1
        public float Weighting { get; set; }

        /// <summary>
        /// Example: EnginePower 0.44 in the 0.12..0.76 range gives (0.44 - 0.12) / 0.64 = 0.5.
        /// Inputs outside the range clamp to 0 or 1.
        /// </summary>
        public float GetScaledValue(float inValue)
        {
            return Mathf.Clamp01((inValue - Min) / (Max - Min));
        }
        public float GetWeightedValue(float inValue)
        {
            return GetScaledValue(inValue) * Weighting;
        }
    }

    private static StatRange c_powerSpeedRange = new StatRange()
    {
        Min = 0.12f,
        Max = 0.76f,
        Weighting = c_speedPowerWeighting
    };

    private static StatRange c_powerAccelRange = new StatRange()
    {
        Min = 0.12f,
        Max = 0.76f,
        Weighting = c_accelPowerWeighting
    };

    private static StatRange c_frontDragRange = new StatRange()
    {
        Min = 0.05f,
        Max = 0.9f,
        Weighting = c_frontDragWeighting
    };

    private static StatRange c_rearDragRange = new StatRange()
    {
        Min = 0.05f,
        Max = 0.88f,
        Weighting = c_rearDragWeighting
    };

    private static StatRange c_gearRange = new StatRange()
    {
        Min = 0.2f,
        Max = 0.7f,
        Weighting = c_gearboxAccelWeighting
    };

    CarPhysicsProperties.Data m_properties;
    CarPhysicsNew m_physics;

    /// <summary>
    /// Both arguments are checked with DebugUtils.Assert and then dereferenced by the ratings, so
    /// neither may be null.
    /// </summary>
    public CarPhysicsPropertiesStats(CarPhysicsProperties.Data properties, CarPhysicsNew physics)
    {
        DebugUtils.Assert(properties != null && physics != null, "Properties stats object created with no properties or physics!");

        m_properties = properties;
        m_physics = physics;
    }

    public float Acceleration
    {
        // Worked example: EnginePower 0.44 gives 0.5 * 0.8 = 0.4, a drag of 0.5 adds 0.5 * 0.2 =
        // 0.1, and GearboxLength 0.45 subtracts 0.5 * 0.3 = 0.15, so Acceleration is 0.35.
        get { return Mathf.Clamp01(c_powerAccelRange.GetWeightedValue(m_properties.EnginePower) + GetDrag(m_properties) * c_accelDragWeighting - c_gearRange.GetWeightedValue(m_properties.GearboxLength)); }
    }
    public float TopSpeed
    {
        // The power and drag terms reach at most 0.7 + 0.3 = 1. The result is further capped by
        // where the theoretical top speed falls between the gearbox bounds.
        get { return Mathf.Min(c_powerSpeedRange.GetWeightedValue(m_properties.EnginePower) + GetDrag(m_properties) * c_speedDragWeighting, GetNormalisedTopSpeedCap(m_physics, m_properties)); }
    }
    public float Braking
    {
        get { return m_properties.BrakeForce; }
    }
    public float Grip
    {
        get { return m_properties.FrontTyreWear * c_gripWeighting + m_properties.FrontTyreGripBraking * c_frontStabilityWeighting; }
    }
    public float Downforce
    {
        get { return m_properties.FrontWingDownforce * c_frontDownforceWeighting + m_properties.BodyDownforce * c_rearDownforceWeighting; }
    }
    public float Launch
    {
        get { return m_properties.TractionControl; }
    }

    public float KERS
    {
        get { return m_properties.KERSPower; }
    }

    /// <summary>
    /// A gearbox length from 0 to 1 maps to a factor from 0.5 to 1. That factor scales both the
    /// drag penalty and the final product, which is then clamped to 0..1.
    /// </summary>
    private float GetNormalisedTopSpeed(CarPhysicsNew physics, CarPhysicsProperties.Data data)
    {
        float gearboxWeighting = data.GearboxLength * 0.5f + 0.5f;
        float powerWeighting = data.EnginePower * 0.5f + 0.75f - ((m_physics.GetFinalDragCoefficient(data) * c_accelPowerWeighting) + c_accelDragWeighting) * gearboxWeighting;
        return Mathf.Clamp01(gearboxWeighting * powerWeighting);
    }

    private float GetNormalisedAcceleration(CarPhysicsNew m_physics, CarPhysicsProperties.Data m_properties)
    {
        return m_physics.GetTheoreticalNormalisedAcceleration(m_properties);
    }

    /// <summary>
    /// The front wing is weighted 0.4 and the rear wing 0.6, so the result stays in 0..1. Front
    /// 0.475 and rear 0.465 each scale to 0.5, giving 0.2 + 0.3 = 0.5.
    /// </summary>
    private float GetDrag(CarPhysicsProperties.Data m_properties)
    {
        return c_frontDragRange.GetWeightedValue(m_properties.FrontWingDrag) + c_rearDragRange.GetWeightedValue(m_properties.RearWingDrag);
    }

    private float GetNormalisedTopSpeedCap(CarPhysicsNew m_physics, CarPhysicsProperties.Data m_properties)
    {
        // A theoretical top speed of about 76 m/s gives (76 - 53.6) / 44.7, about 0.5. Anything at
        // or beyond the bounds gives 0 or 1.
        return (Mathf.Clamp(m_physics.GetTheoreticalTopSpeed(m_properties), c_gearBoxSpeedMin, c_gearBoxSpeedMax) - c_gearBoxSpeedMin) / (c_gearBoxSpeedMax - c_gearBoxSpeedMin);
    }
}
