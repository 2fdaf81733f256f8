/*
 * Builds a TrackCornerMarkup from this object's child components. Zones are sorted by their start
 * distance, and each zone's place in that order becomes the ZoneIndex shared by its circles, DRS
 * entries and sector entry. Circle positions keep only the X and Z world axes. The track length is
 * read from the scene object named WaypointController.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using MicroF1.Shared.Utilities;

using Shared.Race;

using UnityEngine;


public class TrackCornerMarkupSerializer : MonoBehaviour
{
    private const TrackCornerCircle.CircleType c_surfacePenaltyType = TrackCornerCircle.CircleType.Level3;

	public string Serialize()
	{
		string xml = null;
		return xml;
	}
	
	public TrackCornerMarkup GetCornerMarkup()
	{
		TrackCornerMarkup cornerMarkup = new TrackCornerMarkup();
		
		List<TrackMarkupZone> zones = new List<TrackMarkupZone>(GetComponentsInChildren<TrackMarkupZone>());
        // Sorting before numbering puts zone indices in track order, whatever order the zones have
        // in the hierarchy.
        zones.Sort((first, second) => first.Start.Distance.CompareTo(second.Start.Distance));

		for (int i = 0; i < zones.Count; i++)
		{
			cornerMarkup.AllZones.Add(new TrackZone() { Start = zones[i].Start.Distance, End = zones[i].End.Distance, Index = i, AlwaysTrigger = zones[i].AlwaysTrigger });
			
            // GetComponentsInChildren also searches the zone object itself and all its nested
            // children, so any circle below zone i is tagged with index i.
            TrackMarkupCircle[] zoneCircles = zones[i].GetComponentsInChildren<TrackMarkupCircle>();
			foreach(var markup in zoneCircles)
			{
                TrackCornerCircle circle = new TrackCornerCircle() {Radius = markup.Radius, WorldPosition = new MicroF1.Shared.Utilities.Vector2(markup.transform.position.x, markup.transform.position.z), ZoneIndex = i, Type = markup.CircleType, NumWarningsBeforePenalty = markup.NumWarningsBeforePenalty};
                // Only Level3 circles get surface penalty data. For other types SurfacePenalty
                // keeps its default.
                if (circle.Type == TrackCornerCircle.CircleType.Level3) {
                    circle.SurfacePenalty = new TrackCornerCircle.SurfacePenaltyData() { SurfacePenaltyLength = markup.SurfacePenaltyLength, SurfacePenaltyWillStack = markup.SurfacePenaltyWillStack };
                }
				cornerMarkup.Circles.Add(circle);
			}

            TrackMarkupDRSZone[] zoneMarkups = zones[i].GetComponentsInChildren<TrackMarkupDRSZone>();
            foreach (var drsMarkup in zoneMarkups) {
                cornerMarkup.DRSData.Add(new TrackDRSZone() {
                    ZoneIndex = i,
                    DRSDetectionPoint = drsMarkup.DRSDetectionPoint
                });
            }
			
			//Add sector definition.
			TrackMarkupSectorDefinition[] sectorDefinitions = zones[i].GetComponentsInChildren<TrackMarkupSectorDefinition>();
			// Extra sector markers in one zone only log a warning, and the zone still adds a
			// single sector entry.
			if (sectorDefinitions.Length > 1)
			{
				DebugUtils.LogWarn(string.Format("There are {0} sector definition zones. There should only be one.", sectorDefinitions.Length));
			}
			if (sectorDefinitions.Length > 0)
			{
				cornerMarkup.SectorDefinitions.Add(new TrackSectorDefinitions() { ZoneIndex = i });
			}

		}
		
		WaypointController trackSpline = null;
		GameObject gameObject = GameObject.Find("WaypointController");
		if (gameObject != null)
		{
			trackSpline = gameObject.GetComponent<WaypointController>();
		}
		cornerMarkup.TrackLength = trackSpline.SplineLength;

		return cornerMarkup;
	}
}
