/*
 * Moves a car's loadout, livery and emblem between the object and a byte-keyed dictionary, using
 * the private enum values as keys.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace MF1ServerOperations.Shared.Race
{ 
    /// <summary>
    /// Container class which stores all serialiseable values related to the status and look of a car in a race session
    /// </summary>
    [Serializable]
    public class CarConfig
    {
        public CarConfig() { }


        /// <summary>
        /// TeamID and Loadout are left out of XML serialisation, and TeamID is not part of the
        /// dictionary form either.
        /// </summary>
        [XmlIgnore]
        public int TeamID { get; set; }
        [XmlIgnore]
        public MicroF1.GameData.DBLoadout Loadout { get; set; }

        /// <summary>
        /// Dictionary keys. The loadout travels as a Hashtable, the livery as a nested
        /// Dictionary&lt;byte, object&gt; and the emblem as two arrays, so each reader must cast to
        /// the matching form.
        /// </summary>
        private enum CarConfigParameters : byte
        {
            DBLoadout   = 0,
            DBLiveryData = 1,
            EmblemColours = 2,
            EmblemLayers = 3
        }
        
        public MicroF1.GameData.DBTeamLiveryData LiveryData { get; set; }
        
        public MicroF1.GameData.EmblemRecipe Emblem { get; set; }

        /// <summary>
        /// Only keys that are present are read, and properties for absent keys keep their current
        /// values. The emblem is rebuilt only when both the colour and the layer keys are present.
        /// </summary>
        public void FromDictionary(System.Collections.Generic.Dictionary<byte, object> dict)
        {
            if (dict.ContainsKey((byte)CarConfigParameters.DBLoadout))
            {
                Loadout = new MicroF1.GameData.DBLoadout();
                Loadout.FromHashtable((Hashtable)dict[((byte)CarConfigParameters.DBLoadout)]);
            }
            if (dict.ContainsKey((byte)CarConfigParameters.DBLiveryData))
            {
                LiveryData = new MicroF1.GameData.DBTeamLiveryData();
                LiveryData.FromDictionary((Dictionary<byte, object>)dict[((byte)CarConfigParameters.DBLiveryData)]);
            }
            if (dict.ContainsKey((byte)CarConfigParameters.EmblemColours) && dict.ContainsKey((byte)CarConfigParameters.EmblemLayers))
            {
                var colours = ((int[])dict[((byte)CarConfigParameters.EmblemColours)]);
                var layers = ((short[])dict[((byte)CarConfigParameters.EmblemLayers)]);
                Emblem = new MicroF1.GameData.EmblemRecipe(colours, layers);
            }

        }

        public System.Collections.Generic.Dictionary<byte, object> ToDictionary()
        {
            System.Collections.Generic.Dictionary<byte, object> dict = new System.Collections.Generic.Dictionary<byte, object>();

            // The loadout is written unconditionally, so Loadout must be set before calling;
            // livery and emblem are added only when they are non-null.
            dict.Add((byte)CarConfigParameters.DBLoadout, Loadout.ToHashtable());
            if (LiveryData != null)
            {
                dict.Add((byte)CarConfigParameters.DBLiveryData, LiveryData.ToDictionary());
            }
            if (Emblem != null)
            {
                dict.Add((byte)CarConfigParameters.EmblemColours, Emblem.Colours);
                dict.Add((byte)CarConfigParameters.EmblemLayers, Emblem.EmblemLayers);
            }
            return dict;
        }

    }
}    
