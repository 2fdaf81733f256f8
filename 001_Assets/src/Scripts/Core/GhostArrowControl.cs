/*
 * Lets a ghost car carry a MagicArrow. Assigning Arrow gives the arrow this car's CarLap and
 * parents it at the car nose with zero offset, while assigning null only clears the reference.
 */
using UnityEngine;

[RequireComponent(typeof(CarLap))]
public class GhostArrowControl : MonoBehaviour
{
    [SerializeField]
    private Transform m_carNose = null;

    private MagicArrow m_magicArrow = null;
    public MagicArrow Arrow
    {
        get
        {
            return m_magicArrow;
        }
        set
        {
            m_magicArrow = value;

            if(m_magicArrow != null)
            {
                m_magicArrow.LapMonitor = GetComponent<CarLap>();
                m_magicArrow.transform.parent = m_carNose;
                m_magicArrow.transform.localPosition = Vector3.zero;
            }
        }
    }

    public Transform CarNose { get { return m_carNose; } }
}
