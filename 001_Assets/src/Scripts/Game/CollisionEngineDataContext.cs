/*
 * Keeps two static display records, one for the local user and one for the remote user, both
 * created once by the static constructor. Each record holds a speed group and a sideswipe group of
 * values. Changing a value marks its group dirty and resets that group's clean timer. ToGUI draws
 * the values in the group colours and clears both dirty flags. Update then adds frame time to each
 * non-white group's timer until it passes three seconds, at which point the colour returns to
 * white.
 */
using UnityEngine;

public static class CollisionEngineDataContext
{
    static CollisionEngineDataContext()
    {
        LocalUser = new DataToDisplay();
        RemoteUser = new DataToDisplay();
    }
    
    public static DataToDisplay LocalUser { get; private set; }
    public static DataToDisplay RemoteUser { get; private set; }

    public class DataToDisplay
    {
        private const float c_timeToSpendColoured = 3.0f;

        private bool m_speedDirty;
        private float m_timeSpeedClean;
        private bool m_sideswipeDataDirty;
        private float m_timeSideswipeDataClean;

        public DataToDisplay()
        {

        }

        private float m_speedDifferential = default(float);
        public float SpeedDifferential
        {
            get { return m_speedDifferential; }
            // Writing the same value again leaves the dirty flag and timer alone. Only a real
            // change restarts the fade.
            set
            {
                if (m_speedDifferential != value)
                {
                    m_speedDifferential = value;
                    m_speedDirty = true;
                    m_timeSpeedClean = 0;
                }
            }
        }

        private float m_speed = default(float);
        public float Speed
        {
            get { return m_speed; }
            set
            {
                if (m_speed != value)
                {
                    m_speed = value;
                    m_speedDirty = true;
                    m_timeSpeedClean = 0;
                }
            }
        }

        /// <summary>
        /// Setting a colour does not reset the timer. A colour set while the previous timer is
        /// already past three seconds turns white on the next Update.
        /// </summary>
        public Color SpeedColor { get; set; }

        private Vector3 m_velocityDirection = default(Vector3);
        public Vector3 VelocityDirection
        {
            get { return m_velocityDirection; }
            set
            {
                if (m_velocityDirection != value)
                {
                    m_velocityDirection = value;
                    m_sideswipeDataDirty = true;
                    m_timeSideswipeDataClean = 0;
                }
            }
        }

        private float m_sideswipeValue = default(float);
        public float SideswipeValue
        {
            get { return m_sideswipeValue; }
            set
            {
                if (m_sideswipeValue != value)
                {
                    m_sideswipeValue = value;
                    m_sideswipeDataDirty = true;
                    m_timeSideswipeDataClean = 0;
                }
            }
        }

        public Color SideswipeColor { get; set; }

        public void ToGUI()
        {
            // The previous GUI.color is restored afterwards, so later GUI drawing is not tinted.
            Color oldColour = GUI.color;

            GUI.color = this.SpeedColor;
            GUILayout.Label(string.Format("Speed : {0}", this.Speed));
            GUILayout.Label(string.Format("Speed Difference : {0}", this.SpeedDifferential));
            GUILayout.Label(string.Empty);

            GUI.color = this.SideswipeColor;
            GUILayout.Label(string.Format("Velocity Direction : {0}", this.VelocityDirection));
            GUILayout.Label(string.Format("Sideswipe Value : {0}", this.SideswipeValue));

            GUI.color = oldColour;

            m_speedDirty = false;
            m_sideswipeDataDirty = false;
        }

        public void Update()
        {
            // The timer only runs once ToGUI has cleared the dirty flag, so if ToGUI is never
            // called the colour never fades.
            if (!m_speedDirty && this.SpeedColor != Color.white)
            {
                m_timeSpeedClean += Time.deltaTime;
            }

            // Example: at 60 frames per second, about 181 frames of 1/60 s pass before the timer
            // exceeds 3.0 and the colour resets.
            if (m_timeSpeedClean > c_timeToSpendColoured && this.SpeedColor != Color.white)
            {
                this.SpeedColor = Color.white;
            }

            if (!m_sideswipeDataDirty && this.SideswipeColor != Color.white)
            {
                m_timeSideswipeDataClean += Time.deltaTime;
            }

            if (m_timeSideswipeDataClean > c_timeToSpendColoured && this.SideswipeColor != Color.white)
            {
                this.SideswipeColor = Color.white;
            }
        }
    }
}
