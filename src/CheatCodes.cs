/*
 * Polls debug keys every frame and applies cheats to the player, the time scale and the mission
 * flow. Player cheats look up the object named PlayerRoot and act on its Health and Shoot
 * components. Mission skips dispatch events on the object named Tracker. Kill cheats send
 * DeathEvent through each target's Eventer. A shared counter throttles the two skip keys.
 */
using UnityEngine;


//handles cheats and cheat codes
public class CheatCodes : MonoBehaviour
{
    /// <summary>
    /// Grows by a fixed 0.016 each frame rather than by real elapsed time, so the threshold of 4
    /// means about 250 frames whatever the frame rate; both skip keys reset it.
    /// </summary>
    float waitToSkip = 0;

    // Update is called once per frame
    void Update()
    {
        waitToSkip += .016f;
        if (Input.GetKeyDown(KeyCode.I))
        {
            GameObject player = GameObject.Find("PlayerRoot");
            if (player != null)
            {
                player.GetComponent<Health>().ToggleVincibility();
                Debug.Log("Player now invincible.");
            }
        }

        if (Input.GetKeyDown(KeyCode.U))
        {
            GameObject player = GameObject.Find("PlayerRoot");
            if (player != null)
            {
                bool invincible = player.GetComponent<Health>().Invincible;
                if (invincible)
                {
                    player.GetComponent<Health>().Invincible = false;
                    player.GetComponentInChildren<Shoot>().UseUberBullets = false;
                    Debug.Log("Uber Mode Off");
                }
                else
                {
                    player.GetComponent<Health>().Invincible = true;
                    player.GetComponentInChildren<Shoot>().UseUberBullets = true;
                    Debug.Log("Uber Mode On");
                }
            }
        }

        //destroy what the player is shooting at, ugly.
        if (Input.GetKeyDown(KeyCode.T))
        {
            GameObject player = GameObject.Find("PlayerRoot");
            Ray ray = new Ray(player.transform.position, ShipInput.Instance.AimVector);
            RaycastHit hit = new RaycastHit();

            // Only colliders on the Building layer within 600 units along the aim vector count,
            // and the object of the first one hit is destroyed.
            if (Physics.Raycast(ray, out hit, 600f, UnityTool.LayerMaskSelect("Building")))
            {
                Destroy(hit.collider.gameObject);
            }
        }
        if(Input.GetKeyDown(KeyCode.Plus))
        {
            // Plus raises the time scale in steps of 0.05 and caps it at 1, so it can restore
            // normal speed but not go past it; Minus lowers it toward 0, which pauses the game.
            Time.timeScale = Mathf.Min(1.0f, Time.timeScale + 0.05f);
            print(Time.timeScale);
        }
        if(Input.GetKeyDown(KeyCode.Minus))
        {
            Time.timeScale = Mathf.Max(0.0f, Time.timeScale - 0.05f);
            print(Time.timeScale);
        }// Skip mission to next mission
        if (Input.GetKeyDown(KeyCode.M) && waitToSkip > 4)
        {
            GameObject tracker = GameObject.Find("Tracker");
            SkipMissionEvent skipEvent = new SkipMissionEvent();
            tracker.GetComponent<Eventer>().Dispatch("SkipMissionEvent", skipEvent);
            waitToSkip = 0.0f;
        }

        if (Input.GetKeyDown(KeyCode.End) && waitToSkip > 4)
        {
            GameObject tracker = GameObject.Find("Tracker");
            SkipMissionEvent skipEvent = new SkipMissionEvent();
            // Uses the same throttle as M but sends SkipToCentipede, reusing the SkipMissionEvent
            // argument type.
            tracker.GetComponent<Eventer>().Dispatch("SkipToCentipede", skipEvent);
            waitToSkip = 0.0f;
        }
        if (Input.GetKeyDown(KeyCode.K))
        {
            GameObject player = GameObject.Find("PlayerRoot");
            player.GetComponent<Eventer>().Dispatch("DeathEvent", new DeathEventArg());
        }
        if (Input.GetKeyDown(KeyCode.L))
        {
            // L kills every BuildingPeice in the scene by dispatching DeathEvent to each one, so
            // their death handlers run instead of a plain destroy.
            BuildingPeice[] peices = GameObject.FindObjectsOfType(typeof(BuildingPeice)) as BuildingPeice[];
            foreach (BuildingPeice peice in peices)
            {
                peice.GetEventer().Dispatch("DeathEvent", new DeathEventArg());
            }
        }
    }
}

/// <summary>
/// Payload for both skip events; the dispatches here never set info.
/// </summary>
public class SkipMissionEvent
{
    public int info;
}
