/*
 * Tracks the buildings of each base segment through a static map from Segment to its component,
 * which pieces update as they start and are destroyed. Shortly after Awake a segment counts its
 * buildings, and health then measures how much of the LossPercentage share still stands. A segment
 * counts as dead at zero health or below.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuildingSegment : MonoBehaviour {
    public enum Segment { Section1, Section2, Section3, Section4, Section5, Section6, NumSegments };
    public Segment SegmentSection;
	static Dictionary<Segment, BuildingSegment> s_BaseSegments = new Dictionary<Segment, BuildingSegment>();
	List<GameObject> m_Buildings = new List<GameObject>();
	int m_MinimumRemaining = 20;
	public float LossPercentage = 0.5f;
    int m_OriginalBuildingCount = 20;
	bool m_Counted;

    void Awake()
    {
		// A later segment with the same SegmentSection replaces the earlier entry.
		s_BaseSegments[SegmentSection] = this;
		// The short delay lets pieces that register in their Start be included in the count.
		Invoke("InitializeLifeValues", .05f);
    }

	public static float GetSegmentHeath(Segment section)
	{
		// The Dictionary indexer throws KeyNotFoundException if no segment registered that
		// section.
		return s_BaseSegments[section].GetHealth();
	}

	public static bool SegmentIsDead(Segment section)
	{
		return GetSegmentHeath(section) <= 0;
	}
	
	public float GetHealth()
	{
		// Health is 1 at the original count and 0 once the loss share is gone, e.g. 40 buildings
		// at 0.5 gives 30 left → (30-20)/(40-20) = 0.5. A segment reads as standing until it is
		// counted.
		if (!m_Counted)
			return 1f;
		return (float)(m_Buildings.Count - m_MinimumRemaining) / (float)(m_OriginalBuildingCount - m_MinimumRemaining);
	}
	
    void InitializeLifeValues()
    {
		// The int cast truncates the loss, rounding the minimum up. For example, 25 buildings at
		// 0.5 lose 12, so the minimum is 13.
		m_MinimumRemaining = m_Buildings.Count - (int)(m_Buildings.Count * LossPercentage);
        m_OriginalBuildingCount = m_Buildings.Count;
		m_Counted = true;
    }

	
	public static void RegisterBuildingWithSegment(Segment Section, GameObject Building)
	{
		s_BaseSegments[Section].m_Buildings.Add(Building);
	}
	
	public static void RemoveBuildingFromSegment(Segment Section, GameObject Building)
	{
		s_BaseSegments[Section].m_Buildings.Remove(Building);
	}
}
