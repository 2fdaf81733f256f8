/*
 * Holds a car's handling tuning as a Data object of 21 floats and hands it to the CarPhysicsNew
 * component on the same GameObject. Data is edited in the Unity inspector through its serialized
 * private fields, and it round-trips through XML strings through its public read/write properties.
 * LoadFromString parses a string and passes the result to AssignFromData, which replaces the held
 * Data and pushes it to the physics component. Start pushes whatever the inspector set. A string
 * that fails to parse leaves the current data and physics settings as they were.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

// Component to provide a car the specific physics settings properties
public class CarPhysicsProperties : MonoBehaviour
{
    public const string c_handlingsettingsExtension = "handlingsettings";
    public const string c_defaultHandlingPath = "VehicleSettings/";

    /// <summary>
    /// The object handed to CarPhysicsNew. AssignFromData replaces it as a whole rather than
    /// editing it field by field.
    /// </summary>
    [SerializeField]
    private Data m_physicsData = new Data();
    /// <summary>
    /// Returns the held object itself, not a copy, since Data is a class, so a caller's edits
    /// change this component's data.
    /// </summary>
    public Data PhysicsData
    {
        get { return m_physicsData; }
    }

    public string LoadedPhysicsDataFileName { get; set; }

    /// <summary>
    /// Serialized by Unity, so a value saved in a scene or prefab replaces the default folder from
    /// c_defaultHandlingPath.
    /// </summary>
    [SerializeField]
    private string m_physicsSettingsPath = c_defaultHandlingPath;
    public string PhysicsSettingsPath
    {
        get { return m_physicsSettingsPath; }
        set { m_physicsSettingsPath = value; }
    }

    /// <summary>
    /// Unity calls this once before the first frame update, so the physics component receives the
    /// inspector values even if no XML is ever loaded.
    /// </summary>
    public void Start()
    {
        SetDataOnPhysics();
    }

    /// <summary>
    /// Serializable lets Unity save the SerializeField members in scenes and assets. XmlType makes
    /// XmlSerializer name the type CarHandlingProperties rather than Data.
    /// </summary>
    [System.Serializable]
    [XmlType("CarHandlingProperties")]
    public class Data : System.IEquatable<Data>
    {
        /// <summary>
        /// Each of the 21 values starts at 0.5. XmlSerializer runs the parameterless constructor,
        /// so any element absent from the XML keeps this default.
        /// </summary>
        [SerializeField]
        private float m_frontWingDrag = 0.5f;
        [SerializeField]
        private float m_frontWingDownforce = 0.5f;
        [SerializeField]
        private float m_rearWingDrag = 0.5f;
        [SerializeField]
        private float m_rearWingDownforce = 0.5f;
        [SerializeField]
        private float m_enginePower = 0.5f;
        [SerializeField]
        private float m_gearBoxLength = 0.5f;
        [SerializeField]
        private float m_mBodyDrag = 0.5f;
        [SerializeField]
        private float m_mBodyDownforce = 0.5f;
        [SerializeField]
        private float m_tractionControl = 0.5f;
        [SerializeField]
        private float m_frontTyreWear = 0.5f;
        [SerializeField]
        private float m_rearTyreWear = 0.5f;
        [SerializeField]
        private float m_frontTyreGripBraking = 0.5f;
        [SerializeField]
        private float m_rearTyreGripThrottle = 0.5f;
        [SerializeField]
        private float m_brakeForce = 0.5f;
        [SerializeField]
        private float m_frontTyreGripThrottle = 0.5f;
        [SerializeField]
        private float m_lowSpeedSteering = 0.5f;
        [SerializeField]
        private float m_midSpeedSteering = 0.5f;
        [SerializeField]
        private float m_highSpeedSteering = 0.5f;
        [SerializeField]
        private float m_kersPower = 0.5f;
        [SerializeField]
        private float m_drsRearWingDownforce = 0.5f;
        [SerializeField]
        private float m_drsRearWingDrag = 0.5f;

        /// <summary>
        /// XmlSerializer writes only public read/write members, so these properties, not the
        /// private fields, set the XML element names. Renaming one makes older XML fall back to 0.5
        /// for that value.
        /// </summary>
        public float FrontWingDrag
        {
            get { return m_frontWingDrag; }
            set { m_frontWingDrag = value; }
        }
        public float FrontWingDownforce
        {
            get { return m_frontWingDownforce; }
            set { m_frontWingDownforce = value; }
        }
        public float RearWingDrag
        {
            get { return m_rearWingDrag; }
            set { m_rearWingDrag = value; }
        }
        public float RearWingDownforce
        {
            get { return m_rearWingDownforce; }
            set { m_rearWingDownforce = value; }
        }
        public float EnginePower
        {
            get { return m_enginePower; }
            set { m_enginePower = value; }
        }
        public float GearboxLength
        {
            get { return m_gearBoxLength; }
            set { m_gearBoxLength = value; }
        }
        public float BodyDrag
        {
            get { return m_mBodyDrag; }
            set { m_mBodyDrag = value; }
        }
        public float BodyDownforce
        {
            get { return m_mBodyDownforce; }
            set { m_mBodyDownforce = value; }
        }
        public float TractionControl
        {
            get { return m_tractionControl; }
            set { m_tractionControl = value; }
        }
        public float FrontTyreWear
        {
            get { return m_frontTyreWear; }
            set { m_frontTyreWear = value; }
        }
        public float RearTyreWear
        {
            get { return m_rearTyreWear; }
            set { m_rearTyreWear = value; }
        }
        public float FrontTyreGripBraking
        {
            get { return m_frontTyreGripBraking; }
            set { m_frontTyreGripBraking = value; }
        }
        public float RearTyreGripThrottle
        {
            get { return m_rearTyreGripThrottle; }
            set { m_rearTyreGripThrottle = value; }
        }
        public float BrakeForce
        {
            get { return m_brakeForce; }
            set { m_brakeForce = value; }
        }
        public float FrontTyreGripThrottle
        {
            get { return m_frontTyreGripThrottle; }
            set { m_frontTyreGripThrottle = value; }
        }
        public float LowSpeedSteering
        {
            get { return m_lowSpeedSteering; }
            set { m_lowSpeedSteering = value; }
        }
        public float MidSpeedSteering
        {
            get { return m_midSpeedSteering; }
            set { m_midSpeedSteering = value; }
        }
        public float HighSpeedSteering
        {
            get { return m_highSpeedSteering; }
            set { m_highSpeedSteering = value; }
        }
        public float KERSPower
        {
            get { return m_kersPower; }
            set { m_kersPower = value; }
        }
        public float DRSRearWingDrag
        {
            get { return m_drsRearWingDrag; }
            set { m_drsRearWingDrag = value; }
        }
        public float DRSRearWingDownforce
        {
            get { return m_drsRearWingDownforce; }
            set { m_drsRearWingDownforce = value; }
        }

        /// <summary>
        /// Serializes through a UTF-8 StreamWriter into a memory stream, then decodes the stream's
        /// bytes back into a string.
        /// </summary>
        public static string SerializeToXMLString(Data toSerialize)
        {
            var serializer = new XmlSerializer(typeof(Data));

            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            System.IO.StreamWriter writer = new System.IO.StreamWriter(stream, System.Text.Encoding.UTF8);

            serializer.Serialize(writer, toSerialize);
            // GetBuffer exposes the whole internal array, which can be longer than what was
            // written, so only the first Length bytes are decoded.
            string xmlString = System.Text.Encoding.UTF8.GetString(stream.GetBuffer(), 0, (int)stream.Length);

            writer.Close();
            stream.Close();

            return xmlString;
        }

        /// <summary>
        /// Encodes the string as UTF-8 and lets XmlSerializer read it back. Malformed XML throws
        /// here, and LoadPhysicsDataFromString catches it.
        /// </summary>
        public static Data DeserializeFromXMLString(string xmlString)
        {
            var serializer = new XmlSerializer(typeof(Data));

            System.IO.MemoryStream stream = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(xmlString));
            System.IO.StreamReader reader = new System.IO.StreamReader(stream, System.Text.Encoding.UTF8);

            object data = serializer.Deserialize(reader);

            reader.Close();

            // The as cast yields null instead of throwing if the result is not a Data.
            return data as Data;
        }

        /// <summary>
        /// Copies every field into a new instance, so the copy can be edited without touching this
        /// one. A field added to Data must be added here and in Equals as well.
        /// </summary>
        public Data Clone()
        {
            return new Data()
            {
                m_frontWingDrag = this.m_frontWingDrag,
                m_frontWingDownforce = this.m_frontWingDownforce,
                m_rearWingDrag = this.m_rearWingDrag,
                m_rearWingDownforce = this.m_rearWingDownforce,
                m_enginePower = this.m_enginePower,
                m_gearBoxLength = this.m_gearBoxLength,
                m_mBodyDrag = this.m_mBodyDrag,
                m_mBodyDownforce = this.m_mBodyDownforce,
                m_tractionControl = this.m_tractionControl,
                m_frontTyreWear = this.m_frontTyreWear,
                m_rearTyreWear = this.m_rearTyreWear,
                m_frontTyreGripBraking = this.m_frontTyreGripBraking,
                m_rearTyreGripThrottle = this.m_rearTyreGripThrottle,
                m_brakeForce = this.m_brakeForce,
                m_frontTyreGripThrottle = this.m_frontTyreGripThrottle,
                m_lowSpeedSteering = this.m_lowSpeedSteering,
                m_midSpeedSteering = this.m_midSpeedSteering,
                m_highSpeedSteering = this.m_highSpeedSteering,
                m_kersPower = this.m_kersPower,
                m_drsRearWingDrag = this.m_drsRearWingDrag,
                m_drsRearWingDownforce = this.m_drsRearWingDownforce,
            };
        }

        /// <summary>
        /// Compares all 21 fields with exact float equality, so values that differ only by rounding
        /// count as different. other must not be null, because its fields are read without a check.
        /// </summary>
        public bool Equals(Data other)
        {
            return
                other.m_frontWingDrag == this.m_frontWingDrag &&
                other.m_frontWingDownforce == this.m_frontWingDownforce &&
                other.m_rearWingDrag == this.m_rearWingDrag &&
                other.m_rearWingDownforce == this.m_rearWingDownforce &&
                other.m_enginePower == this.m_enginePower &&
                other.m_gearBoxLength == this.m_gearBoxLength &&
                other.m_mBodyDrag == this.m_mBodyDrag &&
                other.m_mBodyDownforce == this.m_mBodyDownforce &&
                other.m_tractionControl == this.m_tractionControl &&
                other.m_frontTyreWear == this.m_frontTyreWear &&
                other.m_rearTyreWear == this.m_rearTyreWear &&
                other.m_frontTyreGripBraking == this.m_frontTyreGripBraking &&
                other.m_rearTyreGripThrottle == this.m_rearTyreGripThrottle &&
                other.m_brakeForce == this.m_brakeForce &&
                other.m_frontTyreGripThrottle == this.m_frontTyreGripThrottle &&
                other.m_lowSpeedSteering == this.m_lowSpeedSteering &&
                other.m_midSpeedSteering == this.m_midSpeedSteering &&
                other.m_highSpeedSteering == this.m_highSpeedSteering &&
                other.m_kersPower == this.m_kersPower &&
                other.m_drsRearWingDrag == this.m_drsRearWingDrag &&
                other.m_drsRearWingDownforce == this.m_drsRearWingDownforce;
        }
    }

    /// <summary>
    /// Any exception from parsing is reported through DebugUtils.Assert and turned into a null
    /// return instead of reaching the caller.
    /// </summary>
    public static Data LoadPhysicsDataFromString(string xmlString)
    {
        try
        {
            Data assetData = Data.DeserializeFromXMLString(xmlString);
            return assetData;
        }
        catch
        {
            DebugUtils.Assert("Load of asset failed!");
        }

        return null;
    }

    /// <summary>
    /// A failed parse gives null, which AssignFromData ignores, so the previous data stays in
    /// place.
    /// </summary>
    public void LoadFromString(string xmlString)
    {
        Data handlingModelProperties = LoadPhysicsDataFromString(xmlString);
        AssignFromData(handlingModelProperties);
    }

    /// <summary>
    /// Null is ignored. Otherwise newData itself, not a copy, becomes the held data and is pushed
    /// to the physics component at once, so the caller's later edits to it show up here too.
    /// </summary>
    public void AssignFromData(Data newData)
    {
        if(newData != null)
        {
            m_physicsData = newData;
            SetDataOnPhysics();
        }
    }

    /// <summary>
    /// Looks up CarPhysicsNew on this GameObject on every call. With none attached, the data is
    /// only stored on this component.
    /// </summary>
    private void SetDataOnPhysics()
    {
        CarPhysicsNew physics = GetComponent<CarPhysicsNew>();
        if (physics != null)
        {
            physics.PhysicsData = m_physicsData;
        }
    }

    /// <summary>
    /// Unlike AssignFromData, this keeps a copy and does not push it to the physics component.
    /// handlingData must not be null.
    /// </summary>
    private void AttachHandlingModel(Data handlingData)
    {
        m_physicsData = handlingData.Clone();
    }
}
