using UnityEngine;
using ActionList;

/// <summary>
/// A per-object action queue. Its root is a set, so actions added directly here run side by side.
/// </summary>
public class Actions : MonoBehaviour, IActionCollection
{
    private IActionGroup m_actionList;

    public Actions()
        : base()
    {
        // Wrap new actions in a sequence to make them run one after another.
        m_actionList = new ActionSet();
    }
	
	private void Start () 
	{
	}
	
	private void Update () 
	{
        // Advances by the frame's time, so durations are in seconds at any frame rate.
        float Dt = Time.deltaTime;
        // The leftover time is ignored, since the root has no parent to pass it to.
        m_actionList.Update(Dt);
	}

    /// <summary>
    /// Creates and adds a wait action to the queue.
    /// </summary>
    /// <param name="duration">The amount of time to wait before proceeding with the next action.</param>
    /// <returns>The newly created action.</returns>
    public IAction AddActionWait(float duration)
    {
        return m_actionList.AddActionWait(duration);
    }

    /// <summary>
    /// Creates and adds a call action to the queue. (This calls a function. Generally you'd be 
    /// using this for catch-all actions, maybe as the only action in a sequence, but definitely not
    /// as the only action in a set.)
    /// </summary>
    /// <param name="callee">The function to call.</param>
    /// <returns>The newly created action.</returns>
    public IAction AddActionCall(ActionClosure callee)
    {
        return m_actionList.AddActionCall(callee);
    }

    /// <summary>
    /// Creates and adds a sequence group of actions to the queue.
    /// </summary>
    /// <returns>The newly created action.</returns>
    public IActionGroup AddActionSequence()
    {
        return m_actionList.AddActionSequence();
    }

    /// <summary>
    /// Creates and adds a set group of actions to the queue.
    /// </summary>
    /// <returns>The newly created action.</returns>
    public IActionGroup AddActionSet()
    {
        return m_actionList.AddActionSet();
    }

    /// <summary>
    /// Interpolates a float on an object over time.
    /// </summary>
    /// <param name="target">What object to modify.</param>
    /// <param name="property">What the name of the property to modify is. Field or property, but must be public.</param>
    /// <param name="endVal">The value to arrive at.</param>
    /// <param name="duration">The amount of time (in seconds) to interpolate over.</param>
    /// <param name="easeFunction">A function that describes how to interpolate over time.</param>
    /// <returns>The newly created action.</returns>
    public IAction AddActionFloat(object target, string property, float endVal, float duration, EaseFunction easeFunction)
    {
        // Unlike the collection's version, this has no default for easeFunction, but passing null
        // still means linear.
        return m_actionList.AddActionFloat(target, property, endVal, duration, easeFunction);
    }

    /// <summary>
    /// Interpolates a double on an object over time.
    /// </summary>
    /// <param name="target">What object to modify.</param>
    /// <param name="property">What the name of the property to modify is. Field or property, but must be public.</param>
    /// <param name="endVal">The value to arrive at.</param>
    /// <param name="duration">The amount of time (in seconds) to interpolate over.</param>
    /// <param name="easeFunction">A function that describes how to interpolate over time.</param>
    /// <returns>The newly created action.</returns>
    public IAction AddActionDouble(object target, string property, double endVal, float duration, EaseFunction easeFunction)
    {
        return m_actionList.AddActionDouble(target, property, endVal, duration, easeFunction);
    }

    /// <summary>
    /// Interpolates a Vector2 on an object over time.
    /// </summary>
    /// <param name="target">What object to modify.</param>
    /// <param name="property">What the name of the property to modify is. Field or property, but must be public.</param>
    /// <param name="endVal">The value to arrive at.</param>
    /// <param name="duration">The amount of time (in seconds) to interpolate over.</param>
    /// <param name="easeFunction">A function that describes how to interpolate over time.</param>
    /// <returns>The newly created action.</returns>
    public IAction AddActionVec2(object target, string property, Vector2 endVal, float duration, EaseFunction easeFunction)
    {
        return m_actionList.AddActionVec2(target, property, endVal, duration, easeFunction);
    }

    /// <summary>
    /// Interpolates a Vector3 on an object over time.
    /// </summary>
    /// <param name="target">What object to modify.</param>
    /// <param name="property">What the name of the property to modify is. Field or property, but must be public.</param>
    /// <param name="endVal">The value to arrive at.</param>
    /// <param name="duration">The amount of time (in seconds) to interpolate over.</param>
    /// <param name="easeFunction">A function that describes how to interpolate over time.</param>
    /// <returns>The newly created action.</returns>
    public IAction AddActionVec3(object target, string property, Vector3 endVal, float duration, EaseFunction easeFunction)
    {
        return m_actionList.AddActionVec3(target, property, endVal, duration, easeFunction);
    }

    /// <summary>
    /// Interpolates a Vector4 on an object over time.
    /// </summary>
    /// <param name="target">What object to modify.</param>
    /// <param name="property">What the name of the property to modify is. Field or property, but must be public.</param>
    /// <param name="endVal">The value to arrive at.</param>
    /// <param name="duration">The amount of time (in seconds) to interpolate over.</param>
    /// <param name="easeFunction">A function that describes how to interpolate over time.</param>
    /// <returns>The newly created action.</returns>
    public IAction AddActionVec4(object target, string property, Vector4 endVal, float duration, EaseFunction easeFunction)
    {
        return m_actionList.AddActionVec4(target, property, endVal, duration, easeFunction);
    }

    /// <summary>
    /// Interpolates a Color on an object over time.
    /// </summary>
    /// <param name="target">What object to modify.</param>
    /// <param name="property">What the name of the property to modify is. Field or property, but must be public.</param>
    /// <param name="endVal">The value to arrive at.</param>
    /// <param name="duration">The amount of time (in seconds) to interpolate over.</param>
    /// <param name="easeFunction">A function that describes how to interpolate over time.</param>
    /// <returns>The newly created action.</returns>
    public IAction AddActionColor(object target, string property, Color endVal, float duration, EaseFunction easeFunction)
    {
        return m_actionList.AddActionColor(target, property, endVal, duration, easeFunction);
    }

    /// <summary>
    /// Interpolates a Quaternion on an object over time.
    /// </summary>
    /// <param name="target">What object to modify.</param>
    /// <param name="property">What the name of the property to modify is. Field or property, but must be public.</param>
    /// <param name="endVal">The value to arrive at.</param>
    /// <param name="duration">The amount of time (in seconds) to interpolate over.</param>
    /// <param name="easeFunction">A function that describes how to interpolate over time.</param>
    /// <returns>The newly created action.</returns>
    public IAction AddActionQuat(object target, string property, Quaternion endVal, float duration, EaseFunction easeFunction)
    {
        return m_actionList.AddActionQuat(target, property, endVal, duration, easeFunction);
    }
}
