/*
 * Checks how a Path orders its Node children and which node SetNextWayPoint hands back in each
 * looping mode. It also checks that FollowPath rides a named iTweenPath. Nodes lie 10 units apart
 * on the x axis, so any returned position maps back to its node number. Route builds and starts a
 * path, and Walk feeds each returned waypoint back in as the next position.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PathTests : SceneTest
{
    /// <summary>A Path whose Node k sits at x = 10k, its children made last node first.</summary>
    static Path Route(Looping loop, int count)
    {
        var route = Make("Route", typeof(Path));
        route.GetComponent<Path>().myloop = loop;
        // Because the children are created in reverse, the Node0, Node1, Node2 order asserted
        // later has to come from arrayloc rather than creation order.
        for (int k = count - 1; k >= 0; k--)
        {
            var node = Make("Node" + k, route.transform, typeof(Node));
            node.transform.position = new Vector3(10f * k, 0f, 5f);
            node.GetComponent<Node>().arrayloc = k;
        }
        Engine.Step();
        return route.GetComponent<Path>();
    }

    /// <summary>The nodes SetNextWayPoint gives in turn, from node `from`, as node numbers.</summary>
    static int[] Walk(Path path, int from, int steps)
    {
        Vector3 pos = path.mypath[from].transform.position;
        var nodes = new int[steps];
        for (int i = 0; i < steps; i++)
        {
            pos = path.SetNextWayPoint(pos);
            // Rounding x / 10 turns a waypoint back into its node number; for example x = 20 gives
            // node 2.
            nodes[i] = Mathf.RoundToInt(pos.x / 10f);
        }
        return nodes;
    }

    static Vector3 At(int k) { return new Vector3(10f * k, 0f, 5f); }

    [Fact]
    public void PathOrdersItsNodesAndLoopsBackToTheStart()
    {
        Path path = Route(Looping.Looped, 3);
        Assert.Equal(new[] { "Node0", "Node1", "Node2" }, System.Array.ConvertAll(path.mypath, n => n.name));
        Assert.Equal(new[] { 1, 2, 0, 1 }, Walk(path, 0, 4));
        Assert.True(path.Finished(At(2)));
        Assert.False(path.Finished(At(1)));
        Vector3 off = new Vector3(15f, 0f, 5f);
        // A position that matches no node, x = 15 here, is returned unchanged.
        Assert.Equal(off, path.SetNextWayPoint(off));
        NoErrors();
    }

    [Fact]
    public void OneWayModesStopAtTheirEndAndReverseLoopWraps()
    {
        Path path = Route(Looping.NotLooped, 3);
        // From node 1, a non-looped path moves to node 2 and then keeps returning node 2.
        Assert.Equal(new[] { 2, 2 }, Walk(path, 1, 2));
        Assert.True(path.Finished(At(2)));

        path.myloop = Looping.NotLoopedReverse;
        // The non-looped reverse mode walks down from node 2 and then sticks at node 0, which
        // counts as its end.
        Assert.Equal(new[] { 1, 0, 0 }, Walk(path, 2, 3));
        Assert.True(path.Finished(At(0)));
        Assert.False(path.Finished(At(2)));

        path.myloop = Looping.ReverseLooped;
        // Reverse looped from node 1 goes to node 0 and then wraps round to node 2.
        Assert.Equal(new[] { 0, 2, 1 }, Walk(path, 1, 3));
    }

    [Fact]
    public void PatrolTurnsAtBothEnds()
    {
        Path path = Route(Looping.Patrol, 4);
        // On four nodes, patrol goes out to node 3 and back, turning at each end without visiting
        // the end node twice in a row.
        Assert.Equal(new[] { 1, 2, 3, 2, 1, 0, 1, 2 }, Walk(path, 0, 8));
        Assert.True(path.Finished(At(0)) && path.Finished(At(3)));
        Assert.False(path.Finished(At(1)));
    }

    [Fact]
    public void RandomSelectReachesEveryNodeAndNeverFinishes()
    {
        Path path = Route(Looping.RandomSelect, 3);
        // Forty random picks are expected to reach all three nodes at least once.
        var seen = new HashSet<int>(Walk(path, 0, 40));
        Assert.Equal(new[] { 0, 1, 2 }, new SortedSet<int>(seen));
        for (int k = 0; k < 3; k++) Assert.False(path.Finished(At(k)));
    }

    [Fact]
    public void FollowPathRidesTheNamedPathAndAnUnknownNameLeavesItStill()
    {
        var route = Make("Route", typeof(iTweenPath)).GetComponent<iTweenPath>();
        route.pathName = "Canyon";
        route.nodes = new List<Vector3> { Vector3.zero, new Vector3(10f, 0f, 0f), new Vector3(10f, 0f, 10f) };
        var ship = Make("Ship", typeof(FollowPath)).GetComponent<FollowPath>();
        // The lower-case name still finds the path named Canyon, so the lookup is expected to
        // ignore case.
        ship.m_PathName = "canyon";
        ship.m_Duration = 2f;
        ship.m_OrientToPath = true;
        ship.m_LoopType = iTween.LoopType.none;
        // Lost keeps its default path name; the logged line shows no path by that name exists, and
        // Lost stays where it was placed.
        var lost = Make("Lost", typeof(FollowPath)).GetComponent<FollowPath>();
        lost.transform.position = new Vector3(1f, 2f, 3f);
        Engine.Run(1.5f);
        // At 1.5 of 2 s the ship is near (10, 0, 5), partway along the second leg, and faces +z as
        // that leg does.
        Assert.True(Vector3.Distance(new Vector3(10f, 0f, 5f), ship.transform.position) < 0.2f);
        Assert.True(Vector3.Angle(Vector3.forward, ship.transform.forward) < 1f);
        Engine.Run(1f);
        Assert.Equal(new Vector3(10f, 0f, 10f), ship.transform.position);
        Assert.Equal(new Vector3(1f, 2f, 3f), lost.transform.position);
        Assert.True(Logged(LogType.Log, "no path named \"None\""));
        NoErrors();
    }
}
