/*
 * Payload of a "PathFinishedEvent", carrying the final waypoint's position.
 */
using UnityEngine;

public class PathFinishedEventArg
{
   public Vector3 FinalWaypointPos;
}
