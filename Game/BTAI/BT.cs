namespace BTAI
{
    /// <summary>
    /// The node factories an AI builds its tree with: BT.Root().OpenBranch(BT.If(test).OpenBranch(...), BT.Call(fn)).
    /// </summary>
    public static class BT
    {
        public static Root Root()
        {
            return new Root();
        }

        public static ConditionalBranch If(System.Func<bool> fn)
        {
            return new ConditionalBranch(fn);
        }

        public static Action Call(System.Action fn)
        {
            return new Action(fn);
        }

        public static Wait Wait(float seconds)
        {
            return new Wait(seconds);
        }
    }
}
