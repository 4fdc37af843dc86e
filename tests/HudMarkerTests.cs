using UnityEngine;
using Xunit;

public class HudMarkerTests : SceneTest
{
    /// <summary>The player's camera 1000 units behind the origin looking along +z (60 degrees, 1280 x 720),
    /// the player's input that knows it, and the HUD with its minimap anchor.</summary>
    static Camera Eye()
    {
        var camera = Make("Camera", typeof(Camera));
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0f, 0f, -1000f);
        Make("PlayerRoot", typeof(ShipInput));
        Make("MiniMapAnchor", Make("HUD", typeof(HUDManager)).transform);
        return camera.GetComponent<Camera>();
    }

    static void Near(float x, float y, Vector3 actual)
    {
        Assert.Equal(x, actual.x, 0.05f);
        Assert.Equal(y, actual.y, 0.05f);
    }

    [Fact]
    public void MarkersSitWhereTheCameraSeesTheirTargets()
    {
        Eye();
        var target = Make("Target");
        target.transform.position = new Vector3(100f, 50f, 0f);
        HUDIndicator marker = HUDIndicator.Create();
        marker.SetText("Target");
        marker.SetIndicatorPosition(target.transform);
        var aside = Make("Aside");
        aside.transform.position = new Vector3(-1000f, 0f, -900f);
        HUDDirectionIndicator arrow = HUDDirectionIndicator.Create();
        arrow.IndicatorPosition = aside.transform;
        var wingman = Make("Wingman", typeof(DrawOnMiniMap));
        wingman.transform.position = new Vector3(1000f, 300f, -2000f);
        Engine.Step();
        Engine.Step();

        // 0.1 of the view's depth to the right is 62.35 px at this aspect; 0.05 up is 31.18 px.
        Assert.Same(HUDManager.Instance.transform, marker.transform.parent);
        Near(62.35f, 31.18f, marker.transform.localPosition);
        Assert.True(marker.GetComponentInChildren<UISprite>().enabled && marker.GetComponentInChildren<UILabel>().enabled);
        Near(-500f, 0f, arrow.transform.localPosition);
        Assert.True(arrow.GetComponentInChildren<UISprite>().enabled);
        Near(-1f, 0f, arrow.GetComponentInChildren<UISprite>().transform.localRotation * Vector3.up);
        Transform icon = GameObject.Find("MiniMapAnchor").transform.GetChild(0);
        Near(157.5f, -315f, icon.localPosition);

        target.transform.position = new Vector3(0f, 0f, -2000f);
        Engine.Step();
        Engine.Step();
        Assert.False(marker.GetComponentInChildren<UISprite>().enabled || marker.GetComponentInChildren<UILabel>().enabled);
        NoErrors();
    }
}
