using System;

namespace ActionList
{
    /// <summary>
    /// A group of actions that can occur in paralell.
    /// </summary>
    internal class ActionSet : ActionCollection, IActionGroup
    {
        /// <summary>
        /// Creates an empty action set.
        /// </summary>
        public ActionSet()
        {
        }

        /// <summary>
        /// Progresses the action.
        /// </summary>
        /// <remarks>
        /// This version of the function is intended to support action sequences as actions, so that there
        /// can be multinested actions. Don't use it.
        /// </remarks>
        /// <param name="Dt">The amount of time that has passed</param>
        /// <returns>The amount of time remaining.</returns>
        public float Update(float Dt)
        {
            // Every child gets the full Dt. The set returns the smallest leftover, so one child
            // still running makes the result zero.
            float minLeft = Dt;
            var i = this.GetEnumerator();

            i.MoveNext();
            while (i.IsValid)
            {
                // Children that finished earlier return Dt and are removed here.
                float left = i.Current.Update(Dt);
                // Remove it from the list if it's complete.
                if (left == 0)
                {
                    i.MoveNext();
                }
                else
                {
                    i.DeleteAndMoveNext();
                }
                // For example, with Dt 0.5 and leftovers of 0.2 and 0.4, the set returns 0.2.
                minLeft = Math.Min(minLeft, left);
            }

            return minLeft;
        }

        void IAction.Skip()
        {
            this.Skip();
        }

        void IAction.Cancel()
        {
            this.Cancel();
        }

        bool IAction.Finished
        {
            get { return this.Finished; }
        }
    }
}
