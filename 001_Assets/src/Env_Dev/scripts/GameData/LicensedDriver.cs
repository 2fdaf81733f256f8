/*
 * Holds a licensed team and its drivers; each can be serialised to XML as attributes and to a
 * Hashtable keyed by small byte codes. The team's Hashtable nests one driver Hashtable per driver
 * under key 8, keyed by driver ID. Reading that table rebuilds the driver list by constructing
 * each LicensedDriver from its nested table. Writing and reading must use the same keys and boxed
 * types, because every field is read back with a direct cast.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace MicroF1.GameData
{
    [Serializable]
	public class LicensedDriver
	{
        public LicensedDriver(System.Collections.Hashtable hash)
        {
            FromHashtable(hash);
        }

        public LicensedDriver()
        {
        }

        [XmlAttribute]
        public int LicensedDriverID { get; set; }

        [XmlAttribute]
        public int LicensedTeamID { get; set; }

        [XmlAttribute]
        public string DriverName { get; set; }
	
        [XmlAttribute]
        public short NationalityID { get; set; }
	
        [XmlAttribute]
        public int DriverImage { get; set; }

        /// <summary>
        /// Key 0 carries the team ID and key 1 the driver ID, the reverse of the property order;
        /// FromHashtable uses the same mapping.
        /// </summary>
        public System.Collections.Hashtable ToHashtable()
        {
            System.Collections.Hashtable hash = new System.Collections.Hashtable();
            hash.Add((byte)0, LicensedTeamID);
            hash.Add((byte)1, LicensedDriverID);
            hash.Add((byte)2, DriverName);
            hash.Add((byte)3, DriverImage);
            hash.Add((byte)4, NationalityID);
            return hash; 
        }

        /// <summary>
        /// Each value is unboxed with a direct cast, so the table must hold exactly int, int,
        /// string, int and short at keys 0–4. A missing int or short key unboxes null and throws
        /// NullReferenceException, and a different boxed type throws InvalidCastException.
        /// </summary>
        public void FromHashtable(System.Collections.Hashtable hash)
        {
            LicensedTeamID = (int)hash[(byte)0];
            LicensedDriverID = (int)hash[(byte)1];
            DriverName = (string)hash[(byte)2];
            DriverImage = (int)hash[(byte)3];
            NationalityID = (short)hash[(byte)4];
        }

	}

    [Serializable]
    public class LicensedTeam
    {
        public LicensedTeam(System.Collections.Hashtable hash)
        {
            FromHashtable(hash);
        }
        public LicensedTeam()
        {
        }


        /// <summary>
        /// Backing list for Drivers; it is created with the object and never replaced, so the
        /// Drivers getter always returns the same list.
        /// </summary>
        List<LicensedDriver> m_licensedDrivers = new List<LicensedDriver>();
        

        [XmlAttribute]
        public int LicensedTeamID { get; set; }

        [XmlAttribute]
        public string DisplayName { get; set; }
        
        [XmlAttribute]
        public string LogoName { get; set; }
        
        [XmlAttribute]
        public int CarID { get; set; }
        
        [XmlAttribute]
        public string CarDescription { get; set; }

        [XmlAttribute]
        public string BundlePath { get; set; }
        
        [XmlAttribute]
        public string PrefabName { get; set; }

        [XmlAttribute]
        public int QuestID { get; set; }

        [XmlArray("Drivers")]
        [XmlArrayItem("Driver")]
        public List<LicensedDriver> Drivers { get { return m_licensedDrivers; } }

        private int m_licensedTeamMask;
        public int LicensedTeamMask { get { return m_licensedTeamMask; } set { m_licensedTeamMask = value; } }

        public System.Collections.Hashtable ToHashtable()
        {
            System.Collections.Hashtable hash = new System.Collections.Hashtable();
            hash.Add((byte)0, LicensedTeamID);
            hash.Add((byte)1, DisplayName);
            hash.Add((byte)2, LogoName);
            hash.Add((byte)3, CarID);
            hash.Add((byte)4, CarDescription);
            hash.Add((byte)5, BundlePath);
            hash.Add((byte)6, PrefabName);
            hash.Add((byte)7, QuestID);
            // Key 9 is written before the drivers, which are added under key 8 only when there is
            // at least one driver.
            hash.Add((byte)9, LicensedTeamMask);

            if (this.Drivers.Count > 0)
            {
                System.Collections.Hashtable driversHash = new System.Collections.Hashtable();
                foreach (LicensedDriver driver in Drivers)
                {
                    // Drivers are keyed by LicensedDriverID, so two drivers with the same ID make
                    // Hashtable.Add throw ArgumentException.
                    driversHash.Add(driver.LicensedDriverID, driver.ToHashtable());
                }
                hash.Add((byte)8, driversHash);
            }
            return hash;
        }

        public void FromHashtable(System.Collections.Hashtable hash)
        {
            LicensedTeamID = (int)hash[(byte)0];
            DisplayName = (string)hash[(byte)1];
            LogoName = (string)hash[(byte)2];
            CarID = (int)hash[(byte)3];
            CarDescription = (string)hash[(byte)4];
            BundlePath = (string)hash[(byte)5];
            PrefabName = (string)hash[(byte)6];
            QuestID = (int)hash[(byte)7];
            LicensedTeamMask = (int)hash[(byte)9];

            // Key 8 is absent when the team had no drivers, and in that case the existing Drivers
            // list is kept as it is rather than cleared.
            if (hash.ContainsKey((byte)8))
            {
                Drivers.Clear();
                System.Collections.Hashtable driversHash = (System.Collections.Hashtable)hash[(byte)8];
                // Drivers come back in the Hashtable's enumeration order, which need not match the
                // order in which they were written.
                foreach (System.Collections.Hashtable driverHash in driversHash.Values)
                {
                    LicensedDriver driver = new LicensedDriver(driverHash);
                    Drivers.Add(driver);
                }
            }
        }
    }
}
