/*
 * Checks how HUD markers, direction arrows and minimap icons turn world positions into positions
 * on the screen and on the minimap anchor, using the fixed camera from Eye. Markers follow a
 * target or a fixed screen position and hide when the target is behind the camera. Arrows hide
 * near the view axis, stay inside the screen edge and point toward their target. Minimap icons
 * follow their owner's position, turn, enabled state and lifetime.
 */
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
        // The aside point is 100 ahead and 1000 to the left, far off the view, so its arrow sits
        // at x -500 and points left.
        Near(-500f, 0f, arrow.transform.localPosition);
        Assert.True(arrow.GetComponentInChildren<UISprite>().enabled);
        Near(-1f, 0f, arrow.GetComponentInChildren<UISprite>().transform.localRotation * Vector3.up);
        Transform icon = GameObject.Find("MiniMapAnchor").transform.GetChild(0);
        // The icon maps world x and z by one factor and drops height: (1000, -2000) becomes
        // (157.5, -315).
        Near(157.5f, -315f, icon.localPosition);

        // Once behind the camera, the target's marker hides both its sprite and its label.
        target.transform.position = new Vector3(0f, 0f, -2000f);
        Engine.Step();
        Engine.Step();
        Assert.False(marker.GetComponentInChildren<UISprite>().enabled || marker.GetComponentInChildren<UILabel>().enabled);
        NoErrors();
    }

    [Fact]
    public void IndicatorToldWhereToSitDropsItsLockAndTakesColourSpriteAndSize()
    {
        Eye();
        var target = Make("Target");
        HUDIndicator marker = HUDIndicator.Create();
        UISprite sprite = marker.GetComponentInChildren<UISprite>();
        UILabel label = marker.GetComponentInChildren<UILabel>();
        marker.SetIndicatorPosition(target.transform);
        Engine.Step();
        // A fixed screen position replaces the transform lock: the target goes behind the camera,
        // yet the marker stays at (-300, 200) and visible.
        marker.SetIndicatorScreenPosition(new Vector3(-300f, 200f, 0f));
        target.transform.position = new Vector3(0f, 0f, -2000f);
        Engine.Run(0.1f);
        Assert.Equal(new Vector3(-300f, 200f, 0f), marker.transform.localPosition);
        Assert.True(sprite.enabled && label.enabled);

        marker.SetColor(Color.red);
        marker.SetSpriteColor(Color.blue);
        marker.SetSprite("GenericSquare");
        marker.SetSize(new Vector3(180.7f, 70.2f, 1f));
        marker.DrawText = false;
        Engine.Step();
        Assert.Equal(Color.red, label.color);
        Assert.Equal(Color.blue, sprite.color);
        Assert.Equal("GenericSquare", sprite.spriteName);
        // Size is cut to whole pixels, not rounded: 180.7 becomes 180 and 70.2 becomes 70.
        Assert.Equal((180, 70), (sprite.width, sprite.height));
        Assert.False(label.enabled);
        Assert.True(sprite.enabled);
        NoErrors();
    }

    [Fact]
    public void ArrowHidesNearTheViewAxisAndKeepsInsideTheScreenEdge()
    {
        Eye();
        HUDDirectionIndicator arrow = HUDDirectionIndicator.Create();
        UISprite sprite = arrow.GetComponentInChildren<UISprite>();
        // From the camera this point is 45 degrees off the view axis, still near enough that the
        // arrow hides.
        arrow.Position = new Vector3(1000f, 0f, 0f);
        Engine.Run(0.1f);
        Assert.False(sprite.enabled);
        Assert.Equal("arrow", sprite.spriteName);

        arrow.IndicatorPosition = Make("Above").transform;
        // This point is 10 ahead of and 1000 above the camera, so the arrow is kept inside the top
        // edge at y 296 and points straight up.
        arrow.IndicatorPosition.position = new Vector3(0f, 1000f, -990f);
        Engine.Run(0.1f);
        Assert.True(sprite.enabled);
        Near(0f, 296f, arrow.transform.localPosition);
        Near(0f, 1f, sprite.transform.localRotation * Vector3.up);
        NoErrors();
    }

    [Fact]
    public void MiniMapIconTurnsWithItsOwnerAndFollowsItsEnableDisableAndDestroy()
    {
        Eye();
        var owner = Make("Wingman", typeof(DrawOnMiniMap));
        var draw = owner.GetComponent<DrawOnMiniMap>();
        draw.UseTransformRotation = true;
        draw.MapScale = 0.001f;
        draw.Color = Color.green;
        owner.transform.position = new Vector3(-400f, 0f, 200f);
        owner.transform.rotation = Quaternion.Euler(30f, 90f, 0f);
        Engine.Run(0.1f);
        Transform icon = GameObject.Find("MiniMapAnchor").transform.GetChild(0);
        UISprite sprite = icon.GetComponentInChildren<UISprite>();
        // One factor maps x and z here too, (-400, 200) to (-70, 35); the yaw of 90 turns the
        // icon's up to screen right, and the 30-degree pitch does not show.
        Near(-70f, 35f, icon.localPosition);
        Near(1f, 0f, icon.localRotation * Vector3.up);
        Assert.Equal(("CircleWavy", 10, Color.green), (sprite.spriteName, sprite.width, sprite.color));
        Assert.False(icon.GetComponentInChildren<UILabel>().enabled);

        draw.enabled = false;
        // Disabling the DrawOnMiniMap hides the icon at once, without a step, and enabling it
        // shows the icon again; destroying the owner removes the icon within two steps.
        Assert.False(icon.gameObject.activeSelf);
        draw.enabled = true;
        Assert.True(icon.gameObject.activeSelf);
        Object.Destroy(owner);
        Engine.Step();
        Engine.Step();
        Assert.True(icon == null);
        NoErrors();

        // An anchor that comes after the icon's start takes the icon when it comes.
        GameObject anchor = GameObject.Find("MiniMapAnchor");
        anchor.SetActive(false);
        Make("Scout", typeof(DrawOnMiniMap));
        Engine.Step();
        anchor.SetActive(true);
        Engine.Step();
        Assert.Equal(Vector3.one, anchor.transform.GetChild(0).localScale);
        // NoErrors above found none, so the one error expected in the log comes from the steps run
        // while the anchor was inactive.
        Assert.Single(Debug.Logs, l => l.Key == LogType.Error);
    }
}
