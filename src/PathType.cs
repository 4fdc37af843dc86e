/*
 * Marks a path root with its traversal type; FollowPathSettings reads Type, and Random starts at a
 * random waypoint.
 */
using UnityEngine;

public class PathType : MonoBehaviour {
	
	public enum PathTypes
	{
		Standard, Looped, Patrol, Random
	}

	/// <summary>
	/// Defaults to Looped, but a path root without this component stays Standard in
	/// FollowPathSettings.
	/// </summary>
	public PathTypes Type = PathTypes.Looped;
}
