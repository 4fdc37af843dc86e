using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SteeringTests : SceneTest
{
    /// <summary>An agent set up as in the inspector: its fields are set before Awake.</summary>
    internal static SteeringBehaviors Agent(string name, Vector3 position, System.Action<SteeringBehaviors> setup = null)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        go.transform.position = position;
        go.AddComponent<Eventer>();
        go.AddComponent<Rigidbody>();
        var steer = go.AddComponent<SteeringBehaviors>();
        go.AddComponent<AIMotor>();
        if (setup != null) setup(steer);
        go.SetActive(true);
        return steer;
    }

    internal static GameObject PathRoot(string name, PathType.PathTypes type, params Vector3[] nodes)
    {
        var root = Make(name, typeof(iTweenPath), typeof(PathType));
        root.GetComponent<iTweenPath>().pathName = name;
        root.GetComponent<iTweenPath>().nodes = new List<Vector3>(nodes);
        root.GetComponent<PathType>().Type = type;
        return root;
    }

    internal static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f)
    {
        Assert.True((expected - actual).magnitude < tolerance, "expected " + expected + " but got " + actual);
    }

    [Fact]
    public void AgentsSeekArriveAndFollowAPathToItsEnd()
    {
        Make("Goal").transform.position = new Vector3(60f, 0f, 0f);
        Make("Beacon").transform.position = new Vector3(-100f, 0f, 40f);
        PathRoot("Route", PathType.PathTypes.Standard, new Vector3(100f, 0f, 0f), new Vector3(100f, 0f, 30f), new Vector3(120f, 0f, 30f));
        var seeker = Agent("Seeker", Vector3.zero, s => { s.SeekActive = true; s.seekSettings.TargetName = "Goal"; s.seekSettings.Weight = 1f; });
        var arriver = Agent("Arriver", new Vector3(-100f, 0f, 0f), s => { s.ArriveActive = true; s.arriveSettings.TargetName = "Beacon"; s.arriveSettings.Weight = 1f; });
        var walker = Agent("Walker", new Vector3(100f, 0f, -10f), s =>
            { s.MaxSpeed = 10f; s.FollowPathActive = true; s.followPathSettings.PathRootName = "Route"; s.followPathSettings.Weight = 1f; });
        var lost = Agent("Lost", new Vector3(0f, 50f, 0f), s => { s.SeekActive = true; s.seekSettings.TargetName = "Nobody"; });
        var finished = new List<Vector3>();
        walker.GetComponent<Eventer>().Connect<PathFinishedEventArg>("PathFinishedEvent", a => finished.Add(a.FinalWaypointPos));

        Vector3 end = new Vector3(120f, 0f, 30f);
        float closest = float.MaxValue, roam = 0f;
        for (int i = 0; i < 900; i++)
        {
            Engine.Step();
            closest = Mathf.Min(closest, Vector3.Distance(seeker.transform.position, new Vector3(60f, 0f, 0f)));
            if (finished.Count > 0) roam = Mathf.Max(roam, Vector3.Distance(walker.transform.position, end));
        }
        Assert.True(closest < 1.5f, "seeker came within " + closest);
        Assert.True(Vector3.Distance(arriver.transform.position, new Vector3(-100f, 0f, 40f)) < 0.5f);
        Assert.True(arriver.rigidbody.velocity.magnitude < 0.5f);
        Assert.Equal(new[] { end }, finished);
        // Finished within AcceptableDistance (10) of the end, it then arrives there.
        Assert.True(roam < 10f && Vector3.Distance(walker.transform.position, end) < 1f);
        Assert.True(Logged(LogType.Log, "SeekSettings: Cannot find Nobody"));
        Assert.Equal(new Vector3(0f, 50f, 0f), lost.transform.position);
        NoErrors();
    }

    [Fact]
    public void FleeAndEvadeMoveAwayOnlyInsidePanicRange()
    {
        var hunter = Agent("Hunter", new Vector3(0f, 0f, 10f));
        hunter.rigidbody.velocity = new Vector3(10f, 0f, 0f);
        var prey = Agent("Prey", Vector3.zero, s => { s.MaxSpeed = 10f; s.fleeSettings.PanicRange = 20f; });
        Near(new Vector3(0f, 0f, -10f), prey.Flee(hunter.transform.position));
        Assert.Equal(Vector3.zero, prey.Flee(new Vector3(0f, 0f, 25f)));
        // The hunter is fled where it will be in 10 / (10 + 10) s: 5 units on.
        Near(-new Vector3(5f, 0f, 10f).normalized * 10f, prey.Evade(hunter.gameObject));
        prey.transform.position = new Vector3(0f, 0f, -30f);
        Assert.Equal(Vector3.zero, prey.Evade(hunter.gameObject));
        prey.fleeSettings.PanicRange = -1f;
        Near(new Vector3(0f, 0f, -10f), prey.Flee(new Vector3(0f, 0f, 500f)));
    }

    [Fact]
    public void PursuitLeadsAMovingTargetAndSeeksOneComingHeadOn()
    {
        var prey = Agent("Prey", new Vector3(0f, 0f, 60f));
        prey.rigidbody.velocity = new Vector3(25f, 0f, 0f);
        prey.transform.forward = Vector3.right;
        var hunter = Agent("Hunter", Vector3.zero);
        // 60 units at speeds 35 and 25: the prey is met one second on.
        Near(new Vector3(25f, 0f, 60f).normalized * 35f, hunter.Pursuit(prey.gameObject));
        prey.transform.forward = Vector3.back;
        Near(new Vector3(0f, 0f, 35f), hunter.Pursuit(prey.gameObject));
    }

    [Fact]
    public void ArriveSlowsNearTheTargetAndBrakesOnlyWhenItIsAhead()
    {
        Make("Mark").transform.position = new Vector3(0f, 0f, 2.5f);
        var agent = Agent("Agent", Vector3.zero, s => { s.ArriveActive = true; s.arriveSettings.TargetName = "Mark"; s.arriveSettings.Weight = 1f; });
        // 6 units away at Normal: 6 / (2 * 0.3) = 10; at Fast: 20.
        Near(new Vector3(0f, 0f, 10f), agent.Arrive(new Vector3(0f, 0f, 6f), ArriveSettings.DecelerationSpeed.Normal));
        Near(new Vector3(0f, 0f, 20f), agent.Arrive(new Vector3(0f, 0f, 6f), ArriveSettings.DecelerationSpeed.Fast));
        Assert.Equal(Vector3.zero, agent.Arrive(Vector3.zero, ArriveSettings.DecelerationSpeed.Normal));

        var behind = Agent("Behind", new Vector3(0f, 0f, 5f), s => { s.ArriveActive = true; s.arriveSettings.TargetName = "Mark"; });
        agent.rigidbody.velocity = behind.rigidbody.velocity = new Vector3(0f, 0f, 10f);
        agent.Calculate();
        behind.Calculate();
        // Half of BreakDistance at speed 10: 0.5 * 9.
        Near(new Vector3(0f, 0f, -4.5f), agent.BreakingForce);
        Assert.Equal(Vector3.zero, behind.BreakingForce);
    }

    [Fact]
    public void ObstacleAvoidanceSwervesFromTaggedObstaclesAheadAndBrakes()
    {
        SteeringBehaviors avoider = null, blind = null;
        foreach (string tag in new[] { "Rock", "Untagged" })
        {
            float x = tag == "Rock" ? 0f : 100f;
            var rock = Make(tag, typeof(SphereCollider));
            rock.tag = tag;
            rock.GetComponent<SphereCollider>().radius = 3f;
            rock.transform.position = new Vector3(x + 1f, 0f, 30f);
            var agent = Agent("Ship" + tag, new Vector3(x, 0f, 0f), s =>
            {
                s.SeekToPositionActive = true; s.seekToPositionSettings.Position = new Vector3(x, 0f, 300f); s.seekToPositionSettings.Weight = 1f;
                s.ObstacleAvoidanceActive = true; s.obstacleAvoidanceSettings.AvoidTagNames.Add("Rock"); s.obstacleAvoidanceSettings.Weight = 1f;
            });
            if (tag == "Rock") avoider = agent; else blind = agent;
        }
        float swerve = 0f, slowest = float.MaxValue;
        for (int i = 0; i < 150; i++)
        {
            Engine.Step();
            swerve = Mathf.Min(swerve, avoider.transform.position.x);
            slowest = Mathf.Min(slowest, avoider.rigidbody.velocity.z - blind.rigidbody.velocity.z);
        }
        Assert.True(swerve < -1f, "swerved to " + swerve);
        Assert.True(slowest < -1f, "braked by " + slowest);
        Assert.Equal(100f, blind.transform.position.x, 3);
    }

    [Fact]
    public void TargetAvoidanceSidestepsOnlyATargetAhead()
    {
        var target = Make("Target");
        target.transform.position = new Vector3(2f, 0f, 10f);
        var agent = Agent("Agent", Vector3.zero, s => { s.TargetAvoidanceActive = true; s.targetAvoidanceSettings.TargetName = "Target"; });
        Vector3 push = agent.TargetAvoidance(target);
        Assert.True(push.x < 0f && push.y == 0f && push.z == 0f);
        Assert.Equal((1f - new Vector3(2f, 0f, 10f).magnitude / 20f) * 10f, push.magnitude, 3);
        target.transform.position = new Vector3(2f, 0f, -10f);
        Assert.Equal(Vector3.zero, agent.TargetAvoidance(target));
        target.transform.position = new Vector3(2f, 0f, 30f);
        Assert.Equal(Vector3.zero, agent.TargetAvoidance(target));
    }

    [Fact]
    public void WanderKeepsItsTargetOnACircleAheadAndMovesIt()
    {
        var agent = Agent("Agent", new Vector3(5f, 0f, 0f), s => { s.WanderActive = true; s.wanderSettings.WanderJitter = 1f; });
        agent.transform.forward = Vector3.right;
        var seen = new HashSet<Vector3>();
        for (int i = 0; i < 5; i++)
        {
            Vector3 w = agent.Wander();
            Assert.Equal(2f, (w - Vector3.right * 3f).magnitude, 3);
            seen.Add(w);
        }
        Assert.Equal(5, seen.Count);
    }

    static List<int> Walk(SteeringBehaviors agent, int steps)
    {
        var indices = new List<int>();
        for (int i = 0; i < steps; i++)
        {
            agent.transform.position = agent.followPathSettings.CurrentWaypoint;
            agent.FollowPath();
            indices.Add(agent.followPathSettings.CurrentWaypointIndex);
        }
        return indices;
    }

    [Fact]
    public void FollowPathEndsLoopsTurnsOrJumpsAsItsPathTypeSays()
    {
        var nodes = new[] { new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 50f), new Vector3(50f, 0f, 50f) };
        var agents = new Dictionary<PathType.PathTypes, SteeringBehaviors>();
        foreach (PathType.PathTypes type in System.Enum.GetValues(typeof(PathType.PathTypes)))
        {
            PathRoot(type + "Path", type, nodes);
            agents[type] = Agent(type + "Agent", Vector3.zero);
            agents[type].FollowPathActivate(type + "Path", 1f, 1f);
        }
        int finished = 0;
        agents[PathType.PathTypes.Standard].GetComponent<Eventer>().Connect<PathFinishedEventArg>("PathFinishedEvent", a => finished++);

        Assert.Equal(new[] { 1, 2, 3, 3 }, Walk(agents[PathType.PathTypes.Standard], 4));
        Assert.Equal(1, finished);
        Assert.Equal(nodes[2], agents[PathType.PathTypes.Standard].followPathSettings.CurrentWaypoint);
        Assert.Equal(new[] { 1, 2, 0, 1 }, Walk(agents[PathType.PathTypes.Looped], 4));
        Assert.Equal(new[] { 1, 2, 1, 0, 1, 2 }, Walk(agents[PathType.PathTypes.Patrol], 6));
        List<int> jumps = Walk(agents[PathType.PathTypes.Random], 20);
        for (int i = 1; i < jumps.Count; i++) Assert.NotEqual(jumps[i - 1], jumps[i]);
        Assert.Equal(3, new HashSet<int>(jumps).Count);
    }

    [Fact]
    public void StartAtClosestWaypointSearchesItsViewArcInDegrees()
    {
        PathRoot("Ring", PathType.PathTypes.Looped, new Vector3(1f, 0f, -5f), new Vector3(10f, 0f, 10f), new Vector3(0f, 0f, 40f));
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
    public void OffsetPursueHoldsItsPlaceBesideTheLeader()
    {
        var leader = Agent("Leader", Vector3.zero, s => { s.MaxSpeed = 10f; s.MoveForwardActive = true; s.moveForwardSettings.Weight = 1f; });
        var wing = Agent("Wing", new Vector3(-20f, 0f, -20f), s =>
        {
            s.OffsetPursueActive = true; s.offsetPursueSettings.LeaderName = "Leader"; s.offsetPursueSettings.Weight = 1f;
            s.offsetPursueSettings.LocalOffset = new Vector3(5f, 0f, 0f); s.offsetPursueSettings.Deceleration = ArriveSettings.DecelerationSpeed.Fast;
        });
        Engine.Run(15f);
        // Beside it, trailing a little, as the motor's drag asks for some distance to keep up.
        Vector3 slot = leader.transform.InverseTransformPoint(wing.transform.position);
        Assert.Equal(5f, slot.x, 1);
        Assert.InRange(slot.z, -5f, 0f);
        NoErrors();
    }

    [Fact]
    public void GroupBehavioursActOnlyOnSameTagSameGroupNeighbours()
    {
        System.Action<SteeringBehaviors> flock = s =>
        {
            s.tag = "Enemy"; s.SeparationActive = true;
            s.groupBehaviorSettings.GroupName = "A"; s.groupBehaviorSettings.NeighborhoodRadius = 20f;
        };
        var self = Agent("Self", Vector3.zero, flock);
        var mate = Agent("Mate", new Vector3(2f, 0f, 0f), flock);
        mate.transform.forward = Vector3.right;
        Agent("Far", new Vector3(0f, 0f, 50f), flock);
        Agent("Stranger", new Vector3(-1f, 0f, 0f), s => { flock(s); s.groupBehaviorSettings.GroupName = "B"; });
        Agent("Untagged", new Vector3(0f, 0f, 1f), s => { flock(s); s.tag = "Untagged"; });

        self.FindNeighbors();
        Assert.Equal(new[] { self.gameObject, mate.gameObject }, self.groupBehaviorSettings.Group);
        Near(new Vector3(-0.5f, 0f, 0f), self.Separation());
        // Self counts in the group size, as the code notes: (right) / 2 - forward.
        Near(new Vector3(0.5f, 0f, -1f), self.Alignment());
        Near(new Vector3(1f, 0f, 0f).normalized * 35f, self.Cohesion());
    }

    [Fact]
    public void MotorTurnsAtMostMaxTurnAngleCapsTheSpeedAndPointsAlongTheVelocity()
    {
        var turner = Agent("Turner", Vector3.zero, s => { s.SeekToPositionActive = true; s.seekToPositionSettings.Position = new Vector3(0f, 0f, -100f); s.seekToPositionSettings.Weight = 1f; });
        var racer = Agent("Racer", new Vector3(100f, 0f, 0f), s => { s.MaxSpeed = 20f; s.MoveForwardActive = true; });
        racer.rigidbody.velocity = new Vector3(0f, 0f, 80f);
        Engine.Step(0.02f);
        Assert.Equal(45f, Vector3.Angle(Vector3.forward, turner.transform.forward), 1);
        Assert.Equal(0f, Vector3.Angle(turner.rigidbody.velocity, turner.transform.forward), 1);
        Assert.True(racer.rigidbody.velocity.magnitude <= 20f);
    }
}
