namespace ActionList
{
    /// <summary>
    /// A sequence of actions.
    /// </summary>
    internal class ActionSequence : ActionCollection, IActionGroup
    {
        /// <summary>
        /// Creates an empty action sequence.
        /// </summary>
        public ActionSequence()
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
            // Runs children one at a time. Time a child does not use flows on to the next child in
            // the same update.
            ActionCollection.Enumerator i = this.GetEnumerator();

            i.MoveNext();
            // Zero Dt means a child is still running, which stops the loop. Running out of
            // children returns the leftover to the parent.
            while (Dt > 0 && i.IsValid)
            {
                Dt = i.Current.Update(Dt);
                // A positive leftover means the child has finished, so it is removed. A finish
                // with exactly zero overshoot is removed on the next update instead, when the
                // child returns the whole Dt.
                if (Dt > 0)
                {
                    i.DeleteAndMoveNext();
                }
            }

            return Dt;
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
