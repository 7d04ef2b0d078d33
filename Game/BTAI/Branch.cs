using System.Collections.Generic;

namespace BTAI
{
    /// <summary>
    /// A node with children run in order. activeChild is the one a Continue left off at.
    /// </summary>
    public abstract class Branch : BTNode
    {
        protected int activeChild;
        protected List<BTNode> children = new List<BTNode>();

        public Branch OpenBranch(params BTNode[] nodes)
        {
            children.AddRange(nodes);
            return this;
        }

        public override void Reset()
        {
            activeChild = 0;
            foreach (BTNode child in children)
            {
                child.Reset();
            }
        }
    }
}
