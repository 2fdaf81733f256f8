/*
 * Spline progressor that runs only while it has no progress tracker. It looks for a CarLap, first
 * on the object holding a CarPhysicsNew and otherwise anywhere in the scene, then takes the
 * tracker's normalized progress as its position and updates the nearest keyframes.
 */
using UnityEngine;

public class CarLapSplineProgressor : SplineProgressor
{
    protected override void OnUpdate()
    {
        if (m_progressTracker == null)
        {
            CarPhysicsNew carLap = FindObjectOfType(typeof(CarPhysicsNew)) as CarPhysicsNew;

            if (carLap != null)
            {
                // May be null, which leaves the search to repeat on the next update.
                CarLap newProgressTracker = carLap.gameObject.GetComponent<CarLap>();
                m_progressTracker = newProgressTracker;
            }
            else
            {
                CarLap newProgressTracker = FindObjectOfType(typeof(CarLap)) as CarLap;

                if (newProgressTracker != null)
                {
                    m_progressTracker = newProgressTracker;
                }
            }

            if (m_progressTracker != null)
            {
                SetNormalizedPosition(m_progressTracker.GetNormalizedProgress());
            }

            UpdateNearestKeyframes();
        }
    }
}
