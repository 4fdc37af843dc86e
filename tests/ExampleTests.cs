/*
 * Loads the Omega level, runs four seconds, and checks that the player has flown past z 50 with
 * the first objective shown on the HUD.
 */
using UnityEngine;
using Xunit;

public class ExampleTests : SceneTest
{
    [Fact]
    public void LevelStartsItsMissionAndTheShipFliesAhead()
    {
        Level.Load();
        Engine.Run(4f);
        GameObject player = GameObject.Find("PlayerRoot");
        Assert.True(player.transform.position.z > 50f);
        Assert.Equal("Fly to the beacon", HUDManager.Instance.ObjectiveText.GetComponent<UILabel>().text);
        Assert.Equal("Omega", Application.loadedLevelName);
        NoErrors();
    }
}
