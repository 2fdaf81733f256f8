using System;
using UnityEngine;

/// <summary>
/// This is the data structure that allows the AI to determine where to brake in a 
/// given situation, pre-computed rather than using a formula as that allows dirt to
/// be handled better.
/// 
/// Note: the brake line and hold line determine braking zones and which direction the
/// the AI should take in those zones.  It's not a *direct* brake line such as we use for
/// the rock group spline, so (for example) a dirty brake zone may:
/// - mean we brake earlier and with less force to avoid rear end spinning
/// - move the hold line further to the outside to make the car understeer more than
/// a clean brake zone would
/// </summary>
[Serializable]
public class AIBrakeLine
{
    [SerializeField]
    private float m_angle;

    [SerializeField]
    private float m_length;

    /// <summary>
    /// All three ids start at -1 until assigned, so -1 reads as unset.
    /// </summary>
    [SerializeField]
    private int m_id = -1;

    [SerializeField]
    private int m_brakeLineGateIndex = -1;

    [SerializeField]
    private int m_holdLineGateIndex = -1;

    /// <summary>
    /// The hold line index is not set here and stays -1 until SetHoldLineGateIndex is called.
    /// </summary>
    public AIBrakeLine(int id, int brakeLineGateIndex)
    {
        m_id = id;
        m_brakeLineGateIndex = brakeLineGateIndex;
    }

    #region Public accessors

    public int Id
    {
        get
        {
            return m_id;
        }
    }

    public int BrakeLineGateIndex
    {
        get
        {
            return m_brakeLineGateIndex;
        }
    }

    public int HoldLineGateIndex
    {
        get
        {
            return m_holdLineGateIndex;
        }
    }

    /// <summary>
    /// Neither Angle nor Length is range-checked; callers must supply meaningful values.
    /// </summary>
    public float Angle
    {
        get
        {
            return m_angle;
        }
        set
        {
            m_angle = value;
        }
    }

    /// <summary>
    /// Measured in number of gates.  ALlows the code to
    /// determine how much track to the left and right
    /// there is to work with when plotting the best 
    /// path.
    /// </summary>
    public float Length
    {
        get
        {
            return m_length;
        }
        set
        {
            m_length = value;
        }
    }

    #endregion

    /// <summary>
    /// Stored as given with no bounds check, so -1 or an index past the last gate is kept
    /// unchanged.
    /// </summary>
    public void SetHoldLineGateIndex(int gateIndex)
    {
        m_holdLineGateIndex = gateIndex;
    }


}
