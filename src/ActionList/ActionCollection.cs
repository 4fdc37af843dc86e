using System.Collections.Generic;
using System.Collections;

namespace ActionList
{
    /// <summary>
    /// A collection of actions.
    /// </summary>
    /// <remarks>
    /// You probably want to use ActionSet or ActionSequence instead.
    /// </remarks>
    internal class ActionCollection : IEnumerable<IAction>, IActionCollection
    {
        internal LinkedList<IAction> m_internalList;

        /// <summary>
        /// An enumerator over the collection that allows the current node to be deleted while enumerating.
        /// </summary>
        public struct Enumerator : IEnumerator<IAction>
        {
            /// <summary>
            /// The collection this enumerator walks and removes from.
            /// </summary>
            private ActionCollection m_on;
            /// <summary>
            /// Null both before the first MoveNext and after the end of the list.
            /// </summary>
            private LinkedListNode<IAction> m_inner; // The current node.
            /// <summary>
            /// Lets the first MoveNext or DeleteAndMoveNext land on the list head instead of
            /// advancing from a null node.
            /// </summary>
            private bool m_started;

            internal Enumerator(ActionCollection on)
            {
                m_on = on;
                m_started = false;
                m_inner = null;
            }

            object System.Collections.IEnumerator.Current
            {
                get { return this.Current; }
            }

            public IAction Current
            {
                get
                {
                    // Current is null before enumeration starts and after it ends, so callers
                    // check IsValid first.
                    if (IsValid)
                    {
                        return m_inner.Value;
                    }
                    else
                    {
                        return null;
                    }
                    
                }
            }

            /// <summary>
            /// Goes to the next element in the list, returning true if we are still able to move.
            /// </summary>
            /// <returns></returns>
            public bool MoveNext()
            {
                // The first call only moves onto the head, so an empty list gives false at once.
                if (m_started == false)
                {
                    m_inner = m_on.m_internalList.First;
                    m_started = true;

                    return IsValid;
                }

                // At the last node the enumerator goes invalid, so later calls on it would
                // dereference null.
                if (m_inner.Next == null)
                {
                    m_inner = null;
                    return false;
                }
                else
                {
                    m_inner = m_inner.Next;
                    return true;
                }
            }

            /// <summary>
            /// Deletes the current node, goes to the next element on the list, and returns true if we can still move to the next.
            /// </summary>
            public bool DeleteAndMoveNext()
            {
                // The node is saved before moving because its Next link is needed to advance.
                LinkedListNode<IAction> toDelete = m_inner;
                
                // If enumeration has not started there is no current node, so nothing is deleted
                // and this behaves like MoveNext.
                if (m_started == false)
                {
                    m_inner = m_on.m_internalList.First;
                    m_started = true;

                    return IsValid;
                }

                if (m_inner.Next == null)
                {
                    m_inner = null;
                }
                else
                {
                    m_inner = m_inner.Next;
                }
                // Removal happens only after stepping off the node, so the enumerator never holds
                // a detached node.
                m_on.m_internalList.Remove(toDelete);

                return IsValid;
            }

            public bool IsValid
            {
                get
                {
                    return m_inner != null;
                }
            }

            public void Reset()
            {
                m_inner = null;
                m_started = false;
            }

            public void Dispose()
            {
                m_inner = null;
            }

            public LinkedListNode<IAction> GetCurrentNode()
            {
                return m_inner;
            }
        }

        #region Forward-facing methods.
        /// <summary>
        /// Creates and an empty action collection.
        /// </summary>
        public ActionCollection()
        {
            m_internalList = new LinkedList<IAction>();
        }

        IEnumerator<IAction> IEnumerable<IAction>.GetEnumerator()
        {
            // Both interface forms box the struct enumerator, so foreach over the interface still
            // allows no deletion through it.
            return this.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        /// <summary>
        /// Adds an action to the queue.
        /// </summary>
        /// <param name="toAdd"></param>
        public void AddAction(IAction toAdd)
        {
            // Actions are kept in insertion order, which is the run order for a sequence.
            m_internalList.AddLast(toAdd);
        }

        /// <summary>
        /// Creates and adds a call action to the queue.
        /// </summary>
        /// <param name="callee">A function to call.</param>
        /// <returns>The created action.</returns>
        public IAction AddActionCall(ActionClosure callee)
        {
            // Returning the action lets callers keep a handle to skip or cancel it later.
            ActionCall toReturn = new ActionCall(callee);
            this.AddAction(toReturn);
            return toReturn;
        }

        /// <summary>
        /// Creates and adds a property modifying action to the queue.
        /// </summary>
        /// <param name="target">The object to modify.</param>
        /// <param name="property">The name of the property to modify. The property (or field!) must be public, else it will not be detected.</param>
        /// <param name="endVal">The value for the property to take on at the end. (If float, then startVal must also be a float.)</param>
        /// <param name="duration">How long to interpolate over.</param>
        /// <param name="easeFunction">How to handle the timing of this interpolation.</param>
        /// <returns>The created action.</returns>
        public IAction AddActionFloat(object target, string property, float endVal, float duration, EaseFunction easeFunction = null)
        {
            // Throws from Create if the name does not match a public member or its type is not
            // float.
            ActionProperty toReturn = ActionProperty.Create<float>(target, property, endVal, duration, easeFunction);
            this.AddAction(toReturn);
            return toReturn;
        }

        /// <summary>
        /// Creates and adds a property modifying action to the queue.
        /// </summary>
        /// <param name="target">The object to modify.</param>
        /// <param name="property">The name of the property to modify. The property (or field!) must be public, else it will not be detected.</param>
        /// <param name="endVal">The value for the property to take on at the end. (If float, then startVal must also be a float.)</param>
        /// <param name="duration">How long to interpolate over.</param>
        /// <param name="easeFunction">How to handle the timing of this interpolation.</param>
        /// <returns>The created action.</returns>
        public IAction AddActionDouble(object target, string property, double endVal, float duration, EaseFunction easeFunction = null)
        {
            // The target member must be exactly double; a float member is rejected.
            ActionProperty toReturn = ActionProperty.Create<double>(target, property, endVal, duration, easeFunction);
            this.AddAction(toReturn);
            return toReturn;
        }

        /// <summary>
        /// Creates and adds a property modifying action to the queue.
        /// </summary>
        /// <param name="target">The object to modify.</param>
        /// <param name="property">The name of the property to modify. The property (or field!) must be public, else it will not be detected.</param>
        /// <param name="endVal">The value for the property to take on at the end. (If float, then startVal must also be a float.)</param>
        /// <param name="duration">How long to interpolate over.</param>
        /// <param name="easeFunction">How to handle the timing of this interpolation.</param>
        /// <returns>The created action.</returns>
        public IAction AddActionVec2(object target, string property, UnityEngine.Vector2 endVal, float duration, EaseFunction easeFunction = null)
        {
            // The target member must be exactly Vector2.
            ActionProperty toReturn = ActionProperty.Create<UnityEngine.Vector2>(target, property, endVal, duration, easeFunction);
            this.AddAction(toReturn);
            return toReturn;
        }

        /// <summary>
        /// Creates and adds a property modifying action to the queue.
        /// </summary>
        /// <param name="target">The object to modify.</param>
        /// <param name="property">The name of the property to modify. The property (or field!) must be public, else it will not be detected.</param>
        /// <param name="endVal">The value for the property to take on at the end. (If float, then startVal must also be a float.)</param>
        /// <param name="duration">How long to interpolate over.</param>
        /// <param name="easeFunction">How to handle the timing of this interpolation.</param>
        /// <returns>The created action.</returns>
        public IAction AddActionVec3(object target, string property, UnityEngine.Vector3 endVal, float duration, EaseFunction easeFunction = null)
        {
            // The target member must be exactly Vector3.
            ActionProperty toReturn = ActionProperty.Create<UnityEngine.Vector3>(target, property, endVal, duration, easeFunction);
            this.AddAction(toReturn);
            return toReturn;
        }

        /// <summary>
        /// Creates and adds a property modifying action to the queue.
        /// </summary>
        /// <param name="target">The object to modify.</param>
        /// <param name="property">The name of the property to modify. The property (or field!) must be public, else it will not be detected.</param>
        /// <param name="endVal">The value for the property to take on at the end. (If float, then startVal must also be a float.)</param>
        /// <param name="duration">How long to interpolate over.</param>
        /// <param name="easeFunction">How to handle the timing of this interpolation.</param>
        /// <returns>The created action.</returns>
        public IAction AddActionVec4(object target, string property, UnityEngine.Vector4 endVal, float duration, EaseFunction easeFunction = null)
        {
            // The target member must be exactly Vector4.
            ActionProperty toReturn = ActionProperty.Create<UnityEngine.Vector4>(target, property, endVal, duration, easeFunction);
            this.AddAction(toReturn);
            return toReturn;
        }

        /// <summary>
        /// Creates and adds a property modifying action to the queue.
        /// </summary>
        /// <param name="target">The object to modify.</param>
        /// <param name="property">The name of the property to modify. The property (or field!) must be public, else it will not be detected.</param>
        /// <param name="endVal">The value for the property to take on at the end. (If float, then startVal must also be a float.)</param>
        /// <param name="duration">How long to interpolate over.</param>
        /// <param name="easeFunction">How to handle the timing of this interpolation.</param>
        /// <returns>The created action.</returns>
        public IAction AddActionColor(object target, string property, UnityEngine.Color endVal, float duration, EaseFunction easeFunction = null)
        {
            // The target member must be exactly Color.
            ActionProperty toReturn = ActionProperty.Create<UnityEngine.Color>(target, property, endVal, duration, easeFunction);
            this.AddAction(toReturn);
            return toReturn;
        }

        /// <summary>
        /// Creates and adds a property modifying action to the queue. (You'd use this for rotations.)
        /// </summary>
        /// <param name="target">The object to modify.</param>
        /// <param name="property">The name of the property to modify. The property (or field!) must be public, else it will not be detected.</param>
        /// <param name="endVal">The value for the property to take on at the end.</param>
        /// <param name="duration">How long to interpolate over.</param>
        /// <param name="easeFunction">How to handle the timing of this interpolation.</param>
        /// <returns>The created action.</returns>
        public IAction AddActionQuat(object target, string property, UnityEngine.Quaternion endVal, float duration, EaseFunction easeFunction = null)
        {
            // Interpolated with Slerp, so the rotation follows the shortest arc rather than a
            // componentwise blend.
            ActionProperty toReturn = ActionProperty.Create<UnityEngine.Quaternion>(target, property, endVal, duration, easeFunction);
            this.AddAction(toReturn);
            return toReturn;
        }

        /// <summary>
        /// Creates and adds a wait that passes on its leftover time once the duration has elapsed.
        /// </summary>
        public IAction AddActionWait(float duration)
        {
            ActionWait toReturn = new ActionWait(duration);
            this.AddAction(toReturn);
            return toReturn;
        }

        /// <summary>
        /// Creates and adds a action sequence to the queue.
        /// </summary>
        /// <returns>The created action sequence.</returns>
        public IActionGroup AddActionSequence()
        {
            // The returned group is already in this collection, so actions added to it later still
            // run.
            ActionSequence toReturn = new ActionSequence();
            this.AddAction(toReturn);
            return toReturn;
        }

        /// <summary>
        /// Creates and adds a action set to the queue.
        /// </summary>
        /// <returns>The created action set</returns>
        public IActionGroup AddActionSet()
        {
            // The returned group is already in this collection, so actions added to it later still
            // run.
            ActionSet toReturn = new ActionSet();
            this.AddAction(toReturn);
            return toReturn;
        }

        /// <summary>
        /// Gets whether or not ALL actions in this collection are complete.
        /// </summary>
        public bool Finished
        {
            get
            {
                // An empty collection counts as finished.
                foreach (IAction action in m_internalList)
                {
                    if (action.Finished == false)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Puts every member of the action collection into the same state that, if it were progressed over 
        /// time, it would end up in.
        /// </summary>
        public void Skip()
        {
            // Skip is forwarded to every member, including ones that are already finished.
            foreach (IAction action in m_internalList)
            {
                action.Skip();
            }
        }

        /// <summary>
        /// Puts every action in the collection into the finished state without applying any interpolation or
        /// performing any actions.
        /// </summary>
        public void Cancel()
        {
            // Cancel leaves each member at its current value; nothing is jumped to an end state.
            foreach (IAction action in m_internalList)
            {
                action.Cancel();
            }
        }

        /// <summary>
        /// Gets an enumerator for this ActionCollection, which allows for deletion while enumerating.
        /// </summary>
        public Enumerator GetEnumerator()
        {
            // Each call gives a fresh enumerator positioned before the head.
            return new Enumerator(this);
        }
        #endregion
    }
}
