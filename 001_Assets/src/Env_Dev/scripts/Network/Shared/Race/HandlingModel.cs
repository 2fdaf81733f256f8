/*
 * Handling models keyed by ID, plus a map that links a car ID and a handling category to a model
 * ID. Only HandlingModel converts to and from a Hashtable.
 */
using System;
using System.Collections;

namespace Shared.Race
{
    [Serializable]
    public class HandlingModel
    {
        public HandlingModel() { }

        public int    HandlingModelID { get; set;   }

        public string HandlingData    { get; set;   }

        public string HandlingName    { get; set;   }

        public System.Collections.Hashtable ToHashtable()
        {
            System.Collections.Hashtable hash = new System.Collections.Hashtable();
            // Keys here are boxed ints, not bytes as in the other Hashtable forms. A lookup with
            // (byte)0 would not find them, because a boxed byte and a boxed int are not equal.
            hash.Add(0, HandlingModelID);
            hash.Add(1, HandlingData);
            hash.Add(2, HandlingName);
            return hash;
        }

        public void FromHashtable(System.Collections.Hashtable hash)
        {
            // The direct casts require the exact stored types, and a missing key 0 unboxes null
            // and throws.
            HandlingModelID = (int)hash[0];
            HandlingData    = (string)hash[1];
            HandlingName    = (string)hash[2];
        }

    }

    [Serializable]
    public class HandlingModelCarMap
    {
        public HandlingModelCarMap() { }

        public int CarID { get; set; }

        public int HandlingCategoryID{ get; set; }

        public int HandlingModelID { get; set; }
        
    }
}
