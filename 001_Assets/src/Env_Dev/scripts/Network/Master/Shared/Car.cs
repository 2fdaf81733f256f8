using System;
using System.Collections;

namespace Master.Shared
{
  	/// <summary>
  	/// Uses byte keys 1 and 2, and the Hashtable constructor reads the same keys.
  	/// </summary>
  	public class CarModel
	{
        public CarModel(Hashtable hash)
        {
            Path = (string)hash[(byte)1];
            Prefabname = (string)hash[(byte)2];
        }

        public CarModel(string path, string prefabName)
        {
            Path = path;
            Prefabname = prefabName;
        }
        
        public string  Path      { get; set; }
		public string  Prefabname  { get; set; }

        public System.Collections.Hashtable ToHastable()
        {
            System.Collections.Hashtable hash = new System.Collections.Hashtable();
            hash.Add((byte)1, Path);
            hash.Add((byte)2, Prefabname);
            return hash;
        }
	}
    
    /// <summary>
    /// Unlike the other classes here, this table uses boxed int keys. A table built with byte keys
    /// would not match, because a boxed byte and a boxed int are never equal as keys.
    /// </summary>
    public class CarProxy
	{
        public CarProxy()
        {
        }

        /**
         * Identifies the car type stored in the database
         */
		public int     CarID	    {   get; set;   }

        /*
        * Verbose description of the car type
        */
        public string   CarDescription  {   get; set;   }

        /**
         * Name of the car type in game
         */
        public string  DisplayName  {   get; set;   }

        /**
         * String id of the logo used on the car
         */
        public string  LogoName  {   get; set;   }

		public string  BundlePath  {   get; set;   }

        /**
         * Identifies the Car prefab name in game
         */
		public string  PrefabName  {   get; set;   }

        public int     NumAvailable {   get; set;   }

        /**
         * the team associated with this car 
         *  nb: not all cars have a team associated.
         */
        public int?    LicensedTeamID {   get; set;   }

        /**
         * The mask of separate licenses that are bundled in with the car type
         */
        public int     LicensedTeamMask {   get; set;   }

        public string EngineAudioName { get; set; }

        public byte Tier { get; set; }
        public System.Collections.Hashtable ToHashtable()
        {
            System.Collections.Hashtable hash = new System.Collections.Hashtable();
            hash.Add(0, CarID);
            hash.Add(1, CarDescription);
            hash.Add(2, DisplayName);
            hash.Add(3, LogoName);
            hash.Add(4, BundlePath);
            hash.Add(5, PrefabName);
            hash.Add(6, NumAvailable);
            // Key 7 is present only when a team is set. FromHashtable leaves LicensedTeamID
            // unchanged when the key is absent.
            if (LicensedTeamID.HasValue)
            {
                // A nullable with a value boxes as a plain int, so the reader's (int) cast works.
                hash.Add(7, LicensedTeamID);
            }

            hash.Add(8, EngineAudioName);
            hash.Add(9, LicensedTeamMask);
            hash.Add(10, Tier);
            return hash; 
        }

        public void FromHashtable(System.Collections.Hashtable hash)
        {
            CarID = (int)hash[0];
            CarDescription = (string)hash[1];
            DisplayName = (string)hash[2];
            LogoName = (string)hash[3];
            BundlePath = (string)hash[4];
            PrefabName = (string)hash[5];

            NumAvailable = (int)hash[6];
            if (hash.ContainsKey(7))
            {
                LicensedTeamID = (int)hash[7];
            }

            EngineAudioName = (string)hash[8];
            LicensedTeamMask = (int)hash[9];
            // Tier is written as a byte and must be unboxed as one.
            Tier = (byte)hash[10];
        }
	}
}
