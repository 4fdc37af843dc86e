/*
 * A mission objective that counts kills of targets gathered once, after a start-up delay, by exact
 * GameObject name and by tag. OnObjectiveStart builds the HUD kill counter, signals the spawner
 * and fades the objective panel in. OnObjectiveUpdate waits FindEnemiesWaitTime before InitTargets
 * takes a snapshot of the targets, then each frame recounts how many of them are gone and marks
 * the objective complete when all are. OnObjectiveEnd swaps the counter for a popup and sends
 * DeathEvent to remaining targets.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class Objective_Kill : MissionObjective
{
	#region Exposed Variables
	public string ObjectiveText;
	
	public string TargetText;
	
	public bool DestroyEnemiesOnEnd = false;
	
	public List<EntityInfo> KillObjectsWithNames;
	public Transform EnemySpawner;
	
	public List<EntityInfo> KillObjectsWithTags;
	#endregion
	
	#region Private Variables
	/// <summary>
	/// Recomputed from scratch by UpdateEnemyList each frame rather than incremented.
	/// </summary>
	private int m_KilledObjects = 0;
	/// <summary>
	/// Fixed when InitTargets runs, so objects that appear later are never counted.
	/// </summary>
	private int m_TotalObjectsToKill = 0;
	private List<GameObject> m_ObjectsToKill = new List<GameObject>();
	
	private HUDIndicator m_KillCounter;
	
	// Object Request Sanity Checkers 
	private bool m_Intialized = false;
	private float m_WaitCounter = 0f;
	
	private float m_TextTimer = 0f;
	#endregion
	#region Public Variables
	public Vector3 KillCountTextBoxSize = new Vector3(180f, 70f, 1f);
	public Color KillCountTextBoxColor = new Color(0f, 0.588f, 1f, 1f);
	
	public float TextBoxTime = 7f;
	public float FindEnemiesWaitTime = 1f;
	#endregion 
	
	private Actions m_Actions;
	private UIWidget m_Widget;
	// Objective events
	public override void OnObjectiveStart()
	{
		m_KillCounter = HUDIndicator.Create ();
		
		m_KillCounter.SetSprite("GenericSquare");
		m_KillCounter.SetSize(KillCountTextBoxSize);
		m_KillCounter.SetSpriteColor(KillCountTextBoxColor);
		
		m_KillCounter.DrawSprite = true;
		m_KillCounter.DrawText = true;
		
		m_KillCounter.Clear3DLock();
		m_KillCounter.SetText("Enemies: -/-");
		
		MusicPlayer.SetMusicState(.28f);
		
		if (EnemySpawner != null)
		{
			EnemySpawner.GetComponent<Eventer>().DispatchDown("TurnOnSpawnerEvent", new TurnOnSpawnerEventArg()	);
		}
		Sounds.PlaySound("SwarmCall", Vector3.zero);
		
		m_Actions = UnityTool.MakeComponentReferance<Actions>(gameObject);
		
	    m_Widget = HUDManager.Instance.ObjectivePanel.GetComponent<UIWidget>();
		
		// Fades the objective panel's alpha to 1 over 1.5 seconds. FadeOutTextBox reverses this.
		m_Actions.AddActionFloat(m_Widget, "alpha", 1f, 1.5f, ActionList.EaseFunctions.QuadIn);
		
		HUDManager.Instance.ObjectiveText.SetObjectiveText(ObjectiveText);
	}
	
	public override void OnObjectiveUpdate()
	{
		
		
		// Integer halves of the screen size minus 100 pixels; on a 1920x1080 screen the offset is
		// (-860, 440), near the top-left corner.
		m_KillCounter.SetIndicatorScreenPosition(Vector3.left * (Screen.width / 2 - 100) + Vector3.up * (Screen.height / 2 - 100));
		
		if (m_Intialized)
		{
			UpdateEnemyList();
			m_KillCounter.TextOffset = Vector3.zero;
			m_KillCounter.SetText(TargetText + " Destroyed: " + m_KilledObjects +"/" + m_TotalObjectsToKill);
			
			// If no targets were found, 0 equals 0 and the objective completes on the first update
			// after initialisation.
			if (m_KilledObjects == m_TotalObjectsToKill)
				ObjectiveStatus = ObjectiveCompletionValue;
			
			// After a fade the timer resets, so the panel fades again every TextBoxTime seconds. A
			// value of 0 or less disables fading, though the timer still grows.
			if (TextBoxTime > 0 && m_TextTimer > TextBoxTime)
			{
				m_TextTimer =0;
				FadeOutTextBox();
			}
			else {
				m_TextTimer += Time.deltaTime;
			}
		}
		else
		{
			m_WaitCounter += Time.deltaTime;
			// Targets are searched only after this delay, so objects created during it are
			// included.
			if (m_WaitCounter > FindEnemiesWaitTime)
			{
				m_Intialized = true;
				InitTargets();
			}
	
		}
		
		
	}
	
	private void FadeOutTextBox()
	{
		
		ActionList.IActionGroup group = m_Actions.AddActionSequence();
		
		group.AddActionFloat(
			m_Widget,
			"alpha",
			0f,
			1.5f, 
			ActionList.EaseFunctions.QuadOut
		);
	}
	
	public override void OnObjectiveEnd()
	{
		Destroy (m_KillCounter.gameObject);
		
		GameObject HUDEnemiesDestroyedGO = UnityTool.InstantiateFromPrefab("HUDEnemiesDestroyed");
		
		
		HUDIndicator HUDEnemiesDestroyed = HUDEnemiesDestroyedGO.GetComponent<HUDIndicator>();
		
		
		Actions NumberPopAction = UnityTool.MakeComponentReferance<Actions>(HUDEnemiesDestroyed.gameObject);
		
		NumberPopAction.AddActionVec3(
			HUDEnemiesDestroyed.gameObject.transform, 
			"localPosition", 
			Vector3.up * 100f, 
			3f, 
			ActionList.EaseFunctions.QuadIn
		);
		
		HUDEnemiesDestroyed.TextOffset = Vector3.zero;
		
		Debug.Log("Kill Objective: Enemies all destroyed.");
		FadeOutTextBox();
		// Every target still alive gets a DeathEvent. Entries already destroyed compare equal to
		// null and are skipped.
		foreach (GameObject go in m_ObjectsToKill)
		{
			if (go != null)
			{
				Eventer e = go.GetComponent<Eventer>();
				
				if (e)
				{
					e.Dispatch("DeathEvent", new DeathEventArg());	
				}
			}
			
		}
		
		if (DestroyEnemiesOnEnd)
		{
			// With DestroyEnemiesOnEnd, tagged objects were not tracked in InitTargets. They are
			// appended here, and the loop below walks the whole list, including the named targets
			// handled above.
			FindTagObjects();
			
			foreach (GameObject go in m_ObjectsToKill)
			{
				if (go != null)
				{
					Eventer e = go.GetComponent<Eventer>();
					
					if (e)
					{
						e.Dispatch("DeathEvent", new DeathEventArg());	
					}
				}
			}
			
			if (EnemySpawner != null)
				Destroy(EnemySpawner.gameObject);
		}
	}
	
	public void FindTagObjects()
	{
		foreach (EntityInfo ei in KillObjectsWithTags)
		{
			GameObject[] taggedObjects = GameObject.FindGameObjectsWithTag(ei.InternalIdentifier);
			m_ObjectsToKill.AddRange(taggedObjects);
			
			Debug.Log("Found " + taggedObjects.Length + " objects matching tag " + ei.InternalIdentifier);
		}
	}

	public void FindNamedObjects()
	{
		// A name matches only if it is exactly equal. The break adds each object at most once,
		// even when several entries share its name.
		GameObject[] GOArray = (GameObject[]) UnityEngine.Object.FindObjectsOfType(typeof(GameObject));
		
		uint matchCounter = 0;
		foreach (GameObject go in GOArray)
		{
		    foreach (EntityInfo ei in KillObjectsWithNames)
			{
				if (ei.InternalIdentifier == go.name)
				{
					m_ObjectsToKill.Add(go);
					matchCounter++;
					break;
				}
			}
		}
		Debug.Log("Found " + matchCounter + " objects matching " + KillObjectsWithNames.Count + " names.");
	}
	
	public void UpdateEnemyList()
	{
		// Unity's overloaded equality treats destroyed objects as null, so the null count is the
		// number of targets destroyed so far.
		int destroyCount = 0;
		foreach (GameObject go in 	m_ObjectsToKill) 
		{
			if (go == null)
			{
           		destroyCount++;
			}
		}
		
		m_KilledObjects = destroyCount;
	}
	
	private void InitTargets()
	{
		m_ObjectsToKill.Clear();
		
		// Only named objects are counted as targets here. With DestroyEnemiesOnEnd, tagged objects
		// are left for OnObjectiveEnd to remove.
		if (DestroyEnemiesOnEnd)
		{
			FindNamedObjects();
		}
		else {
		
		FindNamedObjects();
		FindTagObjects();
		}
		m_TotalObjectsToKill = m_ObjectsToKill.Count;
		
		
		foreach (GameObject go in m_ObjectsToKill)
		{
			// Each target gets a red on-screen marker and a red direction indicator. Both carry a
			// DestroyOnFriendDeath component pointing at that target.
			HUDIndicator Tracker = HUDIndicator.Create();

			Tracker.SetColor(Color.red);
			Tracker.SetIndicatorPosition(go.transform);
			Tracker.DrawText = false;
			
			HUDDirectionIndicator HUDTracker = HUDDirectionIndicator.Create();
			
			HUDTracker.HudIndicator.SetColor(Color.red);
			HUDTracker.IndicatorPosition = go.transform;
			
		
			Tracker.gameObject.AddComponent<DestroyOnFriendDeath>().Friend = go;
			HUDTracker.gameObject.AddComponent<DestroyOnFriendDeath>().Friend = go;
				
		}
	}

	[Serializable]
	public class EntityInfo
	{
		public string DisplayName;
		public string InternalIdentifier;
	}
}
