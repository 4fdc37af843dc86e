using System;
using System.Collections.Generic;
using UnityEngine;

#region SEEK
/// <summary>
/// Settings for Seek.
/// </summary>
[Serializable]
public class SeekSettings		
{
	GameObject targetObj;
	
	public string TargetName = "PlayerRoot";
	public float Weight = 0.5f;
	
	
	public void InitializeSeekSettings()
	{
		// Looked up by name only when this method is called. The lookup is not repeated if the
		// object appears later.
		TargetObject = GameObject.Find(TargetName);
		
		if (TargetObject == null)
		{ 
			// A missing target is only logged. TargetObject stays null, and users must check for
			// that.
			Debug.Log("SeekSettings: Cannot find " + TargetName); 
		}
	}
	
	// Accessors

	public GameObject TargetObject
	{
		get { return targetObj; }
		set { targetObj = value; }
	}
}

/// <summary>
/// Settings for SeekToPosition.
/// </summary>
[Serializable]
public class SeekToPositionSettings		
{
	/// <summary>
	/// Used as given, with no lookup and no transform.
	/// </summary>
	public Vector3 Position = Vector3.zero; ///< An actual position (in world coordinates).
	public float Weight = 0.5f;
}
#endregion

#region FLEE
/// <summary>
/// Settings for Flee.
/// </summary>
[Serializable]
public class FleeSettings	
{
	GameObject targetObj;
	
	public string TargetName = "PlayerRoot";
	/// <summary>
	/// The default of -1 is a sentinel. Its meaning is decided by the code that reads it.
	/// </summary>
	public float PanicRange = -1f;
	public float Weight = 0.5f;
	
	public void InitializeFleeSettings()
	{
		// Same one-time name lookup as SeekSettings.
		TargetObject = GameObject.Find(TargetName);
		
		if (TargetObject == null)
		{ 
			Debug.Log("FleeSettings: Cannot find " + TargetName); 
		}
	}
	
	// Accessors
	
	public GameObject TargetObject
	{
		get { return targetObj; }
		set { targetObj = value; }
	}
}
#endregion

#region ARRIVE
/// <summary>
/// Settings for Arrive.
/// </summary>
[Serializable]
public class ArriveSettings	
{
	GameObject targetObj;
	
	public string TargetName = "PlayerRoot";
	/// <summary>
	/// Used by the arrive behaviour to pick how sharply to slow down.
	/// </summary>
	public DecelerationSpeed Deceleration = DecelerationSpeed.Normal;
	public float BreakDistance = 5.0f;
	public float Weight = 0.5f;
	
	/// <summary>
	/// The enum values are numbers. A larger value means slower deceleration, so Slow is 3 and Fast
	/// is 1.
	/// </summary>
	public enum DecelerationSpeed
	{
		Slow = 3,
		Normal = 2,
		Fast = 1
	}
	
	public void InitializeArriveSettings()
	{
		TargetObject = GameObject.Find(TargetName);
		
		if (TargetObject == null)
		{ 
			Debug.Log("ArriveSettings: Cannot find " + TargetName); 
		}
	}
	
	// Accessors
	
	public GameObject TargetObject
	{
		get { return targetObj; }
		set { targetObj = value; }
	}
}
#endregion

#region PURSUIT
/// <summary>
/// Settings for Pursuit.
/// </summary>
[Serializable]
public class PursuitSettings	
{
	GameObject targetObj;
	
	public string TargetName = "PlayerRoot";
	public float Weight = 0.5f;
	
	public void InitializePursuitSettings()
	{
		TargetObject = GameObject.Find(TargetName);
		
		if (TargetObject == null)
		{ 
			Debug.Log("PursuitSettings: Cannot find " + TargetName); 
		}
	}
	
	// Accessors
	
	public GameObject TargetObject
	{
		get { return targetObj; }
		set { targetObj = value; }
	}
}
#endregion

#region EVADE
/// <summary>
/// Settings for Evade.
/// </summary>
[Serializable]
public class EvadeSettings	
{
	GameObject targetObj;
	
	public string TargetName = "PlayerRoot";
	/// <summary>
	/// The default of -1 is a sentinel, as in FleeSettings.
	/// </summary>
	public float PanicRange = -1f;
	public float Weight = 0.5f;
	
	public void InitializeEvadeSettings()
	{
		TargetObject = GameObject.Find(TargetName);
		
		if (TargetObject == null)
		{ 
			Debug.Log("EvadeSettings: Cannot find " + TargetName); 
		}
	}
	
	// Accessors
	
	public GameObject TargetObject
	{
		get { return targetObj; }
		set { targetObj = value; }
	}
}
#endregion

#region MOVE FORWARD
/// <summary>
/// Settings for MoveForward.
/// </summary>
[Serializable]
public class MoveForwardSettings	
{
	public float Weight = 0.5f;
}
#endregion

#region WANDER
/// <summary>
/// Settings for Wander.
/// </summary>
[Serializable]
public class WanderSettings	
{
	public float WanderRadius = 2.0f;
	public float WanderDistance = 3.0f;
	public float WanderJitter = 0.2f;
	public float Weight = 0.5f;
}
#endregion

#region OBSTACLE AVOIDANCE
/// <summary>
/// Settings for ObstacleAvoidance.
/// </summary>
[Serializable]
public class ObstacleAvoidanceSettings	
{
	// Public members
	public List<String> AvoidTagNames = new List<String>();	///< A list of tags to avoid.
	public float AvoidanceUpdateInterval = 0.1f;	        ///< How often to update looking for objects to avoid.
	public float AvoidanceRadius = 2.0f;			        ///< The radius of the 'feeler' ray.
	/// <summary>
	/// For example, at velocity 20 with 0.75 the ray is 15 units long.
	/// </summary>
	public float AvoidanceLengthScalar = 0.75f;		        ///< A scalar of velocity to determine the length of the ray.
	public float AvoidancePowerMax = 10.0f;			        ///< The maximum *power* of the avoidance force.
	public float Weight = 0.5f;
}
#endregion

#region TARGET AVOIDANCE
/// <summary>
/// Settings for TargetAvoidance. Avoid a target (e.g. Don't run into the player).
/// </summary>
[Serializable]
public class TargetAvoidanceSettings	
{	
	GameObject targetObj;
	
	public string TargetName = "PlayerRoot";
	/// <summary>
	/// Beyond this distance the target is not avoided.
	/// </summary>
	public float MaxAvoidanceDistance = 20.0f;
	public float AvoidancePowerMax = 10.0f;
	/// <summary>
	/// Half-angle of the cone in which the target counts as ahead.
	/// </summary>
	public float ViewHalfArcDegrees = 45.0f;
	public float Weight = 0.5f;
	
	public void InitializeTargetAvoidanceSettings()
	{
		TargetObject = GameObject.Find(TargetName);
		
		if (TargetObject == null)
		{ 
			Debug.Log("TargetAvoidanceSettings: Cannot find " + TargetName); 
		}
	}
	
	// Accessors

	public GameObject TargetObject
	{
		get { return targetObj; }
		set { targetObj = value; }
	}
}
#endregion

#region FOLLOW PATH
/// <summary>
/// Settings for FollowPath.
/// </summary>
[Serializable]
public class FollowPathSettings	
{
	/// <summary>
	/// Cached by InitializeFollowPathSettings. Null if PathRootName is not found.
	/// </summary>
	GameObject pathRootObj;
	List<Vector3> path;
	PathType.PathTypes typeOfPath;
	Vector3 currentWaypoint = Vector3.zero;
	int currentWaypointIndex;
	float acceptableDistanceSq;
	/// <summary>
	/// Walking direction for Patrol paths.
	/// </summary>
	bool patrolForward = true;
	bool pathFinished;
	
	public string PathRootName = "NoPath";
	
	public float AcceptableDistance = 10.0f;	///< How close do we need to be to a waypoint vertice to consider it 'done'?
	public float ClosestWaypointViewArc = 180.0f; ///< How far to search for a closest waypoint. 180 to search all, 0 for none, anythig between for a cone shape (degrees)
	public float WaypointVariationDistance = 10.0f; ///< How far, in each direction, the waypoint can move to be less predictable (in units)
	public bool StartAtClosestWaypoint = false;///< Should we start at the closest waypoint, or should we start at the first one
	public bool UseWaypointVariation = false;	///< Do we wish to add variation to the waypoints?
	
	public bool ShowDebugRayToNextWaypoint = false; ///< Show a debug line to the next waypoint the character is going to.
	public float Weight = 0.5f;
	
	/// <summary>
	/// Loads waypoints from an iTweenPath and the mode from a PathType on the named root, then
	/// picks the first waypoint.
	/// </summary>
	public void InitializeFollowPathSettings()
	{
		pathRootObj = GameObject.Find(PathRootName);
		
		if (pathRootObj != null)
		{
			iTweenPath itp = pathRootObj.transform.GetComponent<iTweenPath>();
			
			if (itp != null)
			{
				// Holds the node list from the iTweenPath.
				Path = itp.nodes;
			}
			else
			{
				Debug.Log("FollowPathSettings: Cannot find iTweenPath component");
			}
			
			PathType pt = pathRootObj.transform.GetComponent<PathType>();
			
			if (pt != null)
			{
				// Without a PathType component, the default enum value Standard stays in place.
				TypeOfPath = pt.Type;
			}
			else
			{
				Debug.Log("FollowPathSettings: Cannot find PathType component");
			}

			// Squared so the distance test can use sqrMagnitude. A distance of 10 gives 100.
			AcceptableDistanceSq = AcceptableDistance * AcceptableDistance;
			
			// Without an iTweenPath there is no waypoint to pick.
			if (path != null)
			{
				if (TypeOfPath == PathType.PathTypes.Random)
				{
					// The int overload of Random.Range excludes the upper bound.
					CurrentWaypointIndex = UnityEngine.Random.Range(0, path.Count);
					CurrentWaypoint = path[currentWaypointIndex];			
				}
				else
				{
					CurrentWaypointIndex = 0;
					CurrentWaypoint = path[0];		
				}
			}
		}
		else
		{ 
			Debug.Log("FollowPathSettings: Cannot find " + PathRootName); 
		}
		
		// Reset even when the path root is missing.
		PathFinished = false;
	}
	
	// Accessors

	public List<Vector3> Path
	{
		get { return path; }
		set { path = value; }
	}

	public PathType.PathTypes TypeOfPath
	{
		get { return typeOfPath; }
		set { typeOfPath = value; }
	}

	public Vector3 CurrentWaypoint
	{
		get { return currentWaypoint; }
		set { currentWaypoint = value; }
	}

	public int CurrentWaypointIndex
	{
		get { return currentWaypointIndex; }
		set { currentWaypointIndex = value; }
	}

	public float AcceptableDistanceSq
	{
		get { return acceptableDistanceSq; }
		set { acceptableDistanceSq = value; }
	}

	public bool PatrolForward
	{
		get { return patrolForward; }
		set { patrolForward = value; }
	}

	public bool PathFinished
	{
		get { return pathFinished; }
		set { pathFinished = value; }
	}
}
#endregion

#region OFFSET PURSUE
/// <summary>
/// Settings for OffsetPursue.
/// </summary>
[Serializable]
public class OffsetPursueSettings
{
	GameObject leaderObject = null;
	
	/// <summary>
	/// Empty by default, so no leader is found until a name is set.
	/// </summary>
	public string LeaderName = String.Empty;
	public Vector3 LocalOffset;
	/// <summary>
	/// Defaults to Slow, unlike ArriveSettings.
	/// </summary>
	public ArriveSettings.DecelerationSpeed Deceleration = ArriveSettings.DecelerationSpeed.Slow;
	/// <summary>
	/// When true, the offset point is approached with seek instead of arrive.
	/// </summary>
	public bool UseSeekNotArrive;
	public float Weight = 0.5f;
	
	public void InitializeOffsetPursueSettings()
	{
		LeaderObject = GameObject.Find(LeaderName);
		
		if (LeaderObject == null)
		{ 
			Debug.Log("OffsetPursueSettings: Cannot find " + LeaderName); 
		}
	}
	
	// Accessors
	public GameObject LeaderObject
	{
		get { return leaderObject; }
		set { leaderObject = value; }
	}
}
#endregion

#region GROUP BEHAVIORS
/// <summary>
/// Settings for GroupBehavior. Use Separate-Align-Cohere (SAC) to flock as a group.
/// </summary>
[Serializable]
public class GroupBehaviorSettings
{
	List<GameObject> group;
	
	/// <summary>
	/// Tag used to pick candidate group members.
	/// </summary>
	public string TagName = "Enemy";          
	public string GroupName = "NoGroup";        
	/// <summary>
	/// Only members within this distance take part in separation, alignment and cohesion.
	/// </summary>
	public float NeighborhoodRadius;     
	public float SeparationWeight;       
	public float AlignmentWeight;        
	public float CohesionWeight;	

	public void InitializeGroupBehaviorSettings()
	{
		// Starts empty. Members are added elsewhere, and calling this again discards them.
		Group = new List<GameObject>();	
	}
	
	public List<GameObject> Group
	{
		get { return group; }
		set { group = value; }
	}
}
#endregion
