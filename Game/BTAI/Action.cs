namespace BTAI
{
    /// <summary>
    /// Calls its function and succeeds.
    /// </summary>
    public class Action : BTNode
    {
        System.Action fn;

        public Action(System.Action fn)
        {
            this.fn = fn;
        }

        public override BTState Tick()
        {
            fn();
            return BTState.Success;
        }
    }
}
