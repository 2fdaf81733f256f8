using System;
using System.Collections.Generic;
using System.IO;

namespace Master.Shared
{
    /// <summary>
    /// used to serialise additional data relevant to the ghost recording
    /// </summary>
    public class GhostMetaData
    {
        public const int ObjectWriteSizeBytes = 265;

        /**
      * 1        - SSID and TrackID
      * 2        - race date time, race GUID, gamertag and competitor SSID list
      * 3        - trim start and trim end
      */
        private const int c_latestVersion = 3;

        /// <summary>
        /// Version of serialisation object. 0 is unknown/unsupported
        /// </summary>
        public int Version { get; set; }

        /// <summary>
        /// ssid of the player who recorded the ghost
        /// </summary>
        public long SSID { get; set; }

        /// <summary>
        /// id of the track that was raced
        /// </summary>
        public int TrackID { get; set; }

        /// <summary>
        /// UTC time date of race
        /// </summary>
        public DateTime RaceDateTime { get; set; }

        /// <summary>
        /// guid which identifies the race
        /// </summary>
        public Guid RaceGUID { get; set; }

        /// <summary>
        /// gamertag of the player who recorded the ghost, written at most 20 characters long
        /// </summary>
        public string GamerTag { get; set; }

        /// <summary>
        /// ssids of the other competitors in the race
        /// </summary>
        private long[] m_competitorSSIDs;
        public long[] CompetitorSSIDs { get { return m_competitorSSIDs;  } }

        public int TrimStart;
        public int TrimEnd;

        public GhostMetaData()
        {

        }

        /// <summary>
        /// Fields are read in write order and gated by version, so versions 1–3 all load. Any other
        /// leading value rewinds the stream and marks it version 0, which requires a seekable
        /// stream.
        /// </summary>
        public GhostMetaData(System.IO.Stream str)
        {
            BinaryReader br = new BinaryReader(str);

            Version = br.ReadInt32();
            if (VersionValid(Version))
            {
                if (Version >= 1)
                {
                    SSID = br.ReadInt64();
                    TrackID = br.ReadInt32();
                }
                if (Version >= 2)
                {
                    // FromBinary is the counterpart of ToBinary and keeps the DateTimeKind.
                    RaceDateTime = DateTime.FromBinary(br.ReadInt64());
                    byte[] guidBytes = br.ReadBytes(16);
                    RaceGUID = new Guid(guidBytes);
                    GamerTag = br.ReadString();

                    // The count fits in one byte, so it ranges from 0 to 255.
                    byte competitorSsidListLength = br.ReadByte();
                    // With a count of zero, CompetitorSSIDs stays null rather than becoming an
                    // empty array.
                    if (competitorSsidListLength > 0)
                    {
                        m_competitorSSIDs = new long[competitorSsidListLength];
                        for (int i = 0; i < competitorSsidListLength; i++)
                        {
                            m_competitorSSIDs[i] = br.ReadInt64();
                        }
                    }
                }
                if (Version >= 3)
                {
                    TrimStart = br.ReadInt32();
                    TrimEnd = br.ReadInt32();
                }
            }
            else
            {
                //anything other than valid version we are in pre version 0 territory
                //set to begining of stream and set to version 0
                str.Position = 0;
                Version = 0;
            }
        }

        /// <summary>
        /// Always writes the latest layout. The field order must match the reading constructor. The
        /// date slot receives the time of writing, DateTime.UtcNow.
        /// </summary>
        public void ToStream(Stream str)
        {
            BinaryWriter bw = new BinaryWriter(str);
            bw.Write(c_latestVersion);
            bw.Write(SSID);
            bw.Write(TrackID);
            bw.Write(DateTime.UtcNow.ToBinary());
            bw.Write(RaceGUID.ToByteArray(), 0, 16);
            // Cut to 20 characters. Write(string) adds a length prefix that ReadString consumes.
            string safeString = GamerTag.Length > 20 ? GamerTag.Substring(0,20) : GamerTag;
            bw.Write(safeString);

            // A null list is written as count 0 and read back as null.
            byte competitorSsidListLength = m_competitorSSIDs != null ? (byte)m_competitorSSIDs.Length : (byte)0;
            bw.Write(competitorSsidListLength);
            if (competitorSsidListLength > 0)
            {
                for (int i = 0; i < m_competitorSSIDs.Length; i++)
                {
                    bw.Write(m_competitorSSIDs[i]);
                }
            }
            bw.Write(TrimStart);
            bw.Write(TrimEnd);
        }

        /// <summary>
        /// strip out player ghost ssid from the competitors list used to track the "ghost group"
        /// </summary>
        /// <param name="ssidList">list of ssid's in group</param>
        public void SetSSIDList(List<long> ssidList)
        { 
            // Expects SSID to appear exactly once in ssidList. For example, {5, 7, 9} with SSID 7
            // becomes {5, 9}.
            m_competitorSSIDs = new long[ssidList.Count - 1];
            int index = 0;
            for(int i = 0; i < ssidList.Count; i++)
            {
                if(ssidList[i] == SSID)
                {
                    // Counts the skipped entries so the later ones shift down into the shorter
                    // array.
                    index++;
                    continue;
                }
                m_competitorSSIDs[i-index] = ssidList[i];
            }
        }

        private bool VersionValid(int version)
        {
            // Versions 1 through c_latestVersion are accepted, and 0 and negative values are
            // rejected.
            return version > 0 && version <= c_latestVersion;
        }
    }
}
