using System;
using UnityEngine;

/// <summary>
/// One licensed team: its drivers, car prefabs at three detail levels, colours and session and
/// career stats.
/// </summary>
public class LicensedTeamAsset : ScriptableObject
{
    [Serializable]
    public class Driver
    {
        public string NameID;
        public string TextID;
        public string SpriteName;
        public string NationalitySpriteName;

        /// <summary>
        /// Builds a string table key with no separator before "full", e.g. TextID "xyz" gives
        /// "id_xyzfull".
        /// </summary>
        public string StringTableKey
        {
            get
            {
                return string.Format("id_{0}full", TextID);
            }
        }

        #region Driver sessions stats
        public int ChampionshipPositionStat;
        public int ChampionshipPointsStat;
        public int WinsQuantityStat;
        public int PodiumsStat; // How many times has the driver been in first, second of third
        public int PolePositionStat;
        public int FastestLapsStat;
        public int LapsCompletedStat;
        #endregion

        #region Driver career stats
        public string Nationality;
        public int ChampionshipQuantityCareer;
        public int ChampionshipStartYearCareer;
        public int ChampionshipEndYearCareer;
        public int HighestRaceFinishCareer; // Best position ever achived in a race
        public int HighestRaceRepeatedCareer; // Number of races the driver gave the best position for the team
        public int PodiumsCareer; // How many times has the driver been in first, second of third
        public int HighestGridPositionCareer; // Best position ever achived in qualyfing
        public int HighestGridQuantityCareer; // Number of times the best grid position was achieved
        public int FastestLapsCareer;
        /// <summary>
        /// Career points are a float, unlike every other stat here.
        /// </summary>
        public float PointsCareer;

        #endregion
    }

    public int LadderPosition;
    public Driver[] Drivers;
    public Color PrimaryColor;
    public Color SecondaryColor;
    public Color ThirdColor;
    public string FriendlyName = string.Empty;
    public string NameID = string.Empty;

    /// <summary>
    /// Title key is the NameID with a prefix, e.g. "xyz" gives "id_xyz"; the short form below gives
    /// "id_xyz_short".
    /// </summary>
    public string TitleStringID
    {
        get
        {
            return string.Format("id_{0}", NameID);
        }
    }

    public string TitleShortStringID
    {
        get
        {
            return string.Format("id_{0}_short", NameID);
        }
    }

    public string SpriteName = string.Empty;

    /// <summary>
    /// Created at field initialisation so a new asset starts with an instance for each detail
    /// level.
    /// </summary>
    public PrefabResource HighResCar = new PrefabResource();
    public PrefabResource LowResCar = new PrefabResource();
    public PrefabResource VeryLowResCar = new PrefabResource();

    #region Team session stats

    public int ChampionshipPositionStat;

    public int ChampionshipPointsStat;

    public int WinsHighestStat;
    public int WinsQuantityStat; // How many times has the team had a driver winning a race

    public int PolePositionsStat; // Best position ever achived in qualifying
    public int FastestLapsStat;
    #endregion

    #region Team career stats - constructors championships
    public int RacesCompletedCareer;
    public int ConstructorsChampionshipsCareer;
    public int DriversChampionshipsCareer;
    public int WinsHighestCareer;
    public int WinsQuantityCareer; // How many times has the team had a driver winning a race

    public int PolePositionsCareer; // Best position ever achived in qualifying
    public int FastestLapsCareer;
    #endregion
}
