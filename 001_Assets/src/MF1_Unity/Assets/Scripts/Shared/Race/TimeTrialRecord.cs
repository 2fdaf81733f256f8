/*
 * Holds one time-trial result and copies it to or from a Hashtable as eight consecutive integer
 * keys, so several records can share one table by chaining the offset each call returns.
 */
using System.Collections;
using MicroF1.GameData;

namespace Shared.Race {
    public struct TimeTrialRecord {
        public int Time { get; set; }
        public string GamerTag { get; set; }
        public long SSID { get; set; }
        public int Rank { get; set; }
        public int NumEntries { get; set; }
        public int Sector1Time { get; set; }
        public int Sector2Time { get; set; }
        public int Sector3Time { get; set; }

        /// <summary>
        /// Reads offs to offs+7 in the order ToHashtable writes them and returns offs+8; a missing
        /// key or a differently boxed value throws on the cast.
        /// </summary>
        public int FromHashtable(Hashtable hash, int offs)
        {
            Time = (int)hash[offs++];
            GamerTag = (string)hash[offs++];
            SSID = (long)hash[offs++];
            Rank = (int)hash[offs++];
            NumEntries = (int)hash[offs++];
            Sector1Time = (int)hash[offs++];
            Sector2Time = (int)hash[offs++];
            Sector3Time = (int)hash[offs++];
            return offs;
        }

        /// <summary>
        /// Hashtable.Add throws on an existing key, so each record needs its own range, e.g.
        /// offsets 0, 8, 16.
        /// </summary>
        public int ToHashtable(Hashtable hash, int offs)
        {
            hash.Add(offs++, Time);
            hash.Add(offs++, GamerTag);
            hash.Add(offs++, SSID);
            hash.Add(offs++, Rank);
            hash.Add(offs++, NumEntries);
            hash.Add(offs++, Sector1Time);
            hash.Add(offs++, Sector2Time);
            hash.Add(offs++, Sector3Time);
            return offs;
        }

        public bool IsValid()
        {
            return !(SSID == 0);
        }
    }
}
