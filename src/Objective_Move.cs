using UnityEngine;

/// <summary>
/// The main objective mode for a mission,  used to handle a user Move to a ginven location objective
/// </summary>
[System.Serializable]
public class Objective_Move : MissionObjective
{
	//distance from the objective we are we move to go the next  default 100 meters
	public float DistanceRadius = 0.100f;

	
	//string for the mission text
	public string MissionText;

	//color of the objective indicator
	public Color Color = Color.white;
	
	//Actions
	private Actions m_Actions;
	
	//Widget
	private UIWidget m_Widget;

	//Player
	private GameObject player;

	//HUD indicators
	private HUDIndicator hudIndicator;
	private HUDDirectionIndicator hudDirectionIndicator;
 		
 	//transform of Move Destination
 	public Transform MoveDestination;
 		
 		
 	//alternatly you can enter a position
 	public Vector3 MovePosition;
 	
	public Transform EnemySpawner;
 		
	/// <summary>
	/// Is called when the mission objective starts.
	/// </summary>
	public override void OnObjectiveStart()
    {
           // Both indicators are made here for every start and destroyed in OnObjectiveEnd, so
           // each run of the objective owns its own pair.
           hudIndicator = HUDIndicator.Create();
        hudDirectionIndicator = HUDDirectionIndicator.Create();
		
		//find the player
   		player = GameObject.Find("PlayerRoot");
        
        hudIndicator.SetColor(Color);
        hudIndicator.SetIndicatorPosition(MoveDestination);
        hudIndicator.SetIndicatorPosition(MovePosition);
        hudDirectionIndicator.IndicatorPosition = MoveDestination;
 	   hudDirectionIndicator.Position = MovePosition;
		
		
			
		//fade in Objective text
		if(MissionText!=null)
		{
			m_Actions = UnityTool.MakeComponentReferance<Actions>(gameObject);
			m_Widget = HUDManager.Instance.ObjectivePanel.GetComponent<UIWidget>();
			m_Actions.AddActionFloat(m_Widget, "alpha", 1, 1.5f, ActionList.EaseFunctions.QuadIn);
			// Set our objective text
			HUDManager.Instance.ObjectiveText.SetObjectiveText(MissionText);
		}
		
		//play music
		if(EnemySpawner!=null)
		{
			MusicPlayer.SetMusicState(0.28f);
			EnemySpawner.GetComponent<Eventer>().DispatchDown("TurnOnSpawnerEvent", new TurnOnSpawnerEventArg());
		}
		else
		{
			MusicPlayer.SetMusicState(0);
		}
		
    }

	/// <summary>
	/// Is called once per frame so long as the mission objective is ongoing.
	/// </summary>
	public override void OnObjectiveUpdate()
    {
		Vector3 MoveTo;
		// A set MoveDestination takes precedence over MovePosition, and a moving transform is
		// tracked each frame.
		if( MoveDestination!=null)
		{
			MoveTo = MoveDestination.position;
		}
		else
		{
			MoveTo = MovePosition;
		}
		if(player!=null)
		{
			// World units divided by 1000 give km, so DistanceRadius is in km: 0.100 means 100
			// units, and 2500 units shows "2.50Km".
			float Distance = (player.transform.position-(MoveTo)).magnitude/1000;
			hudIndicator.SetText("Move To: "+Distance.ToString("F2")+"Km");

			if(Distance<DistanceRadius)
			{
				// Jumps straight to the completion value rather than stepping the status.
				ObjectiveStatus = ObjectiveCompletionValue;
			}
		}
    }

	/// <summary>
	/// Is called when the mission objective ends.
	/// </summary>
	public override void OnObjectiveEnd()
    {
        Destroy(hudIndicator.gameObject);
        Destroy(hudDirectionIndicator.gameObject);
		//fade out text, if it faded in
		if(m_Actions != null)
		{
			m_Actions.AddActionSequence().AddActionFloat(m_Widget, "alpha", 0, 1.5f, ActionList.EaseFunctions.QuadOut);
		}
		Debug.Log("Objective Move: Done");
    }
}
