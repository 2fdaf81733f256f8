/*
 * Holds track data in two forms: Track is a flat record copied to and from an integer-keyed
 * Hashtable, while TrackCornerMarkup and the small zone, circle, DRS, sector and grid types are
 * filled by XmlSerializer from attributes and lists. After loading, TrackCornerMarkup.Initialise
 * builds the XmlIgnore'd lookups and sector zones from those lists; until it runs, CircleLookup
 * and DRSZoneLookup are null. Zone and sector bounds lie on a 0 to 1 scale that
 * TrackZone.ProgressInZone tests a progress value against.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using MicroF1.GameData;
using System.Linq;
using MicroF1.Shared.Utilities;

namespace Shared.Race
{
    [Serializable]
    public class Track  
    {
        public Track() { }

        public int TrackID { get; set; }
        public string TrackName { get; set; }
        public string BundlePath { get; set; }
        public string SceneName { get; set; }
        public bool Licensed { get; set; }
        public int HandlingCategoryID { get; set; }
        public int TrackOrdinal { get; set; }
        public float RelevancyRange { get; set; }
        public bool Active { get; set; }
        public int MinimumClass { get; set; }
        /// <summary>
        /// Derived from MinimumClass on every read; never stored or sent in the Hashtable.
        /// </summary>
        public CPI MinimumCPI
        {
            get { return CPICalc.GetCPI(MinimumClass);}
        }
        public string FriendlyName { get; set; }

        /// <summary>
        /// Reads keys 0 to 8 as ToHashtable writes them; MinimumClass and FriendlyName are not in
        /// the table and keep their current values. A missing key or a value boxed as another type,
        /// such as a double at key 7, throws on the cast.
        /// </summary>
        public void FromHashtable(Hashtable hash)
        {
            TrackID = (int)hash[0];
            TrackName = (string)hash[1];
            BundlePath = (string)hash[2];
            SceneName = (string)hash[3];
            Licensed = (bool)hash[4];
            HandlingCategoryID = (int)hash[5];
            TrackOrdinal = (int)hash[6];
            RelevancyRange = (float)hash[7];
            Active = (bool)hash[8];
        }


        /// <summary>
        /// Keys are boxed ints, so a reader must look them up with int keys; a byte key of the same
        /// number would not match.
        /// </summary>
        public Hashtable ToHashtable()
        {
            var hash = new Hashtable();
            hash.Add(0, TrackID);
            hash.Add(1, TrackName);
            hash.Add(2, BundlePath);
            hash.Add(3, SceneName);
            hash.Add(4, Licensed);
            hash.Add(5, HandlingCategoryID);
            hash.Add(6, TrackOrdinal);
            hash.Add(7, RelevancyRange);
            hash.Add(8, Active);
            return hash;
        }
    }

    /// <summary>
    /// The list getters return the live lists, so XmlSerializer adds into them in place without
    /// setters.
    /// </summary>
    [XmlTypeAttribute("CornerMarkup")]
    public class TrackCornerMarkup
    {
        private List<TrackZone> m_allZones = new List<TrackZone>();
        private List<TrackZone> m_circleZones = new List<TrackZone>();
        private List<TrackCornerCircle> m_circles = new List<TrackCornerCircle>();
        private List<TrackZone> m_drsZones = new List<TrackZone>();
        private List<TrackDRSZone> m_drsData = new List<TrackDRSZone>();

        private List<TrackSectorDefinitions> m_sectorDefinitions = new List<TrackSectorDefinitions>();
        /// <summary>
        /// Keys 1, 2 and 3 for the three sectors; stays empty when no sector definition is loaded.
        /// </summary>
        private Dictionary<int, TrackZone> m_sectorZones = new Dictionary<int, TrackZone>();

        private List<TrackGridPosition> m_gridPositions = new List<TrackGridPosition>();
          
        public List<TrackZone> AllZones
        {
            get { return m_allZones; }
        }
        [XmlIgnore]
        public List<TrackZone> CircleZones
        {
            get { return m_circleZones; }
        }
        [XmlIgnore]
        public List<TrackZone> DRSZones
        {
            get { return m_drsZones; }
        }
        [XmlIgnore]
        public Dictionary<int, TrackZone> SectorZones
        {
            get { return m_sectorZones; }
        }
           

        public List<TrackCornerCircle> Circles
        {
            get { return m_circles; }
        }
        public List<TrackDRSZone> DRSData
        {
            get { return m_drsData; }
        }
        public List<TrackSectorDefinitions> SectorDefinitions
        {
            get { return m_sectorDefinitions; }
        }
        public List<TrackGridPosition> GridPositions
        {
            get { return m_gridPositions;}
        }
        public float TrackLength{ get; set;}

        /// <summary>
        /// Every zone Index gets an entry, possibly an empty list.
        /// </summary>
        [XmlIgnore]
        public Dictionary<int, List<TrackCornerCircle>> CircleLookup
        {
            get { return m_circleLookup; }
        }

        [XmlIgnore]
        public Dictionary<int, TrackDRSZone> DRSZoneLookup
        {
            get { return m_drsZoneLookup; }
        }

        /// <summary>
        /// Call after the XML is loaded and again if the lists change; each step rebuilds its own
        /// output from scratch and reads no other step's result, so their order is free.
        /// </summary>
        public void Initialise()
        {
           
            InitialiseCircleLookup();
            InitialiseDRSZoneLookup();
            InitialiseTypedZones();
            InitialiseSectorPoints();
        }

        private Dictionary<int, List<TrackCornerCircle>> m_circleLookup;
        private Dictionary<int, TrackDRSZone> m_drsZoneLookup;
        private void InitialiseCircleLookup()
        {
            m_circleLookup = new Dictionary<int, List<TrackCornerCircle>>();

            foreach (var zone in m_allZones)
            {
                // Two zones with the same Index make Dictionary.Add throw.
                m_circleLookup.Add(zone.Index, new List<TrackCornerCircle>());
            }

            foreach (var circle in m_circles)
            {
                List<TrackCornerCircle> cornerList = null;
                // Circles whose ZoneIndex names no zone are dropped without error.
                if (m_circleLookup.TryGetValue(circle.ZoneIndex, out cornerList))
                {
                    cornerList.Add(circle);
                }
            }
        }
        private void InitialiseDRSZoneLookup()
        {
            //Zone to detection point lookup

            m_drsZoneLookup = new Dictionary<int, TrackDRSZone>();

            foreach (var zone in m_drsData)
            {
                // A second DRS entry for the same ZoneIndex throws here.
                m_drsZoneLookup.Add(zone.ZoneIndex, zone);
            }
        }

        /// <summary>
        /// Only the first sector definition counts, and its ZoneIndex is used as a position in the
        /// AllZones list rather than matched against TrackZone.Index; a position past the end
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        private void InitialiseSectorPoints()
        { 
            m_sectorZones = new Dictionary<int, TrackZone>();
            var firstSectorZone = m_sectorDefinitions.FirstOrDefault();
            if (firstSectorZone != null)
            {
                //add sector one
                var secondSectorZone = m_allZones[firstSectorZone.ZoneIndex];
                // That zone becomes sector 2 and the spans either side become sectors 1 and 3: a
                // zone from 0.4 to 0.7 gives sectors 0 to 0.4, 0.4 to 0.7 and 0.7 to 1.
                m_sectorZones.Add(1, new TrackZone() { Start = 0f, End = secondSectorZone.Start });
                m_sectorZones.Add(2, new TrackZone() { Start = secondSectorZone.Start, End = secondSectorZone.End });
                m_sectorZones.Add(3, new TrackZone() { Start = secondSectorZone.End, End = 1f });
            }
        }

        /// <summary>
        /// A zone joins CircleZones if any circle names its Index and DRSZones if any DRS entry
        /// does, so one zone can be in both; each zone is checked against every circle and DRS
        /// entry.
        /// </summary>
        private void InitialiseTypedZones()
        {
            m_circleZones.Clear();
            m_drsZones.Clear();

            foreach (var z in AllZones)
            {
                var zone = z;
                if (Circles.Any(c => c.ZoneIndex == zone.Index))
                {
                    m_circleZones.Add(zone);
                }

                if (DRSData.Any(d => d.ZoneIndex == zone.Index))
                {
                    m_drsZones.Add(zone);
                }
            }
        }
    }

    [XmlTypeAttribute("Zone")]
    public class TrackZone
    {
        [XmlAttributeAttribute]
        public int Index { get; set; }
        
        [XmlAttributeAttribute]
        public float Start { get; set;}

        [XmlAttributeAttribute]
        public float End { get; set; }
        
        [XmlAttributeAttribute]
        public bool AlwaysTrigger { get; set; }

        /// <summary>
        /// Bounds are exclusive. When End is not after Start the zone wraps through 1 back to 0:
        /// Start 0.9 and End 0.1 accept 0.95 and 0.05 but reject 0.5.
        /// </summary>
        public bool ProgressInZone(float progress)
        {
            if (End > Start)
            {
                return (progress > Start && progress < End);
            }

            // With End equal to Start this holds for every progress except that exact value.
            return (progress > Start || progress < End);
        }
    }

    [XmlTypeAttribute("Circle")]
    public class TrackCornerCircle
    {
        [XmlAttributeAttribute]
        public float Radius { get; set;}
        
        [XmlAttributeAttribute]
        public int ZoneIndex {get;set;}
        
        [XmlAttributeAttribute]
        public int NumWarningsBeforePenalty { get; set; }

        public enum CircleType
        {
            Generic,
            Level1,
            Level2,
            Level3
        }
        
        [XmlAttribute]
        public CircleType Type { get; set; }

        public class SurfacePenaltyData
        {
            [XmlAttributeAttribute]
            public float SurfacePenaltyLength { get; set; }
            
            [XmlAttributeAttribute]
            public bool SurfacePenaltyWillStack { get; set; }
        }

        public SurfacePenaltyData SurfacePenalty{ get; set;}

        /// <summary>
        /// XPos and YPos let XmlSerializer write the XmlIgnore'd WorldPosition as two attributes;
        /// each setter builds a new Vector2 from the current position, changes one coordinate and
        /// assigns it back.
        /// </summary>
        [XmlAttributeAttribute]
        public float XPos { 
            get {return WorldPosition.X;} 
            set {var pos = new Vector2(WorldPosition); pos.X = value; WorldPosition = pos;}
        }
        [XmlAttributeAttribute]
        public float YPos
        {
            get { return WorldPosition.Y; }
            set { var pos = new Vector2(WorldPosition); pos.Y = value; WorldPosition = pos; }
        }

        [XmlIgnoreAttribute]
        public Vector2 WorldPosition { get; set; }


        /// <summary>
        /// Compares squared distance with squared radius, so no square root is needed; a point
        /// exactly on the edge counts as outside. Radius 2 and offset (1, 1) give 2 &lt; 4, inside.
        /// </summary>
        public bool PositionInCircle(Vector2 position)
        {
            return (WorldPosition - position).LengthSquared() < Radius * Radius;
        }

    }

    [XmlTypeAttribute("DRSZone")]
    public class TrackDRSZone
    {
        [XmlAttributeAttribute]
        public int ZoneIndex { get; set; }

        [XmlAttributeAttribute]
        public float DRSDetectionPoint { get; set;}
    }

    [XmlTypeAttribute("SectorDefinitions")]
    public class TrackSectorDefinitions
    {
        /// <summary>
        /// Read as a list position by InitialiseSectorPoints; without XmlAttribute it is written as
        /// a child element, unlike the other markup fields.
        /// </summary>
        public int ZoneIndex { get; set; }
    }

    [XmlTypeAttribute("GridPosition")]
    public class TrackGridPosition
    {
        
        [XmlAttributeAttribute]
        public int GridPosition { get; set; }

        [XmlAttributeAttribute]
        public float WorldPositionX { get; set; }

        [XmlAttributeAttribute]
        public float WorldPositionY { get; set; }

        [XmlAttributeAttribute]
        public float WorldPositionZ { get; set; }

        [XmlAttributeAttribute]
        public float OrientationX { get; set;}
        [XmlAttributeAttribute]
        public float OrientationY { get; set; }
        [XmlAttributeAttribute]
        public float OrientationZ { get; set; }
        [XmlAttributeAttribute]
        public float OrientationW { get; set; }

        [XmlAttributeAttribute]
        public float NormalizedTrackPosition { get; set; }
    }
}
