namespace BTAI
{
    /// <summary>
    /// Runs its children in order on every Tick and never ends. A child that answers Continue holds
    /// the rest until a later Tick; any other answer moves on to the next child.
    /// </summary>
    public class Root : Branch
    {
        public override BTState Tick()
        {
            while (children.Count > 0)
            {
                if (children[activeChild].Tick() == BTState.Continue)
                {
                    return BTState.Continue;
                }
                activeChild = (activeChild + 1) % children.Count;
                if (activeChild == 0)
                {
                    break;
                }
            }
            return BTState.Continue;
        }
    }
}
