/*
 * Drives CheatCodes with simulated key presses and checks each cheat's effect on a scene built by
 * small helpers: a player with health and a gun, buildings on the Building layer, and a
 * fourteen-part mission. Press holds a key for one engine step and releases it on the next, so
 * each call counts as one press. The tests cover the player toggles, removal of buildings in
 * reach, the limits on time scale, mission skips that share one wait, and the kill keys.
 */
using UnityEngine;
using Xunit;

public class CheatCodeTests : SceneTest
{
    static void Press(KeyCode key)
    {
        // The key is down for one step and up the next, so a cheat that fires on key-down sees
        // exactly one press, and a second Press is not read as a held key.
        Input.SetKey(key, true);
        Engine.Step();
        Input.SetKey(key, false);
        Engine.Step();
    }

    static GameObject Player()
    {
        var player = Make("PlayerRoot", typeof(Eventer), typeof(Health), typeof(ShipInput), typeof(DestroyTargetOnDeath));
        player.GetComponent<Health>().MaxHealth = 100;
        // The root destroys itself on death, which is how K is seen to remove the player.
        player.GetComponent<DestroyTargetOnDeath>().TargetObj = player.transform;
        Make("Gun", player.transform, typeof(Shoot));
        return player;
    }

    static GameObject Building(string name, float z)
    {
        var building = Make(name, typeof(SphereCollider));
        // Only colliders on this layer are hit by T; the rock in the last test is on no such layer
        // and survives.
        building.layer = LayerMask.NameToLayer("Building");
        building.transform.position = new Vector3(0f, 0f, z);
        building.GetComponent<SphereCollider>().radius = 5f;
        return building;
    }

    // A mission of fourteen parts that never finish by themselves; the centipede is the last.
    static MissionObjective[] Mission()
    {
        var tracker = Make("Tracker", typeof(MissionController));
        var controller = tracker.GetComponent<MissionController>();
        controller.MissionStartDelay = 0f;
        var parts = new MissionObjective[14];
        for (int i = 0; i < parts.Length; i++)
        {
            // Each part is listed on the controller and added to the same object as a
            // MissionObjective with the same name, needing one unit to complete.
            controller.Objectives.Add(new MissionController.Objective { Name = "Part" + i });
            parts[i] = tracker.AddComponent<MissionObjective>();
            parts[i].ObjectiveName = "Part" + i;
            parts[i].ObjectiveCompletionValue = 1;
        }
        return parts;
    }

    [Fact]
    public void CheatKeysActOnThePlayerTheWorldAndTheMission()
    {
        var player = Player();
        var health = player.GetComponent<Health>();
        var shoot = player.GetComponentInChildren<Shoot>();
        var tower = Building("Tower", 100f);
        var parts = Mission();
        Make("Segment", typeof(BuildingSegment));
        var pieces = new GameObject[2];
        for (int i = 0; i < pieces.Length; i++)
        {
            pieces[i] = Make("Piece", typeof(Eventer), typeof(BuildingPeice), typeof(DestroyTargetOnDeath));
            pieces[i].GetComponent<DestroyTargetOnDeath>().TargetObj = pieces[i].transform;
        }
        Make("Cheats", typeof(CheatCodes));
        Engine.Step();

        Press(KeyCode.I);
        // While invincible, a hit of 150 against 100 max health leaves the player alive.
        Assert.True(health.Invincible);
        health.SubtHealth(150);
        Assert.True(health.IsAlive);
        // U sets both invincibility and uber bullets to the opposite of the current invincibility:
        // after I, one U clears both and the next U sets both.
        Press(KeyCode.U);
        Assert.False(health.Invincible || shoot.UseUberBullets);
        Press(KeyCode.U);
        Assert.True(health.Invincible && shoot.UseUberBullets);

        Press(KeyCode.T);
        // These null checks use Unity's overloaded ==, which is true once the object is destroyed.
        Assert.True(tower == null);
        Press(KeyCode.Minus);
        // Each press moves the scale by 0.05: minus takes 1 to 0.95, and plus brings it back to 1.
        Assert.Equal(0.95f, Time.timeScale, 4);
        Press(KeyCode.Plus);
        Assert.Equal(1f, Time.timeScale, 4);

        // 4.2 seconds gets past the four-second wait that mission skips need.
        Engine.Run(4.2f);
        Assert.True(parts[0].IsActive);
        Press(KeyCode.M);
        Assert.True(parts[0].IsComplete && parts[1].IsActive);

        Press(KeyCode.K);
        Assert.True(player == null);
        Press(KeyCode.L);
        Assert.True(pieces[0] == null && pieces[1] == null);
        NoErrors();
    }

    [Fact]
    public void MissionSkipsWaitFourSecondsBetweenUses()
    {
        var parts = Mission();
        Make("Cheats", typeof(CheatCodes));
        // At about one second M leaves part 0 active, so even the first skip waits out the four
        // seconds.
        Engine.Run(1f);
        Press(KeyCode.M);
        Assert.True(parts[0].IsActive);

        Engine.Run(3.2f);
        // End jumps to the last part, completing part 0 without ever activating part 1; it shares
        // the wait with M, so the M right after it does nothing.
        Press(KeyCode.End);
        Assert.True(parts[0].IsComplete && parts[13].IsActive);
        Assert.False(parts[1].IsActive);
        Press(KeyCode.M);
        Assert.True(parts[13].IsActive);

        Engine.Run(4.2f);
        Press(KeyCode.M);
        Assert.True(parts[13].IsComplete);
        Assert.True(GameObject.Find("Tracker").GetComponent<MissionController>().MissionComplete);
        NoErrors();
    }

    [Fact]
    public void TimeScaleStaysWithinZeroAndOne()
    {
        Make("Cheats", typeof(CheatCodes));
        Press(KeyCode.Plus);
        Assert.Equal(1f, Time.timeScale);
        // Twenty presses take 1 to 0, the twenty-first is held at 0, and plus from 0 gives 0.05,
        // while plus at 1 stays at 1.
        for (int i = 0; i < 21; i++) Press(KeyCode.Minus);
        Assert.Equal(0f, Time.timeScale);
        Press(KeyCode.Plus);
        Assert.Equal(0.05f, Time.timeScale, 4);
    }

    [Fact]
    public void UberFollowsInvincibilityAndTHitsOnlyBuildingsInReach()
    {
        var player = Player();
        var far = Building("FarTower", 700f);
        var rock = Make("Rock", typeof(SphereCollider));
        rock.transform.position = new Vector3(0f, 0f, 50f);
        Make("Cheats", typeof(CheatCodes));
        Engine.Step();

        Press(KeyCode.I);
        Press(KeyCode.U);
        Assert.False(player.GetComponent<Health>().Invincible);
        Assert.False(player.GetComponentInChildren<Shoot>().UseUberBullets);

        Press(KeyCode.T);
        Assert.True(far != null && rock != null);
        // The tower at 700 is out of reach and at 590 it is in reach, so the reach lies between
        // these two distances.
        far.transform.position = new Vector3(0f, 0f, 590f);
        Press(KeyCode.T);
        Assert.True(far == null && rock != null);
        NoErrors();
    }
}
