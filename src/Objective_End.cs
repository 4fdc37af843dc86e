/*
 * Objective to travel to a point. On start it creates the HUD indicators, finds PlayerRoot,
 * optionally fades in the objective text and turns on an enemy spawner. Each update measures the
 * player's distance to the target and completes once it falls inside DistanceRadius. Ending
 * destroys the indicators, fades the panel out and sends PlayerVictoryEvent to Tracker.
 */
using System;
using UnityEngine;
using ActionList;

[System.Serializable]
public class Objective_End : MissionObjective
{
	public string MissionText;
	public float DistanceRadius = 0.1f;
    /// <summary>
    /// Direction indicator world position
    /// </summary>
    public Transform MoveDestination;
    /// <summary>
    /// Direction indicator world position
    /// </summary>
    public Vector3 MovePosition;
    /// <summary>
    /// indicator color
    /// </summary>
    public Color Color = Color.white;
    public Transform EnemySpawner;

    private GameObject player;
    private HUDIndicator hudIndicator;
    private HUDDirectionIndicator hudDirectionIndicator;
	private Actions m_Actions;
	private UIWidget m_Widget;

    public override void OnObjectiveStart()
    {
        hudIndicator = HUDIndicator.Create();
        hudDirectionIndicator = HUDDirectionIndicator.Create();

        this.player = GameObject.Find("PlayerRoot");

        hudIndicator.SetColor(Color);
        //Forward priority
        hudIndicator.SetIndicatorPosition(MoveDestination);
        hudIndicator.SetIndicatorPosition(MovePosition);

        hudDirectionIndicator.IndicatorPosition = MoveDestination;
        hudDirectionIndicator.Position = MovePosition;
		
		if(MissionText != null)
		{
			m_Actions = UnityTool.MakeComponentReferance<Actions>(gameObject);
			
			m_Widget = HUDManager.Instance.ObjectivePanel.GetComponent<UIWidget>();
			m_Actions.AddActionFloat(m_Widget, "alpha", 1.0f, 1.5f, ActionList.EaseFunctions.QuadIn);
            HUDManager.Instance.ObjectiveText.SetObjectiveText(MissionText);
		}

        MusicPlayer.SetMusicState(1f);
		
        //activate the enemy spawner if there is one
        if (this.EnemySpawner != null)
        {
            // When a spawner is assigned, this overwrites the music state that was set to 1 just
            // above.
            MusicPlayer.SetMusicState(0.28f);
            this.EnemySpawner.GetComponent<Eventer>().DispatchDown("TurnOnSpawnerEvent", new TurnOnSpawnerEventArg());
        }
    }

    public override void OnObjectiveUpdate()
    {
        Vector3 target;

        // An assigned MoveDestination transform wins, and MovePosition is only the fallback
        // target.
        if (MoveDestination != null)
        {
            target = MoveDestination.position;
        }
        else
        {
            target = this.MovePosition;
        }

        // Without a player object the indicator text is never refreshed, and this update never
        // completes the objective.
        if (this.player != null)
        {
            //calc the distance and update indicator
            float distance = (player.transform.position - target).magnitude/1000f;
            hudIndicator.SetText("Move To: " + distance.ToString("F2") + "Km");

            if (distance < DistanceRadius)
            {
                this.ObjectiveStatus = ObjectiveCompletionValue;
            }
        }
    }

    public override void OnObjectiveEnd()
    {
        //destroy the indicators
        UnityEngine.Object.Destroy(hudIndicator.gameObject);
        UnityEngine.Object.Destroy(hudDirectionIndicator.gameObject);
		
		// m_Actions and m_Widget are set in the MissionText branch of OnObjectiveStart; the panel
		// that faded in fades out over 1.5 s.
		if(m_Actions != null)
		{
			IActionGroup ag = m_Actions.AddActionSequence();
			ag.AddActionFloat(m_Widget, "alpha", 0.0f, 1.5f, ActionList.EaseFunctions.QuadOut);
		}

        GameObject tracker = GameObject.Find("Tracker");
        // The scene must contain an object named Tracker that has an Eventer.
        tracker.GetComponent<Eventer>().Dispatch("PlayerVictoryEvent", new PlayerVictoryEvent());

        Debug.Log("Objective End: Done");

    }
}
/// <summary>
/// Payload for the victory dispatch, whose info field is left at 0 here.
/// </summary>
public class PlayerVictoryEvent{
    public int info;
    public PlayerVictoryEvent(){}
}
