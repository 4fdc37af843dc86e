/*
 * Tests the steering layer: SteeringBehaviors forces, path following over iTweenPath nodes, group
 * behaviours, and the AIMotor that applies them. AgentScene is the shared base: Build makes an
 * inactive object, adds components and runs setup before activating it, and Agent uses it for a
 * full agent with Eventer, Rigidbody, SteeringBehaviors and AIMotor. Tests either run frames and
 * measure where agents end up, or call one behaviour method directly and compare the force it
 * returns with a hand-worked vector. PathRoot, Near, Until and Clones build routes, compare
 * vectors, wait on a condition and find spawned copies.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using PT = PathType.PathTypes;

public abstract class AgentScene : SceneTest
{
    protected static Vector3 V(float x, float y, float z) { return new Vector3(x, y, z); }

    /// <summary>An object set up as in the inspector: its fields are set before Awake.</summary>
    protected static T Build<T>(string name, Vector3 at, System.Action<T> setup, params System.Type[] components) where T : Component
    {
        var go = new GameObject(name);
        go.SetActive(false);
        go.transform.position = at;
        foreach (System.Type t in components) go.AddComponent(t);
        // setup receives the component of type T, so T must be among components; Unity's
        // GetComponent gives null otherwise.
        if (setup != null) setup(go.GetComponent<T>());
        go.SetActive(true);
        return go.GetComponent<T>();
    }

    protected static SteeringBehaviors Agent(string name, Vector3 at, System.Action<SteeringBehaviors> setup = null)
    {
        // Agents built this way keep the default MaxSpeed unless setup sets one.
        return Build(name, at, setup, typeof(Eventer), typeof(Rigidbody), typeof(SteeringBehaviors), typeof(AIMotor));
    }

    protected static GameObject Ball(string name, Vector3 at, float radius = 2f)
    {
        var go = Make(name, typeof(Rigidbody), typeof(SphereCollider));
        go.transform.position = at;
        go.GetComponent<SphereCollider>().radius = radius;
        return go;
    }

    protected static void PathRoot(string name, PT type, params Vector3[] nodes)
    {
        // The root holds both the node list and the PathType that decides what follows the last
        // node.
        var root = Make(name, typeof(iTweenPath), typeof(PathType));
        root.GetComponent<iTweenPath>().nodes = new List<Vector3>(nodes);
        root.GetComponent<PathType>().Type = type;
    }

    protected static void Near(Vector3 expected, Vector3 actual)
    {
        // Passes when the two vectors are less than 0.01 apart.
        Assert.True((expected - actual).magnitude < 0.01f);
    }

    protected static float Until(System.Func<bool> done, float limit = 10f)
    {
        float start = Time.time;
        while (!done() && Time.time - start < limit) Engine.Step();
        return Time.time - start;
    }

    protected static Transform[] Clones(string prefab)
    {
        // Only instantiated copies carry the "(Clone)" suffix, so the prefab object itself is left
        // out.
        return Object.FindObjectsOfType(typeof(Transform)).Cast<Transform>().Where(t => t.name == prefab + "(Clone)").ToArray();
    }
}

public class SteeringTests : AgentScene
{
    [Fact]
    public void AgentsSeekAndFollowAPathToItsEnd()
    {
        Make("Goal").transform.position = V(60, 0, 0);
        Vector3 end = V(120, 0, 30);
        PathRoot("Route", PT.Standard, V(100, 0, 0), V(100, 0, 30), end);
        // Seeker only has to come within 1.5 of the goal at x 60 at some frame of the 900.
        var seeker = Agent("Seeker", Vector3.zero, s => { s.SeekActive = true; s.seekSettings.TargetName = "Goal"; s.seekSettings.Weight = 1f; });
        // Walker starts 10 short of the first node and follows Route to its end at (120, 0, 30).
        var walker = Agent("Walker", V(100, 0, -10), s =>
            { s.MaxSpeed = 10f; s.FollowPathActive = true; s.followPathSettings.PathRootName = "Route"; s.followPathSettings.Weight = 1f; });
        // Lost seeks a name nobody has and Astray follows a root with no iTweenPath; each logs a
        // message and must not move.
        var lost = Agent("Lost", V(0, 50, 0), s => { s.SeekActive = true; s.seekSettings.TargetName = "Nobody"; });
        Make("Bare");
        var astray = Agent("Astray", V(0, -50, 0), s => { s.FollowPathActive = true; s.followPathSettings.PathRootName = "Bare"; });
        var finished = new List<Vector3>();
        // PathFinishedEvent carries the final waypoint and must fire exactly once, with end.
        walker.GetComponent<Eventer>().Connect<PathFinishedEventArg>("PathFinishedEvent", a => finished.Add(a.FinalWaypointPos));

        // roam is only tracked after the finish event, as the farthest the walker strays from end.
        float closest = float.MaxValue, roam = 0f;
        for (int i = 0; i < 900; i++)
        {
            Engine.Step();
            closest = Mathf.Min(closest, Vector3.Distance(seeker.transform.position, V(60, 0, 0)));
            if (finished.Count > 0) roam = Mathf.Max(roam, Vector3.Distance(walker.transform.position, end));
        }
        Assert.True(closest < 1.5f);
        Assert.Equal(new[] { end }, finished);
        // Finished within AcceptableDistance (10) of the end, it then arrives there and stops.
        Assert.True(roam < 10f && Vector3.Distance(walker.transform.position, end) < 1f && walker.rigidbody.velocity.magnitude < 0.5f);
        Assert.True(Logged(LogType.Log, "SeekSettings: Cannot find Nobody"));
        Assert.Equal(V(0, 50, 0), lost.transform.position);
        Assert.True(Logged(LogType.Log, "FollowPathSettings: Cannot find iTweenPath component"));
        Assert.Equal(V(0, -50, 0), astray.transform.position);
        NoErrors();
    }

    [Fact]
    public void EachBehaviourPullsPushesOrBrakesItsOwnWay()
    {
        var other = Agent("Other", V(0, 0, 10));
        other.rigidbody.velocity = V(10, 0, 0);
        other.transform.forward = Vector3.right;
        var agent = Agent("Agent", Vector3.zero, s =>
            { s.MaxSpeed = 10f; s.fleeSettings.PanicRange = 20f; s.ArriveActive = true; s.arriveSettings.TargetName = "Other"; });
        // Flee pushes straight away at MaxSpeed: the other 10 ahead gives (0, 0, -10); a point 25
        // away is outside PanicRange 20 and gives zero.
        Near(V(0, 0, -10), agent.Flee(other.transform.position));
        Assert.Equal(Vector3.zero, agent.Flee(V(0, 0, 25)));
        // Both lead the other by 10 / (10 + 10) s; Pursuit seeks it as it is if it comes head-on.
        Near(V(-5, 0, -10).normalized * 10f, agent.Evade(other.gameObject));
        // Over 0.5 s at 10 along x the other is predicted at (5, 0, 10); Evade flees from that
        // point and Pursuit seeks it, both at MaxSpeed 10.
        Near(V(5, 0, 10).normalized * 10f, agent.Pursuit(other.gameObject));
        other.transform.forward = Vector3.back;
        Near(V(0, 0, 10), agent.Pursuit(other.gameObject));
        // With leader and follower at rest, offset pursuit arrives at the offset point itself.
        var leader = Agent("Leader", V(0, 0, 20));
        Near(agent.Arrive(V(5, 0, 20), ArriveSettings.DecelerationSpeed.Normal),
            agent.OffsetPursue(leader.gameObject, V(5, 0, 0), ArriveSettings.DecelerationSpeed.Normal));
        // A negative PanicRange turns the range check off, so even a point 500 away is fled from
        // at full speed.
        agent.fleeSettings.PanicRange = -1f;
        Near(V(0, 0, -10), agent.Flee(V(0, 0, 500)));
        // Arrive: 3 / (2 * 0.3) = 5; braking at half BreakDistance, speed 10: 0.5 * 9.
        Near(V(0, 0, 5), agent.Arrive(V(0, 0, 3), ArriveSettings.DecelerationSpeed.Normal));
        other.transform.position = V(0, 0, 2.5f);
        agent.rigidbody.velocity = V(0, 0, 10);
        agent.Calculate();
        Near(V(0, 0, -4.5f), agent.BreakingForce);

        other.transform.position = V(2, 0, 10);
        // TargetAvoidance pushes sideways away from the target, scaled by 1 minus distance over 20
        // and by MaxSpeed: at (2, 0, 10), about 10.2 away, that is roughly -4.9 on x; at (2, 0,
        // 30), over 20 away, it is zero.
        Near(V(-1, 0, 0) * (1f - V(2, 0, 10).magnitude / 20f) * 10f, agent.TargetAvoidance(other.gameObject));
        other.transform.position = V(2, 0, 30);
        Assert.Equal(Vector3.zero, agent.TargetAvoidance(other.gameObject));
        agent.transform.forward = Vector3.right;
        // Facing +x, Wander returns a point 2 from the spot 3 ahead of the agent, and successive
        // calls give different points.
        Vector3 first = agent.Wander(), next = agent.Wander();
        Assert.Equal(2f, (first - Vector3.right * 3f).magnitude, 3);
        Assert.True(first != next);
    }

    [Fact]
    public void AvoidanceSwervesFromTaggedObstaclesAndBrakes()
    {
        // Two identical setups 100 apart on x, each with a ball 30 ahead and 1 to the side; only
        // the first ball is tagged Rock, the one tag both ships avoid.
        var ships = new List<SteeringBehaviors>();
        foreach (string tag in new[] { "Rock", "Untagged" })
        {
            float x = ships.Count * 100f;
            Ball(tag, V(x + 1f, 0, 30), 3f).tag = tag;
            ships.Add(Agent("Ship" + tag, V(x, 0, 0), s =>
            {
                s.SeekToPositionActive = true; s.seekToPositionSettings.Position = V(x, 0, 300); s.seekToPositionSettings.Weight = 1f;
                s.ObstacleAvoidanceActive = true; s.obstacleAvoidanceSettings.AvoidTagNames.Add("Rock"); s.obstacleAvoidanceSettings.Weight = 1f;
            }));
        }
        float swerve = 0f, slower = 0f;
        for (int i = 0; i < 150; i++)
        {
            Engine.Step();
            swerve = Mathf.Min(swerve, ships[0].transform.position.x);
            slower = Mathf.Min(slower, ships[0].rigidbody.velocity.z - ships[1].rigidbody.velocity.z);
        }
        // The Rock ship must swerve past x -1 and run at least 1 slower in z than the other ship,
        // whose x never leaves 100.
        Assert.True(swerve < -1f && slower < -1f);
        Assert.Equal(100f, ships[1].transform.position.x, 3);
    }

    [Fact]
    public void FollowPathWalksAsItsPathTypeSays()
    {
        var walks = new Dictionary<PathType.PathTypes, List<int>>();
        int finished = 0;
        foreach (PT type in System.Enum.GetValues(typeof(PT)))
        {
            // Each type gets the same three nodes, and the agent is placed on its current waypoint
            // before every FollowPath call, so each call advances exactly one step.
            PathRoot(type + "Path", type, V(0, 0, 0), V(0, 0, 50), V(50, 0, 50));
            var agent = Agent(type + "Agent", Vector3.zero);
            agent.FollowPathActivate(type + "Path", 1f, 1f);
            agent.GetComponent<Eventer>().Connect<PathFinishedEventArg>("PathFinishedEvent", a => finished++);
            walks[type] = new List<int>();
            for (int i = 0; i < 20; i++)
            {
                agent.transform.position = agent.followPathSettings.CurrentWaypoint;
                agent.FollowPath();
                walks[type].Add(agent.followPathSettings.CurrentWaypointIndex);
            }
        }
        // Standard moves past the last node to index 3, stays there and finishes once; Looped
        // wraps from 2 to 0; Patrol turns back at each end.
        Assert.Equal(new[] { 1, 2, 3, 3 }, walks[PT.Standard].Take(4));
        Assert.Equal(1, finished);
        Assert.Equal(new[] { 1, 2, 0, 1 }, walks[PT.Looped].Take(4));
        Assert.Equal(new[] { 1, 2, 1, 0, 1, 2 }, walks[PT.Patrol].Take(6));
        // Random never picks the node it is on and reaches all three nodes within 20 steps.
        List<int> jumps = walks[PT.Random];
        for (int i = 1; i < jumps.Count; i++) Assert.NotEqual(jumps[i - 1], jumps[i]);
        Assert.Equal(3, jumps.Distinct().Count());
        // A random path may start at any node, the last one too.
        var starter = Agent("Starter", Vector3.zero);
        var starts = new List<int>();
        for (int i = 0; i < 20; i++)
        {
            // Activating a random path again each time lets the start index land on every node in
            // 20 tries.
            starter.FollowPathActivate("RandomPath", 1f, 1f);
            starts.Add(starter.followPathSettings.CurrentWaypointIndex);
        }
        Assert.Equal(new[] { 0, 1, 2 }, starts.Distinct().OrderBy(i => i));
        // Variation moves each new waypoint once, so the end of a standard path holds still.
        var varied = Agent("Varied", Vector3.zero);
        varied.FollowPathActivate("StandardPath", 1f, false, true, 5f, 1f);
        var waypoints = new List<Vector3>();
        for (int i = 0; i < 6; i++)
        {
            varied.transform.position = varied.followPathSettings.CurrentWaypoint;
            varied.FollowPath();
            waypoints.Add(varied.followPathSettings.CurrentWaypoint);
        }
        Assert.Single(waypoints.Skip(2).Distinct());
    }

    [Fact]
    public void ClosestWaypointViewArcIsInDegrees()
    {
        // From the origin facing +z, node 0 at (1, 0, -5) is nearest but behind, node 1 at (10, 0,
        // 10) is 45 degrees off forward, and node 2 at (0, 0, 40) is straight ahead. An arc of 30
        // excludes node 1, so node 2 is chosen; 60 takes it in, and node 1, the nearer, wins.
        PathRoot("Ring", PT.Looped, V(1, 0, -5), V(10, 0, 10), V(0, 0, 40));
        var agent = Agent("Agent", Vector3.zero);
        agent.FollowPathActivate("Ring", 1f, true, false, 0f, 1f);
        Assert.Equal(0, agent.followPathSettings.CurrentWaypointIndex);
        agent.followPathSettings.ClosestWaypointViewArc = 30f;
        agent.FollowPathActivatePrevSettings("Ring");
        Assert.Equal(2, agent.followPathSettings.CurrentWaypointIndex);
        agent.followPathSettings.ClosestWaypointViewArc = 60f;
        agent.FollowPathActivatePrevSettings("Ring");
        Assert.Equal(1, agent.followPathSettings.CurrentWaypointIndex);
    }

    [Fact]
    public void GroupBehavioursActOnSameTagSameGroupNeighbours()
    {
        // Every member is tagged Enemy, separates, and is in group A with radius 20; Far breaks
        // this by distance 50, Stranger by group, Untagged by tag.
        System.Action<SteeringBehaviors> flock = s =>
            { s.tag = "Enemy"; s.SeparationActive = true; s.groupBehaviorSettings.GroupName = "A"; s.groupBehaviorSettings.NeighborhoodRadius = 20f; };
        // Away from the world origin, so an average over the wrong count pulls toward it.
        var self = Agent("Self", V(100, 0, 0), flock);
        var mate = Agent("Mate", V(102, 0, 0), flock);
        mate.transform.forward = Vector3.right;
        Agent("Far", V(100, 0, 50), flock);
        Agent("Stranger", V(99, 0, 0), s => { flock(s); s.groupBehaviorSettings.GroupName = "B"; });
        Agent("Untagged", V(100, 0, 1), s => { flock(s); s.tag = "Untagged"; });

        self.FindNeighbors();
        // Group lists self first, then the one neighbour that qualifies.
        Assert.Equal(new[] { self.gameObject, mate.gameObject }, self.groupBehaviorSettings.Group);
        // A mate 2 to the right gives a separation of (-0.5, 0, 0); with both on the same point
        // the result is zero.
        Near(V(-0.5f, 0, 0), self.Separation());
        mate.transform.position = V(100, 0, 0);
        Assert.Equal(Vector3.zero, self.Separation());
        mate.transform.position = V(102, 0, 0);
        // Averages over the one neighbour, not the group that holds self too.
        Near(V(1, 0, -1), self.Alignment());
        Near(V(35, 0, 0), self.Cohesion());
        // Once the mate is untagged, FindNeighbors drops it and Cohesion has nothing to pull
        // toward.
        mate.gameObject.tag = "Untagged";
        self.FindNeighbors();
        Near(Vector3.zero, self.Cohesion());
    }

    [Fact]
    public void MotorLimitsTurnAndSpeedAndFacesItsVelocity()
    {
        // Turner faces +z and seeks a point behind it; one 0.02 s step turns it 45 degrees, with
        // its velocity along its new facing.
        var turner = Agent("Turner", Vector3.zero, s => { s.SeekToPositionActive = true; s.seekToPositionSettings.Position = V(0, 0, -100); });
        var racer = Agent("Racer", V(100, 0, 0), s => { s.MaxSpeed = 20f; s.MoveForwardActive = true; });
        // Racer starts at 80 with MaxSpeed 20 and must be held to 20 or less after the step.
        racer.rigidbody.velocity = V(0, 0, 80);
        Engine.Step(0.02f);
        Assert.Equal(45f, Vector3.Angle(Vector3.forward, turner.transform.forward), 1);
        Assert.Equal(0f, Vector3.Angle(turner.rigidbody.velocity, turner.transform.forward), 1);
        Assert.True(racer.rigidbody.velocity.magnitude <= 20f);
    }
}
