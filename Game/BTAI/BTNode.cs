namespace BTAI
{
    public abstract class BTNode
    {
        public abstract BTState Tick();

        /// <summary>
        /// Forgets any progress, so the next Tick starts the node afresh.
        /// </summary>
        public virtual void Reset()
        {
        }
    }
}
