/*
 * Base state for one mission objective. Start registers it with MissionController by
 * ObjectiveName, and a duplicate name makes Dictionary.Add throw. The controller calls
 * StartObjective, then UpdateObjective each frame, which runs the subclass hook. The objective
 * ends once ObjectiveStatus equals ObjectiveCompletionValue. Subclasses report progress only by
 * setting ObjectiveStatus.
 */
using UnityEngine;

/// <summary>
/// Mission Objective control. Should derive from this class for each distinct mission.
/// </summary>
public class MissionObjective : MonoBehaviour
{
    public string ObjectiveName;
    private bool m_IsActive;
    private bool m_IsComplete;
    public int ObjectiveCompletionValue;


    public bool IsActive
    {
        get { return m_IsActive; }
        private set { m_IsActive = value; }
    }

    public bool IsComplete
    {
        get { return m_IsComplete; }
        private set { m_IsComplete = value; }
    }

    public virtual void OnObjectiveStart() { }
    public virtual void OnObjectiveUpdate() { }
    public virtual void OnObjectiveEnd() { }

    public void StartObjective()
    {
        IsActive = true;
        IsComplete = false;

        OnObjectiveStart();
    }

    public void EndObjective()
    {
        IsActive = false;
        IsComplete = true;

        OnObjectiveEnd();
    }

    public void UpdateObjective()
    {
        if(IsActive)
        {
            OnObjectiveUpdate();
            // ObjectiveStatus defaults to 0 and StartObjective does not reset it, so a completion
            // value of 0 ends the objective on its first update.
            if(ObjectiveStatus == ObjectiveCompletionValue)
            {
                EndObjective();
            }
        }
    }

    /// <summary>
    /// Monobehaviour overload
    /// </summary>
    private void Awake()
    {
        
    }

    /// <summary>
    /// Monobehaviour overload
    /// </summary>
    private void Start()
    {
        MissionController.RegisterObjective(this);
    }

    public int ObjectiveStatus { get; protected set; }
}
