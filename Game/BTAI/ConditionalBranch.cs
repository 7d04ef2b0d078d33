namespace BTAI
{
    /// <summary>
    /// Runs its children as a sequence while its condition holds, testing it on every Tick. A
    /// false test drops the sequence and answers Failure; a finished sequence answers Success.
    /// </summary>
    public class ConditionalBranch : Branch
    {
        System.Func<bool> fn;

        public ConditionalBranch(System.Func<bool> fn)
        {
            this.fn = fn;
        }

        public override BTState Tick()
        {
            if (!fn())
            {
                Reset();
                return BTState.Failure;
            }
            while (activeChild < children.Count)
            {
                BTState state = children[activeChild].Tick();
                if (state == BTState.Continue)
                {
                    return BTState.Continue;
                }
                if (state != BTState.Success)
                {
                    Reset();
                    return state;
                }
                activeChild++;
            }
            activeChild = 0;
            return BTState.Success;
        }
    }
}
