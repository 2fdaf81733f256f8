/*
 * Race result that also carries the entry ghost, a TimeTrialRecord nested as its own Hashtable
 * under the EntryGhost key after the base fields.
 */
using System.Collections;

using Shared.Race;


namespace Master.Operations
{
    public class TimeTrialResult : RaceResult
    {
        public TimeTrialResult() { }

        private TimeTrialRecord m_entryGhost;
        public TimeTrialRecord EntryGhost { get { return m_entryGhost; } set { m_entryGhost = value; } }

        public override Hashtable ToHashtable()
        {
            Hashtable raceResult = base.ToHashtable();
    		Hashtable ttGhost = new Hashtable();
    		// EntryGhost must be set before ToHashtable is called, because the record is converted
    		// without a null check.
    		m_entryGhost.ToHashtable(ttGhost, 0);
            raceResult.Add((byte)RaceResultParamCodes.EntryGhost, ttGhost);
            return raceResult;
        }

        public override void FromHashtable(System.Collections.IDictionary data)
        {
            base.FromHashtable(data);
            // Without this key, m_entryGhost keeps its previous value.
            if (data.Contains((byte)RaceResultParamCodes.EntryGhost)) {
    			Hashtable ttGhost = (Hashtable)(data[(byte)RaceResultParamCodes.EntryGhost]);
    			m_entryGhost = new TimeTrialRecord();
    			m_entryGhost.FromHashtable(ttGhost, 0);
    		}

        }
    }
}
