/*
 * Flies the player ship in a scene built by Player and checks steering, speed modes, camera
 * follow, HUD aim indicators and gamepad handling. Player creates the camera, the HUD children and
 * an inactive PlayerRoot, adds and configures its components, and then activates it. It adds the
 * CameraController afterwards and puts the mouse at Centre. Tests move the mouse or set buttons
 * and axes, run the engine, and compare positions within tolerances.
 */
using System;
using UnityEngine;
using Xunit;

public class PlayerShipTests : SceneTest
{
    /// <summary>
    /// The mouse position treated as neutral; offsets from it are what steer the ship in these
    /// tests.
    /// </summary>
    internal static readonly Vector3 Centre = new Vector3(640f, 360f, 0f);

    /// <summary>The main camera, the HUD with the aim indicators and "PlayerRoot" with a gun child, woken together as a scene loads.</summary>
    internal static GameObject Player(Action<GameObject> setUp = null)
    {
        var cam = Make("Main Camera", typeof(Camera));
        cam.tag = "MainCamera";
        var hud = Make("HUD", typeof(HUDManager));
        Make("TargetLockIndicator", hud.transform, typeof(UISprite));
        Make("TargetPredictionIndicator", hud.transform, typeof(UISprite));
        Make("DistanceText", hud.transform, typeof(UILabel));
        var player = new GameObject("PlayerRoot");
        player.tag = "Player";
        // Kept inactive while its components are added, so MaxHealth, the camera reference and
        // setUp's changes are in place before SetActive(true) wakes them.
        player.SetActive(false);
        foreach (Type t in new[] { typeof(Rigidbody), typeof(ShipInput), typeof(PlayerController), typeof(PlayerResources),
            typeof(Eventer), typeof(Health), typeof(AimAssist), typeof(BoostEffects) })
            player.AddComponent(t);
        player.GetComponent<Health>().MaxHealth = 100;
        player.GetComponent<BoostEffects>().PlayerCamera = cam.GetComponent<Camera>();
        Make("Gun", player.transform, typeof(Shoot), typeof(ShootSecondary));
        if (setUp != null) setUp(player);
        player.SetActive(true);
        cam.AddComponent<CameraController>();
        Input.mousePosition = Centre;
        return player;
    }

    internal static Transform Hud(string name, params Type[] components)
    {
        return Make(name, GameObject.Find("HUD").transform, components).transform;
    }

    static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.05f)
    {
        Assert.True((expected - actual).magnitude < tolerance, "expected " + expected + ", was " + actual);
    }

    static float Speed(GameObject player)
    {
        // Forward speed: only the part of the velocity along the ship's nose counts, so sideways
        // drift is ignored.
        return Vector3.Dot(player.rigidbody.velocity, player.transform.forward);
    }

    [Fact]
    public void MouseTurnsTheShipAndBoostSpeedsItUpWithTheCameraBehind()
    {
        var player = Player();
        var ship = player.GetComponent<PlayerController>();
        var boost = player.GetComponent<PlayerResources>();
        Transform cross = Make("CrossHair", player.transform, typeof(CrossHair)).transform;
        Transform reticle = Hud("Reticle", typeof(HUDReticle)), cursor = Hud("Cursor", typeof(UISprite), typeof(UICursor));
        Transform vector = Hud("Vector", typeof(VectorIndicator));
        Camera cam = Camera.main;

        Engine.Run(1f);
        Assert.Equal(PlayerController.MovementMode.Normal, ship.MoveMode);
        // Normal flight settles at speed 30. The camera sits 0.25 up and 0.5 back in the ship's
        // frame, facing the same way as the ship.
        Assert.Equal(30f, Speed(player), 0.5f);
        Near(new Vector3(0f, 0.25f, -0.5f), player.transform.InverseTransformPoint(cam.transform.position));
        Near(player.transform.forward, cam.transform.forward, 0.02f);

        // A 300 pixel offset to the right turns the nose toward +x and banks the ship. The reticle
        // and cursor settle at 200 along x and the vector indicator at 120.
        Input.mousePosition = Centre + new Vector3(300f, 0f, 0f);
        Engine.Run(0.5f);
        Assert.True(player.transform.forward.x > 0.95f);
        Assert.True(player.transform.up.z < -0.3f);
        Near(new Vector3(200f, 0f, 0f), reticle.localPosition);
        Near(new Vector3(200f, 0f, 0f), cursor.localPosition);
        Near(new Vector3(120f, 0f, 0f), vector.localPosition);
        Near(ShipInput.Instance.AimVector, cross.forward, 0.01f);

        Input.mousePosition = Centre;
        Input.SetButton("Boost", true);
        Engine.Run(1f);
        Assert.Equal(PlayerController.MovementMode.Boosting, ship.MoveMode);
        // After 1 s of boost the speed is 100 and 65% of the boost is left. The camera widens past
        // 95 degrees and drops further back.
        Assert.Equal(100f, Speed(player), 0.5f);
        Assert.Equal(0.65f, boost.GetBoostPercentage(), 0.02f);
        Assert.True(cam.fieldOfView > 95f);
        Assert.True(player.transform.InverseTransformPoint(cam.transform.position).z < -0.85f);

        // still held once the boost is spent: back to normal flight, and the boost refills
        Engine.Run(2f);
        Assert.Equal(PlayerController.MovementMode.Normal, ship.MoveMode);
        float refilled = boost.GetBoostPercentage();
        Engine.Run(0.5f);
        Assert.True(boost.GetBoostPercentage() > refilled);
        Assert.Equal(PlayerController.MovementMode.Normal, ship.MoveMode);

        Input.SetButton("Boost", false);
        Input.SetButton("Break", true);
        float fov = cam.fieldOfView;
        Engine.Run(3f);
        Assert.Equal(PlayerController.MovementMode.Breaking, ship.MoveMode);
        // Three seconds of braking slow the ship to 5 and narrow the field of view again.
        Assert.Equal(5f, Speed(player), 0.5f);
        Assert.True(cam.fieldOfView < fov);
        NoErrors();
    }

    [Fact]
    public void DeadZoneHoldsTheNosePitchFollowsInvertPitchAndRollRolls()
    {
        var player = Player();
        Input.mousePosition = Centre + new Vector3(20f, -20f, 0f);
        Engine.Run(0.5f);
        // A 20 pixel offset lies inside the dead zone, so the nose does not move.
        Near(Vector3.forward, player.transform.forward, 0.001f);

        Input.mousePosition = Centre + new Vector3(0f, 100f, 0f);
        Engine.Run(0.25f);
        float pitch = player.transform.forward.y;
        Assert.True(pitch > 0.1f);
        player.GetComponent<ShipInput>().LookSetting.InvertPitch = true;
        Engine.Run(0.25f);
        // With InvertPitch on, the same upward offset lowers forward.y by more than 0.1 over 0.25
        // s.
        Assert.True(player.transform.forward.y < pitch - 0.1f);

        Input.mousePosition = Centre;
        Input.SetAxis("Roll", 1f);
        Engine.Run(0.25f);
        // Full roll input for 0.25 s tips the ship's up vector mostly onto +x.
        Assert.True(player.transform.up.x > 0.8f);
        NoErrors();
    }

    [Fact]
    public void JoystickSteersWithTheStickAndHidesTheCursorUntilUnplugged()
    {
        Application.loadedLevelName = "Omega";
        var player = Player();
        var look = player.GetComponent<ShipInput>().LookSetting;
        look.InvertPitch = true;
        var cursor = Hud("Cursor", typeof(UISprite), typeof(UICursor)).GetComponent<UISprite>();
        var vector = Hud("Vector", typeof(VectorIndicator)).GetComponent<UISprite>();
        Transform reticle = Hud("Reticle", typeof(HUDReticle));
        Make("KillCursor", typeof(KillCursor));
        // A connected pad switches look input to the gamepad, hides and locks the cursor, and
        // disables the cursor and vector sprites. The mouse offset no longer steers.
        Input.SetJoystickNames("Pad");
        Input.mousePosition = Centre - new Vector3(300f, 0f, 0f);
        Input.SetAxis("GamepadLeftStickX", 1f);
        Input.SetAxis("GamepadLeftStickY", 1f);
        Engine.Run(0.25f);
        Assert.True(look.UseGamepad);
        Assert.False(Screen.showCursor);
        Assert.True(Screen.lockCursor);
        Assert.False(cursor.enabled);
        Assert.False(vector.enabled);
        // Full stick X and Y puts the reticle 200 units out along the diagonal, about 141.42 on
        // each axis.
        Near(new Vector3(141.42f, 141.42f, 0f), reticle.localPosition);
        Assert.True(player.transform.forward.x > 0.2f && player.transform.forward.y > 0.2f);

        // With no pad named, control goes back to the mouse within 0.05 s, and its -300 offset
        // puts the reticle at -200.
        Input.SetJoystickNames();
        Engine.Run(0.05f);
        Assert.False(look.UseGamepad);
        Assert.True(Screen.showCursor);
        Assert.False(Screen.lockCursor);
        Assert.True(cursor.enabled && vector.enabled);
        Near(new Vector3(-200f, 0f, 0f), reticle.localPosition);
        NoErrors();
    }
}
