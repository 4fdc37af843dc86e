using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Starts and ends missions.
/// </summary>
[RequireComponent(typeof(Eventer))]
public class MissionController : MonoBehaviour
{
    private bool m_MissionComplete;
    private bool m_MissionStarted;
    private MissionObjective m_CurrentObjective;
    private float m_MissionCurrentWaitDelay;
    /// <summary>
    /// Delay until we start the objectives
    /// </summary>
    public float MissionStartDelay = 2.0f;
    /// <summary>
    /// List of objectives
    /// </summary>
    public List<Objective> Objectives = new List<Objective>();
    /// <summary>
    /// Current index in the list of objectives
    /// </summary>
    private int m_MissionIndex;
	/// <summary>
	/// cached eventer
	/// </summary>
	private Eventer m_Eventer;

    public bool MissionComplete { get { return m_MissionComplete; } set { m_MissionComplete = value; } }
    /// <summary>
    /// Keyed by ObjectiveName and static, so objectives can register from their own Start. Add
    /// throws on a duplicate name.
    /// </summary>
    private static Dictionary<string, MissionObjective> s_Objectives = new Dictionary<string, MissionObjective>();

    /// <summary>
    /// Registers objectives
    /// </summary>
    /// <param name="objective"></param>
    public static void RegisterObjective(MissionObjective objective)
    {        
        s_Objectives.Add(objective.ObjectiveName, objective);
    }

    /// <summary>
	/// Monobehaviour overload
    /// </summary>
    private void Awake()
    {
		//cache eventer
		m_Eventer = UnityTool.MakeComponentReferance<Eventer>(gameObject);

        this.GetEventer().Connect<SkipMissionEvent>("SkipMissionEvent", OnSkipMission);
        this.GetEventer().Connect<SkipMissionEvent>("SkipToCentipede", OnSkipToCentipede);

        // Clearing in Awake drops entries from an earlier scene. Objectives register in Start,
        // which runs after this.
        s_Objectives.Clear();
    }    

    private void Update()
    {
        // Do nothing if the mission is over.
        if(MissionComplete)
        {
            return;
        }

        // Update the current objective if we have any.
        if(m_MissionStarted)
        {
            if (m_CurrentObjective == null)
            {
                return;
            }

            m_CurrentObjective.UpdateObjective();

            if (m_CurrentObjective.IsComplete)
            {
                // Listeners get an event named after the objective, carrying its status, before
                // the next objective starts.
                Debug.Log("Finished objective: " + m_CurrentObjective.ObjectiveName);

                //send the event from the objective's name and status value
                m_Eventer.Dispatch(m_CurrentObjective.ObjectiveName, m_CurrentObjective.ObjectiveStatus);

                StartNextObjective();
            }
        }
        else
        {
            m_MissionCurrentWaitDelay += Time.deltaTime;

            // The first objective waits MissionStartDelay seconds. Later ones wait the same time
            // through Invoke.
            if (m_MissionCurrentWaitDelay >= MissionStartDelay)
            {
                m_MissionStarted = true;
                StartObjectives();
            }
        }
    }

    /// <summary>
    /// Start the first objective
    /// </summary>
    private void StartObjectives()
    {
        // This only starts from a fresh state. Objectives[0].Name must have registered, as in
        // StartNextObjective.
        if (s_Objectives.Count > 0 && m_CurrentObjective == null && m_MissionIndex == 0)
        {
            s_Objectives.TryGetValue(Objectives[m_MissionIndex].Name, out m_CurrentObjective);

            if (m_CurrentObjective == null)
            {
                Debug.Log("Could not find objective with that name.");
                return;
            }

            m_CurrentObjective.StartObjective();
        }
        else
        {
            Debug.Log("No objectives to start.");
        }
    }

    /// <summary>
    /// Starts * onwards
    /// </summary>
    private void StartNextObjective()
    {
        // Advances while a next entry exists. After the last one the mission is marked complete,
        // and Update stops.
        if(m_MissionIndex  < Objectives.Count - 1)
        {
            m_MissionIndex++;
            // Names in Objectives must match registered ObjectiveName values.
            s_Objectives.TryGetValue(Objectives[m_MissionIndex].Name, out m_CurrentObjective);

            if (m_CurrentObjective == null)
            {
                Debug.Log("Could not find objective with that name.");
                return;
            }

            // Until the delayed StartObjective runs, the new objective is inactive, so
            // UpdateObjective does nothing for it.
            m_CurrentObjective.Invoke("StartObjective", MissionStartDelay);
        }
        else
        {
            Debug.Log("MISSION COMPLETE: No more objectives to start.");
            MissionComplete = true;
        }
    }

    /// <summary>
    /// Callback to skip mission.
    /// </summary>
    private void OnSkipMission(SkipMissionEvent eventArg)
    {
        // The next objective starts at once. No completion event is dispatched for the skipped
        // one.
        if(m_CurrentObjective)
        {
            m_CurrentObjective.EndObjective();
            this.StartNextObjective();
        }
    }

    /// <summary>
    /// get to the centipede level
    /// </summary>
    private void OnSkipToCentipede(SkipMissionEvent eventArg)
    {
        if (m_CurrentObjective)
        {
            m_CurrentObjective.EndObjective();
            // StartNextObjective increments before the lookup, so this resumes at list entry 13.
            m_MissionIndex = 12;
            this.StartNextObjective();
        }
    }

    /// <summary>
    /// Serializable so the list of names can be edited in the Inspector.
    /// </summary>
    [System.Serializable]
    public class Objective
    {
        public string Name;
    }
}
