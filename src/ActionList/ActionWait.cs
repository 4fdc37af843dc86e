namespace ActionList
{
    /// <summary>
    /// An action that does nothing but wait.
    /// </summary>
    internal class ActionWait : IAction
    {
        internal float m_duration;
        internal float m_timeSoFar;

        /// <summary>
        /// Creates a new action that waits for the specified amount of time.
        /// </summary>
        /// <param name="duration">How long to wait for.</param>
        public ActionWait(float duration)
        {
            // The elapsed time starts at zero by field default.
            m_duration = duration;
        }

        /// <summary>
        /// Progresses the action.
        /// </summary>
        /// <param name="Dt">The amount of time that has passed</param>
        /// <returns>The amount of time remaining.</returns>
        public float Update(float Dt)
        {
            // Nothing.
            if (this.Finished)
            {
                // An already finished wait uses none of the time, so a sequence moves straight on.
                return Dt;
            }
            m_timeSoFar += Dt;

            // If we've gone past the end, return how much time we have left over, and mark we're done.
            if (m_timeSoFar >= m_duration)
            {
                // For example, duration 1 with 0.9 elapsed and Dt 0.3 returns a leftover of 0.2.
                float lag = m_timeSoFar - m_duration;
                m_timeSoFar = m_duration;
                this.Finished = true;
                return lag;
            }
            else
            {
                // Still waiting, so there is no time left over.
                return 0;
            }
        }

        /// <summary>
        /// Puts the animation in the same state that would exist after playing out. In this case, this simply
        /// means marking the wait as complete.
        /// </summary>
        public void Skip()
        {
            // Just ensure that it's complete.
            this.Finished = true;
        }

        /// <summary>
        /// Puts the action into the finished state without applying any changes.
        /// </summary>
        public void Cancel()
        {
            this.Finished = true;
        }

        /// <summary>
        /// Gets whether or not the action has completed.
        /// </summary>
        public bool Finished
        {
            get;
            private set;
        }
    }
}
