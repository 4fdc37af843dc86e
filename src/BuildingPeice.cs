/*
 * Adds its GameObject to the Owner segment's building list on Start and removes it on destroy,
 * which drives that segment's health.
 */
using UnityEngine;

public class BuildingPeice : MonoBehaviour {
	public BuildingSegment.Segment Owner;
	// Use this for initialization
	void Start () {
		BuildingSegment.RegisterBuildingWithSegment(Owner, this.gameObject);
	}
	
	void OnDestroy()
	{
		BuildingSegment.RemoveBuildingFromSegment(Owner, this.gameObject);
	}
}
