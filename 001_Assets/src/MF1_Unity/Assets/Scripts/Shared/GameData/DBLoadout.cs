using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Collections;

namespace MicroF1.GameData
{
    [Serializable]
    public class EmblemRecipe
    {
        public EmblemRecipe(int[] colours, short[] emblemLayers)
        {
            Colours = colours;
            EmblemLayers = emblemLayers;
        }

        public EmblemRecipe() { }

        public int[] Colours { get; private set; }
        public short[] EmblemLayers { get; private set; }
    }

    [Serializable]
    public class ItemIDAndLevel
    {
        public ItemIDAndLevel() { }

        int m_itemID;
        public int ID
        {
            get { return m_itemID; }
            set { m_itemID = value; }
        }

        int m_itemLevel;
        public int Level
        {
            get { return m_itemLevel; }
            set { m_itemLevel = value; }
        }
    }

    /// <summary>
    /// DBL stands for DataBase Loadout, as opposed to LoadoutController which is a runtime component of a car. This is not runtime just a runtime datastore in the game session
    /// </summary>
    [Serializable]
    public class DBLoadout
    {
        public DBLoadout() { }

        /// <summary>
        /// The level for item slot k is stored under key 254 - k, so slot 2's level sits at key
        /// 252.
        /// </summary>
        private const byte c_byteKeyBackEnd = 254;

        private string m_name;
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        private int? m_slotItemID;
        public int? SlotItemID
        {
            get { return m_slotItemID; }
            set { m_slotItemID = value; }
        }

        /// <summary>
        /// Keyed by the byte slot that the getters below read, with item IDs in 0-127. A slot with
        /// no entry reads as item ID 0.
        /// </summary>
        private  Dictionary<byte, ItemIDAndLevel> m_components = new Dictionary<byte, ItemIDAndLevel>();
        [XmlIgnore]
        public Dictionary<byte, ItemIDAndLevel> Components
        {
            get { return m_components; }
        }

        public int Engine
        {
            get { return m_components.ContainsKey((byte)2) ? m_components[(byte)2].ID : 0;}
        }

        public int FrontWings
        {
            get { return m_components.ContainsKey((byte)0) ? m_components[(byte)0].ID : 0;}
        }

        public int RearWings
        {
            get { return m_components.ContainsKey((byte)1) ? m_components[(byte)1].ID : 0; }
        }

        public int Brakes
        {
            get { return m_components.ContainsKey((byte)3) ? m_components[(byte)3].ID : 0; }
        }

        public int Fuselage
        {
            get { return m_components.ContainsKey((byte)4) ? m_components[(byte)4].ID : 0; }
        }

        public int AirIntake
        {
            get { return m_components.ContainsKey((byte)5) ? m_components[(byte)5].ID : 0; }
        }

        public int GearBox
        {
            get { return m_components.ContainsKey((byte)6) ? m_components[(byte)6].ID : 0; }
        }

        public int KERS
        {
            get { return m_components.ContainsKey((byte)7) ? m_components[(byte)7].ID : 0; }
        }

        public int Suspension
        {
            get { return m_components.ContainsKey((byte)8) ? m_components[(byte)8].ID : 0; }
        }

        /// <summary>
        /// Key 0 holds the name, key 1 the slot item ID and key 2 the component table. If key 1 is
        /// missing or not a boxed int, the slot item ID becomes null. If key 2 is missing, the
        /// foreach below throws.
        /// </summary>
        public void FromHashtable(Hashtable data)
        {
            if (data.ContainsKey((byte)0))
            {
                m_name = data[(byte)0] as string;                
            }
            else
            {
                m_name = null;
            }

            m_slotItemID = data[(byte)1] as int?;

            var comps = data[(byte)2] as Hashtable;
            m_components.Clear();

            foreach (byte key in comps.Keys)
            {
                // Keys above 127 are level entries, read through their item key rather than on
                // their own.
                if (key > 127)
                {
                    //ignore back end key
                    continue;
                }

                // Both values must be boxed ints. A missing level entry or another type makes the
                // unboxing cast throw.
                int itemID = (int) comps[key];
                int itemLevel = (int) comps[(byte) (c_byteKeyBackEnd - key)];
                m_components[key] = new ItemIDAndLevel { ID = itemID, Level = itemLevel }; 
            }
        }

        /// <summary>
        /// This is different from our custom Hashtable entry.
        /// Use our custom ones for network QOL changes or special handling
        /// </summary>
        /// <returns></returns>
        public Hashtable ToHashtable()
        {
            // Writes the layout that FromHashtable reads. Components with ID 0 are dropped, so
            // they come back as empty slots.
            Hashtable hash = new Hashtable();

            Hashtable componentHash = new Hashtable();

            foreach (var key in m_components.Keys)
            {
                if (key > 127)
                {
                    //ignore back end key
                    continue;
                }
                //Don't store empty ids
                if (m_components[key].ID == 0)
                {
                    continue;
                }
                var item = m_components[key];             

                //Add comonent item and level keys
                componentHash[key] = item.ID;
                // Example: slot 0 stores its ID at key 0 and its level at key 254.
                componentHash[(byte) (c_byteKeyBackEnd - key)] = item.Level;
            }

            // A null name writes no key 0, and FromHashtable then reads the name back as null.
            if (m_name != null)
            {
                m_name.Trim();
                if (m_name != null)
                {
                    hash[(byte) 0] = m_name;
                }
            }

            // Always written, even when null, so key 1 is present for the reader.
            hash[(byte) 1] = m_slotItemID;
            hash[(byte) 2] = componentHash;
            return hash;
        }



        /// <summary>
        /// An itemID of 0 clears the slot, which matches the getters reporting 0 for a missing
        /// slot. An existing entry is updated in place, so references taken from Components see the
        /// change.
        /// </summary>
        public void SetComponent(ComponentType type, int itemID, int itemLevel)
        {
            if (itemID == 0)
            {
                m_components.Remove((byte) type);
                return;
            }

            ItemIDAndLevel slot = null;
            if (m_components.TryGetValue((byte)type, out slot))
            {
                 slot.ID = itemID;
                 slot.Level = itemLevel;
            }
            else
            {
                //Add new item and level
                m_components[(byte) type] = new ItemIDAndLevel
                    {
                        ID = itemID,
                        Level = itemLevel
                    };
            }              
        }

        /// <summary>
        /// True only if every component's item ID is a key in ownedItems. Levels are not checked,
        /// and an empty loadout passes.
        /// </summary>
        public bool Validate(Dictionary<int,int> ownedItems)
        {
            bool validated = true;
            foreach(var key in m_components.Keys)
	        {
                
                if(!ownedItems.ContainsKey(m_components[key].ID))
                {                
                    validated = false;
                    break;
                }
	        }
            return validated;
        }
    }

    /// <summary>
    /// Class representing a single Decal. Has overloads to create one of these from a DBL containiner family.
    /// This is never send over the wire as it's set.
    /// </summary>
    [Serializable]
    public struct Decal
    {
        public int QuestID { get; set; }
        public bool IsInverted { get; set; }

        

        /// <summary>
        /// Stores this instance of the decal int he dictionary, starting from the given offset. Returns the offset after adding just the decal (the next free slot)
        /// </summary>
        public byte AddToDictionary(Dictionary<byte, object> hash, byte offset)
        {
            hash[offset++] = QuestID;
            hash[offset++] = IsInverted;
            return offset;
        }

        /// <summary>
        /// Gets this instance of the decal from the given dictionary, starting at the given offset. Returns the offset after adding just the decal (the next free slot)
        /// </summary>
        public byte GetFromDictionary(Dictionary<byte, object> hash, byte offset)
        {
            QuestID = (int)hash[offset++];
            IsInverted = (bool)hash[offset++];
            return offset;
        }
    }
}
