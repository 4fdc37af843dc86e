namespace ActionList
{
    /// <summary>
    /// A function to call as an action.
    /// </summary>
    public delegate void ActionClosure();

    /// <summary>
    /// Maps the fraction of elapsed time to the fraction of interpolation progress.
    /// </summary>
    /// <param name="t">The fraction of time elapsed, from 0 to 1.</param>
    public delegate float EaseFunction(float t);

    /// <summary>
    /// A single action that can exist within a queue of actions.
    /// </summary>
    public interface IAction
    {
        /// <summary>
        /// Progresses the action.
        /// </summary>
        /// <param name="Dt">The amount of time that has passed</param>
        /// <returns>The amount of time remaining.</returns>
        float Update(float Dt);

        /// <summary>
        /// Puts the animation in the same state that would exist after playing out.
        /// </summary>
        void Skip();

        /// <summary>
        /// Cancels the action without applying any effects.
        /// </summary>
        void Cancel();

        /// <summary>
        /// Gets whether or not the action has completed playing out.
        /// </summary>
        bool Finished { get; }
    }

    /// <summary>
    /// A collection of actions, which can create and add new actions to itself.
    /// </summary>
    public interface IActionCollection
    {
        /// <summary>
        /// Creates and adds a closure call to the collection.
        /// </summary>
        /// <param name="callee">The closure to call.</param>
        /// <returns>The created action.</returns>
        IAction AddActionCall(ActionClosure callee);

        /// <summary>
        /// Adds a wait to the collection.
        /// </summary>
        /// <param name="duration">The duration of the wait.</param>
        /// <returns>The created action.</returns>
        IAction AddActionWait(float duration);

        /// <summary>
        /// Adds a float interpolation to the collection.
        /// </summary>
        /// <param name="target">The object to modify.</param>
        /// <param name="property">The name of the property to modify. The property (or field!) must be public, else it will not be detected.</param>
        /// <param name="endVal">The value for the property to take on at the end. (If float, then startVal must also be a float.)</param>
        /// <param name="duration">How long to interpolate over.</param>
        /// <param name="easeFunction">How to handle the timing of this interpolation.</param>
        /// <returns>The created action.</returns>
        IAction AddActionFloat(object target, string property, float endVal, float duration, EaseFunction easeFunction = null);

        /// <summary>
        /// Adds a double interpolation to the collection.
        /// </summary>
        /// <param name="target">The object to modify.</param>
        /// <param name="property">The name of the property to modify. The property (or field!) must be public, else it will not be detected.</param>
        /// <param name="endVal">The value for the property to take on at the end. (If float, then startVal must also be a float.)</param>
        /// <param name="duration">How long to interpolate over.</param>
        /// <param name="easeFunction">How to handle the timing of this interpolation.</param>
        /// <returns>The created action.</returns>
        IAction AddActionDouble(object target, string property, double endVal, float duration, EaseFunction easeFunction = null);

        /// <summary>
        /// Adds a vector2 interpolation to the collection.
        /// </summary>
        /// <param name="target">The object to modify.</param>
        /// <param name="property">The name of the property to modify. The property (or field!) must be public, else it will not be detected.</param>
        /// <param name="endVal">The value for the property to take on at the end. (If float, then startVal must also be a float.)</param>
        /// <param name="duration">How long to interpolate over.</param>
        /// <param name="easeFunction">How to handle the timing of this interpolation.</param>
        /// <returns>The created action.</returns>
        IAction AddActionVec2(object target, string property, UnityEngine.Vector2 endVal, float duration, EaseFunction easeFunction = null);

        /// <summary>
        /// Adds a vector3 interpolation to the collection.
        /// </summary>
        /// <param name="target">The object to modify.</param>
        /// <param name="property">The name of the property to modify. The property (or field!) must be public, else it will not be detected.</param>
        /// <param name="endVal">The value for the property to take on at the end. (If float, then startVal must also be a float.)</param>
        /// <param name="duration">How long to interpolate over.</param>
        /// <param name="easeFunction">How to handle the timing of this interpolation.</param>
        /// <returns>The created action.</returns>
        IAction AddActionVec3(object target, string property, UnityEngine.Vector3 endVal, float duration, EaseFunction easeFunction = null);

        /// <summary>
        /// Adds a vector4 interpolation to the collection.
        /// </summary>
        /// <param name="target">The object to modify.</param>
        /// <param name="property">The name of the property to modify. The property (or field!) must be public, else it will not be detected.</param>
        /// <param name="endVal">The value for the property to take on at the end. (If float, then startVal must also be a float.)</param>
        /// <param name="duration">How long to interpolate over.</param>
        /// <param name="easeFunction">How to handle the timing of this interpolation.</param>
        /// <returns>The created action.</returns>
        IAction AddActionVec4(object target, string property, UnityEngine.Vector4 endVal, float duration, EaseFunction easeFunction = null);

        /// <summary>
        /// Adds a color interpolation to the collection.
        /// </summary>
        /// <param name="target">The object to modify.</param>
        /// <param name="property">The name of the property to modify. The property (or field!) must be public, else it will not be detected.</param>
        /// <param name="endVal">The value for the property to take on at the end. (If float, then startVal must also be a float.)</param>
        /// <param name="duration">How long to interpolate over.</param>
        /// <param name="easeFunction">How to handle the timing of this interpolation.</param>
        /// <returns>The created action.</returns>
        IAction AddActionColor(object target, string property, UnityEngine.Color endVal, float duration, EaseFunction easeFunction = null);

        /// <summary>
        /// Adds a quaternion interpolation to the collection.
        /// </summary>
        /// <param name="target">The object to modify.</param>
        /// <param name="property">The name of the property to modify. The property (or field!) must be public, else it will not be detected.</param>
        /// <param name="endVal">The value for the property to take on at the end. (If float, then startVal must also be a float.)</param>
        /// <param name="duration">How long to interpolate over.</param>
        /// <param name="easeFunction">How to handle the timing of this interpolation.</param>
        /// <returns>The created action.</returns>
        IAction AddActionQuat(object target, string property, UnityEngine.Quaternion endVal, float duration, EaseFunction easeFunction = null);

        /// <summary>
        /// Adds a sequence of actions to the collection.
        /// </summary>
        /// <returns>The created collection.</returns>
        IActionGroup AddActionSequence();

        /// <summary>
        /// Adds a set of actions to the collection.
        /// </summary>
        /// <returns>The created collection.</returns>
        IActionGroup AddActionSet();
    }
}
